/*
 * Toggles a postcard between its place in the layout and a fullscreen view over the canvas,
 * animating position, scale and a dim overlay, and logging each open and close. SetFullscreen
 * ignores calls while a transition runs, and the flag clears when the move animation completes.
 * Entering saves the postcard's position and scale and reparents it to the canvas; leaving puts it
 * back under PostcardParent. Pressing escape also leaves fullscreen.
 */
using UnityEngine;
using Velrilix.Framework.Casual;
using Velrilix.Library.Animation;

public class PostcardAnimator : MonoBehaviour
{
	/* Public Variables */
	public PostcardView postcard;
	public GameObject fullscreenOverlay;
	public GameObject PostcardParent;

	/* Constants */
	private const int UnsetQuantity = -999;
	private const float FullscreenAnimationDuration = 0.40f;

	/* Private Variables */
	private int quantity = UnsetQuantity;
	private Stage stage = null;
	private BPTimer timer = null;
    private bool inFullScreen;
    private bool isAnimating = false;
    private Vector3 originalPostcardPosition;
    private Color originalOverlayColor = BPColor.BlackTranslucent;
    private Vector3 defaultScale;

	void Start()
	{
		UpdateStageKey(BingoPop.Get().lobbyController.currentStage);
		defaultScale = postcard.transform.localScale;
	}

	/// <summary>
	/// While fullscreen, the postcard is parented to the canvas, outside this object, so it would
	/// outlive this object unless destroyed here.
	/// </summary>
	void OnDestroy()
	{
        if (inFullScreen)
        {
			Destroy(postcard.gameObject);
        }
	}

	void Update()
	{

		// If they pressed escaped (maybe a TV remote control...) better exit fullscreen
		if (InputHelper.isEscapedPressed() && inFullScreen)
			SetFullscreen(false);
	}

    public void SetFullscreen(bool fullscreen)
    {
        // Without this guard, a second call mid-transition would overwrite the saved position and
        // scale with in-between values.
        if (isAnimating)
        {
            return;
        }
        isAnimating = true;

		PostcardLogger logger = new PostcardLogger(stage);

        if (fullscreen){

			logger.LogFullscreen();

            inFullScreen = true;
            Vector3 postcardSize = postcard.PostcardSize();
            // Scale that fits the postcard inside the canvas without cropping: the smaller of the
            // width and height ratios. Example: a 1920 by 1080 canvas and an 800 by 600 postcard
            // give min(2.4, 1.8) = 1.8.
            float ratio = Mathf.Min((CasualSceneManager.GetCanvasTransform().sizeDelta.x / postcardSize.x), (CasualSceneManager.GetCanvasTransform().sizeDelta.y / postcardSize.y));

            defaultScale = postcard.transform.localScale;
            originalPostcardPosition = postcard.GetRectTransform().localPosition;

            // The overlay moves under the postcard as its first sibling so it draws behind the
            // postcard's content. It starts clear and then fades in to translucent black.
            fullscreenOverlay.GetRectTransform().SetParent(postcard.transform);
            fullscreenOverlay.GetRectTransform().SetAsFirstSibling();
            fullscreenOverlay.GetRectTransform().anchoredPosition = Vector2.zero;
            fullscreenOverlay.GetComponent<UnityEngine.UI.Image>().color = Color.clear;
            fullscreenOverlay.SetActive(true);

            VelrilixAnim.Get().ChangeColor(fullscreenOverlay.GetComponent<UnityEngine.UI.Image>(), originalOverlayColor, FullscreenAnimationDuration, null, 0, VelrilixAnimEaseType.Linear);

            postcard.GetRectTransform().SetParent(CasualSceneManager.GetCanvasTransform());
            

            VelrilixAnim.Get().TranslateTo(postcard.gameObject,
                                       Vector3.zero,
                                       FullscreenAnimationDuration,
                                       delegate
            {
                isAnimating = false;
            });
            VelrilixAnim.Get().Scale(postcard.gameObject, postcard.GetRectTransform().localScale, new Vector3(ratio, ratio, 1), FullscreenAnimationDuration);
        }
        else
        {
			logger.LogFullscreenClose();

            inFullScreen = false;
            // The overlay returns under this object only after its fade-out ends, so it stays
            // behind the postcard while fading.
            VelrilixAnim.Get().ChangeColor(fullscreenOverlay.GetComponent<UnityEngine.UI.Image>(), Color.clear, FullscreenAnimationDuration, delegate(){
                fullscreenOverlay.SetActive(false);
                fullscreenOverlay.GetRectTransform().SetParent(gameObject.transform);
                fullscreenOverlay.GetRectTransform().anchoredPosition = Vector2.zero;
            });
            postcard.GetRectTransform().SetParent(PostcardParent.transform);
            postcard.GetRectTransform().SetAsFirstSibling();
            VelrilixAnim.Get().TranslateTo(postcard.gameObject, originalPostcardPosition, FullscreenAnimationDuration,
                delegate
                {
                    // After the move back, the local position is set to zero within
                    // PostcardParent.
                    postcard.transform.localPosition = Vector3.zero;
                    isAnimating = false;
                });
            VelrilixAnim.Get().Scale(postcard.gameObject, postcard.GetRectTransform().localScale, defaultScale, FullscreenAnimationDuration);
        }
    }

	void UpdateStageKey(Stage stage)
	{
		this.stage = stage;
	}

	/// <summary>
	/// Records the active merged piece count and, on an increase, starts a timer whose callback
	/// cancels itself. The first read after UnsetQuantity only stores the value.
	/// </summary>
	void UpdateValues()
	{
		int newQuantity = BingoPop.Get().Inventory.ActiveMergedPostcardPieces(stage);

		// If we have a timer running and our quantity updated, kill the timer
		if (newQuantity != quantity && timer != null)
		{
			timer.Cancel();
			timer = null;
		}

		// Our quantity increased, yay!
		if (newQuantity > quantity && quantity != UnsetQuantity)
		{
			quantity = newQuantity;
			timer = BPTimerController.ScheduleTimer(1.15f, () => {
				timer.Cancel();
				timer = null;
			}, 0f, "_timer");
		}
		else if (newQuantity != quantity)
		{
			quantity = newQuantity;
		}
	}

	public void QuantityChanged(object sender, object key, int quantity, int oldQuantity)
	{
		UpdateValues();
	}
   
    /// <summary>
    /// Unity lists this in the component's context menu in the editor; it opens the window
    /// controller named by the stage reference.
    /// </summary>
    [ContextMenu("REDEEM")]
    void BDRedeemPostcard()
    {
        WindowController.InstantiateWindowController(stage.stageRef).Show();
    }
}
