using UnityEngine;
using UnityEngine.Events;
using Velrilix.Library.Animation;

/// <summary>
/// Runs the chest sequence once a trail ends. Two seconds after TriggerChestAnimations the chest
/// appears at the given position, and a second later it flies up and away. After that the redeem
/// window opens, and when the window closes the chest is reset and OnRedeemComplete fires.
/// </summary>
public class PiratesTreasureController : MonoBehaviour
{
	public Animator MapTreasureAnimator;
	private Vector3 chestPosition;

	public UnityEvent OnRedeemComplete = new UnityEvent();

	public void Start()
	{
	}

	public void TriggerChestAnimations(Vector3 _position)
	{
		chestPosition = _position;

		BPTimerController.ScheduleTimer(2.0f, ActivateTreasureChest, 0.0f, "_timer");
	}

	void ActivateTreasureChest()
	{
		MapTreasureAnimator.transform.position = chestPosition;
		MapTreasureAnimator.gameObject.SetActive(true);

		BPTimerController.ScheduleTimer(1.0f, HideTreasureChest, 0.0f, "_timer");
	}

	void HideTreasureChest()
	{
		BingoPop.Get().audioManager.FireSoundEvent(BPSoundEvents.EventKey.PirateChestFlight,-1, SoundCategory.SFX);

		VelrilixAnim.Get().TranslateTo(
			MapTreasureAnimator.gameObject,
			new Vector3(0, 1000f),
			0.5f, () => { TreasureChestHidden(); },
			0, VelrilixAnimEaseType.EaseInQuad
			);
	}

	void TreasureChestHidden()
	{
		MapTreasureAnimator.SetBool("Show", false);

		var _window = TreasureChestRedeemWindow.InstantiateWindowView(BingoPop.Get().m_CurrentGameConfig.StageData);
		_window.Show();
		_window.OnWindowClosed.AddListener(RedeemComplete);
	}

	void RedeemComplete()
	{
		MapTreasureAnimator.SetBool("Show", true);
		MapTreasureAnimator.gameObject.SetActive(false);

		OnRedeemComplete.Invoke();
		// Listeners are cleared after firing, so each subscriber hears a single redeem and must
		// subscribe again for the next.
		OnRedeemComplete.RemoveAllListeners();
	}
}
