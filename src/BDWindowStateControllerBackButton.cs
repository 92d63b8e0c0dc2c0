/*
 * Back button for a WindowStateController. A click plays the click sound and sends the controller
 * to its default state. onStateChange pops the button in when the new state is not the default
 * one, and shrinks it away in every other case. The active scale chain is kept in uChain so
 * OnDestroy can jump it to its end.
 */
using UnityEngine;
using Velrilix.Library.Animation;

public class BDWindowStateControllerBackButton : ButtonDelegate
{
	public WindowStateController controller;
	public VelrilixAnimChain uChain;
	private bool firstSet = true;

	public void Setup(WindowStateController controller)
	{
		this.controller = controller;

		// Setup replaces the Button's onClick event with a new one that holds only OnClick. Any
		// listeners added earlier are dropped.
		UnityEngine.UI.Button.ButtonClickedEvent BTN_CLICK = new UnityEngine.UI.Button.ButtonClickedEvent();
        BTN_CLICK.AddListener(OnClick);
        gameObject.GetComponent<UnityEngine.UI.Button>().onClick = BTN_CLICK;
	}

  public void OnDestroy()
  {
    if(uChain != null)
    {
      uChain.SkipAnimation();
    }
  }
	
	public override void OnClick()
	{
    BingoPop
      .Get()
      .audioManager
      .FireSoundEvent(BPSoundEvents.EventKey.OnButtonClick);

		controller.GoToState(controller.defaultState);
	}
	
	void onStateChange(object sender, object key, WindowState value, WindowState oldValue)
	{
		// The button is hidden when the default state is null, even if the value differs from it.
		bool shouldSetActive = value != controller.defaultState && controller.defaultState != null;
		
		// The 0.4 s total is split by factors: 0.45, 0.25 and 0.2 give 0.18, 0.1 and 0.08 s for
		// the three shared steps. The show path adds a final 0.04 s step.
		float animTime = 0.4f;
		Transform t = gameObject.transform;
	
		// These three steps are built before either branch runs. The hide path uses only anim1.
		VelrilixAnimTransform anim1 = VelrilixAnim.Get().GenerateScale(gameObject, t.localScale, new Vector3(1.2f, 1.2f, 1f), animTime * 0.45f);
		VelrilixAnimTransform anim1_5 = VelrilixAnim.Get().GenerateScale(gameObject, new Vector3(1.2f, 1.2f, 1f), new Vector3(0.88f, 0.88f, 1f), animTime * 0.25f);
		VelrilixAnimTransform anim2 = VelrilixAnim.Get().GenerateScale(gameObject, new Vector3(0.88f, 0.88f, 1f), new Vector3(1.1f, 1.1f, 1f), animTime * 0.2f);
		if(shouldSetActive)
		{
			// The button is shown at 0.01 scale first so that the pop-in chain grows it back to 1.
			gameObject.SetActive(shouldSetActive);
			t.localScale = new Vector3(0.01f, 0.01f, 1f);
			
			uChain = new VelrilixAnimChain();
			VelrilixAnimTransform anim3 = VelrilixAnim.Get().GenerateScale(gameObject, new Vector3(1.1f, 1.1f, 1f), new Vector3(1f, 1f, 1f), animTime*0.1f, null ,0f, Velrilix.Library.Animation.VelrilixAnimEaseType.EaseInQuad);
			
			uChain.Append(anim1);
			uChain.Append(anim1_5);
			uChain.Append(anim2);
			uChain.Append(anim3);
			
			VelrilixAnim.Get().AddAnimation(uChain);
		}
		else
		{
			// The first hide turns the object off at once with no animation, so a button that
			// starts in the default state never plays a shrink.
			if(firstSet)
			{
				
				gameObject.SetActive(shouldSetActive);
				firstSet = false;

				return;
			}
			else
			{

				uChain = new VelrilixAnimChain();
				
				
				// The hide path scales up to 1.2 with anim1, then down to 0.01 over 0.08 s with an
				// ease-in.
				VelrilixAnimTransform anim3 = VelrilixAnim.Get().GenerateScale(gameObject, new Vector3(1.2f, 1.2f, 1f), new Vector3(0.01f, 0.01f, 0.01f), animTime*0.2f, null ,0f, Velrilix.Library.Animation.VelrilixAnimEaseType.EaseInQuad);
				
				uChain.Append(anim1);
				uChain.Append(anim3);

				// The object is turned off only after the chain finishes, so the shrink stays
				// visible.
				uChain.OnComplete = () =>
				{
					
					gameObject.SetActive(shouldSetActive);
				};
			
				VelrilixAnim.Get().AddAnimation(uChain);
			}
		}
	}
}
