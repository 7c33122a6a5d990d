/*
 * Limits bonus shares to one per 30 minutes. The time of the last share or cancel is kept in
 * PlayerPrefs so the cooldown survives restarts. IsBonusShareEnable checks it, and BonusShare
 * posts through UM_ShareUtility before restarting the cooldown.
 */
using UnityEngine;
using System;
using PelbeLor.Library.Unity;
using PelbeLor.Library;

namespace PelbeLor
{
    public class ShareManager : TMonoSingleton<ShareManager> 
    {
        #region Const Fields
        private const string m_kLastBonusShareKey = "LastBonusShareKey";
        private const int m_kShareLimitMinute = 30;
        #endregion

        #region Fields
        private DateTime m_lastBonusShareTime;
        #endregion
        /// <summary>
        /// First run seeds the time 30 minutes back and saves it, so a bonus share is available
        /// immediately.
        /// </summary>
        public override void Initialize()
        {
            if (PlayerPrefs.HasKey(m_kLastBonusShareKey))
            {
                m_lastBonusShareTime = Utility.ConvertFromUnixTimestamp(PlayerPrefs.GetInt(m_kLastBonusShareKey));
            }
            else
            {
                m_lastBonusShareTime = DateTime.UtcNow.AddMinutes(-m_kShareLimitMinute);
                saveLastBonusShareTime();
            }
        }
        private void saveLastBonusShareTime()
        {
            PlayerPrefs.SetInt(m_kLastBonusShareKey, Utility.ConvertToUnixTimestamp(m_lastBonusShareTime));
        }
        /// <summary>
        /// True only when more than 30 minutes have passed; after a share at minute 0, the next is
        /// enabled just after minute 30.
        /// </summary>
        public bool IsBonusShareEnable()
        {
            return (m_lastBonusShareTime.AddMinutes(m_kShareLimitMinute) < DateTime.UtcNow);
        }

        /// <summary>
        /// A type other than kTwitter or kFacebook posts nothing but still starts the cooldown.
        /// </summary>
        public void BonusShare(ShareType type, string message, Texture2D texture)
        {
            switch (type)
            {
                case ShareType.kTwitter:
                    UM_ShareUtility.TwitterShare(message, texture);
                    break;

                case ShareType.kFacebook:
                    UM_ShareUtility.FacebookShare(message, texture);
                    break;
            }

            updateShareTime();
        }

        /// <summary>
        /// Cancelling also starts the 30-minute cooldown.
        /// </summary>
        public void CancelBonusShare()
        {
            updateShareTime();
        }

        private void updateShareTime()
        {
            m_lastBonusShareTime = DateTime.UtcNow;
            saveLastBonusShareTime();
        }
    }
}
