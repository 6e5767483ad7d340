/*
 * Drives the in-race UI and the run's lifecycle. The Start coroutine shows the tutorial once,
 * counts down and moves GameManager from Ready to Playing. The public Show* methods turn values
 * passed in by other components into bars, labels and button states. When GameManager raises
 * GameOverEvent, GameOver either opens the revival panel with a five-second Timer coroutine or
 * goes straight to results. Revivals spend coins or an ad view, while GiveupRevival computes the
 * score and reward that OnGet or OnDGet credit before loading the Lobby scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace LegendaryKart
{
    public class PlayManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake with no duplicate check, so each scene load points it at that scene's
        /// manager.
        /// </summary>
        public static PlayManager Instance;

        [SerializeField] private Text coinText;

        [SerializeField] private Slider distSilder;
        [SerializeField] private Text velorityText;

        [SerializeField]
        private Image RemainingOilBar;
        [SerializeField]
        private GameObject goOverTips;
        [SerializeField]
        private Text readyText;

        [Header("隐身能量条")]
        [SerializeField]
        private Image stealthBar;
        [SerializeField]
        private Animator stealthAnim;
        [SerializeField]
        private Button stealthBtn;

        [Header("冲刺能量条")]
        [SerializeField]
        private Image sprintBar;
        [SerializeField]
        private Animator sprintAnim;
        [SerializeField]
        private Button sprintBtn;

        [SerializeField]
        GameObject tutorialPanel;

        [Header("暂停面板")]
        [SerializeField]
        private GameObject pausePanel;

        [Header("复活面板")]
        [SerializeField]
        private GameObject revivalPanel;
        [SerializeField]
        private Text timerVal;
        [SerializeField]
        private Button btnCost;

        [Header("结束面板")]
        [SerializeField]
        private GameObject gameoverPanel;
        [SerializeField]
        private Text scoreVal;
        [SerializeField]
        private Text distVal;
        [SerializeField]
        private Text continuousOverVal;
        [SerializeField]
        private Text rewardVal;

        /// <summary>
        /// Coins earned by the last GiveupRevival; it stays 0 if OnGet runs before that.
        /// </summary>
        private int m_reward;
        /// <summary>
        /// Revivals left in this run. GameOver opens the revival panel only while this is above
        /// zero, and both revival paths subtract one, so a run allows three revivals before going
        /// straight to results.
        /// </summary>
        private int revivalCount = 3;



        [SerializeField]
        CarController playerCar;

        [SerializeField] private AudioClip clickClip;
        [SerializeField] private AudioClip coinClip;

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Unity runs Start as a coroutine here, so the countdown below spans several frames while
        /// the scene is already live in the Ready state.
        /// </summary>
        IEnumerator Start()
        {
            AudioManager.Instance.ReplayBgm();

            GameManager.ChangeState(GameState.Ready);

            revivalCount = 3;

            // The FirstInGame PlayerPrefs flag shows the tutorial only on the first run on this
            // device; it is saved at once rather than at application quit.
            if (PlayerPrefs.GetInt("FirstInGame", 0) == 0)
            {
                tutorialPanel.SetActive(true);
                PlayerPrefs.SetInt("FirstInGame", 1);
                PlayerPrefs.Save();
            }
            // Holds the countdown until the tutorial panel is deactivated; if the panel was never
            // shown, the condition already holds.
            yield return new WaitUntil(() => !tutorialPanel.activeSelf);

            readyText.enabled = true;

            // Shows 3, 2 and 1 a second apart, then 0 for a tenth of a second, so Playing starts
            // about 3.1 seconds after the tutorial closes.
            readyText.text = "3";
            yield return new WaitForSeconds(1f);

            readyText.text = "2";
            yield return new WaitForSeconds(1f);

            readyText.text = "1";
            yield return new WaitForSeconds(1f);

            readyText.text = "0";
            yield return new WaitForSeconds(0.1f);

            readyText.enabled = false;

            GameManager.ChangeState(GameState.Playing);

            // The coin label is filled once play starts and is refreshed afterwards only by
            // RevivalCost.
            coinText.text = PlayerData.Instance.Coin.ToString();
        }

        private void OnEnable()
        {
            // Subscribing here and unsubscribing in OnDisable keeps the static event from calling
            // a disabled or destroyed manager after a scene reload.
            GameManager.GameOverEvent += GameOver;
        }

        private void OnDisable()
        {
            GameManager.GameOverEvent -= GameOver;
        }

        private void Update()
        {
            // Escape toggles between the pause panel and play; in any other state it does nothing.
            if (Input.GetKeyDown(KeyCode.Escape) && GameManager.GameState == GameState.Playing)
            {
                ShowPause();
            }
            else if (Input.GetKeyDown(KeyCode.Escape) && GameManager.GameState == GameState.Pause)
            {
                OnResume();
            }
        }

        public void ShowDistToOilBox(float val)
        {
            // Expects a fraction from 0 to 1; values outside are clamped, so 1.3 fills the slider
            // fully.
            val = Mathf.Clamp(val, 0, 1);
            distSilder.value = val;
        }

        public void ShowVelocity(float val)
        {
            // The cast truncates toward zero, so 59.9 is shown as 59.
            velorityText.text = ((int)val).ToString();
        }

        public void ShowRemainingOil(float val)
        {
            val = Mathf.Clamp(val, 0, 1);
            RemainingOilBar.fillAmount = val;
        }

        public void ShowStealth(float val)
        {
            val = Mathf.Clamp(val, 0, 1);

            // The button becomes clickable and the Animator runs only when the clamped value
            // reaches 1; anything less, such as 0.99, disables both. The enabled checks write the
            // Animator flag only when it changes.
            if (val >= 1)
            {
                stealthBtn.interactable = true;
                if (!stealthAnim.enabled)
                {
                    stealthAnim.enabled = true;
                }
            }
            else
            {
                stealthBtn.interactable = false;
                if (stealthAnim.enabled)
                {
                    stealthAnim.enabled = false;
                }
            }

            stealthBar.fillAmount = val;
        }

        public void ShowSprint(float val)
        {
            val = Mathf.Clamp(val, 0, 1);

            // Same rule as ShowStealth, applied to the sprint bar, button and Animator.
            if (val >= 1)
            {
                sprintBtn.interactable = true;
                if (!sprintAnim.enabled)
                {
                    sprintAnim.enabled = true;
                }
            }
            else
            {
                sprintBtn.interactable = false;
                if (sprintAnim.enabled)
                {
                    sprintAnim.enabled = false;
                }
            }

            sprintBar.fillAmount = val;
        }
        
        public void SetStealthBar(bool flag)
        {
            // Toggles the whole parent object of the stealth bar, not just the bar image.
            stealthBar.transform.parent.gameObject.SetActive(flag);
        }

        public void ShowOverTips(int count)
        {
            // Deactivating before reactivating re-enables the object's components, so the tip
            // replays even if it is still visible from the previous combo.
            goOverTips.SetActive(false);
            // The combo count is inserted into a rich-text string whose second line is drawn in
            // white.
            goOverTips.GetComponent<Text>().text = string.Format("完美超车\n<color=\"#FFFFFF\"> Combo  X{0} </color> ", count);
            goOverTips.SetActive(true);
        }

        #region Pause, Start, Over
        public void ShowPause()
        {
            // Random.Range with float bounds yields a value from 0 to 100, so roughly 30% of
            // pauses request an interstitial through SDK_Manager.
            if (Random.Range(0f, 100f) < 30f)
            {
                SDK_Manager.instance.ShowInsert();
            }
            pausePanel.SetActive(true);
            GameManager.ChangeState(GameState.Pause);
        }

        public void OnResume()
        {
            AudioManager.Instance.PlaySFX(clickClip);
            pausePanel.SetActive(false);
            GameManager.ChangeState(GameState.Playing);
        }

        public void OnRestart()
        {
            AudioManager.Instance.PlaySFX(clickClip);
            // Reloads the current scene by build index, which restarts the run and resets
            // revivalCount.
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }

        public void OnBackLobby()
        {
            AudioManager.Instance.PlaySFX(clickClip);
            // The interstitial is requested only when leaving while paused; OnGet and OnDGet also
            // arrive here and skip it unless the state is Pause.
            if (GameManager.GameState == GameState.Pause)
            {
                SDK_Manager.instance.ShowInsert();
            }
            SceneManager.LoadScene("Lobby");
        }
        #endregion

        #region Revival 

        /// <summary>
        /// Handler for GameManager.GameOverEvent, subscribed in OnEnable.
        /// </summary>
        public void GameOver()
        {
            if (revivalCount > 0)
            {
                revivalPanel.SetActive(true);

                // Started by name so both revival paths can stop it with StopCoroutine("Timer");
                // that string form stops only coroutines started by the same name.
                StartCoroutine("Timer");

                // The paid button is disabled below 500 coins, matching the 500 that RevivalCost
                // deducts; with 499 coins it stays disabled.
                if (PlayerData.Instance.Coin < 500)
                {
                    btnCost.interactable = false;
                }
                else
                {
                    btnCost.interactable = true;
                }
            }
            else
            {
                GiveupRevival();
            }

        }
        
        /// <summary>
        /// Revives for 500 coins and updates the coin label, then opens the pause panel so play
        /// continues only through OnResume.
        /// </summary>
        public void RevivalCost()
        {
            AudioManager.Instance.PlaySFX(clickClip);
            AudioManager.Instance.PlaySFX(coinClip);

            PlayerData.Instance.Coin -= 500;
            coinText.text = PlayerData.Instance.Coin.ToString();
            revivalCount -= 1;
            StopCoroutine("Timer");
            playerCar.Revival();
            revivalPanel.SetActive(false);
            ShowPause();
        }

        /// <summary>
        /// Revives after requesting a video through SDK_Manager, spending no coins, and like
        /// RevivalCost it ends in the Pause state via ShowPause.
        /// </summary>
        public void RevivalFree()
        {
            SDK_Manager.instance.ShowVideoStatic();
            AudioManager.Instance.PlaySFX(clickClip);

            revivalCount -= 1;
            StopCoroutine("Timer");
            playerCar.Revival();
            revivalPanel.SetActive(false);
            GameManager.ChangeState(GameState.Playing);
            ShowPause();
        }

        /// <summary>
        /// Reached from GameOver with no revivals left, when Timer runs out, or when called
        /// directly. It requests one ad: a native ad about 30% of the time, otherwise an
        /// interstitial.
        /// </summary>
        public void GiveupRevival()
        {
            if (Random.Range(0f, 100f) < 30f)
            {
                SDK_Manager.instance.ShowNative();
            }
            else
            {
                SDK_Manager.instance.ShowInsert();
            }
            revivalPanel.SetActive(false);
            gameoverPanel.SetActive(true);

            // Score is four points per unit of Distance plus 200 per best combo, and the reward is
            // score divided by 123, truncated. For example, Distance 100.5 gives dist 402, a best
            // combo of 3 adds 600 for a score of 1002, and 1002/123 ≈ 8.15 gives a reward of 8.
            int dist = (int)(playerCar.Distance * 4);
            int score = dist + playerCar.MaxContinuousOverCount * 200;
            m_reward = (int)(score / 123f);
            scoreVal.text = score.ToString();
            distVal.text = dist.ToString() + "m";
            continuousOverVal.text = playerCar.MaxContinuousOverCount.ToString();
            rewardVal.text = m_reward.ToString();
        }

        IEnumerator Timer()
        {
            // Counts the label from 5 down to 0, one step per second, then waits half a second, so
            // an unanswered revival panel gives up about 5.5 seconds after opening.
            int val = 5;
            timerVal.text = val.ToString();

            while (val > 0)
            {
                yield return new WaitForSeconds(1);
                val--;
                timerVal.text = val.ToString();
            }

            yield return new WaitForSeconds(0.5f);

            GiveupRevival();
        }
        #endregion

        public void OnGet()
        {
            AudioManager.Instance.PlaySFX(clickClip);
            AudioManager.Instance.PlaySFX(coinClip);

            // Credits the base reward, then leaves for the Lobby.
            PlayerData.Instance.Coin += m_reward;

            OnBackLobby();
        }

        public void OnDGet()
        {
            SDK_Manager.instance.ShowVideoStatic();
            AudioManager.Instance.PlaySFX(clickClip);
            AudioManager.Instance.PlaySFX(coinClip);

            // Credits double the reward after requesting a video, such as 16 coins for a reward of
            // 8.
            PlayerData.Instance.Coin += m_reward * 2;

            OnBackLobby();
        }
    }
}
