/*
 * Runs the lobby: a main panel, a car-select carousel and modal dialogs for unlocking, upgrading,
 * settings and the lucky reward. Each car's level is stored in PlayerPrefs under CAR_KEY plus its
 * index, where 0 means locked, unlocking sets 1 and upgrades stop at 10. One open dialog is
 * tracked in m_CurrentDialog, so Escape closes it before doing anything else. Starting a race
 * writes SelectCarID and loads the Game scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

namespace LegendaryKart
{
    public class LobbyManager : MonoBehaviour
    {
        [SerializeField]
        private GameObject mainPanel;
        [SerializeField]
        private GameObject selectPanel;
        [SerializeField]
        private GameObject luckyDialog;
        [SerializeField]
        private GameObject settingDialog;
        [SerializeField]
        private GameObject upgradeDialog;
        [SerializeField]
        private GameObject unlockDialog;

        [SerializeField]
        private Transform musicSwitch;
        [SerializeField]
        private Transform soundSwitch;
        [SerializeField]
        private Transform shockSwitch;

        [SerializeField]
        private GameObject[] carModels;

        [SerializeField]
        private Image speedVal;
        [SerializeField]
        private Image accelerateVal;
        [SerializeField]
        private Image sprintVal;
        [SerializeField]
        private Image overRangeVal;
        [SerializeField]
        private Image stealthVal;

        [SerializeField]
        private Text priceText;
        [SerializeField]
        private Text skillNameText;
        [SerializeField]
        private Button btnUpgrade;
        [SerializeField]
        private DOTweenAnimation camAxisAnim;
        [SerializeField]
        private Text tipsText;
        [SerializeField]
        private Text coinText;
        [SerializeField]
        private GameObject goBtnMore;

        /// <summary>
        /// The dialog that Escape or CloseDialog will close; null when none is open.
        /// </summary>
        private GameObject m_CurrentDialog;

        /// <summary>
        /// Index of the car shown in the carousel, used for every unlock, upgrade and start action.
        /// </summary>
        private int carIndex;

        [SerializeField]
        private AudioClip clickClip;
        [SerializeField]
        private AudioClip upgradeClip;
        [SerializeField]
        private AudioClip coinClip;

        private void Start()
        {
            coinText.text = PlayerData.Instance.Coin.ToString();
            // Hides the button for the lucky reward once no rewards remain.
            if (PlayerData.Instance.LuckyCount <= 0)
                goBtnMore.SetActive(false);
            AudioManager.Instance.PlayBgm();
            AudioManager.Instance.PlaySFX(null);
        }

        private void Update()
        {
            // Escape closes an open dialog first; otherwise the main panel hands it to the SDK and
            // the select panel returns to the main panel.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (m_CurrentDialog != null)
                {
                    CloseDialog();
                    return;
                }

                if (mainPanel.activeSelf)
                {
                    SDK_Manager.instance.OnPressBack();
                }

                else if (selectPanel.activeSelf)
                {
                    OnBack();
                }
            }
        }

        public void OnGameStart()
        {
            AudioManager.Instance.PlaySFX(clickClip);
            mainPanel.SetActive(false);
            selectPanel.SetActive(true);
            carIndex = PlayerData.Instance.SelectCarID;
            ShowCarInfo(carIndex);
        }

        /// <summary>
        /// Wraps around the ends: with 4 models, index 3 plus 1 becomes 0 and index 0 minus 1
        /// becomes 3. The old model is hidden before the index changes.
        /// </summary>
        public void OnArrow(int offset)
        {
            AudioManager.Instance.PlaySFX(clickClip);
            carModels[carIndex].SetActive(false);

            carIndex += offset;

            if (carIndex >= carModels.Length)
                carIndex -= carModels.Length;
            else if (carIndex < 0)
                carIndex += carModels.Length;

            ShowCarInfo(carIndex);
        }

        public void OnUpgradeDialog()
        {
            AudioManager.Instance.PlaySFX(clickClip);
            upgradeDialog.SetActive(true);
            m_CurrentDialog = upgradeDialog;
            upgradeDialog.transform.Find("Frame/TxtCost").GetComponent<Text>().text = PlayerData.Instance.GetCarAttr(carIndex).UpCost.ToString();
        }

        public void OnUpgrade()
        {
            AudioManager.Instance.PlaySFX(clickClip);
            if (PlayerData.Instance.Coin >= PlayerData.Instance.GetCarAttr(carIndex).UpCost)
            {
                AudioManager.Instance.PlaySFX(coinClip);
                AudioManager.Instance.PlaySFX(upgradeClip);
                PlayerData.Instance.Coin -= PlayerData.Instance.GetCarAttr(carIndex).UpCost;
                // The key is the prefix followed by the index, one entry per car.
                int carLevel = PlayerPrefs.GetInt(MyConst.CAR_KEY + carIndex, 0);
                carLevel++;
                PlayerPrefs.SetInt(MyConst.CAR_KEY + carIndex, carLevel);

                CloseDialog();
                ShowCarInfo(carIndex);
            }
            else
            {
                tipsText.text = "金币不足";
                // Turning the tips object off and on again reactivates it even while it is already
                // shown.
                tipsText.gameObject.SetActive(false);
                tipsText.gameObject.SetActive(true);
            }
        }

        public void OnSelectCar()
        {
            AudioManager.Instance.PlaySFX(clickClip);
            // Only a locked car opens the unlock dialog; clicking an owned car does nothing.
            if (PlayerPrefs.GetInt(MyConst.CAR_KEY + carIndex, 0) == 0)
            {
                unlockDialog.SetActive(true);
                m_CurrentDialog = unlockDialog;
                unlockDialog.transform.Find("Frame/TxtCost").GetComponent<Text>().text = PlayerData.Instance.GetCarAttr(carIndex).Price.ToString();
            }
        }

        public void OnUnlock()
        {
            AudioManager.Instance.PlaySFX(clickClip);
            if (PlayerData.Instance.Coin >= PlayerData.Instance.GetCarAttr(carIndex).Price)
            {
                AudioManager.Instance.PlaySFX(coinClip);
                PlayerData.Instance.Coin -= PlayerData.Instance.GetCarAttr(carIndex).Price;
                // Unlocking sets the level to 1, which enables upgrades.
                PlayerPrefs.SetInt(MyConst.CAR_KEY + carIndex, 1);

                CloseDialog();
                ShowCarInfo(carIndex);
            }
            else
            {
                tipsText.text = "金币不足";
                tipsText.gameObject.SetActive(false);
                tipsText.gameObject.SetActive(true);
            }
        }

        public void ShowCarInfo(int index)
        {
            carModels[carIndex].SetActive(true);

            var theAttr = PlayerData.Instance.GetCarAttr(index);
            // Level is read from PlayerPrefs each time before the stats are shown.
            theAttr.Level = PlayerPrefs.GetInt(MyConst.CAR_KEY + carIndex, 0);

            // Bars are stat divided by the MyConst maximum: a speed of 22.8 fills half the bar.
            speedVal.fillAmount = theAttr.Speed / MyConst.FULL_MAXSPEED;
            accelerateVal.fillAmount = theAttr.Accelerate / MyConst.FULL_ACCELERATE;
            sprintVal.fillAmount = theAttr.SprintInterval / MyConst.FULL_SPRINTINTERVAL;
            overRangeVal.fillAmount = theAttr.OverRange / MyConst.FULL_OVERRANGE;
            stealthVal.fillAmount = theAttr.StealthInterval / MyConst.FULL_STEALTHINTERVAL;
            if (theAttr.ShieldCount > 0)
                skillNameText.text = "护盾";
            else
                skillNameText.text = "无";

            camAxisAnim.DORestart(false);
            // A locked car shows its price, pauses the camera animation and disables upgrading;
            // level 10 is the upgrade cap.
            if (theAttr.Level == 0)
            {
                priceText.transform.parent.gameObject.SetActive(true);
                priceText.text = theAttr.Price.ToString();
                camAxisAnim.DOPause();
                btnUpgrade.interactable = false;
            }
            else
            {
                priceText.transform.parent.gameObject.SetActive(false);
                camAxisAnim.DOPlay();
                btnUpgrade.interactable = true;

                if (theAttr.Level == 10)
                    btnUpgrade.interactable = false;
            }
        }

        public void OnInGame()
        {
            AudioManager.Instance.PlaySFX(clickClip);
            // A locked car cannot start a race; the tip tells the player to unlock it.
            if (PlayerPrefs.GetInt(MyConst.CAR_KEY + carIndex, 0) == 0)
            {
                tipsText.text = "车辆未解锁\n点击车辆解锁";
                tipsText.gameObject.SetActive(false);
                tipsText.gameObject.SetActive(true);
                return;
            }

            PlayerData.Instance.SelectCarID = carIndex;
            SceneManager.LoadScene("Game");
        }

        public void OnBack()
        {
            AudioManager.Instance.PlaySFX(clickClip);
            mainPanel.SetActive(true);
            selectPanel.SetActive(false);
            carModels[carIndex].SetActive(false);
        }

        /// <summary>
        /// Needs a dialog to be open, as it deactivates m_CurrentDialog; the coin text is refreshed
        /// because dialogs can spend coins.
        /// </summary>
        public void CloseDialog()
        {
            AudioManager.Instance.PlaySFX(clickClip);
            m_CurrentDialog.SetActive(false);
            m_CurrentDialog = null;
            coinText.text = PlayerData.Instance.Coin.ToString();
        }

        public void OnMore()
        {
            AudioManager.Instance.PlaySFX(clickClip);
            luckyDialog.SetActive(true);
            m_CurrentDialog = luckyDialog;
        }
        public void OnGetLucky() //幸运加成
        {
            SDK_Manager.instance.ShowVideoStatic();
            AudioManager.Instance.PlaySFX(clickClip);
            AudioManager.Instance.PlaySFX(coinClip);
            // Grants 300 coins per use and uses up one of LuckyCount; the button hides at zero.
            PlayerData.Instance.Coin += 300;

            CloseDialog();
            PlayerData.Instance.LuckyCount--;
            if (PlayerData.Instance.LuckyCount <= 0)
                goBtnMore.SetActive(false);
        }

        public void OnSetting()
        {
            AudioManager.Instance.PlaySFX(clickClip);
            settingDialog.SetActive(true);
            m_CurrentDialog = settingDialog;

            RefreshSetting(MyConst.MUSIC_KEY, musicSwitch);
            RefreshSetting(MyConst.SOUND_KEY, soundSwitch);
            RefreshSetting(MyConst.SHOCK_KEY, shockSwitch);
        }

        public void OnSwitchMusic()
        {
            AudioManager.Instance.PlaySFX(clickClip);
            int switchValue = PlayerPrefs.GetInt(MyConst.MUSIC_KEY, 1);
            // Abs(v - 1) flips 1 to 0 and 0 to 1; an unset key defaults to 1, meaning on.
            switchValue = Mathf.Abs(switchValue - 1);
            PlayerPrefs.SetInt(MyConst.MUSIC_KEY, switchValue);

            RefreshSetting(MyConst.MUSIC_KEY, musicSwitch);
            AudioManager.Instance.ChangeVolumeBgm(switchValue);
        }

        public void OnSwitchSound()
        {
            AudioManager.Instance.PlaySFX(clickClip);
            int switchValue = PlayerPrefs.GetInt(MyConst.SOUND_KEY, 1);
            switchValue = Mathf.Abs(switchValue - 1);
            PlayerPrefs.SetInt(MyConst.SOUND_KEY, switchValue);

            RefreshSetting(MyConst.SOUND_KEY, soundSwitch);
            AudioManager.Instance.ChangeVolumeSFX(switchValue);
        }

        public void OnSwitchShock()
        {
            AudioManager.Instance.PlaySFX(clickClip);
            int switchValue = PlayerPrefs.GetInt(MyConst.SHOCK_KEY, 1);
            switchValue = Mathf.Abs(switchValue - 1);
            PlayerPrefs.SetInt(MyConst.SHOCK_KEY, switchValue);

            RefreshSetting(MyConst.SHOCK_KEY, shockSwitch);
        }

        /// <summary>
        /// The switch must have children named On and Off; exactly one of them is shown.
        /// </summary>
        private void RefreshSetting(string key, Transform theSwitch)
        {
            if (PlayerPrefs.GetInt(key, 1) == 0)
            {
                theSwitch.Find("On").gameObject.SetActive(false);
                theSwitch.Find("Off").gameObject.SetActive(true);
            }
            else
            {
                theSwitch.Find("On").gameObject.SetActive(true);
                theSwitch.Find("Off").gameObject.SetActive(false);
            }
        }
    }
}
