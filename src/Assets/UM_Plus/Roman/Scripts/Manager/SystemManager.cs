/*
 * Hub for app-level events: other managers register callbacks for the back key, application pause
 * and game pause/resume, and this singleton invokes each list in registration order when the event
 * happens. Initialize creates the lists and starts a coroutine that polls Escape every frame. It
 * must run before any Set*Callback call, since the lists are null until then. Game pause works by
 * setting Time.timeScale to 0, which IsPaused reads back.
 */
using UnityEngine;
using PelbeLor.Library.Unity;
using System.Collections.Generic;
using System.Collections;
using System;

namespace PelbeLor
{
    public class SystemManager : TMonoSingleton<SystemManager>
    {
        #region Fields
        private List<VoidCallback> m_onBackPressCallback;
        private List<BoolCallback> m_onApplicationPauseCallback;
        private List<VoidCallback> m_onUpdatePauseCallback;
        private List<VoidCallback> m_onUpdateResumeCallback;
        #endregion

        #region Properties
        /// <summary>
        /// Only an exact 0 counts as paused; any other scale counts as running.
        /// </summary>
        public bool IsPaused
        {
            get { return (0.0f == Time.timeScale); }
        }
        #endregion

        public override void Initialize()
        {
            m_onBackPressCallback = new List<VoidCallback>();
            m_onApplicationPauseCallback = new List<BoolCallback>();
            m_onUpdatePauseCallback = new List<VoidCallback>();
            m_onUpdateResumeCallback = new List<VoidCallback>();

            StartCoroutine(PauseCoroutine());
        }

        /// <summary>
        /// Unity message; forwards pauseStatus to every registered callback, and the null check
        /// covers a pause arriving before Initialize.
        /// </summary>
        void OnApplicationPause(bool pauseStatus)
        {
            if (null != m_onApplicationPauseCallback)
            {
                foreach (BoolCallback call in m_onApplicationPauseCallback)
                {
                    call(pauseStatus);
                }
            }
        }

        /// <summary>
        /// After a handled press, further presses are ignored for 0.2 seconds; because Input.GetKey
        /// reads the held state, holding Escape fires about every 0.2 s.
        /// </summary>
        private IEnumerator PauseCoroutine()
        {
            DateTime delayTime = DateTime.UtcNow;
            
            while (true)
            {
                if (delayTime <= DateTime.UtcNow && Input.GetKey(KeyCode.Escape))
                {
                    // Chartboost gets the key first; if it reports handled, no registered callback
                    // runs, but the 0.2 s wait still restarts.
                    if (!DRABEROAdManager.Instance.OnBackPressed() && null != m_onBackPressCallback)
                    {
                        foreach(VoidCallback callback in m_onBackPressCallback)
                        {
                            callback();
                        }
                    }
                    delayTime = DateTime.UtcNow.AddSeconds(0.2f);
                }
                
                yield return null;
            }
        }

        public void Pause()
        {
            // With timeScale 0, Time.deltaTime is 0, so deltaTime-based logic such as
            // TouchManager's delay stands still until Resume.
            Time.timeScale = 0;//Pause
            if (null != m_onUpdatePauseCallback)
            {
                foreach (VoidCallback call in m_onUpdatePauseCallback)
                {
                    call();
                }
            }
        }

        public void Resume()
        {
            // Always restores scale 1, not any earlier value.
            Time.timeScale = 1;//Resume
            if (null != m_onUpdateResumeCallback)
            {
                foreach (VoidCallback call in m_onUpdateResumeCallback)
                {
                    call();
                }
            }
        }

        public void Quit()
        {
            Application.Quit();
        }

        /// <summary>
        /// A delegate already in the list is not added again; these lists have no removal method in
        /// this class.
        /// </summary>
        public void SetOnBackPressCallback(VoidCallback callback)
        {
            if (null == m_onBackPressCallback.Find(x => x == callback))
            {
                m_onBackPressCallback.Add(callback);
            }
        }

        public void SetOnApplicationPauseCallback(BoolCallback callback)
        {
            if (null == m_onApplicationPauseCallback.Find(x => x == callback))
            {
                m_onApplicationPauseCallback.Add(callback);
            }
        }

        public void SetOnUpdatePauseCallback(VoidCallback callback)
        {
            if (null == m_onUpdatePauseCallback.Find(x => x == callback))
            {
                m_onUpdatePauseCallback.Add(callback);
            }
        }

        public void SetOnUpdateResumeCallback(VoidCallback callback)
        {
            if (null == m_onUpdateResumeCallback.Find(x => x == callback))
            {
                m_onUpdateResumeCallback.Add(callback);
            }
        }
    }
}
