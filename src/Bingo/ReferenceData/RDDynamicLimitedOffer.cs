/*
 * Holds one dynamic limited offer as a reference-data document, built field by field from a
 * DynamicLimitedOfferData and its icons. Offer-file fields describe art, text and pricing. Dynamic
 * fields carry the user's time window, acceptance, iteration and reward group, which the offer
 * controller uses for HUD validity, purchases and piggy-bank bookkeeping.
 */
using System;
using System.Collections.Generic;
using Bingo.Deprecated;
using UnityEngine;
using Velrilix.Library.ReferenceData;

namespace Bingo.ReferenceData
{
	public class RDDynamicLimitedOffer : BaseEntityDocument
	{
		// Offer file fields
		public bool active = false;
		public int id = 0;
		public string name;
		public string groupName;
		public int versionId = 0;
		public string BGImage;
		public string HudImage;
		public bool ShowBadge = false;
		public string Price;
		public string SavingsValue;
		public string Description_Text;
		public string Price_Text;
		public string Time_Text;
		public string BadgeBig_Text;
		public string BadgeSmall_Text;
		public string productRefName;
		public string VirtualCurrency;

		public List<DynamicIcon> icons;
		public Dictionary<string, object> traits;

		// Dynamic Fields
		public bool acceptedLTO = false;
		public DateTime userStart;
		public DateTime userEnd;
		public int recordId = 0;
		public string buttonAction;
		public string buttonReference;
		public int duration = 48;
		public int iteration = 0;
		public string rewardGroupName;
		/// <summary>
		/// The constructor does not set this, so converted offers keep 1.1. A piggy bank counts as
		/// sufficient when its balance exceeds the minimum reward times this value; for example, a
		/// minimum of 100 needs a balance above 110.
		/// </summary>
		public float accumulatedItemsThresholdMultiplier = 1.1f;
		public DynamicLimitedOfferPrefabType prefabType;

		/// <summary>
		/// These name the inventory metadata item and its traits that hold piggy-bank state. The
		/// iteration trait holds name_iteration, and when that value changes the banked items are
		/// reset to 0 and the purchase scale is cleared.
		/// </summary>
		public const string BANKED_LTO_METADATA_ITEM_NAME = "banked_lto_values";
		public const string LAST_ITERATION_INVENTORY_TRAIT_NAME = "banked_lto_iteration";
		public const string PURCHASE_SCALE_INVENTORY_TRAIT_NAME = "banked_lto_purchase_scale";
		public const string BANKED_ITEMS_INVENTORY_TRAIT_NAME = "banked_lto_items";

		public enum DynamicLimitedOfferPrefabType
		{
			Standard,
			Fancy,
			PiggyBank,
		}

		public RDDynamicLimitedOffer(DynamicLimitedOfferData oldOffer)
		{
			active = oldOffer.active;
			id = oldOffer.id;
			// The source name becomes this document's reference key.
			reference = oldOffer.name;
			groupName = oldOffer.groupName;
			versionId = oldOffer.versionId;
			BGImage = oldOffer.BGImage;
			HudImage = oldOffer.HudImage;
			ShowBadge = oldOffer.ShowBadge;
			Price = oldOffer.Price;
			SavingsValue = oldOffer.SavingsValue;
			Description_Text = oldOffer.Description_Text;
			Price_Text = oldOffer.Price_Text;
			Time_Text = oldOffer.Time_Text;
			BadgeBig_Text = oldOffer.BadgeBig_Text;
			BadgeSmall_Text = oldOffer.BadgeSmall_Text;
			productRefName = oldOffer.productRefName;
			VirtualCurrency = oldOffer.VirtualCurrency;
			traits = oldOffer.traits;

			acceptedLTO = oldOffer.acceptedLTO;
			userStart = oldOffer.userStart;
			userEnd = oldOffer.userEnd;
			recordId = oldOffer.recordId;
			buttonAction = oldOffer.buttonAction;
			buttonReference = oldOffer.buttonReference;

			duration = oldOffer.duration;
			iteration = oldOffer.iteration;
			rewardGroupName = oldOffer.rewardGroupName;
			// This is a numeric cast, so both enums must keep the same order: 0 Standard, 1 Fancy,
			// 2 PiggyBank.
			prefabType = (DynamicLimitedOfferPrefabType)oldOffer.prefabType;

			icons = new List<DynamicIcon>();
			foreach (var icon in oldOffer.icons)
			{
				// Null icon entries are dropped, so icons can be shorter than the source list.
				if (icon != null)
				{
					icons.Add(new DynamicIcon(icon));
				}
			}
		}

		public class DynamicIcon
		{
			public string name;
			public string IconImage;
			public bool ShowBadge;
			public string SavingsValue;
			public string Type;
			public string Quantity;
			public string BadgeBig_Text;
			public string BadgeSmall_Text;
			public string Big_Text;
			public string Small_Text;
			/// <summary>
			/// When a piggy bank has exactly one icon, its maximum balance is the minimum reward
			/// times this value, rounded; for example, 100 × 1.5 gives 150.
			/// </summary>
			public float multiplier;

			public DynamicIcon(Bingo.Deprecated.DynamicIcon oldIcon)
			{
				name = oldIcon.name;
				IconImage = oldIcon.IconImage;
				ShowBadge = oldIcon.ShowBadge;
				SavingsValue = oldIcon.SavingsValue;
				Type = oldIcon.Type;
				Quantity = oldIcon.Quantity;
				BadgeBig_Text = oldIcon.BadgeBig_Text;
				BadgeSmall_Text = oldIcon.BadgeSmall_Text;
				Big_Text = oldIcon.Big_Text;
				Small_Text = oldIcon.Small_Text;
				multiplier = oldIcon.multiplier;
			}
		}

		public static RDDynamicLimitedOffer ConvertFromND(DynamicLimitedOfferData oldOffer)
		{
			RDDynamicLimitedOffer newOffer = new RDDynamicLimitedOffer(oldOffer);
			newOffer.enabled = true;

			return newOffer;
		}
	}
}
