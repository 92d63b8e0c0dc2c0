/*
 * Plays a two-step scale bounce on this object each time BounceButton is called. The object grows
 * from its current scale by ButtonScaleFactor over IntroDuration, then shrinks back over
 * OutroDuration, using the two chosen ease types. Any chain still running from an earlier call is
 * skipped before the new chain is built.
 */
using UnityEngine;
using UnityEngine.UI;

using Velrilix.Core;
using Velrilix.Library.Animation;


    public class BounceOnClick : MonoBehaviour
    {
        public VelrilixAnimEaseType IntroEasetype;
        public VelrilixAnimEaseType OutroEasetype;
        public float IntroDuration;
        public float OutroDuration;
        public Vector3 ButtonScaleFactor;
        private VelrilixAnimChain chain;
        public void BounceButton()
        {
            ApplyBounceAnimation();
        }

        private void ApplyBounceAnimation()
        {
            // The previous chain is skipped before the current scale is read, so a rapid second
            // call starts from whatever scale the skip leaves.
            if (chain != null)
            {
                chain.SkipAnimation();
            }

            Vector3 originalSize = this.GetRectTransform().localScale;

            chain = new VelrilixAnimChain(0, 0);

            // Z is forced to 1 in both steps; e.g. a base scale of (2, 2, 1) with a factor of
            // (1.1, 1.1, any) peaks at (2.2, 2.2, 1) and returns to (2, 2, 1).
            var introTransform = VelrilixAnim.Get().GenerateScale(this.gameObject, originalSize, new Vector3(originalSize.x * ButtonScaleFactor.x, originalSize.y * ButtonScaleFactor.y, 1f), IntroDuration, null, IntroDuration, IntroEasetype);
            var outroTransform = VelrilixAnim.Get().GenerateScale(this.gameObject, new Vector3(originalSize.x * ButtonScaleFactor.x, originalSize.y * ButtonScaleFactor.y, 1f), new Vector3(originalSize.x, originalSize.y, 1f), OutroDuration, null, OutroDuration, OutroEasetype);

            chain.Append(introTransform);
            chain.Append(outroTransform);

            VelrilixAnim.Get().AddAnimation(chain);
        }
    }
