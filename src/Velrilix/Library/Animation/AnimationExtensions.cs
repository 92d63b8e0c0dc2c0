/*
 * Extension methods on VelrilixAnim for common tweens: a rising, fading reward label; a five-step
 * pop-and-jiggle scale chain; a looping pulse and a way to pause it; a two-step bounce; and a
 * colour fade in and out on an Image. Each one builds scale or colour steps with the Generate
 * calls, groups them into a VelrilixAnimChain where there is more than one, and registers the
 * result with AddAnimation. The methods that return a chain or transform do so for callers that
 * need to keep hold of it.
 */
using UnityEngine;
using System;
using Velrilix.Core;

namespace Velrilix.Library.Animation {
	public static class AnimationExtensions {	
		public static void AnimateRewardText(this VelrilixAnim anim, Vector2 pos, BPText bptext, Color outlineColor, int offsetIndex, float animateTime, System.Action onComplete = null) {
			Vector2 startingPos = pos;
			// A null label only logs a message, and in that case onComplete is never called.
			if (bptext != null) {
				bptext.gameObject.SetActive(true);
				bptext.SetColor(Color.white);
				bptext.SetOutlineColor(outlineColor);

				// Each later label sits 5 units lower, so offsetIndex 2 gives an offset of
				// (0,-10).
				Vector2 offsetPerPrevText = Vector2.down * 5f * offsetIndex;

				// Labels are staggered by 45% of animateTime per index: an animateTime of 1 with
				// offsetIndex 2 starts after 0.9s.
				float startingDelay = animateTime * 0.45f * offsetIndex;
				bptext.gameObject.transform.localPosition = startingPos + Vector2.down * 40f + offsetPerPrevText;

				// The label rises 40 units to its target. The fade below starts at 85% of
				// animateTime plus the stagger and lasts the remaining 15%, so it ends together
				// with the move: for animateTime 1 and index 0, it runs from 0.85s to 1.0s.
				VelrilixAnim.Get().TranslateTo(	bptext.gameObject,
					startingPos + offsetPerPrevText,
					animateTime,
					() => {
						// The label is hidden first, then onComplete runs.
						bptext.gameObject.SetActive (false);
						if (onComplete != null) {
							onComplete ();
						}
					},
					startingDelay, VelrilixAnimEaseType.EaseOutQuad );

				// fade out
				VelrilixAnim.Get().ChangeColor(bptext.GetTextComponent(), Color.clear, animateTime * 0.15f, null, animateTime*0.85f + startingDelay, VelrilixAnimEaseType.Linear, null);
			} else
				Debug.Log ("Trying to animate too many animatables!");
		}
			
		//an example of an extended method
		//VelrilixAnim extended with a pop and jiggle extension method
		public static void PopAndJiggle(this VelrilixAnim anim, GameObject obj, float duration, System.Action completion = null, float delay = 0f)
		{
			//pop and jiggle
			Vector3 normalScale = obj.transform.localScale;
			// Vector3.Max clamps each axis to at least 0.0001, so an object that starts at zero
			// scale still ends visible at that minimum size.
			Vector3 veryMiniScale = Vector3.one * 0.0001f;
			normalScale = Vector3.Max (normalScale, veryMiniScale);
			// The five steps share the duration equally, so a duration of 1 gives 0.2s each.
			float dividedDuration = duration / 5f;
			// The sequence goes from the current scale to half size, then to 0.7, stretches to 0.9
			// by 1.3, and finally returns to the clamped original scale.
			VelrilixAnimTransform popStep1 = anim.GenerateScale(	obj,
				normalScale,
				new Vector3 (.5f, .5f, 1f),
				dividedDuration);

			VelrilixAnimTransform popStep2 = anim.GenerateScale	(	obj,
				new Vector3 (.5f, .5f, 1f),
				new Vector3 (.7f, .7f, 1f),
				dividedDuration);

			VelrilixAnimTransform jiggleStep1 = anim.GenerateScale	(	obj,
				new Vector3 (.7f, .7f, 1f),
				new Vector3 (.9f, 1.3f, 1f),
				dividedDuration);

			// This step has the same start and end scale, so it acts as a hold lasting one fifth
			// of the duration.
			VelrilixAnimTransform jiggleStep2 = anim.GenerateScale	(	obj,
				new Vector3 (.9f, 1.3f, 1f),
				new Vector3 (.9f, 1.3f, 1f),
				dividedDuration);

			VelrilixAnimTransform jiggleStep3 = anim.GenerateScale	(	obj,
				new Vector3 (.9f, 1.3f, 1f),
				normalScale,
				dividedDuration);

			// The delay postpones the whole chain, so every step shifts by it.
			VelrilixAnimChain chain = new VelrilixAnimChain (normalizedDelay: 0f, delay: delay);
			chain.Append (popStep1, popStep2, jiggleStep1, jiggleStep2, jiggleStep3);
			// The wrapper skips the call when no completion was given.
			chain.OnComplete = () => {
				if (completion != null){
					completion();
				}
			};

			anim.AddAnimation (chain);
		}

