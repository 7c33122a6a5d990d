/*
 * A singleton that keeps the sound switch in PlayerPrefs and applies it as the global
 * AudioListener volume; Initialize loads and applies it once, and ToggleSound flips, stores, saves
 * and reapplies it.
 */
using UnityEngine;
using PelbeLor.Library.Unity;

namespace PelbeLor
{
    public class OptionManager : TMonoSingleton<OptionManager>
    {
        #region Const Fields
        private const string m_kSoundEnableKey = "SoundEnable";
        #endregion

        #region Fields
        private bool m_soundEnable;
        #endregion

        #region Properties
        public bool SoundEnable { get { return m_soundEnable; } }
        #endregion

        public override void Initialize()
        {
            // A stored 1, or no stored value, reads as on; any other stored value reads as off.
            m_soundEnable = (1 == PlayerPrefs.GetInt(m_kSoundEnableKey, 1));
            applySound();
        }

        public void ToggleSound()
        {
            m_soundEnable = !m_soundEnable;
            PlayerPrefs.SetInt(m_kSoundEnableKey, m_soundEnable ? 1 : 0);
            PlayerPrefs.Save();
            applySound();
        }

        private void applySound()
        {
            AudioListener.volume = m_soundEnable ? 1.0f : 0.0f;
        }
    }
}
