/*
 * Keeps a list of running tween animations and advances them on each controller Update. Every
 * public call builds a transform, colour, fill or float animation. CreateTransform binds the
 * GameObject's transform, Setup attaches the callbacks and ease type, and Run adds the animation
 * to the list through AddAnimation. The Generate methods stop before Run, so the caller can chain
 * the animation or start it later with AddAnimation. A static instance, set in the constructor and
 * again in Initialize, is what Get returns.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Core;

namespace Velrilix.Library.Animation
{
	/// <summary>
	/// The tween engine: animations added here advance with each frame's Update and call their
	/// completion callbacks when they end. Generate* builds an animation without running it (to
	/// chain it or add it later); the other calls build it and run it at once.
	/// </summary>
	public class VelrilixAnim : VelrilixController
	{
		/// <summary>
		/// The most recently constructed or initialized instance. Get returns null until one
		/// exists.
		/// </summary>
		private static VelrilixAnim s_instance;

		private List<VelrilixAnimBase> m_animations = new List<VelrilixAnimBase>();

		public VelrilixAnim()
		{
			s_instance = this;
		}

		public static VelrilixAnim Get()
		{
			return s_instance;
		}

		public override void Initialize()
		{
			base.Initialize();
			s_instance = this;
		}

		/// <summary>
		/// Advances every running animation; finished ones, paused ones and ones whose object was
		/// destroyed are dropped.
		/// </summary>
		public override void Update(float deltaTime)
		{
			base.Update(deltaTime);

			// The loop walks a snapshot so that a completion callback can call AddAnimation on
			// this list without breaking the foreach. An animation added during the loop is first
			// advanced on the next frame.
			VelrilixAnimBase[] running = m_animations.ToArray();
			foreach (VelrilixAnimBase anim in running)
			{
				// The order of the checks matters. Paused and targetless animations are removed
				// before anim.Update runs, so a paused animation leaves the list and needs
				// AddAnimation again, which resumes it. An animation whose target was destroyed is
				// dropped without OnComplete. Update returns true once it has finished and called
				// OnComplete.
				if (anim.IsPaused || !anim.HasTarget() || anim.Update(deltaTime))
				{
					m_animations.Remove(anim);
				}
			}
		}

		public void AddAnimation(VelrilixAnimBase anim)
		{
			// Resuming first keeps the next Update from dropping the animation at once. The
			// Contains check means adding the same animation twice still advances it only once per
			// frame.
			anim.Resume();
			if (!m_animations.Contains(anim))
			{
				m_animations.Add(anim);
			}
		}

		#region Transform

		/// <summary>
		/// startScale is fixed at call time here; only an unset start would be read from the
		/// transform when the animation begins.
		/// </summary>
		public VelrilixAnimTransform GenerateScale(GameObject obj, Vector3 startScale, Vector3 endScale, float duration, Action onComplete = null, float delay = 0f, VelrilixAnimEaseType easeType = VelrilixAnimEaseType.Linear, Action onStart = null)
		{
			VelrilixAnimTransform anim = CreateTransform(obj, duration, onComplete, delay, easeType, onStart);
			anim.ScaleLocal(startScale, endScale);
			return anim;
		}

		public VelrilixAnimTransform Scale(GameObject obj, Vector3 startScale, Vector3 endScale, float duration, Action onComplete = null, float delay = 0f, VelrilixAnimEaseType easeType = VelrilixAnimEaseType.Linear, Action onStart = null)
		{
			return Run(GenerateScale(obj, startScale, endScale, duration, onComplete, delay, easeType, onStart));
		}

		/// <summary>
		/// Moves the local position from where it is when the animation starts to endPosition.
		/// </summary>
		public VelrilixAnimTransform GenerateTranslate(GameObject obj, Vector3 endPosition, float duration, Action onComplete = null, float delay = 0f, VelrilixAnimEaseType easeType = VelrilixAnimEaseType.Linear, Action onStart = null)
		{
			VelrilixAnimTransform anim = CreateTransform(obj, duration, onComplete, delay, easeType, onStart);
			// A null start makes Begin read the local position on the first frame after the delay,
			// so a move made during the delay becomes the start.
			anim.SetTranslation(null, endPosition, false, false);
			return anim;
		}

		public VelrilixAnimTransform GenerateTranslate(GameObject obj, Vector3 startPosition, Vector3 endPosition, float duration, Action onComplete = null, float delay = 0f, VelrilixAnimEaseType easeType = VelrilixAnimEaseType.Linear, Action onStart = null)
		{
			VelrilixAnimTransform anim = CreateTransform(obj, duration, onComplete, delay, easeType, onStart);
			anim.SetTranslation(startPosition, endPosition, false, false);
			return anim;
		}

		public VelrilixAnimTransform Translate(GameObject obj, Vector3 startPosition, Vector3 endPosition, float duration, Action onComplete = null, float delay = 0f, VelrilixAnimEaseType easeType = VelrilixAnimEaseType.Linear, Action onStart = null)
		{
			return Run(GenerateTranslate(obj, startPosition, endPosition, duration, onComplete, delay, easeType, onStart));
		}

		public VelrilixAnimTransform TranslateTo(GameObject obj, Vector3 endPosition, float duration, Action onComplete = null, float delay = 0f, VelrilixAnimEaseType easeType = VelrilixAnimEaseType.Linear, Action onStart = null)
		{
			return Run(GenerateTranslate(obj, endPosition, duration, onComplete, delay, easeType, onStart));
		}

		/// <summary>
		/// Moves from startPosition to where the object is now.
		/// </summary>
		public VelrilixAnimTransform TranslateFrom(GameObject obj, Vector3 startPosition, float duration, Action onComplete = null, float delay = 0f, VelrilixAnimEaseType easeType = VelrilixAnimEaseType.Linear, Action onStart = null)
		{
			// The end is the local position read now, at call time. When the animation starts the
			// object goes back to startPosition and moves to where it was when this was called.
			return Run(GenerateTranslate(obj, startPosition, obj.transform.localPosition, duration, onComplete, delay, easeType, onStart));
		}

		/// <summary>
		/// Moves a RectTransform's anchored position from where it is when the animation starts.
		/// </summary>
		public VelrilixAnimTransform GenerateAnchoredTranslate(GameObject obj, Vector3 endPosition, float duration, Action onComplete = null, float delay = 0f, VelrilixAnimEaseType easeType = VelrilixAnimEaseType.Linear, Action onStart = null)
		{
			VelrilixAnimTransform anim = CreateTransform(obj, duration, onComplete, delay, easeType, onStart);
			// With anchored set, Begin and Apply cast the transform to RectTransform and use
			// anchoredPosition, so obj must carry a RectTransform or the cast throws.
			anim.SetTranslation(null, endPosition, false, true);
			return anim;
		}

		public VelrilixAnimTransform AnchoredTranslate(GameObject obj, Vector3 endPosition, float duration, Action onComplete = null, float delay = 0f, VelrilixAnimEaseType easeType = VelrilixAnimEaseType.Linear, Action onStart = null)
		{
			return Run(GenerateAnchoredTranslate(obj, endPosition, duration, onComplete, delay, easeType, onStart));
		}

		public VelrilixAnimTransform TranslatePath(GameObject obj, List<Vector3> points, float duration, Action onComplete = null, float delay = 0f, VelrilixAnimEaseType easeType = VelrilixAnimEaseType.Linear, Action onStart = null)
		{
			VelrilixAnimTransform anim = CreateTransform(obj, duration, onComplete, delay, easeType, onStart);
			// The list is copied to an array. Each frame sets localPosition directly from the path
			// at eased time t, so no start position is read from the transform.
			anim.TranslatePath(points.ToArray(), VelrilixAnimTraversalType.Linear);
			return Run(anim);
		}

		public VelrilixAnimTransform TranslatePathBezier(GameObject obj, Vector3 start, Vector3 control, Vector3 end, float duration, Action onComplete = null, float delay = 0f, VelrilixAnimEaseType easeType = VelrilixAnimEaseType.Linear, Action onStart = null)
		{
			VelrilixAnimTransform anim = CreateTransform(obj, duration, onComplete, delay, easeType, onStart);
			// The three points go to the Bezier traversal in the order start, control, end.
			anim.TranslatePath(new Vector3[] { start, control, end }, VelrilixAnimTraversalType.Bezier);
			return Run(anim);
		}

		/// <summary>
		/// Turns the local rotation to the euler angles (the short way round).
		/// </summary>
		public VelrilixAnimTransform GenerateRotate(GameObject obj, Vector3 endEuler, float duration, Action onComplete = null, float delay = 0f, VelrilixAnimEaseType easeType = VelrilixAnimEaseType.Linear, Action onStart = null)
		{
			VelrilixAnimTransform anim = CreateTransform(obj, duration, onComplete, delay, easeType, onStart);
			// Begin adds the signed shortest difference per axis. For example, turning z from 350
			// to 10 goes +20 degrees rather than −340.
			anim.RotateLocalTo(endEuler);
			return anim;
		}

		public VelrilixAnimTransform RotateTo(GameObject obj, Vector3 endEuler, float duration, Action onComplete = null, float delay = 0f, VelrilixAnimEaseType easeType = VelrilixAnimEaseType.Linear, Action onStart = null)
		{
			return Run(GenerateRotate(obj, endEuler, duration, onComplete, delay, easeType, onStart));
		}

		/// <summary>
		/// Turns the local rotation by the euler angles.
		/// </summary>
		public VelrilixAnimTransform Rotate(GameObject obj, Vector3 eulerOffset, float duration, Action onComplete = null, float delay = 0f, VelrilixAnimEaseType easeType = VelrilixAnimEaseType.Linear, Action onStart = null)
		{
			VelrilixAnimTransform anim = CreateTransform(obj, duration, onComplete, delay, easeType, onStart);
			// The offset is added to the starting euler angles with no wrapping, so a z offset of
			// 720 turns two full turns.
			anim.RotateLocal(eulerOffset);
			return Run(anim);
		}

		#endregion

		#region Image

		public VelrilixAnimImage GenerateChangeColor(Graphic graphic, Color endColor, float duration, Action onComplete = null, float delay = 0f, VelrilixAnimEaseType easeType = VelrilixAnimEaseType.Linear, Action onStart = null)
		{
			VelrilixAnimImage anim = new VelrilixAnimImage(duration, delay);
			anim.ChangeColor(graphic, null, endColor);
			return Setup(anim, onComplete, easeType, onStart);
		}

		/// <summary>
		/// normalizedDelay is the delay as a fraction of the duration.
		/// </summary>
		public VelrilixAnimImage GenerateChangeColor(Graphic graphic, Color startColor, Color endColor, float duration, Action onComplete = null, float normalizedDelay = 0f, VelrilixAnimEaseType curveType = VelrilixAnimEaseType.Linear, Action onStart = null)
		{
			// Here the delay is a fraction of the duration: with normalizedDelay 0.5 and duration
			// 2, TotalDelay is 1 second. The other overload takes seconds.
			VelrilixAnimImage anim = new VelrilixAnimImage(duration, 0f, normalizedDelay);
			anim.ChangeColor(graphic, startColor, endColor);
			return Setup(anim, onComplete, curveType, onStart);
		}

		public VelrilixAnimImage ChangeColor(Graphic graphic, Color endColor, float duration, Action onComplete = null, float delay = 0f, VelrilixAnimEaseType easeType = VelrilixAnimEaseType.Linear, Action onStart = null)
		{
			return Run(GenerateChangeColor(graphic, endColor, duration, onComplete, delay, easeType, onStart));
		}

		public VelrilixAnimImage ChangeColor(Graphic graphic, Color startColor, Color endColor, float duration, Action onComplete = null, float delay = 0f)
		{
			// This overload always eases linearly and has no onStart.
			VelrilixAnimImage anim = new VelrilixAnimImage(duration, delay);
			anim.ChangeColor(graphic, startColor, endColor);
			return Run(Setup(anim, onComplete, VelrilixAnimEaseType.Linear, null));
		}

		/// <summary>
		/// Moves an Image's fill amount to endFill.
		/// </summary>
		public VelrilixAnimImage FillImage(Image image, float endFill, float duration, Action onComplete = null, float delay = 0f, VelrilixAnimEaseType easeType = VelrilixAnimEaseType.Linear, Action onStart = null)
		{
			VelrilixAnimImage anim = new VelrilixAnimImage(duration, delay);
			// The null start means the fill amount is read from the image when the animation
			// starts.
			anim.Fill(image, null, endFill);
			return Run(Setup(anim, onComplete, easeType, onStart));
		}

		#endregion

		public VelrilixAnimFloat AnimateFloat(float from, float to, float duration, Action<float> onUpdate, Action onComplete = null, float delay = 0f, VelrilixAnimEaseType easeType = VelrilixAnimEaseType.Linear, Action onStart = null)
		{
			// onUpdate receives LerpUnclamped(from, to, eased t) each frame. Overshooting eases
			// such as elastic and punch pass values outside from..to.
			return Run(Setup(new VelrilixAnimFloat(from, to, duration, onUpdate, delay), onComplete, easeType, onStart));
		}

		private VelrilixAnimTransform CreateTransform(GameObject obj, float duration, Action onComplete, float delay, VelrilixAnimEaseType easeType, Action onStart)
		{
			VelrilixAnimTransform anim = new VelrilixAnimTransform(duration, delay);
			// obj.transform is read here, so a null obj throws at this call rather than on a later
			// frame.
			anim.SetTransform(obj.transform);
			return Setup(anim, onComplete, easeType, onStart);
		}

		private static T Setup<T>(T anim, Action onComplete, VelrilixAnimEaseType easeType, Action onStart) where T : VelrilixAnimBase
		{
			// Setup replaces any callbacks already set and returns the same object, so the typed
			// result can be used at once.
			anim.OnComplete = onComplete;
			anim.OnStart = onStart;
			anim.SetInterpolationMode(easeType);
			return anim;
		}

		private T Run<T>(T anim) where T : VelrilixAnimBase
		{
			AddAnimation(anim);
			return anim;
		}
	}
}
