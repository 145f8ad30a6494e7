// Stand-in for the NGUI widgets the game calls: each keeps what the game sets and reads
// (label text, sprite name, input value, toggle state, slider value, grid order...).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIRect : MonoBehaviour
{
    public float alpha = 1f;
}

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    public Color color = Color.white;
    public int depth;
    public int width = 100;
    public int height = 100;
    public Pivot pivot = Pivot.Center;

    /// <summary>
    /// Does nothing in this stub, where NGUI resizes the widget to fit its sprite, texture or text
    /// in pixels.
    /// </summary>
    public void MakePixelPerfect() { }
    public void SetDimensions(int w, int h) { width = w; height = h; }
    /// <summary>
    /// Empty in this stub: NGUI ties the widget's edges to the given transform, so here the widget
    /// never follows it.
    /// </summary>
    public void SetAnchor(Transform t) { }
}

public class UILabel : UIWidget
{

    [SerializeField] string mText = "";
    public int fontSize = 20;
    public int spacingY;

    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }
}

public class UIBasicSprite : UIWidget
{
    public enum Type { Simple, Sliced, Tiled, Filled, Advanced }
    public enum FillDirection { Horizontal, Vertical, Radial90, Radial180, Radial360 }

    public Type type;
    public FillDirection fillDirection;
    public float fillAmount = 1f;
}

public class UIAtlas : MonoBehaviour { }

public class UISprite : UIBasicSprite
{
    public string spriteName = "";
    public UIAtlas atlas;
}

public class UITexture : UIBasicSprite
{
    public Texture mainTexture;
    public Material material;
    public Shader shader;
}

public class UI2DSprite : UIBasicSprite
{
    public Sprite sprite2D;
}

public class UIDrawCall : MonoBehaviour
{
    public enum Clipping { None, TextureMask, SoftClip, ConstrainButDontClip }
}

public class UIPanel : UIRect
{
    public int depth;
    public UIDrawCall.Clipping clipping;
    public Vector2 clipOffset;
    public Vector4 baseClipRegion;
    public Vector2 clipSoftness;

    public static UIPanel Find(Transform t)
    {
        for (Transform p = t; p != null; p = p.parent)
        {
            UIPanel panel = p.gameObject.GetComponents<UIPanel>().FirstOrDefault();
            if (panel != null) return panel;
        }
        return t.gameObject.AddComponent<UIPanel>();
    }

}

public class UIRoot : MonoBehaviour
{
    public int manualHeight = 640;
}

public class UICamera : MonoBehaviour
{
    public static Camera currentCamera;

    void Awake()
    {
        currentCamera = GetComponent<Camera>();
    }
}

/// <summary>Lays its children out in rows; Reposition orders the active ones, by name when sorted.</summary>
public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }
    public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

    public Arrangement arrangement;
    public Sorting sorting;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive = true;
    public bool sorted;
    public bool repositionNow;

    public List<Transform> GetChildList()
    {
        List<Transform> list = transform.Cast<Transform>().Where(t => !hideInactive || t.gameObject.activeSelf).ToList();
        if (sorted || sorting == Sorting.Alphabetic) list = list.OrderBy(t => t.name, System.StringComparer.Ordinal).ToList();
        return list;
    }

    public void Reposition()
    {
        List<Transform> list = GetChildList();
        for (int i = 0; i < list.Count; i++)
        {
            int line = maxPerLine > 0 ? i / maxPerLine : 0, pos = maxPerLine > 0 ? i % maxPerLine : i;
            list[i].localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * pos, -cellHeight * line, 0)
                : new Vector3(cellWidth * line, -cellHeight * pos, 0);
        }
        repositionNow = false;
    }

    void Update()
    {
        if (repositionNow) Reposition();
    }
}

/// <summary>
/// Lays out in the fixed cells of UIGrid here, unlike NGUI's UITable, which sizes each row and
/// column to its children's bounds.
/// </summary>
public class UITable : UIGrid { }

public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted, Custom }
    public Movement movement;
    public UIProgressBar horizontalScrollBar;
    public UIProgressBar verticalScrollBar;

}

public class UIDragScrollView : MonoBehaviour
{
}

public class UICenterOnChild : MonoBehaviour
{
    public GameObject centeredObject;
    public float nextPageThreshold;
    /// <summary>
    /// Picks the first child, active or not, where NGUI centers on the child nearest the panel's
    /// center and springs the view to it.
    /// </summary>
    public void Recenter() { centeredObject = transform.childCount > 0 ? transform.GetChild(0).gameObject : null; }
}

public class UIInput : MonoBehaviour
{
    public enum InputType { Standard, AutoCorrect, Password }

    public UILabel label;
    public InputType inputType;
    public int characterLimit;
    public bool isSelected;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] string mValue = "";

    public static UIInput current;

    public string value
    {
        get { return mValue; }
        set
        {
            string v = value ?? "";
            if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
            if (v == mValue) return;
            mValue = v;
            if (label != null) label.text = v;
            UIInput before = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = before;
        }
    }

    public string text { get { return value; } set { this.value = value; } }
}

public class UIProgressBar : UIWidgetContainer
{
    public enum FillDirection { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

    public FillDirection fillDirection;
    /// <summary>
    /// Ignored in this stub, where NGUI rounds the value to the nearest step when there are more
    /// than one.
    /// </summary>
    public int numberOfSteps;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] float mValue = 1f;

    public static UIProgressBar current;

    public float value
    {
        get { return mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (v == mValue) return;
            mValue = v;
            UIProgressBar before = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = before;
        }
    }
}

public class UISlider : UIProgressBar
{
}

/// <summary>Types the label's text out a letter at a time: here the whole text stands at once.</summary>
public class TypewriterEffect : MonoBehaviour
{
    public void ResetToBeginning() { }
    public void Finish() { }
}

public class UIButtonScale : MonoBehaviour { }
