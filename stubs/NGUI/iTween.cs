// Stand-in for iTween (the animation script): ScaleTo and ShakePosition run over "time" seconds
// of game time on their target, then SendMessage "oncomplete" to "oncompletetarget"; Stop ends
// every tween without its oncomplete.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeInCirc }

    static readonly List<iTween> s_tweens = new List<iTween>();

    Hashtable m_args;
    Vector3 m_from;
    Vector3 m_to;
    bool m_isScale;
    float m_elapsed;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
            table[args[i]] = args[i + 1];
        return table;
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        iTween tween = launch(target, args);
        tween.m_isScale = true;
        tween.m_from = target.transform.localScale;
        // Here the scale moves linearly from start to target whatever easetype is given, whereas
        // iTween applies the named easing.
        tween.m_to = new Vector3(number(args, "x", tween.m_from.x), number(args, "y", tween.m_from.y), number(args, "z", tween.m_from.z));
    }

    public static void ShakePosition(GameObject target, Hashtable args)
    {
        // Unlike iTween, this stub never shakes the position; the tween only waits out its time
        // and then sends oncomplete.
        launch(target, args);
    }

    public static void Stop()
    {
        foreach (iTween tween in s_tweens.ToArray())
            tween.finish(false);
    }

    static iTween launch(GameObject target, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.m_args = args;
        s_tweens.Add(tween);
        return tween;
    }

    static float number(Hashtable args, string key, float fallback)
    {
        return args.ContainsKey(key) ? System.Convert.ToSingle(args[key]) : fallback;
    }

    void Update()
    {
        m_elapsed += Time.deltaTime;
        float duration = number(m_args, "time", 1);
        float t = duration <= 0 ? 1 : System.Math.Min(1, m_elapsed / duration);
        if (m_isScale)
            transform.localScale = m_from + (m_to - m_from) * t;
        if (t >= 1)
            finish(true);
    }

    void finish(bool isComplete)
    {
        s_tweens.Remove(this);
        Destroy(this);
        GameObject target = m_args["oncompletetarget"] as GameObject;
        if (isComplete && m_args.ContainsKey("oncomplete"))
            (target ?? gameObject).SendMessage((string)m_args["oncomplete"]);
    }
}
