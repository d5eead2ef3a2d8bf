using UnityEngine;
using GUIJalrizo;

/// <summary>
/// Discount handler.
/// </summary>
public class DiscountHandler : MonoBehaviour
{
    [SerializeField] private UILabel m_text;
    [SerializeField] private UITexture m_Img;

    /// <summary>
    /// The banner starts hidden until Show is called.
    /// </summary>
    private void Awake()
    {
        TransformTools.SetActiveRecursively(gameObject, false);
    }

    /// <summary>
    /// Close dialog.
    /// </summary>
    internal void Hide()
    {
        TransformTools.SetActiveRecursively(gameObject, false);
    }

    /// <summary>
    /// Sets active dialog.
    /// </summary>
    /// <param name="text">Text.</param>
    /// <param name="name_txt">Texture name.</param>
    internal void Show(string text, string name_txt)
    {
        // Activation happens only when inactive, so calling Show again just updates the text and
        // image.
        if (!gameObject.active)
        {
            TransformTools.SetActiveRecursively(gameObject, true);
        }
        m_text.text = text;
        m_Img.TextureName = name_txt;
    }

    void Start()
    {
    }

    void Update()
    {
    }
}
