/*
 * Two AudioSources added in Awake split the work: one plays one-shot effects, the other holds one
 * background track. The on/off switches are PlayerPrefs ints that default to on and are read on
 * every call. Awake also sets GlobalDelegate.OnButtonClick to play the click effect, so this
 * component must be awake before any button handler invokes it.
 */
using UnityEngine;

namespace LuaFramework
{
    /// <summary>
    /// Sound effects and background music. Both switches are kept in PlayerPrefs, so every page
    /// shows the same state.
    /// </summary>
    public class SoundManager : Manager
    {
        const string SOUND_EFFECT_KEY = "SoundEffect";
        const string BACK_SOUND_KEY = "BackSound";

        AudioSource effectSource;
        AudioSource backSource;

        void Awake()
        {
            effectSource = gameObject.AddComponent<AudioSource>();
            backSource = gameObject.AddComponent<AudioSource>();
            GlobalDelegate.OnButtonClick = () => Play("Sounds/sound_click", Vector3.zero, 1f, true);
        }

        public void Play(string name, Vector3 position, float volume, bool isSoundEffect)
        {
            // Only calls flagged as effects check the effect switch; other clips play regardless,
            // through the same effect source.
            if (isSoundEffect && !CanPlaySoundEffect()) return;
            effectSource.PlayOneShot(Resources.Load<AudioClip>(name), volume);
        }

        /// <summary>
        /// Sets the track and starts it when music is on.
        /// </summary>
        public void PlayBacksound(string name, bool canPlay, bool loop)
        {
            backSource.loop = loop;
            backSource.clip = Resources.Load<AudioClip>(name);
            if (canPlay && CanPlayBackSound())
            {
                backSource.Play();
            }
        }

        public void SetSoundEffect(bool canPlay)
        {
            PlayerPrefs.SetInt(SOUND_EFFECT_KEY, canPlay ? 1 : 0);
        }

        public void SetPlayBackSound(bool canPlay)
        {
            PlayerPrefs.SetInt(BACK_SOUND_KEY, canPlay ? 1 : 0);
            // Turning music back on does not restart it; that takes another PlayBacksound call.
            if (!canPlay) backSource.Stop();
        }

        public bool CanPlaySoundEffect()
        {
            return PlayerPrefs.GetInt(SOUND_EFFECT_KEY, 1) != 0;
        }

        public bool CanPlayBackSound()
        {
            return PlayerPrefs.GetInt(BACK_SOUND_KEY, 1) != 0;
        }

        public bool IsBackSoundPlaying()
        {
            return backSource.isPlaying;
        }
    }
}
