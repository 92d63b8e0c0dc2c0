/*
 * Base for HUD elements. TransitionIn and TransitionOut drive the TransitionView and call the
 * overridable onTransitionedIn or onTransitionedOut hook when it reports completion. IsExpired
 * returns false unless overridden.
 */
using UnityEngine;
using Velrilix.Library.Animation;

public class HudView : ButtonDelegate {

    public TransitionView transitionView;
    public string identifier;

    virtual public bool IsExpired() { return false; }

    public void TransitionIn()
    {
        transitionView.TransitionIn(true, onTransitionedIn);
    }

    virtual protected void onTransitionedIn() { }

    public void TransitionOut()
    {
        transitionView.TransitionOut(onTransitionedOut);
    }

    virtual protected void onTransitionedOut() { }
}
