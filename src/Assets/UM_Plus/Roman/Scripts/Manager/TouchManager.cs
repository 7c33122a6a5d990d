/*
 * Routes single-touch or left-mouse input to registered ITouchable objects in descending priority
 * and records the time of the latest input, which DRABEROAdManager reads for its idle ads. Objects
 * add and remove themselves, which only flags the list; sorting happens lazily on the next input.
 * Each frame Update checks the enabled flag and a start delay, then reads input. It skips dispatch
 * when UICamera.Raycast hits, converts the screen point to a z=0 world point through Camera.main
 * and stops at the first forced object that reports a hit. Initialize also registers
 * UpdateLastTouchTime as a SystemManager back-press callback.
 */
using UnityEngine;
using PelbeLor.Library.Unity;
using System.Collections.Generic;
using System;
using PelbeLor.Library;
using UnionAssets.FLE;

namespace PelbeLor
{
    public class TouchManager : TMonoSingleton<TouchManager>
    {
        #region Fields
        List<ITouchable> m_touchObjectList = new List<ITouchable>();
        private DateTime m_lastTouchTime;
        private bool m_isNeedSort = false;
        /// <summary>
        /// Input is ignored entirely until isTouchEnabled is set true.
        /// </summary>
        private bool m_isTouchEnabled = false;
        private float m_delay = 0;
        #endregion
        #region Properties
        public DateTime LastTouchTime { get { return m_lastTouchTime; } }
        public bool isTouchEnabled
        {
            set { m_isTouchEnabled = value; }
            get { return m_isTouchEnabled; }
        }
        #endregion
        #region Unity Messages
        void OnDestroy()
        {
            clearTouchList();
        }
        #endregion
        /// <summary>
        /// Ignores input for the next 0.5 seconds of scaled time; while Time.timeScale is 0 the
        /// countdown doesn't advance.
        /// </summary>
        public void SetDelay()
        {
            m_delay = 0.5f;
        }
        #region Implements TMonoSingleton Abstract function
        public override void Initialize()
        {
            m_lastTouchTime = DateTime.UtcNow;
            SystemManager.Instance.SetOnBackPressCallback(UpdateLastTouchTime);
        }
        /// <summary>
        /// Called after ads close and on back presses, so that time does not count as idle.
        /// </summary>
        public void UpdateLastTouchTime()
        {
            m_lastTouchTime = DateTime.UtcNow;
        }

        void Update()
        {
            if (!m_isTouchEnabled)
            {
                return;
            }

            if (0.0f < m_delay)
            {
                m_delay -= Time.deltaTime;
                return;
            }

            bool isTouch = false;
            Vector3 touchPos = new Vector3();
            TouchPhase phase = TouchPhase.Canceled;

            //Check Phone's Touch
            if (Input.touchCount == 1)
            {
                isTouch = true;
                touchPos = Input.GetTouch(0).position;
                phase = Input.GetTouch(0).phase;
            }
            //Check Mouse
            if (Input.GetMouseButtonDown(0))
            {
                isTouch = true;
                touchPos = Input.mousePosition;
                phase = TouchPhase.Began;
            }
            else if (Input.GetMouseButtonUp(0))
            {
                isTouch = true;
                touchPos = Input.mousePosition;
                phase = TouchPhase.Ended;
            }

            if (isTouch)
            {
                // Any input updates the idle time, even when it lands on UI and no object is
                // notified.
                m_lastTouchTime = DateTime.UtcNow;
                if (m_isNeedSort)
                {
                    sortTouchList();
                }

                RaycastHit hit;
                if (!UICamera.Raycast(touchPos, out hit))
                {
                    // The point is projected at the near clip plane and then flattened to z=0 for
                    // the 2D colliders.
                    touchPos.z = Camera.main.nearClipPlane;
                    Vector3 pos = Camera.main.ScreenToWorldPoint(touchPos);
                    pos.z = 0.0f;

                    foreach (ITouchable touchObj in m_touchObjectList)
                    {
                        // With priorities 5, 2 and 0, all forced, a hit on the priority-5 object
                        // ends dispatch while a miss passes on to 2; a non-forced object handles
                        // the touch and still lets lower ones see it.
                        if (touchObj.NotifyTouch(phase, pos) && touchObj.IsForce())
                        {
                            break;
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Dialog result handler: detaches itself from the dispatcher, then quits the application
        /// when the result is YES.
        /// </summary>
        private void OnExitDialogClose(CEvent e)
        {
            e.dispatcher.removeEventListener("complete", OnExitDialogClose);

            switch ((MNDialogResult)((int)e.data))
            {
                case MNDialogResult.YES:
                    Application.Quit();
                    break;
                case MNDialogResult.NO:
                    break;
            }
        }

        /// <summary>
        /// Duplicates are ignored; any actual change marks the list for re-sorting.
        /// </summary>
        public void AddTouchObject(ITouchable touchObject)
        {
            if (null == m_touchObjectList.Find(x => x == touchObject))
            {
                m_touchObjectList.Add(touchObject);
                m_isNeedSort = true;
            }
        }

        public void RemoveTouchObject(ITouchable touchObject)
        {
            if (null != m_touchObjectList.Find(x => x == touchObject))
            {
                m_touchObjectList.Remove(touchObject);
                m_isNeedSort = true;
            }
        }

        private void sortTouchList()
        {
            m_touchObjectList.Sort(delegate (ITouchable x, ITouchable y)
            {
                // y minus x orders higher priority first: priorities 0, 5, 2 become 5, 2, 0.
                return y.GetPriority() - x.GetPriority();
            });

            m_isNeedSort = false;
        }

        public void SetNeedSort()
        {
            m_isNeedSort = true;
        }

        private void clearTouchList()
        {
            m_touchObjectList.Clear();
        }
    }
}
