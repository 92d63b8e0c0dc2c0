/*
 * Animates a panel of three images in and out. Awake records the resting local positions of the
 * bad and bingo images, and every in-animation offset is measured from those, so Awake must run
 * before AnimateIn and the images must not be moved between calls. AnimateIn fades the background
 * in and pops the cross through three scale steps. It also drops the bad and bingo images from
 * above with a tilt, an overshoot and a settle. AnimateOut fades all four images to clear and
 * deactivates the object when the background fade completes.
 */
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Library.Animation;


public class BadBingoAnimation : MonoBehaviour
{
	public GameObject cross;
	public GameObject bad;
	public GameObject bingo;

	/// <summary>
	/// Resting local positions captured in Awake; the start and target points of the fall, pop and
	/// settle are all computed relative to these.
	/// </summary>
	private Vector3 badPosition;
	private Vector3 bingoPosition;

	private VelrilixAnimChain uCrossChain;
	private VelrilixAnimChain uBadPosChain;
	private VelrilixAnimChain uBadRotChain;
	private VelrilixAnimChain uPosChain;
	private VelrilixAnimChain uBingoRotChain;

	/// <summary>
	/// Timings in seconds shared by the in and out sequences.
	/// </summary>
	float fadeInDuration = 0.1f;
	float scaleDuration1 = 0.3f;
	float scaleDuration2 = 0.2f;
	float scaleDuration3 = 0.2f;
	float fallDuration = 0.6f;
	float popDuration = 0.4f;
	float settleDuration = 0.3f;
	/// <summary>
	/// Extra time added only to the bad image's fall, so it lands 0.66 s after the start while
	/// bingo lands at 0.6 s.
	/// </summary>
	float bumpDelay = 0.06f;
	float fadeOutDuration = 0.2f;

	void Awake()
	{
		badPosition = bad.transform.localPosition;
		bingoPosition = bingo.transform.localPosition;
	}