		/// VelrilixAnim.Pulse
		/// This method generates and returns an VelrilixAnimTransform that, when executed, will scale the image with specified parameters.
		/// anim.Pulse (objToTransform, duration, endScale);
		public static VelrilixAnimTransform Pulse(this VelrilixAnim anim, GameObject objToTransform, float lengthOfAnimation, Vector3 endScale)
		{
			// The pulse tweens from the current localScale to endScale with EaseInOutQuad and
			// loops; the returned transform is what PausePulse expects.
			VelrilixAnimTransform scaleObject =anim.GenerateScale(	  objToTransform, objToTransform.transform.localScale, endScale, lengthOfAnimation, null, 0, VelrilixAnimEaseType.EaseInOutQuad, null);
			scaleObject.Loop (true);
			anim.AddAnimation(scaleObject);
			return scaleObject;
		}

		public static void PausePulse(this VelrilixAnim anim, GameObject objToTransform, VelrilixAnimTransform uTransform){
			// The object is scaled to (1,1,1) over one second, whatever its scale was before the
			// pulse began, and then the looping transform is paused.
			anim.Scale(	  objToTransform, objToTransform.transform.localScale, new Vector3(1f,1f,1f),1, null, 0, VelrilixAnimEaseType.Linear, null);
			uTransform.Pause ();
		}

		public static VelrilixAnimChain BounceScale(this VelrilixAnim anim, 	GameObject ob,
			Vector3 NormalScale,
			Vector3 PeakScale,
			float StartDuration,
			float SettleDuration,
			System.Action onComplete = null,
			float startDelay = 0.0f,
			VelrilixAnimEaseType UpCurveType = VelrilixAnimEaseType.Linear,
			VelrilixAnimEaseType SettleCurveType = VelrilixAnimEaseType.Linear,
			System.Action OnStart = null){
		
			VelrilixAnimChain chain = new VelrilixAnimChain (normalizedDelay: 0f, delay: startDelay);
			// OnStart is attached to the rise and onComplete to the settle step, so onComplete
			// fires only once the object is back at NormalScale.
			VelrilixAnimTransform bounceUp = anim.GenerateScale(	  ob, NormalScale, PeakScale, StartDuration,
				null,
				0f,
				UpCurveType, OnStart);
			VelrilixAnimTransform settleBounce = anim.GenerateScale(	  ob, PeakScale, NormalScale, SettleDuration,
				onComplete,
				0f,
				SettleCurveType, null);

			chain.Append (bounceUp, settleBounce);
			anim.AddAnimation(chain);
			return chain;
		}

		public static VelrilixAnimChain FadeInOut(	this VelrilixAnim anim, GameObject objToAnimate, 
			Color baseColor ,
			Color targetColor,
			float inDuration = 0.5f, 
			float outDuration = 0.5f,
			System.Action onComplete = null)
			{
				VelrilixAnimChain chain = new VelrilixAnimChain (normalizedDelay: 0f, delay: 0f);
				// maxAlpha is a copy of baseColor: the colour goes from baseColor to targetColor
				// with ease-in, then back with ease-out.
				Color maxAlpha = baseColor;
				// Each step fetches the Image separately; an object without one passes null.
				VelrilixAnimImage tweenIn = anim.GenerateChangeColor (	objToAnimate.GetComponent<UnityEngine.UI.Image>(),
					maxAlpha, targetColor,
					inDuration,
					null,
					normalizedDelay: 0f, curveType: VelrilixAnimEaseType.EaseInQuad );

				VelrilixAnimImage tweenOut = anim.GenerateChangeColor (	objToAnimate.GetComponent<UnityEngine.UI.Image>(),
					targetColor, maxAlpha,
					outDuration,
					null,
					normalizedDelay: 0f, curveType: VelrilixAnimEaseType.EaseOutQuad );

				chain.Append (tweenIn);
				chain.Append (tweenOut);
				// onComplete is set on the chain rather than on either tween.
				chain.SetOnComplete (onComplete);
				anim.AddAnimation (chain);
			return chain;
			
		}
		
	}
}
