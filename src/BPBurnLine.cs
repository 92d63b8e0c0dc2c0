/*
 * Watches the mountain image's fill each frame. While the fill keeps changing and is above 0.01,
 * burn-line particles emit at the fill edge and the burn bar fades in. Once the fill stops
 * changing, emission stops and the bar fades out.
 */
using UnityEngine;
using UnityEngine.UI;

public class BPBurnLine : MonoBehaviour {
    public Image mountainImage;
    public BPParticleSystem burnLine;
    public Image burnBarImage;

    private float previousImageFill;
    private float currentImageFill;

    /// <summary>
    /// Sets the alpha change per second; at 3, a full fade in or out takes about a third of a
    /// second.
    /// </summary>
    public float burnFadeTimeScale = 3.0f;
    #region Unity
    void Awake() {
        burnLine.StopEmitting();
    }

    void AnimateBurnLine() {
        Vector2 currentBurnLinePosition = burnLine.transform.localPosition;
        // Offsets the line from the rect's middle by the fill, so height 200 and fill 0.75 give y
        // = 200 × 0.25 = 50.
        currentBurnLinePosition.y = mountainImage.rectTransform.rect.height * (-0.5f + mountainImage.fillAmount);
        burnLine.transform.localPosition = currentBurnLinePosition;
        
        burnLine.lineLength = 400.0f;
    }

    void Update() {
        currentImageFill = mountainImage.fillAmount;

        if (currentImageFill != previousImageFill && currentImageFill > 0.01) {
            if (!burnLine.Emitting) {
                burnLine.StartEmitting();
            }

            if (burnBarImage.color.a < 1.0f) {
                Color newBurnBarColor = burnBarImage.color;
                newBurnBarColor.a += Time.deltaTime*burnFadeTimeScale;
                if (newBurnBarColor.a > 1.0f) {
                    newBurnBarColor.a = 1.0f;
                }
                burnBarImage.color = newBurnBarColor;

            }
            AnimateBurnLine();
        } else {
            if (burnLine.Emitting) {
                burnLine.StopEmitting();
            }

            if(burnBarImage.color.a > 0.0f){
                Color newBurnBarColor = burnBarImage.color;
                newBurnBarColor.a -= Time.deltaTime * burnFadeTimeScale;
                if (newBurnBarColor.a < 0.0f) {
                    newBurnBarColor.a = 0.0f;
                }
                burnBarImage.color = newBurnBarColor;
            }
        }
        // Storing this frame's fill lets the next frame tell whether the fill is still moving.
        previousImageFill = currentImageFill;
    }
    #endregion
}