	public void AnimateIn()
	{
		// Background
		Image bg = this.gameObject.GetComponent<Image>();
		// Starting from clear makes the 0.1 s fade to white visible on every AnimateIn call, even
		// if the panel was left opaque.
		bg.color = Color.clear;
		VelrilixAnim.Get().ChangeColor(bg, Color.white, fadeInDuration, null, 0f, VelrilixAnimEaseType.EaseInQuad, null);
		
		// Cross
		Image crossImage = cross.GetComponent<Image>();
		crossImage.color = Color.white;
		// Scale is reset to 0.1 before building the chain because the first step reads the current
		// scale as its start value.
		cross.transform.localScale = new Vector3(0.1f, 0.1f, 1f); 
		uCrossChain = new VelrilixAnimChain(0f,0f);
		VelrilixAnimTransform uCrossScaleUp = VelrilixAnim.Get().GenerateScale(cross.gameObject, cross.gameObject.transform.localScale, new Vector3(1.05f, 1.05f, 0f), scaleDuration1, null, 0f, VelrilixAnimEaseType.Linear, null);
		VelrilixAnimTransform uCrossScaleDown = VelrilixAnim.Get().GenerateScale(cross.gameObject, new Vector3(1.05f, 1.05f, 0f), new Vector3(0.95f, 0.95f, 0f), scaleDuration1, null, 0f, VelrilixAnimEaseType.Linear, null);
		VelrilixAnimTransform uCrossScaleSettle = VelrilixAnim.Get().GenerateScale(cross.gameObject, new Vector3(0.95f, 0.95f, 0f), new Vector3(1f, 1f, 0f), scaleDuration1, null, 0f, VelrilixAnimEaseType.Linear, null);
		// Each step starts where the previous one ends (1.05, then 0.95, then 1), giving an
		// overshoot and settle with 0.3 s per step.
		uCrossChain.Append(uCrossScaleUp);
		uCrossChain.Append(uCrossScaleDown);
		uCrossChain.Append(uCrossScaleSettle);
		VelrilixAnim.Get().AddAnimation(uCrossChain); 
		
		// Bad
		Image badImage = bad.GetComponent<Image>();
		badImage.color = Color.clear;
		// Fades in over fallDuration / 4 = 0.15 s, so the image is fully visible early in its
		// fall.
		VelrilixAnim.Get().ChangeColor(badImage, Color.white, fallDuration / 4f, null, 0f, VelrilixAnimEaseType.EaseInQuad, null);
		
		// Starts 1.5 units above rest. The fall targets 0.2 left and 0.6 below rest, the pop goes
		// to 0.2 above rest, and the settle returns exactly to rest.
		bad.transform.localPosition = badPosition + new Vector3 (0f, 1.5f);
		uBadPosChain = new VelrilixAnimChain(0f,0f);
		VelrilixAnimTransform uBadPosFall = VelrilixAnim.Get().GenerateTranslate(bad.gameObject, badPosition + new Vector3(-0.2f, -0.6f), fallDuration + bumpDelay, null, 0f, VelrilixAnimEaseType.Linear, null);
		VelrilixAnimTransform uBadPosPop = VelrilixAnim.Get().GenerateTranslate(bad.gameObject, badPosition + new Vector3(-0f, 0.2f), popDuration, null, 0f, VelrilixAnimEaseType.Linear, null);
		VelrilixAnimTransform uBadPosSettle = VelrilixAnim.Get().GenerateTranslate(bad.gameObject, badPosition, settleDuration, null, 0f, VelrilixAnimEaseType.Linear, null);
		uBadPosChain.Append(uBadPosFall);
		uBadPosChain.Append(uBadPosPop);
		uBadPosChain.Append(uBadPosSettle);
		VelrilixAnim.Get().AddAnimation(uBadPosChain);
		
		// Rotation is zeroed so the tilt to -10 degrees and back to 0 starts from level; this
		// chain has no settle step, so it ends after fall plus pop while the position chain
		// continues.
		bad.transform.localRotation = RotationHelper.zRotation(0f);
		uBadRotChain = new VelrilixAnimChain(0f,0f);
		VelrilixAnimTransform uBadRotFall = VelrilixAnim.Get().GenerateRotate(bad.gameObject, new Vector3(0f, 0f, -10f), fallDuration, null, 0f, VelrilixAnimEaseType.EaseOutQuad, null);
		VelrilixAnimTransform uBadRotPop = VelrilixAnim.Get().GenerateRotate(bad.gameObject, new Vector3(0f, 0f, 0f), popDuration, null, 0f, VelrilixAnimEaseType.EaseOutQuad, null);
		uBadRotChain.Append(uBadRotFall);
		uBadRotChain.Append(uBadRotPop);
		VelrilixAnim.Get().AddAnimation(uBadRotChain);
		
		// Bingo
		Image bingoImage = bingo.GetComponent<Image>();
		bingoImage.color = Color.clear;
		VelrilixAnim.Get().ChangeColor(bingoImage, Color.white, fallDuration / 4f, null, 0f, VelrilixAnimEaseType.EaseInQuad, null);
		
		bingo.transform.localPosition = bingoPosition + new Vector3 (0f, 1.5f);
		// Same path as the bad image, but without bumpDelay and with eased fall and pop steps
		// instead of linear ones.
		uPosChain = new VelrilixAnimChain(0f,0f);
		VelrilixAnimTransform uPosFall = VelrilixAnim.Get().GenerateTranslate(bingo.gameObject, bingoPosition + new Vector3(-0.2f, -0.6f), fallDuration, null, 0f, VelrilixAnimEaseType.EaseOutQuad, null);
		VelrilixAnimTransform uPosPop = VelrilixAnim.Get().GenerateTranslate(bingo.gameObject, bingoPosition + new Vector3(-0f, 0.2f), popDuration, null, 0f, VelrilixAnimEaseType.EaseInOutQuad, null);
		VelrilixAnimTransform uPosSettle = VelrilixAnim.Get().GenerateTranslate(bingo.gameObject, bingoPosition, settleDuration, null, 0f, VelrilixAnimEaseType.Linear, null);
		uPosChain.Append(uPosFall);
		uPosChain.Append(uPosPop);
		uPosChain.Append(uPosSettle);
		VelrilixAnim.Get().AddAnimation(uPosChain);
		
		bingo.transform.localRotation = RotationHelper.zRotation(0f);
		uBingoRotChain = new VelrilixAnimChain(0f,0f);
		VelrilixAnimTransform uBingoRotFall = VelrilixAnim.Get().GenerateRotate(bingo.gameObject, new Vector3(0f, 0f, -10f), fallDuration, null, 0f, VelrilixAnimEaseType.EaseOutQuad, null);
		VelrilixAnimTransform uBingoRotPop = VelrilixAnim.Get().GenerateRotate(bingo.gameObject, new Vector3(0f, 0f, 0f), popDuration, null, 0f, VelrilixAnimEaseType.EaseInOutQuad, null);
		uBingoRotChain.Append(uBingoRotFall);
		uBingoRotChain.Append(uBingoRotPop);
		VelrilixAnim.Get().AddAnimation(uBingoRotChain);
	}
	
	public void AnimateOut()
	{
		Image bg = this.gameObject.GetComponent<Image>();
		bg.color = Color.white;
		// Only the background fade carries a completion callback; deactivating the object there
		// ends the panel after 0.2 s, when the other three fades of equal length also finish.
		VelrilixAnim.Get().ChangeColor(bg, Color.clear, fadeOutDuration, delegate { this.gameObject.SetActive(false); }, 0f, VelrilixAnimEaseType.Linear, null);
		
		Image crossImage = cross.GetComponent<Image>();
		// Colors are forced to white first so each fade starts opaque even if a fade from
		// AnimateIn is still running.
		crossImage.color = Color.white;
		VelrilixAnim.Get().ChangeColor(crossImage, Color.clear, fadeOutDuration, null, 0f, VelrilixAnimEaseType.Linear, null);
		
		Image badImage = bad.GetComponent<Image>();
		badImage.color = Color.white;
		VelrilixAnim.Get().ChangeColor(badImage, Color.clear, fadeOutDuration, null, 0f, VelrilixAnimEaseType.Linear, null);
		
		Image bingoImage = bingo.GetComponent<Image>();
		bingoImage.color = Color.white;
		VelrilixAnim.Get().ChangeColor(bingoImage, Color.clear, fadeOutDuration, null, 0f, VelrilixAnimEaseType.Linear, null);
	}
}
