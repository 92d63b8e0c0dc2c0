/*
 * Moves a UI object between a recorded in pose and an out pose with Velrilix animations,
 * optionally fading its Image, and reports the end of each move through a callback. Initialize
 * records the current position and rotation as the in pose. When initializeInOutPosition is set,
 * it also places the object at outTransform and marks it as out. TransitionIn and TransitionOut
 * start a translation, plus a color change when fading, and track them in currentAnimations; while
 * that list is non-empty a transition counts as in progress. The completion methods run the stored
 * callback and then empty the list.
 */
using System;
using System.Collections.Generic;
using Velrilix.Library.Animation;
using UnityEngine;
using UnityEngine.UI;

public class TransitionView : MonoBehaviour
{
    public float inDelay = 0.1f;
    public float outDelay = 0.1f;
    public float animationDuration = 0.4f;
    public Vector3 inPosition { get; set; }
    public Quaternion inRotation { get; set; }
    public Transform outTransform;
    public bool IsTransitionInProgress {get {return (currentAnimations.Count != 0);}}
    public bool isInOutPosition {get; protected set;}
    public bool initalized {get; protected set;}
    public bool fadeImageComponent;
    
    public VelrilixAnimEaseType inEaseType = VelrilixAnimEaseType.EaseOutQuad;
    public VelrilixAnimEaseType outEaseType = VelrilixAnimEaseType.EaseInQuad;

    private Color inColor;
    private Image transitionImage;
    private List<VelrilixAnimBase> currentAnimations = new List<VelrilixAnimBase>();
    private bool lastTransitionIn;
    
    private Action OnTransitionInComplete;
    private Action OnTransitionOutComplete;

    public bool initializeInOutPosition = true;
    private Color outColor = Color.clear;

    protected virtual void Start () 
    {
        if (initializeInOutPosition)
            Initialize();
    }

    protected virtual void OnDestroy()
    {
        // Skips each animation still tracked when this object is destroyed.
        for (int x = currentAnimations.Count - 1; x >= 0; x--)
        {
            currentAnimations[x].SkipAnimation();
        }
    }

    private void SetupColor()
    {
        transitionImage = GetComponent<Image>();
        if (transitionImage != null)
        {
            inColor = transitionImage.color;
            outColor = inColor;
            // The out color is the in color with alpha 0, so fading changes only transparency.
            outColor.a = 0;
            // The image starts transparent only when the object also starts in the out position.
            if (fadeImageComponent && initializeInOutPosition)
                transitionImage.color = outColor;
        }
    }

    
    private void Initialize()
    {
        // Runs once; later calls return early, so the recorded in pose isn't overwritten by the
        // object's current position after it has moved.
        if (initalized)
            return;
       
        SetupColor();
        
        initalized = true;
        var rect = this.GetRectTransform();
        if (rect != null)
        {
            inPosition = this.GetRectTransform().anchoredPosition;
            inRotation = this.GetRectTransform().rotation;
        }
        else
        {
            inPosition = transform.position;
            inRotation = transform.rotation;
        }

        if(initializeInOutPosition)
        {
            isInOutPosition = true;
            if (outTransform != null)
            {
                var outRect = outTransform as RectTransform;
                if (outRect != null)
                {
                    this.gameObject.GetRectTransform().anchoredPosition = outRect.anchoredPosition;
                    this.gameObject.GetRectTransform().rotation = outTransform.rotation;
                }
                else
                {
                    this.gameObject.transform.position = outTransform.position;
                    this.gameObject.transform.rotation = outTransform.rotation;
                }
            }
        }
    }
    
    public virtual float TransitionIn(bool animated = true, Action onComplete = null)
    {
        // The callback is stored before the branches below, so both the animated path and the
        // immediate path report through it.
        OnTransitionInComplete = onComplete;
        Initialize();
        isInOutPosition = false;
        if (this.GetRectTransform() == null)
        {
            Debug.Log("Error TransitionIn - This scene has not been ported to UGUI: "+this.ToString());
            transform.position = inPosition;
            transform.rotation = inRotation;
            
            TransitionInComplete();
            return 0;
        }

        // A transition already running, or animated set to false, takes the immediate path
        // instead: pending animations are skipped and the object jumps to the in pose.
        if (!IsTransitionInProgress && animated)
        {
            VelrilixAnimTransform translation = VelrilixAnim.Get()
                .GenerateAnchoredTranslate(gameObject, inPosition, animationDuration, TransitionInComplete, inDelay, VelrilixAnimEaseType.Linear);
            // Only the translation carries the completion callback; the color change finishes on
            // its own.
            currentAnimations.Add(translation);
            VelrilixAnim.Get().AddAnimation(translation);

            if(fadeImageComponent && transitionImage != null)
            {
                var colorChange = VelrilixAnim.Get().GenerateChangeColor(transitionImage, inColor, animationDuration, null, inDelay, VelrilixAnimEaseType.Linear);
                currentAnimations.Add(colorChange);
                VelrilixAnim.Get().AddAnimation(colorChange);
            }

            // Returns the seconds until arrival, which with the defaults is 0.1 + 0.4 = 0.5.
            return inDelay + animationDuration;
        }
        else
        {
            for (int x = 0; x < currentAnimations.Count; x++)
            {
                if (!currentAnimations[x].IsComplete())
                    currentAnimations[x].SkipAnimation();
            }
            currentAnimations.Clear();
            this.GetRectTransform().anchoredPosition = inPosition;
            this.GetRectTransform().rotation = inRotation;
            if(fadeImageComponent && transitionImage != null)
                transitionImage.color = inColor;
            
            TransitionInComplete();
            return 0;
        }
    }

