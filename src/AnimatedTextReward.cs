/*
 * Creates a reward popup from a Resources prefab, fills its child BPText and BPDynamicImage, and
 * animates it. InstantiateAnimatedReward returns the instance; FloatAndFadeUGui then plays a pop,
 * a float and separate background and text fades on it. Three chains are queued independently, and
 * the text fade's completion destroys the object.
 */
using UnityEngine;
using Velrilix.Library.Animation;
using UnityEngine.UI;

public class AnimatedTextReward : MonoBehaviour
{    
    static string animatedTextRewardPrefab = "Prefabs/Rewards/AnimatedTextReward";

	public static GameObject InstantiateAnimatedReward(string iconPath, string text, FontSpecifier fontSpecifier, bool localized = true)
    {
        // If nothing is found at the prefab path, Resources.Load returns null and Instantiate
        // throws.
        GameObject atr = Object.Instantiate(Resources.Load<GameObject>(animatedTextRewardPrefab));

        BPText amountText = atr.GetComponentInChildren<BPText>();
        amountText.SetText(text, localized, false);

        // Saves the specifier's alignment so MiddleRight applies only to this label and the
        // caller's setting is restored afterwards.
        TextAnchor tempAnchor = fontSpecifier.alignment;
        fontSpecifier.alignment = TextAnchor.MiddleRight;
        fontSpecifier.ApplyToObjectUgui(amountText.gameObject);
        
        BPDynamicImage rewardTypeImage = atr.GetComponentInChildren<BPDynamicImage>();
        rewardTypeImage.SetBaseSprite(iconPath);
        
        fontSpecifier.alignment = tempAnchor;

        return atr;
    }

    public static void FloatAndFadeUGui(GameObject obj, Vector3 offset, float duration)
    {
        VelrilixAnimTransform animColorUp = VelrilixAnim.Get().GenerateScale(obj, obj.transform.localScale, new Vector3(1.15f, 1.15f, 1f), duration*0.15f, null, 0.0f, VelrilixAnimEaseType.EaseOutCubic);
        VelrilixAnimTransform animColorDown = VelrilixAnim.Get().GenerateScale(obj, new Vector3(1.15f, 1.15f, 1f), new Vector3(1f, 1f, 1f), duration * 0.15f, null, 0.0f, VelrilixAnimEaseType.EaseInCubic);
        // The float phase lasts half of duration, with a 0.2 × duration delay argument. It moves
        // by offset and tilts by up to 15 degrees either way, after a pop of 0.15 + 0.15 of
        // duration.
        var floatAnim = new VelrilixAnimTransform(duration * 0.5f, duration * 0.2f);
        floatAnim.SetTransform(obj.transform as RectTransform);
        floatAnim.SetInterpolationMode(VelrilixAnimEaseType.EaseInQuad);
        floatAnim.TranslateLocal(offset);
        floatAnim.RotateLocal(new Vector3(0, 0, Random.Range(-15f, 15f)));
        VelrilixAnimChain animChain = new VelrilixAnimChain();
        animChain.Append(animColorUp);
        animChain.Append(animColorDown);
        animChain.Append(floatAnim);
        VelrilixAnim.Get().AddAnimation(animChain);

        // Fade the background
        Image bg = obj.GetComponentInChildren<Image>();
        // The background starts transparent. It fades in over 15% of duration and out over 85%
        // minus 0.1 s. GetComponentInChildren also searches obj itself and returns the first Image
        // found.
        bg.color = Color.clear;
        float fadeInPercentage = 0.15f;
        VelrilixAnimBase fadeInBkg = VelrilixAnim.Get().GenerateChangeColor(bg, new Color(1, 1, 1, 1), duration * fadeInPercentage, null, 0, VelrilixAnimEaseType.EaseOutCubic);
        // Only the text fade chain destroys obj when it finishes; this background chain ends first.
        VelrilixAnimBase fadeOutBkg = VelrilixAnim.Get().GenerateChangeColor(bg, new Color(1, 1, 1, 0), duration * (1 - fadeInPercentage) - 0.1f, null, 0, VelrilixAnimEaseType.EaseInExp);
        animChain = new VelrilixAnimChain();
        animChain.Append(fadeInBkg);
        animChain.Append(fadeOutBkg);
        VelrilixAnim.Get().AddAnimation(animChain);

        // The first Text found, including on obj itself, is the one faded, so the prefab's amount
        // label must come first.
        Text amount = obj.GetComponentInChildren<Text>();
        Color oldTextColor = amount.color;
        // Keeps the prefab's RGB but zeroes alpha, so the fade-in returns the text to its original
        // color at full opacity.
        oldTextColor.a = 0f;
        amount.color = oldTextColor;
        fadeInBkg = VelrilixAnim.Get().GenerateChangeColor(amount, new Color(oldTextColor.r, oldTextColor.g, oldTextColor.b, 1), duration * fadeInPercentage, null, 0, VelrilixAnimEaseType.EaseOutCubic);
        // For duration 2, the text takes 0.3 s in and 2.1 s out, ending at 2.4 s, while the
        // background ends at 0.3 + 1.6 = 1.9 s.
        fadeOutBkg = VelrilixAnim.Get().GenerateChangeColor(amount, new Color(oldTextColor.r, oldTextColor.g, oldTextColor.b, 0), duration * (1 - fadeInPercentage) + 0.4f, delegate () { Destroy(obj); }, 0, VelrilixAnimEaseType.EaseInExp);
        animChain = new VelrilixAnimChain();
        animChain.Append(fadeInBkg);
        animChain.Append(fadeOutBkg);
        VelrilixAnim.Get().AddAnimation(animChain);
    }

}
