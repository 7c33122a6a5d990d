/*
 * Touch receiver that handles every touch regardless of position and always reports a hit.
 */
using UnityEngine;

namespace PelbeLor
{
    public class TouchAllObject : TouchObjectBase
    {
        public override bool NotifyTouch(TouchPhase phase, Vector3 pos)
        {
            touch(phase, pos);
            return true;
        }
    }
}
