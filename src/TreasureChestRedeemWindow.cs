/*
 * Window that plays the treasure chest redeem. It opens with a chest landing. When the player
 * confirms, it records one map completion and grants the reward for the tier that completion count
 * reaches. It then shows that reward in the chest panel and closes itself two seconds later.
 * InstantiateWindowView creates it and sets the stage data, and closing fires OnWindowClosed once
 * before dropping its listeners.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Velrilix.Library.Animation;
using Velrilix.Core;
using Bingo.ReferenceData;
using System.Collections.Generic;

public class TreasureChestRedeemWindow : WindowController
{
	public GameObject image;
	public GameObject pulseContainer;
	public GameObject spinner;
	public BPUIButton confirmButton;
	public Animator treasureChest;
	public BPDynamicImage treasureGameObject;
	public BPText TreasureText;
	public BPText TreasureDescriptionText;
	public Animator ChestRewardAnim;
	public bool inGameFlow = false;

	public UnityEvent OnWindowClosed = new UnityEvent();
	private const string PrefabPath = "Prefabs/LobbyView/Pirates/TreasureChestWindow";
	private Stage stageData;
	private PostcardLogger postcardLogger;
	private int completions;
	private int earnedTokens;

	public static TreasureChestRedeemWindow InstantiateWindowView(Stage data, bool useGameFlow = false)
	{
		// Setup and Configure run right after creation, so stageData is set before Start's
		// coroutine uses this window.
		TreasureChestRedeemWindow view = InstantiateWindowController(PrefabPath) as TreasureChestRedeemWindow;
		view.Setup();
		view.Configure(data);
		view.inGameFlow = useGameFlow;
		return view;
	}

	public override void Start()
	{
		base.Start();

		VelrilixSubroutineController.StartCoroutine(WaitThenTrigger());
	}

	System.Collections.IEnumerator WaitThenTrigger()
	{
		yield return null;    // wait till the next cycle

		//start the chest cracking now.
		BingoPop.Get().audioManager.FireSoundEvent(BPSoundEvents.EventKey.PirateChestLanding, -1, SoundCategory.SFX);

		treasureChest.SetBool("shouldAppear", true);
	}

	public void Configure(Stage _data)
	{
		stageData = _data;
	}

	public void RedeemMap()
	{
		// Hiding the button first stops a second press from running another redeem transaction.
		confirmButton.gameObject.SetActive(false);
		TriggerRedeem();
	}

	void TriggerRedeem()
	{
		BingoPop.Get().audioManager.FireSoundEvent(BPSoundEvents.EventKey.PirateChestOpen, -1, SoundCategory.SFX);

		Dictionary<string, int> transactionBundle = new Dictionary<string, int>();
		transactionBundle.Add(ItemConstants.TreasureMap.Complete(stageData.stageRef), 1);
		BingoPop.Get().Inventory.Transaction(transactionBundle, "treasureMap", stageData.stageRef);

		OnMapRedeemComplete();
	}

	void OnMapRedeemComplete()
	{
		treasureChest.SetBool("shouldAppear", false);

		int cashAmount = 0;

		// Read after the completion transaction above, this count picks the reward tier.
		int completionCount = BingoPop.Get().Inventory.QuantityOfItem(ItemConstants.TreasureMap.Complete(stageData.stageRef));

		RDStage.MapTierData rewardData = stageData.GetMapTierData(completionCount);

		// Tiers are numbered from 1 while the reward lookup takes an index, so tier 1 reads reward
		// 0.
		Dictionary<string, int> transactionBundle = stageData.GetMapRewardTransaction(rewardData.tier - 1);

		BingoPop.Get().Inventory.Transaction(transactionBundle, "treasureMap", stageData.stageRef);

		// Always called with true here, so the error branch in OnRewardTransactionSuccessful is
		// not reached from this flow.
		OnRewardTransactionSuccessful(true);

		//fill the animating panel with whatever was found.

		var _reward = string.Empty;
		var _description = string.Empty;
		var _sprite_path = string.Empty;

		// Each pair overwrites the sprite path, reward and description, so the panel shows only
		// the last pair enumerated. Example: a "cash" entry of 500 shows "500" with no
		// description, and a "map_tier" key shows the daily bonus sprite with "+1 Daily Bonus".
		foreach (KeyValuePair<string, int> _pair in transactionBundle)
		{
			if (_pair.Key.Contains("map_tier"))
			{
				_sprite_path = InventoryHelper.GetInventoryItemSpritePath("dailybonus");
				_description = "+1 Daily Bonus";
				_reward = string.Empty;
			}
			else if (_pair.Key.Contains("dauber"))
			{
				_sprite_path = InventoryHelper.GetInventoryItemSpritePath(_pair.Key);
				_reward = string.Empty;
				_description = "Dauber";
			}
			else
			{
				_sprite_path = InventoryHelper.GetInventoryItemSpritePath(_pair.Key);
				if (_pair.Key == "cash") cashAmount += _pair.Value;

				_reward = _pair.Value.ToString();
				_description = string.Empty;
			}
		}

		BingoPop.Get().Resources.LoadSprite(_sprite_path, TreasureSpriteLoaded);
		TreasureText.SetText(_reward);
		TreasureDescriptionText.SetText(_description);
	}

	void TreasureSpriteLoaded(bool success, Sprite sprite)
	{
		// On a failed load the panel keeps whatever sprite it already had.
		if (success)
		{
			treasureGameObject.SetSprite(sprite);
		}
	}

	void OnRewardTransactionSuccessful(bool success)
	{
		if (success)
		{
			//trigger the open-animation.
			treasureChest.SetBool("shouldOpen", true);
			ChestRewardAnim.SetBool("ShowChest", true);
		}
		else
		{
			ShowErrorMessage();
		}

		// The window closes two seconds later in both the success and the error case.
		BPTimerController.ScheduleTimer(2.0f, HideWindow, 0.0f, "_timer");
	}

	public static GenericWindowView ShowErrorMessage()
	{
		GenericWindowView view = InstantiateWindowController(GenericWindowView.windowViewGenericPrefab) as GenericWindowView;
		view.Setup("BP#Sorry, something went wrong,\nplease try again.", "Sprites/Dialogs/Modals/somethingWentWrong", false, "BP#Ok");
		view.SetAutoCloseOnConfirm(true);
		view.Show();

		return view;
	}

	void HideWindow()
	{
		// Listeners are removed after one call, so a listener added for this window runs only
		// once.
		OnWindowClosed.Invoke();
		OnWindowClosed.RemoveAllListeners();

		this.Hide();
	}
}
