/*
 * Window that plays a gacha reveal driven by animator callbacks. Setup stores the box, its results
 * and the completion callback. OnShowComplete binds the callbacks and starts the machine. The
 * machine intro enables a tap that pulls the lever. Each entry into the prepare-eject state ejects
 * one capsule until the count reaches the number of results, and then Complete fires. The machine
 * outro shows the capsule, the capsule intro displays the current reward, and each tap opens it.
 * Leaving the capsule layer, or tapping skip, hides the window, and OnHideComplete hands the box
 * and results to the callback.
 */
using System;
using System.Collections.Generic;
using Bingo.ReferenceData;
using Velrilix.Framework.Casual.GachaBox;
using UnityEngine;
using UnityEngine.UI;

public class GachaPopup : WindowController
{
	public Animator m_MachineAnimator;

	public Animator m_CapsuleAnimator;

	public Image m_RewardImage;

	public Text m_RewardName;

	public Text m_RewardQuantity;

	public Button m_TapField;

	public static string WindowPrefab = "Prefabs/Gacha/GachaAnimationView";

	private int m_totalRewards;

	private int m_activeRewardCapsule;

	private int m_ejectedCapsules;

	private GachaMachineIntro m_machineIntroBehaviour;

	private GachaMachineOutro m_machineOutroBehaviour;

	private GachaCapsuleIntro m_capsuleIntroBehaviour;

	private GachaCapsuleLayer m_capsuleLayerBehaviour;

	private GachaMachinePrepareEject m_machinePrepareEjectBehaviour;

	private List<GachaRollResult> m_results;

	private GachaBox m_box;

	private Action<GachaBox, List<GachaRollResult>> m_OnComplete;

	private bool m_isHiding;

	public void Setup(GachaBox box, List<GachaRollResult> result, Action<GachaBox, List<GachaRollResult>> onComplete)
	{
		m_box = box;
		m_results = result;
		m_OnComplete = onComplete;
		// With zero results, the first prepare-eject entry goes straight to Complete.
		m_totalRewards = m_results.Count;
		m_activeRewardCapsule = 0;
		m_ejectedCapsules = 0;
		// Tapping stays disabled until the machine intro finishes.
		m_TapField.interactable = false;
	}

	protected override void OnHideComplete()
	{
		base.OnHideComplete();
		if (m_OnComplete != null)
		{
			m_OnComplete(m_box, m_results);
		}
	}

	protected override void OnShowComplete()
	{
		// The callbacks are bound before the Show trigger, so the intro exit cannot fire before
		// its callback is set.
		m_machineIntroBehaviour = m_MachineAnimator.GetBehaviour<GachaMachineIntro>();
		m_machineIntroBehaviour.SetCallback(OnMachineIntroComplete);
		m_machineOutroBehaviour = m_MachineAnimator.GetBehaviour<GachaMachineOutro>();
		m_machineOutroBehaviour.SetCallback(OnMachineOutroComplete);
		m_capsuleIntroBehaviour = m_CapsuleAnimator.GetBehaviour<GachaCapsuleIntro>();
		m_capsuleIntroBehaviour.SetCallback(OnCapsuleIntroComplete);
		m_capsuleLayerBehaviour = m_CapsuleAnimator.GetBehaviour<GachaCapsuleLayer>();
		m_capsuleLayerBehaviour.SetCallback(OnCapsuleExitComplete);
		m_machinePrepareEjectBehaviour = m_MachineAnimator.GetBehaviour<GachaMachinePrepareEject>();
		m_machinePrepareEjectBehaviour.SetCallback(OnWaitForEject);
		m_MachineAnimator.SetTrigger("Show");
		base.OnShowComplete();
	}

	public void OnMachineIntroComplete()
	{
		m_TapField.interactable = true;
		// OnTapMachine removes this listener, so the machine accepts only one pull.
		m_TapField.onClick.AddListener(OnTapMachine);
	}

	public void OnSkipTapped()
	{
		// Prevents a second Hide on repeated skip taps; OnCapsuleExitComplete sets the flag but
		// hides without checking it.
		if (!m_isHiding)
		{
			m_isHiding = true;
			Hide(0f);
		}
	}

	public void OnTapMachine()
	{
		m_TapField.interactable = false;
		m_TapField.onClick.RemoveAllListeners();
		m_MachineAnimator.SetTrigger("Pull");
	}

	private void OnWaitForEject()
	{
		// Example: with 3 results, the first three entries eject capsules 1 to 3, and the fourth
		// triggers Complete.
		if (m_ejectedCapsules < m_totalRewards)
		{
			m_ejectedCapsules++;
			m_MachineAnimator.SetTrigger("Eject");
		}
		else
		{
			m_MachineAnimator.SetTrigger("Complete");
		}
	}

	public void OnMachineOutroComplete()
	{
		m_CapsuleAnimator.SetTrigger("Show");
	}

	public void OnCapsuleIntroComplete()
	{
		// Only the first original reward of the active result is displayed.
		m_RewardName.text = InventoryHelper.GetInventoryItemName(m_results[m_activeRewardCapsule].original[0].ItemName, m_results[m_activeRewardCapsule].original[0].GetQuantity());
		m_RewardQuantity.text = m_results[m_activeRewardCapsule].original[0].GetQuantity().ToString();
		string iconPath = InventoryHelper.GetInventoryItemSpritePath(m_results[m_activeRewardCapsule].original[0].ItemName, false);
		// A pet's detail icon replaces the generic inventory sprite.
		RDPetItem pet = BingoPop.Get().Catalogs.GetPetItem(m_results[m_activeRewardCapsule].original[0].ItemName);
		if (pet != null)
		{
			iconPath = pet.detailIcon;
		}
		BingoPop.Get().Resources.LoadSprite(iconPath, OnCapsulePrizeSpriteLoaded);
	}

	private void OnCapsulePrizeSpriteLoaded(bool success, Sprite sprite)
	{
		if (success)
		{
			m_RewardImage.sprite = sprite;
		}
		// Tapping is re-enabled even when the sprite fails to load, so the reveal never stalls.
		m_TapField.interactable = true;
		m_TapField.onClick.AddListener(OnTapCapsule);
	}

	public void OnCapsuleExitComplete()
	{
		m_isHiding = true;
		Hide(0f);
	}

	public void OnTapCapsule()
	{
		// Example: with 3 results, taps at index 0 and 1 advance to 1 and 2 with Loop true, and
		// the tap at index 2 sets Loop false.
		if (m_activeRewardCapsule >= m_totalRewards - 1)
		{
			m_CapsuleAnimator.SetBool("Loop", value: false);
		}
		else
		{
			// The index advances before Open, so the next capsule intro reads the next result.
			m_activeRewardCapsule++;
			m_CapsuleAnimator.SetBool("Loop", value: true);
		}
		m_TapField.interactable = false;
		m_TapField.onClick.RemoveAllListeners();
		m_CapsuleAnimator.SetTrigger("Open");
	}
}
