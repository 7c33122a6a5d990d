/*
 * Static helpers that attach a touch callback and priority to an object's touch component, found
 * by object name or given directly, and mark TouchManager's list for re-sorting.
 */
using UnityEngine;
using PelbeLor;
using PelbeLor.Library.Unity;

public class TouchUtility
{
    public static void SetCallback(string name, TouchCallbackFunction callback, int priority = 0)
    {
        // GameObject.Find returns null when no active object has this name, and then nothing is
        // set.
        GameObject target = GameObject.Find(name);

        if (null == target)
        {
            return;
        }

        SetCallback(target, callback, priority);
    }

    public static void SetCallback(GameObject gameObject, TouchCallbackFunction callback, int priority = 0)
    {
        ITouchable target = null;

        // TouchColliderObject wins when both components are present; an object with neither is
        // left unchanged.
        if (null != gameObject.GetComponent<TouchColliderObject>())
        {
            target = gameObject.GetComponent<TouchColliderObject>();
        }
        else if (null != gameObject.GetComponent<TouchAllObject>())
        {
            target = gameObject.GetComponent<TouchAllObject>();
        }

        if (target == null)
        {
            return;
        }

        target.SetCallbackFunction(callback);

        target.SetPriority(priority);
        TouchManager.Instance.SetNeedSort();
    }
}
