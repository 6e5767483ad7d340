/*
 * Holds player progress across scene loads: the first instance becomes Instance and survives via
 * DontDestroyOnLoad, and later copies are destroyed at once. Coins and the daily lucky count are
 * read from PlayerPrefs on every access.
 */
using UnityEngine;

namespace LegendaryKart
{
    public class PlayerData : MonoBehaviour
    {
        public static PlayerData Instance;

        [SerializeField]
        private CarAttr[] carAttrs;

        [SerializeField]
        private int m_initCoin = 0;

        private int coin;


        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                DestroyImmediate(gameObject);
            }
        }

        public int SelectCarID
        {
            get; set;
        }

        public CarAttr GetCarAttr(int index)
        {
            return carAttrs[index];
        }

        public int Coin
        {
            // Falls back to m_initCoin until a coin value has been saved; the setter saves
            // immediately.
            get { return PlayerPrefs.GetInt(MyConst.COIN_KEY, m_initCoin); }
            set
            {
                this.coin = value;
                PlayerPrefs.SetInt(MyConst.COIN_KEY, coin);
                PlayerPrefs.Save();
            }
        }

        public int LuckyCount
        {
            get
            {
                // When DateManager.IsToday() is false, the count is reset to 3 before it is read.
                if (!DateManager.IsToday())
                {
                    PlayerPrefs.SetInt(MyConst.LUCKY_KEY, 3);
                }
                return PlayerPrefs.GetInt(MyConst.LUCKY_KEY, 0);
            }
            set
            {
                PlayerPrefs.SetInt(MyConst.LUCKY_KEY, value);
                PlayerPrefs.Save();
            }
        }

        void Start()
        {
            // CAR_KEY + 0 appends the digit, so the entry for car 0 is set to 1 only if it was
            // never written.
            if (!PlayerPrefs.HasKey(MyConst.CAR_KEY + 0))
            {
                PlayerPrefs.SetInt(MyConst.CAR_KEY + 0, 1);
            }
        }
    }
}
