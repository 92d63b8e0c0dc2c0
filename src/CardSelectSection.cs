/*
 * Base for card select panel sections: empty start, destroy and theme-change hooks that subclasses
 * override, plus a shared theme check.
 */
using Bingo.ReferenceData;
using Velrilix.Library.Animation;
using UnityEngine;

public class CardSelectSection : MonoBehaviour
{
    public virtual void Start()
    {
    }

    protected virtual void OnDestroy()
    {
    }

    public virtual void ThemeChanged(object sender, object key, string theme, string oldTheme)
    {
    }

    public static bool IsMaxTwoCardMode(string theme)
    {
        // Exact, case-sensitive match: only "stage1" and "stage15" count as max-two-card themes.
        return (theme == "stage1" || theme == "stage15");
    }
}
