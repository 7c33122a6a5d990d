/*
 * Touch receiver that reacts only when the world touch point lies inside its 2D collider,
 * reporting a hit only then.
 */
using UnityEngine;

namespace PelbeLor
{
    public class TouchColliderObject : TouchObjectBase
    {
        public override bool NotifyTouch(TouchPhase phase, Vector3 pos)
        {
            bool isTouch = false;
            if(collider2D.OverlapPoint(pos))
            {
                isTouch = true;
                touch(phase, pos);
            }
            return isTouch;
        }
    }
}
