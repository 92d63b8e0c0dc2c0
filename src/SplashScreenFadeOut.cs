/*
 * Fades each image in imagesToFade to transparent over 0.6 seconds and then hands this object to
 * NotifyAndDestroy, but only once both loaded and authenticated are true. OnLoadComplete sets
 * loaded and re-checks through FadeOutIfFinished; once fadingOut is set, any later check returns
 * early.
 */
using UnityEngine;
using Velrilix.Library.Animation;

public class SplashScreenFadeOut : MonoBehaviour {
    public UnityEngine.UI.Image[] imagesToFade;

    private static float FadeOutDuration = 0.6f;

    private bool authenticated = false;
    private bool loaded = false;
    private bool fadingOut = false;

    void OnLoadComplete(System.Object sender, System.Object key) {
        loaded = true;
        FadeOutIfFinished();
    }

    void FadeOutIfFinished() {
        if (fadingOut || !loaded || !authenticated) {
            return;
        }

        fadingOut = true;

        for (int i = 0; i < imagesToFade.Length; i++) {
            VelrilixAnim.Get().ChangeColor(imagesToFade[i], Color.clear, FadeOutDuration, () => NotifyAndDestroy.Object(this.gameObject));
        }
    }
}
