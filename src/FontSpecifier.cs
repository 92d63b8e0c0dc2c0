using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A zero, empty or default value on any field means "leave the text as it is", so a partial
/// specifier only overrides the fields that were set.
/// </summary>
public class FontSpecifier
{
    public string fontName;
    public string materialName;
    public float characterSize = 0f;
    public float lineSpacing = 0f;
    public float tabSize = 0f;
    public TextAnchor anchor;
    public TextAnchor alignment;
    public int fontSize = 0;
    public FontStyle fontStyle = FontStyle.Normal;
    public bool richText = false;
    public Color color = new Color();
    public Color strokeColor = new Color();
       
    /// <summary>
    /// Does nothing if the object has no BPText.
    /// </summary>
    public void ApplyToObjectUgui(GameObject go, bool ExpensiveOutline = false)
    {
        BPText text = go.GetComponent<BPText>();
        if (text != null)
        {
            //if the specifier has a different font we want to load it here
            if (!string.IsNullOrEmpty(fontName))
            {
                // The font is loaded from a Resources/Fonts folder; if it is not found, the
                // current font stays.
                Font font = Resources.Load<Font>(string.Format("Fonts/{0}", fontName));
                if (font != null)
                {
                    text.GetTextComponent().font = font;
                }
            }
                  
            //if the specifier has a different font size we want to change it here
            if (fontSize != 0)
            {
                text.GetTextComponent().fontSize = fontSize;
            }

            //if the specifier has a different line spacing we want to change it here
            if (lineSpacing != 0)
            {
                text.GetTextComponent().lineSpacing = lineSpacing;
            }

            //need to set rich text if present
            if (richText)
            {
                text.GetTextComponent().supportRichText = richText;
            }

            // new Color() is transparent black (all zeros), which serves as the "unset" marker, so
            // that exact colour can never be applied.
            if (color != new Color())
            {
                text.GetTextComponent().color = color;
            }

            // UpperLeft is the enum default, so it works as "unset" and cannot be forced on
            // explicitly.
            if (alignment != TextAnchor.UpperLeft)
            {
                text.SetAlignment(alignment);
            }

            if (!string.IsNullOrEmpty(materialName))
            {
                // Any material name that contains "Outline" adds a white outline by default.
                if (materialName.Contains("Outline"))
                {
                    Outline outline = go.GetOrAddComponent<Outline>();
                    outline.effectDistance = new Vector2(1.3f, -1.3f);
                    outline.effectColor = Color.white;

                    if (strokeColor != new Color())
                    {
                        outline.effectColor = strokeColor;
                    }
                }
            }
        }
    }
}
