/*
 * Persistent audio singleton with one AudioSource for background music and another for sound
 * effects. The first instance survives scene loads, and any later copy destroys itself immediately
 * in Awake. In Start, volumes are read from the music and sound PlayerPrefs keys with a default of
 * 1, so the stored integers are clamped to 0..1 and work as on/off switches.
 */
using UnityEngine;

namespace LegendaryKart {
    public class AudioManager : MonoBehaviour
    {
        public static AudioManager Instance;

        [SerializeField]
        AudioSource bgSource;
        [SerializeField]
        AudioSource sdSource;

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

        private void Start()
        {
            ChangeVolumeBgm(PlayerPrefs.GetInt(MyConst.MUSIC_KEY, 1));
            ChangeVolumeSFX(PlayerPrefs.GetInt(MyConst.SOUND_KEY, 1));
        }

        public void ReplayBgm()
        {
            bgSource.Stop();
            bgSource.Play();
        }
        public void PlayBgm()
        {
            bgSource.Play();
        }
        public void PauseBgm()
        {
            bgSource.Pause();
        }
        public void PlaySFX(AudioClip clip)
        {
            sdSource.PlayOneShot(clip);
        }
        /// <summary>
        /// Unlike the one-shot overload, this replaces sdSource's clip and then starts or stops it,
        /// so one ongoing sound can be controlled and queried through IsPlayingSFX.
        /// </summary>
        public void PlaySFX(AudioClip clip, bool flag)
        {
            sdSource.clip = clip;
            if (flag)
                sdSource.Play();
            else
                sdSource.Stop();
        }
        public bool IsPlayingSFX()
        {
            return sdSource.isPlaying;
        }
        public void ChangeVolumeBgm(float val)
        {
            // Values outside 0..1 are clamped; for example, 1.7 becomes 1 and -2 becomes 0.
            val = Mathf.Clamp01(val);
            bgSource.volume = val;
        }
        public void ChangeVolumeSFX(float val)
        {
            val = Mathf.Clamp01(val);
            sdSource.volume = val;
        }
    }
}
