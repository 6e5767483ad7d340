/*
 * Shared PlayerPrefs keys and the stat maxima that the lobby divides by to fill its stat bars.
 */
namespace LegendaryKart
{
    public class MyConst
    {
        public const string MUSIC_KEY = "MusicSwitch";
        public const string SOUND_KEY = "SoundSwitch";
        public const string SHOCK_KEY = "ShockSwitch";

        /// <summary>
        /// A car whose stat equals one of these values fills that stat's bar completely.
        /// </summary>
        public const float FULL_MAXSPEED = 45.6f;
        public const float FULL_ACCELERATE = 5.32f;
        public const float FULL_SPRINTINTERVAL = 10f;
        public const float FULL_OVERRANGE = 1f;
        public const float FULL_STEALTHINTERVAL = 8f;

        public const string CAR_KEY = "MyCar";
        public const string COIN_KEY = "Coin";

        public const string LUCKY_KEY = "LuckyCount";
    }
}
