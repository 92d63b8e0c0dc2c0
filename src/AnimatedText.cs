/*
 * Builds and animates floating text labels. TextObject creates a UI text object that ignores
 * raycasts and is styled by a FontSpecifier. FloatAndFade pops the object up, tilts and drifts it,
 * fades its Text to transparent white, and then destroys it.
 */
using System;
using Velrilix.Library.Animation;
using UnityEngine;
using UnityEngine.UI;

public class AnimatedText : MonoBehaviour
{
	public static GameObject TextObject(string text, FontSpecifier fontSpecifier)
	{
		GameObject textObject = new GameObject("AnimatedText", new Type[] { typeof(RectTransform) });
		Vector2 sizeDelta = textObject.GetRectTransform().sizeDelta;
		// Widens the default RectTransform by 50% before the text is applied.
		sizeDelta.x *= 1.5f;
		textObject.GetRectTransform().sizeDelta = sizeDelta;
		BPText bpText = textObject.AddComponent<BPText>();
		CanvasGroup canvasGroup = textObject.AddComponent<CanvasGroup>();
		canvasGroup.blocksRaycasts = false;
		canvasGroup.interactable = false;
		bpText.SetText(text, false, false);
		bpText.GetTextComponent().raycastTarget = false;
		// The alignment is forced to MiddleCenter on the passed specifier before it is applied.
		fontSpecifier.alignment = TextAnchor.MiddleCenter;
		fontSpecifier.ApplyToObjectUgui(textObject);
		return textObject;
	}

	public static void FloatAndFade(GameObject obj, Vector3 offset, float duration)
	{
		VelrilixAnimTransform animColorUp = VelrilixAnim.Get().GenerateScale(obj, obj.transform.localScale, new Vector3(1.3f, 1.3f, 1f), duration * 0.5f, null, 0f, VelrilixAnimEaseType.EaseInExp);
		VelrilixAnimTransform animColorDown = new VelrilixAnimTransform(duration * 0.5f, 0f);
		animColorDown.SetTransform(obj.transform as RectTransform);
		animColorDown.SetInterpolationMode(VelrilixAnimEaseType.EaseInQuad);
		animColorDown.RotateLocal(new Vector3(0f, 0f, UnityEngine.Random.Range(-15f, 15f)));
		animColorDown.ScaleLocal(new Vector3(1.3f, 1.3f, 1f), new Vector3(1f, 1f, 1f));
		animColorDown.TranslateLocal(offset);
		// The chain runs the scale-up first, then the shrink, tilt of up to 15 degrees and drift
		// by offset; each half takes 0.5 × duration.
		VelrilixAnimChain animChain = new VelrilixAnimChain();
		animChain.Append(animColorUp);
		animChain.Append(animColorDown);
		VelrilixAnim.Get().AddAnimation(animChain);
		// Queued separately from the chain, this fade lasts the full duration, with 0.3 × duration
		// passed as its delay argument. Its completion callback destroys obj, and it expects a
		// Text component on obj.
		VelrilixAnim.Get().ChangeColor(obj.GetComponent<Text>(), new Color(1f, 1f, 1f, 0f), duration, delegate
		{
			UnityEngine.Object.Destroy(obj);
		}, duration * 0.3f, VelrilixAnimEaseType.Linear, null);
	}
}
