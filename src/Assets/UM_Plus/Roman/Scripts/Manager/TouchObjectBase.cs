/*
 * Base for touch receivers. Each instance registers with TouchManager while enabled and
 * unregisters when disabled. It carries the priority and force flag that TouchManager sorts by and
 * stops on, and it forwards a confirmed touch to one externally set callback.
 */
using UnityEngine;
using PelbeLor.Library.Unity;

namespace PelbeLor
{
    public abstract class TouchObjectBase : MonoBehaviour, ITouchable
    {
        private int m_priority = 0;
        private TouchCallbackFunction m_touchCallbackFunction;
        /// <summary>
        /// Defaults to true, so a hit stops dispatch to lower-priority objects unless
        /// SetForce(false) is called.
        /// </summary>
        private bool m_isForce = true;
        void OnEnable()
        {
            TouchManager.Instance.AddTouchObject(this);
        }

        void OnDisable()
        {
            TouchManager.Instance.RemoveTouchObject(this);
        }

        void OnApplicationQuit()
        {
            Destroy(this);
        }

        public abstract bool NotifyTouch(TouchPhase phase, Vector3 pos);

        public virtual int GetPriority()
        {
            return m_priority;
        }

        /// <summary>
        /// Does not flag a re-sort by itself; TouchUtility calls SetNeedSort after setting it.
        /// </summary>
        public void SetPriority(int priority)
        {
            m_priority = priority;
        }

        public bool IsForce()
        {
            return m_isForce;
        }

        public void SetForce(bool isForce)
        {
            m_isForce = isForce;
        }

        /// <summary>
        /// Only one callback is kept; a new one replaces the old.
        /// </summary>
        public void SetCallbackFunction(TouchCallbackFunction callback)
        {
            m_touchCallbackFunction = callback;
        }

        /// <summary>
        /// Subclasses call this once they decide the touch applies; nothing happens while no
        /// callback is set.
        /// </summary>
        protected virtual void touch(TouchPhase phase, Vector3 pos)
        {
            if (null != m_touchCallbackFunction)
            {
                m_touchCallbackFunction(phase, pos);
            }
        }
    }
}
