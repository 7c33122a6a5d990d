// Stand-in for NGUI (the UI plug-in): widgets keep their color, alpha, text and sprite; buttons
// and tweens keep their state; nothing is drawn. UICamera has no UI colliders here.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = new Color(1, 1, 1, 1);

    public float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }
}

public class UILabel : UIWidget
{
    public string text = string.Empty;
    public int fontSize = 20;
}

public class UI2DSprite : UIWidget
{
    public Sprite sprite2D;
}

public class UIButton : MonoBehaviour
{
    public bool isShownEnabled = true;

    public void UpdateColor(bool shouldBeEnabled, bool immediate)
    {
        isShownEnabled = shouldBeEnabled;
    }
}

public class UIButtonScale : MonoBehaviour
{
}

public class UITweener : MonoBehaviour
{
    public bool isPlayingForward;

    public void ResetToBeginning()
    {
        isPlayingForward = false;
    }

    public void PlayForward()
    {
        isPlayingForward = true;
    }
}

public class TweenPosition : UITweener
{
}

public class TweenAlpha : UITweener
{
}

public static class UICamera
{
    public static bool Raycast(Vector3 inPos, out RaycastHit hit)
    {
        hit = new RaycastHit();
        return false;
    }
}
