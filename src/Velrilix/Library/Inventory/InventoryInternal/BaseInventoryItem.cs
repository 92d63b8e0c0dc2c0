// Code written against the older global namespace spells the item type InventoryInternal.BaseInventoryItem.
global using InventoryInternal = Velrilix.Library.Inventory.InventoryInternal;

using System;
using System.Collections;
using System.Collections.Generic;

namespace Velrilix.Library.Inventory.InventoryInternal
{
	/// <summary>
	/// One inventory entry. Everything it holds lives in its view model, the dictionary the server
	/// sends and the save file stores: "ref", "type", "category", "quantity", optional
	/// "min_quantity"/"max_quantity", and any other key is a trait kept as a string. A trait set
	/// through SetItemTrait goes to the owning inventory, which marks it dirty so it is sent.
	/// </summary>
	public class BaseInventoryItem
	{
		public const string InventoryItemType = "InventoryItem";

		public string m_reference;
		protected Dictionary<string, object> m_viewModel = new Dictionary<string, object>();
		private ArrayList m_dirtyTraits = new ArrayList();
		private ArrayList m_inFlightTraits;
		private ITraitInterface m_traitInterface;

		private static readonly string[] s_fixedKeys = { "ref", "type", "category", "quantity", "min_quantity", "max_quantity", "isDirty" };

		public BaseInventoryItem()
		{
		}

		public BaseInventoryItem(Dictionary<string, object> viewModel)
		{
			SetViewModel(viewModel);
		}

		public string Ref { get { return m_reference; } }

		public int Quantity { get { return m_viewModel.ContainsKey("quantity") && m_viewModel["quantity"] != null ? Convert.ToInt32(m_viewModel["quantity"]) : 0; } }

		public string Category { get { return GetViewModelValue("category") as string; } }

		public int? min_quantity { get { return GetNullableInt("min_quantity"); } }

		public int? max_quantity { get { return GetNullableInt("max_quantity"); } }

		public void SetViewModel(Dictionary<string, object> viewModel)
		{
			m_viewModel = new Dictionary<string, object>(viewModel);
			m_reference = Convert.ToString(GetViewModelValue("ref"));
		}

		/// <summary>
		/// The type the item was stored with, else the InventoryItemType of its class.
		/// </summary>
		public virtual string GetItemType()
		{
			object type = GetViewModelValue("type");
			if (type != null)
			{
				return type.ToString();
			}
			System.Reflection.FieldInfo field = GetType().GetField("InventoryItemType");
			return field != null ? (string)field.GetValue(null) : InventoryItemType;
		}

		public void SetOwner(ITraitInterface owner)
		{
			m_traitInterface = owner;
		}

		public void SetQuantity(int quantity)
		{
			m_viewModel["quantity"] = quantity;
		}

		public object GetViewModelValue(string key)
		{
			object value;
			return m_viewModel.TryGetValue(key, out value) ? value : null;
		}

		public Dictionary<string, object> ViewModel()
		{
			return m_viewModel;
		}

		public Dictionary<string, object> ViewModelForStorage(bool isDirty)
		{
			Dictionary<string, object> storage = new Dictionary<string, object>(m_viewModel);
			storage["ref"] = m_reference;
			storage["type"] = GetItemType();
			if (isDirty)
			{
				storage["isDirty"] = true;
			}
			return storage;
		}

		/// <summary>
		/// The trait keys: every view model key that is not one of the fixed fields.
		/// </summary>
		public List<string> TraitKeys()
		{
			List<string> keys = new List<string>();
			foreach (string key in m_viewModel.Keys)
			{
				if (Array.IndexOf(s_fixedKeys, key) < 0)
				{
					keys.Add(key);
				}
			}
			return keys;
		}

		/// <summary>
		/// Sets the value only; the owning inventory's SetItemTrait also marks it to be sent.
		/// </summary>
		public void SetTrait(string traitKey, string traitValue)
		{
			m_viewModel[traitKey] = traitValue;
		}

		public bool SetItemTrait(string traitKey, string traitValue)
		{
			if (m_traitInterface == null)
			{
				SetTrait(traitKey, traitValue);
				if (!m_dirtyTraits.Contains(traitKey))
				{
					m_dirtyTraits.Add(traitKey);
				}
				return true;
			}
			return m_traitInterface.SetItemTrait(this, traitKey, traitValue);
		}

		public bool SetItemTrait(string traitKey, int traitValue) { return SetItemTrait(traitKey, traitValue.ToString()); }

		public bool SetItemTrait(string traitKey, double traitValue) { return SetItemTrait(traitKey, traitValue.ToString()); }

		public string GetTraitString(string traitKey, string defaultValue = null)
		{
			object value = GetViewModelValue(traitKey);
			return value == null ? defaultValue : value.ToString();
		}

		public int GetTraitInt(string traitKey, int defaultValue = 0)
		{
			int result;
			return int.TryParse(GetTraitString(traitKey), out result) ? result : defaultValue;
		}

		public double? GetTraitDouble(string traitKey)
		{
			double result;
			return double.TryParse(GetTraitString(traitKey), out result) ? result : (double?)null;
		}

		public ArrayList DirtyTraits()
		{
			return m_dirtyTraits;
		}

		public void SetDirtyTraits(ArrayList dirtyTraits)
		{
			m_dirtyTraits = dirtyTraits;
		}

		public ArrayList inFlightTraits()
		{
			return m_inFlightTraits;
		}

		public void SetInFlightTraits(ArrayList traits)
		{
			m_inFlightTraits = traits;
		}

		private int? GetNullableInt(string key)
		{
			object value = GetViewModelValue(key);
			return value == null ? (int?)null : Convert.ToInt32(value);
		}
	}
}
