/*
 * Transition for the lobby stages screen that refreshes the stages controller's booster icons on
 * enable and on every transition in, and offsets its exit by the scroll panel. TransitionIn also
 * calls HandleOnTransitionIn, while DoQuickTransitionIn runs the base transition without it and
 * without a completion callback.
 */
using UnityEngine;
using System;

public class StagesTransitionView : TransitionView
{
    public BPScrollPanel scrollPanel;
    public StagesController stagesController;

    void OnEnable()
    {
        // Refreshes the booster icons as soon as the view is enabled, passing null sender and key.
        OnEventsUpdate( null, null );
    }

    void OnDisable()
    {
    }

    void OnEventsUpdate( System.Object sender, System.Object key )
    {
        if( stagesController != null )
        {
            stagesController.UpdateBoosterIcons();
        }
    }

    public float DoQuickTransitionIn( bool animated = true )
    {
        if( stagesController != null )
        {
            stagesController.UpdateBoosterIcons();
        }

        return base.TransitionIn( animated );
    }

    override public float TransitionIn( bool animated = true, Action onComplete = null )
    {
        if( stagesController != null )
        {
            stagesController.UpdateBoosterIcons();
            stagesController.HandleOnTransitionIn();
        }

        return base.TransitionIn( animated, onComplete );
    }

    public override float TransitionOut( Action completion = null)
    {
        if ( outTransform == null )
        {
            Debug.Log( "TransitionOut: outTransform not set" );
                // Without an out transform no transition runs and 1 is returned.
                return 1f;
        }

        Vector3 pos = ((RectTransform)outTransform).anchoredPosition;

        // get out transform positions and add in the scrollpanel offset to get the out position
        pos.x -= scrollPanel.content.localPosition.x;

        // The exit position is outTransform's anchored position minus the scroll content's x, so
        // anchored x 500 with content at -300 gives 800 and the exit tracks how far the panel has
        // scrolled.
        return TransitionOut( pos, outTransform.rotation, completion );
    }
}
