// Stand-in for the UI kit's sprites and texts: SpriteBase and PackedSprite (colour, size, hidden,
// a playing animation), SpriteText (text, colour, hidden) and UIManager, whose mainCamera is the UI
// camera. Property holders: nothing is drawn.
using System.Text.RegularExpressions;
using UnityEngine;

public class SpriteBase : MonoBehaviour
{
    public Color color = Color.white;
    public float width;
    public float height;
    [SerializeField] bool m_hidden;
    [SerializeField] int m_anim = -1;

    public Color Color { get { return color; } set { color = value; } }
    public void SetColor(Color c) { color = c; }
    public void SetSize(float w, float h) { width = w; height = h; }

    public void Hide(bool hide) { m_hidden = hide; }
    public bool IsHidden() { return m_hidden; }

    /// <summary>Plays the animation at that index until StopAnim.</summary>
    public void PlayAnim(int index) { m_anim = index; }
    public void StopAnim() { m_anim = -1; }
    public bool IsAnimating() { return m_anim >= 0; }
}

/// <summary>A sprite cut from a packed atlas.</summary>
public class PackedSprite : SpriteBase { }

public class SpriteText : MonoBehaviour
{
    static readonly Regex ColorTag = new Regex(@"\[#[0-9A-Fa-f]{6,8}\]");

    [SerializeField] string m_text = "";
    [SerializeField] Color m_color = Color.white;
    [SerializeField] bool m_hidden;

    public string Text { get { return m_text; } set { m_text = value; } }
    /// <summary>The text without its colour tags, such as [#FF0000].</summary>
    public string PlainText { get { return ColorTag.Replace(m_text, ""); } }
    public Color Color { get { return m_color; } set { m_color = value; } }

    public void Hide(bool hide) { m_hidden = hide; }
    public bool IsHidden() { return m_hidden; }

    /// <summary>Nothing is drawn, so there is no mesh to rebuild.</summary>
    public void UpdateMesh() { }
}

public class UIManager : MonoBehaviour
{
    /// <summary>The UI camera: the Camera on the object that holds the live UIManager.</summary>
    public static Camera mainCamera
    {
        get
        {
            UIManager manager = FindObjectOfType(typeof(UIManager)) as UIManager;
            return manager == null ? null : manager.camera;
        }
    }
}