    public virtual float TransitionOut(Action completion = null)
    {
        // Unity's overloaded equality makes this true after the component is destroyed, so a late
        // call returns 0 without running completion.
        if (this == null)
            return 0;
        var rect = this.GetRectTransform();
        // Without outTransform the target is the current pose, so the object stays where it is,
        // yet it is still marked out and the completion still fires.
        if (outTransform == null)
        {
            if (rect != null)
                return TransitionOut(rect.anchoredPosition, this.GetRectTransform().rotation, completion);
            else
                return TransitionOut(transform.position, transform.rotation, completion);
        }

        var outRect = outTransform as RectTransform;
        // A RectTransform outTransform is an offset from the current anchored position: from (0,
        // 0) with an offset of (0, -500) the target is (0, -500). Any other Transform gives an
        // absolute world position.
        if (outRect != null)
            return TransitionOut(rect.anchoredPosition + outRect.anchoredPosition, outRect.rotation, completion);
        else
            return TransitionOut(outTransform.position, outTransform.rotation, completion);
    }

    public float TransitionOut(Vector3 outPosition, Quaternion outRotation, Action onComplete = null)
    {
        OnTransitionOutComplete = onComplete;
        Initialize();
        // When the object is already out, completion fires at once and nothing moves, so a second
        // call doesn't animate again.
        if (isInOutPosition)
        {
            TransitionOutComplete();
            return 0;
        }
        // The object is marked out before it animates, so a call made during the slide takes the
        // early return above.
        isInOutPosition = true;
        if (this.GetRectTransform() == null)
        {
            Debug.Log("Error TransitionOut - This scene has not been ported to UGUI: "+this.ToString());
            
            TransitionOutComplete();
            return 0;
        }

        if (!IsTransitionInProgress)
        {
            VelrilixAnimTransform translation = VelrilixAnim.Get()
                .GenerateAnchoredTranslate(gameObject, outPosition, animationDuration, null, outDelay, VelrilixAnimEaseType.EaseOutQuad);
            
            currentAnimations.Add(translation);
            VelrilixAnim.Get().AddAnimation(translation);
            
            if(fadeImageComponent && transitionImage != null)
            {
                var colorChange = VelrilixAnim.Get().GenerateChangeColor(transitionImage, outColor, animationDuration, null, outDelay, VelrilixAnimEaseType.EaseOutQuad);
                currentAnimations.Add(colorChange);
                VelrilixAnim.Get().AddAnimation(colorChange);
            }

            translation.OnComplete = () => { 
                TransitionOutComplete(); 
            };
            return outDelay + animationDuration;
        }
        else
        {
            // This is the same immediate path as in TransitionIn: pending animations are skipped
            // and the object jumps to the out pose and color.
            for (int x = 0; x < currentAnimations.Count; x++)
            {
                if (!currentAnimations[x].IsComplete())
                    currentAnimations[x].SkipAnimation();
            }
            currentAnimations.Clear();
            this.GetRectTransform().anchoredPosition = outPosition;
            this.GetRectTransform().rotation = outRotation;
            if(fadeImageComponent && transitionImage != null)
                transitionImage.color = outColor;
            TransitionOutComplete();
            return 0;
        }
    }

    public virtual void TransitionInComplete()
    {
        // The callback runs before the list is cleared, so IsTransitionInProgress is still true
        // inside it, and a transition started from the callback takes the immediate path.
        if (OnTransitionInComplete != null)
            OnTransitionInComplete();
        currentAnimations.Clear();
    }
    
    public virtual void TransitionOutComplete()
    {
        // As in TransitionInComplete, the list is still filled during the callback, and the stored
        // callback is kept until the next TransitionOut replaces it.
        if (OnTransitionOutComplete != null)
            OnTransitionOutComplete();
        currentAnimations.Clear();
    }
}
