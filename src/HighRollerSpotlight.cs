/*
 * Swings a spotlight toward a stage view. Each frame it keeps the spotlight under the stage
 * horizontally and tilts it by the stage's horizontal screen position. It also fades the beam near
 * the screen edges. Initialize must run first: it supplies the stage and starts the light's
 * transition, whose completion captures the beam's image and colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class HighRollerSpotlight : MonoBehaviour
{
    public TransitionView Light;

    public float maxAngle;

    private StageView stage;

    private Image lightImage;

    private Color lightColor = Color.white;

    public void Initialize(StageView aStage)
    {
        stage = aStage;
        Light.TransitionIn(true, SetDefaultLightColor);
        BingoPop.Get().audioManager.FireSoundEvent(BPSoundEvents.EventKey.OnHighrollerSpotlight, -1, SoundCategory.SFX);

    }
    private void Update()
    {
        // Screen x maps to -1..1. Example: width 1000 and x 750 give 0.75, doubled to 1.5, minus 1
        // is 0.5.
        Vector2 pos = RectTransformUtility.WorldToScreenPoint(null, transform.position);
        float rotZ = pos.x / Screen.width;

        rotZ *= 2;
        rotZ--;

        if (!Light.IsTransitionInProgress && lightImage != null)
        {
            // The fade starts once |rotZ| passes 0.8 and reaches fully clear at 1.
            float t = Mathf.InverseLerp(0.8f, 1.0f, Mathf.Abs(rotZ));
            lightImage.color = Color.Lerp(lightColor, Color.clear, t);
        }

        // Example: rotZ 0.5 with maxAngle 30 tilts by -15 degrees. The light child's rotation is
        // reset every frame.
        float rotAngle = -maxAngle * rotZ;
        this.GetRectTransform().localRotation = Quaternion.Euler((Vector3.forward * rotAngle));
        Light.GetRectTransform().localRotation = Quaternion.Euler((Vector3.zero));
    }

    /// <summary>
    /// Runs when the light's transition-in finishes; until then lightImage is null and Update skips
    /// the fade.
    /// </summary>
    private void SetDefaultLightColor()
    {
        lightImage = Light.GetComponent<Image>();
        lightColor = lightImage.color;
    }

    private void LateUpdate()
    {
        if(stage && stage != null)
        {
            Vector3 parentSpace;
            var stageScreenPoint = RectTransformUtility.WorldToScreenPoint(null, stage.GetRectTransform().position);
            var parentRect = transform.parent.gameObject.GetRectTransform();
            RectTransformUtility.ScreenPointToWorldPointInRectangle(parentRect, stageScreenPoint, null, out parentSpace);
            // Only x and z follow the stage; the current y is kept.
            parentSpace.y = this.GetRectTransform().position.y; // Some lag while flipping the screen.
            this.GetRectTransform().position = parentSpace;
        }
    }
}
