/*
 * Extends the base inventory with currency shortcuts, the user level, item-kind resolution and
 * failure handling. An item's kind comes from asking each reference-data catalogue in turn. The
 * typed trait setters all forward to the string overload. Every logged transaction except xp is
 * also reported to analytics as a credit or debit.
 */
using System;
using Bingo.ReferenceData;
using Velrilix.Framework.Casual;
using Velrilix.Core;
using Velrilix.Library.Inventory.InventoryInternal;
using Velrilix.Library.PopInventory;
using UnityEngine;

public class BPInventoryController: InventoryController {

	public BPInventoryController(string softCurrencyName, string hardCurrencyName, GetUserIDFunc userIDFunc, Action<WebRequest> webInterface) :
	base(softCurrencyName, hardCurrencyName, userIDFunc, webInterface)
	{
	}

	// Currency Shortcuts
	public int Tokens { get { return QuantityOfItem("tokens"); } }
	/// <summary>
	/// Like Tokens, each shortcut reads the quantity fresh on every call, so the values follow each
	/// transaction without any caching.
	/// </summary>
	public int Coins  { get { return QuantityOfItem("cash"); } }
	public int Xp	  { get { return QuantityOfItem("xp"); } }
	public int Level  { get { return GetUserLevel (); } }

	public override int GetUserLevel ()
	{
		// The level is recomputed from the xp quantity through the level-requirement table on each
		// call, so granting xp is enough to raise it.
		return BingoPop.Get().levelRequirements.GetLevelForXP(QuantityOfItem("xp"));
	}

	/// <summary>
	/// The kind of a new item is the catalogue of the reference data that lists its reference.
	/// </summary>
	protected override string ItemTypeOf(string reference)
	{
		Catalogs catalogs = BingoPop.Get().Catalogs;
		// Order matters: the first catalogue that lists the reference decides. A reference found
		// in two catalogues gets the earlier kind, and an unknown one falls back to the base rule.
		if (catalogs.GetMetadataItem(reference) != null) { return MetadataItem.InventoryItemType; }
		if (catalogs.GetCollectionItem(reference) != null) { return CollectionItem.InventoryItemType; }
		if (catalogs.GetCollectibleItem(reference) != null) { return CollectibleInfo.InventoryItemType; }
		if (catalogs.GetDailyBonusItem(reference) != null) { return DailyBonusItem.InventoryItemType; }
		if (catalogs.GetPowerupItem(reference) != null) { return Powerup.InventoryItemType; }
		if (catalogs.GetDauberItem(reference) != null) { return DauberItem.InventoryItemType; }
		if (catalogs.GetSpecialObjectItem(reference) != null) { return SpecialObjectItem.InventoryItemType; }
		if (catalogs.GetPetItem(reference) != null) { return PetItem.InventoryItemType; }
		if (catalogs.GetEventTicketItem(reference) != null) { return Velrilix.Framework.Casual.Events.EventTicketItem.InventoryItemType; }
		if (catalogs.GetGoalSetItem(reference) != null) { return Velrilix.Framework.Casual.Goals.GoalSetItem.InventoryItemType; }
		// Drip items have no single lookup, so the whole list is scanned for a matching reference.
		if (catalogs.GetAllDripItems().Exists(drip => drip.reference == reference)) { return DripItem.InventoryItemType; }
		return base.ItemTypeOf(reference);
	}

	public override void OnInventoryFailure (string reason)
	{
		base.OnInventoryFailure (reason);

		// SHUT DOWN THE GAME'S BROKEN INVENTORY
		// I USEED UPDATES CONTROLLER's FORCE UPDATE - IT SEEMED ROBUST, AND WAS A CONVENIENT LOCATION TO HOLD THIS CODE
		if (BingoPop.Get ().features.GetValue ("enforce_critical_inventory")) {
			Debug.LogError ("CRITICAL INVENTORY ITEM FAILURE - SHUTTING DOWN FOR SAFETY");
			m_bInitialized = false;
			m_bInventoryFailure = true;
			BingoPop.Get ().updatesController.ShowForcedLogout ("reason", UpdatesController.contentUpdateMessage);
		}

		// Under this separate flag, the user's locally saved inventory file is deleted if it
		// exists.
		if (BingoPop.Get ().features.GetValue ("clean_m25_inventory")) {
			string fileName = GetFileName(GetUserID());
			if (VelrilixFile.Exists(fileName)) {
				VelrilixFile.Delete(fileName);
			}
		}
	}

	public override bool SetItemTrait( BaseInventoryItem item, string traitKey, bool traitValue ){
		// The bool, double, int and long overloads all convert with ToString, so every typed value
		// is stored in its string form.
		return SetItemTrait( item, traitKey, traitValue.ToString ());
	}

	public override bool SetItemTrait( BaseInventoryItem item, string traitKey, double traitValue ){
		return SetItemTrait( item, traitKey, traitValue.ToString ());
	}

	public override bool SetItemTrait( BaseInventoryItem item, string traitKey, int traitValue ){
		return SetItemTrait( item, traitKey, traitValue.ToString ());
	}

	public override bool SetItemTrait( BaseInventoryItem item, string traitKey, long traitValue ){
		return SetItemTrait( item, traitKey, traitValue.ToString ());
	}
	
	public int ActiveMergedPostcardPieces(Stage stage) {
		// Merged pieces minus the pieces used up by completed puzzles gives the open slots. For
		// example, 30 merged with completions worth 25 leaves 5.
		int merged 		= BingoPop.Get().Inventory.QuantityOfItem(stage.MergedPuzzleName());
		int completed 	= BingoPop.Get().Inventory.QuantityOfItem(stage.CompletedPuzzleName());
		int completions = stage.GetTotalPieceCountForPuzzle(completed);
		int slots		= merged - completions;
		
		return slots;
	}

	public void ActivateItem(Velrilix.Library.Inventory.Item item) {
		// Stamps the current Unix seconds as a string trait; UserInventoryItem.ActivatedAt reads
		// this key back as a double.
		item.SetItemTrait("activated_at", Convert.ToString(BingoPop.Get().m_time.UnixSecondsSinceEpoch()));
	}

	public bool ActivateItem(string reference) {
		if(!m_InventoryData.ContainsKey(reference)) {
			return false;
		}
		Velrilix.Library.Inventory.Item item = GetItem<Velrilix.Library.Inventory.Item>(reference);
		ActivateItem(item);
		return true;
	}

	protected override void LogTransaction(BaseInventoryItem item, int delta, string eventName, string sourceSink) {
		base.LogTransaction(item, delta, eventName, sourceSink);

		// Xp changes are logged only by the base class and are never reported as currency.
		if(item.m_reference == "xp") {
			return;
		}

		// A zero delta counts as a debit, because only positive deltas are credits.
		bool isCredit = delta > 0;
		BingoPop.Get().analytics.CurrencyTransaction(item.m_reference, delta, eventName, sourceSink, item.Quantity, isCredit);
	}
}
