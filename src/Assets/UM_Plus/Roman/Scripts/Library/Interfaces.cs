/*
 * Declares callback delegates and two contracts: ITouchable takes touch phases and positions and
 * carries a priority and a callback, and IUI closes, gives a depth and answers back presses.
 */
using UnityEngine;

namespace PelbeLor
{
    public delegate void VoidCallback();
    public delegate void BoolCallback(bool value);
    public delegate void TouchCallbackFunction(TouchPhase phase, Vector3 pos);

    public interface ITouchable
    {
        bool NotifyTouch(TouchPhase phase, Vector3 pos);
        bool IsForce();
        int GetPriority();
        void SetPriority(int priority);
        void SetCallbackFunction(TouchCallbackFunction callback);
    }

    public interface IUI
    {
        void Close();
        int GetDepth();
        void BackClose();
        bool OnBackPressed();
    }
}
