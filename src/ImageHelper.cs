using UnityEngine;
using UnityEngine.UI;

public class ImageHelper
{
    /// <summary>
    /// This method is obsolete and should not be used.
    /// It was previously used to assist with themed resource loading.
    /// </summary>
    [System.Obsolete]
    public static string GenerateThemedResourcePath(string baseName, string theme)     {
        // Safety check that our input strings are populated before doing string operations
        if (string.IsNullOrEmpty(theme) || string.IsNullOrEmpty(baseName))
            return baseName;

        // Get our search key
        string strSearchThemeKey = "Themes/";

        // Let's first check that our baseName contains our search key
        int nSearchKeyIndex = baseName.IndexOf(strSearchThemeKey);
        if (nSearchKeyIndex == -1)
            return baseName;
        // Example: baseName "Art/Themes/Old/icon" with theme "New" gives "Art/Themes/New/icon".
        int nSearchKeyStartIndex = nSearchKeyIndex + strSearchThemeKey.Length;

        // Then look for the subsequent directory indicator so we know where the theme name ends
        int nEndThemeIndex = baseName.IndexOf('/', nSearchKeyStartIndex);

        // One of our strings wasn't found, so return the base name as is
        if (nSearchKeyStartIndex == -1 || nEndThemeIndex == -1)
            return baseName;

        // Build our themed resource path with our new theme
        string strThemedResourcePath = baseName.Substring(0, nSearchKeyStartIndex) + theme + baseName.Substring(nEndThemeIndex, baseName.Length - nEndThemeIndex);

        // Return our result
        return strThemedResourcePath;
    }

    /// <summary>
    /// Does nothing unless autoResize is set and both arguments are non-null. Sliced and tiled
    /// images keep their size.
    /// </summary>
    public static void SetDynamicSprite(GameObject gameObject, ref Image image, bool envelopeParent,  bool autoResize = false) {
        if (image != null && gameObject != null && autoResize) {
            // only resize if it is simple or filled
            if (image.type == Image.Type.Simple || image.type == Image.Type.Filled) {
                image.SetNativeSize();
                if (envelopeParent) {
                    // EnvelopeParent makes the object cover its parent at the sprite's
                    // width-to-height ratio, e.g. a 200x100 sprite gives 2.
                    AspectRatioFitter fitter = gameObject.GetOrAddComponent<AspectRatioFitter>();
                    fitter.aspectMode = AspectRatioFitter.AspectMode.EnvelopeParent;
                    fitter.aspectRatio = image.preferredWidth / image.preferredHeight;
                }
            }
        }
    }
}
