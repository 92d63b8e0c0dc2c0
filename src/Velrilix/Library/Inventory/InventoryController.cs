using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Velrilix.Core;
using Velrilix.Core.Extensions;
using Velrilix.Library.Inventory.InventoryInternal;
using UnityEngine;

namespace Velrilix.Library.Inventory
{
	/// <summary>
	/// Holds the player's items keyed by reference and keeps them in step with the inventory
	/// service. Changed items wait in m_Dirty; a send moves that whole batch to m_InFlight while
	/// its request runs, so only one request is out at a time. Every item is saved to a local file
	/// named after the user, with the flag of the changes not yet sent, so they survive a restart.
	/// </summary>
	public class InventoryController : VelrilixController, ITraitInterface
	{
		public delegate string GetUserIDFunc();

		private const string InventoryFileName = "Inventory.json";
		private const string DefaultInventoryPath = "NetworkData/InventoryDefaults";

		protected Dictionary<string, BaseInventoryItem> m_InventoryData = new Dictionary<string, BaseInventoryItem>();
		private Dictionary<string, BaseInventoryItem> m_Dirty = new Dictionary<string, BaseInventoryItem>();
		private Dictionary<string, BaseInventoryItem> m_InFlight = null;
		private Action<bool> m_onInFlightSent = null;

		protected string m_QueryURL;
		protected bool m_bInventoryFailure;

		private readonly string m_softCurrencyName;
		private readonly string m_hardCurrencyName;
		private readonly GetUserIDFunc m_getUserID;
		private readonly Action<WebRequest> m_webSend;
		private readonly List<string> m_criticalItems = new List<string>();

		/// <summary>
		/// timeSinceLastChange restarts on every change, timeSinceFirstChange only when a batch is
		/// sent, so a change every few seconds still goes out after the longer delay.
		/// </summary>
		private float m_timeSinceLastChange = 0f;
		private float m_timeSinceFirstChange = 0f;
		private const float SyncDelay = 5f;
		private const float MaxSyncDelay = 20f;

		private static Dictionary<string, Type> s_itemTypes;

		public string SoftCurrencyName { get { return m_softCurrencyName; } }
		public string HardCurrencyName { get { return m_hardCurrencyName; } }

		public bool usingDefaultInventory { get; protected set; }
		public string InventoryToken { get; protected set; }
		public string ServerToken { get; protected set; }

		public InventoryController(string softCurrencyName, string hardCurrencyName, GetUserIDFunc userIDFunc, Action<WebRequest> webInterface)
		{
			m_softCurrencyName = softCurrencyName;
			m_hardCurrencyName = hardCurrencyName;
			m_getUserID = userIDFunc;
			m_webSend = webInterface;
		}

		public override void Initialize()
		{
			base.Initialize();
			m_bInventoryFailure = false;
			m_timeSinceLastChange = 0f;
			m_timeSinceFirstChange = 0f;
		}

		public virtual bool IsReadyForUse()
		{
			return m_bInitialized && !m_bInventoryFailure;
		}

		public virtual bool IsInventoryOutOfDate()
		{
			return InventoryToken != ServerToken;
		}

		public virtual void SetBaseURL(string baseURL)
		{
			m_QueryURL = baseURL;
		}

		public virtual void SetServerToken(string serverToken)
		{
			ServerToken = serverToken;
		}

		/// <summary>
		/// Asks the service for the token of the server's inventory.
		/// </summary>
		public virtual void QueryInventoryToken(Action<bool> onComplete)
		{
			WebRequest request = new WebRequest(m_QueryURL + "/token", (response, sent) =>
			{
				if (response.Success)
				{
					Dictionary<string, object> json = response.ResponseText.ParseLegacy() as Dictionary<string, object>;
					if (json != null && json.ContainsKeyAndValueNotNull("token"))
					{
						SetServerToken(json["token"].ToString());
					}
				}
				if (onComplete != null)
				{
					onComplete(response.Success);
				}
			});
			request.sendType = VelrilixRequestType.GET;
			m_webSend(request);
		}

		public virtual int GetUserLevel()
		{
			return 0;
		}

		public string GetUserID()
		{
			return m_getUserID != null ? m_getUserID() : string.Empty;
		}

		public void RegisterCriticalItems(List<string> references)
		{
			foreach (string reference in references)
			{
				if (!m_criticalItems.Contains(reference))
				{
					m_criticalItems.Add(reference);
				}
			}
		}

		/// <summary>
		/// A critical item is missing from the inventory that was loaded.
		/// </summary>
		public virtual void OnInventoryFailure(string reason)
		{
			Debug.LogError("Inventory failure: " + reason);
		}

		#region Items

		public int QuantityOfItem(string reference)
		{
			if (string.IsNullOrEmpty(reference) || !m_InventoryData.ContainsKeyAndValueNotNull(reference))
			{
				return 0;
			}
			return m_InventoryData[reference].Quantity;
		}

		public bool HasItem(string reference)
		{
			return QuantityOfItem(reference) > 0;
		}

		public Item GetItem(string reference)
		{
			if (string.IsNullOrEmpty(reference) || !m_InventoryData.ContainsKey(reference))
			{
				return null;
			}
			return m_InventoryData[reference] as Item;
		}

		/// <summary>
		/// The item as the kind T. An item stored as another kind (created by a transaction
		/// before its kind was known) is turned into a T holding the same data. An item of kind T
		/// that the player does not own yet is there as the catalogue lists it, with quantity 0.
		/// </summary>
		public T GetItem<T>(string reference) where T : BaseInventoryItem, new()
		{
			if (string.IsNullOrEmpty(reference))
			{
				return null;
			}
			FieldInfo typeField = typeof(T).GetField("InventoryItemType", BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly);
			if (!m_InventoryData.ContainsKeyAndValueNotNull(reference))
			{
				if (typeField == null || !typeField.GetValue(null).Equals(ItemTypeOf(reference)))
				{
					return null;
				}
				CreateItem(reference);
			}
			BaseInventoryItem stored = m_InventoryData[reference];
			if (stored is T)
			{
				return (T)stored;
			}

			T typed = new T();
			typed.SetViewModel(stored.ViewModel());
			if (typeField != null)
			{
				typed.ViewModel()["type"] = typeField.GetValue(null);
			}
			typed.SetDirtyTraits(stored.DirtyTraits());
			typed.SetInFlightTraits(stored.inFlightTraits());
			StoreItem(typed);
			if (m_Dirty.ContainsKey(reference))
			{
				m_Dirty[reference] = typed;
			}
			if (m_InFlight != null && m_InFlight.ContainsKey(reference))
			{
				m_InFlight[reference] = typed;
			}
			return typed;
		}

		/// <summary>
		/// A new item of the reference, of its kind (ItemTypeOf), with quantity 0, replacing any
		/// stored one.
		/// </summary>
		public Item CreateItem(string reference)
		{
			if (string.IsNullOrEmpty(reference))
			{
				return null;
			}
			string type = ItemTypeOf(reference);
			Item item = (Item)NewItemOfType(type);
			item.SetViewModel(new Dictionary<string, object> { { "ref", reference }, { "type", type }, { "quantity", 0 } });
			StoreItem(item);
			return item;
		}

		/// <summary>
		/// The kind (InventoryItemType) of the item a reference names, as the game's item catalogue
		/// lists it; a plain Item here.
		/// </summary>
		protected virtual string ItemTypeOf(string reference)
		{
			return Item.InventoryItemType;
		}

		public Item FindOrCreateItem(string reference)
		{
			Item item = GetItem(reference);
			return item != null ? item : CreateItem(reference);
		}

		/// <summary>
		/// Changes a quantity by delta. An unknown reference is created first. The result is kept
		/// within the item's min/max quantity; an unchanged quantity does nothing and returns false.
		/// </summary>
		public bool Transaction(string reference, int delta, string eventName, string sourceSink)
		{
			if (!m_bInitialized || delta == 0 || string.IsNullOrEmpty(reference))
			{
				return false;
			}
			BaseInventoryItem item = m_InventoryData.ContainsKeyAndValueNotNull(reference) ? m_InventoryData[reference] : CreateItem(reference);
			return UpdateQuantity(item, item.Quantity + delta, eventName, sourceSink);
		}

		/// <summary>
		/// Each entry is applied on its own; a failed entry does not undo the others.
		/// </summary>
		public void Transaction(Dictionary<string, int> deltas, string eventName, string sourceSink)
		{
			foreach (KeyValuePair<string, int> delta in deltas)
			{
				Transaction(delta.Key, delta.Value, eventName, sourceSink);
			}
		}

		/// <summary>
		/// Sets the quantity of a stored item to 0.
		/// </summary>
		public bool ClearItem(string reference, string eventName, string sourceSink)
		{
			if (!m_bInitialized || !m_InventoryData.ContainsKeyAndValueNotNull(reference))
			{
				return false;
			}
			return UpdateQuantity(m_InventoryData[reference], 0, eventName, sourceSink);
		}

		private bool UpdateQuantity(BaseInventoryItem item, int quantity, string eventName, string sourceSink)
		{
			// max is applied before min, so min wins if the two conflict.
			if (item.max_quantity != null)
			{
				quantity = Math.Min(item.max_quantity.Value, quantity);
			}
			if (item.min_quantity != null)
			{
				quantity = Math.Max(item.min_quantity.Value, quantity);
			}
			if (item.Quantity == quantity)
			{
				return false;
			}

			// Logged before the change, so the log gets the balance from before it.
			LogTransaction(item, quantity - item.Quantity, eventName, sourceSink);
			item.SetQuantity(quantity);
			MarkDirty(item);
			m_timeSinceLastChange = 0f;
			return true;
		}

		protected virtual void LogTransaction(BaseInventoryItem item, int delta, string eventName, string sourceSink)
		{
			Debug.Log(string.Format("Inventory: {0} {1:+#;-#;0} from {2} ({3}, {4})", item.Ref, delta, item.Quantity, eventName, sourceSink));
		}

		public bool SetItemTrait(string reference, string traitKey, string traitValue)
		{
			if (!m_InventoryData.ContainsKeyAndValueNotNull(reference))
			{
				return false;
			}
			return SetItemTrait(m_InventoryData[reference], traitKey, traitValue);
		}

		/// <summary>
		/// Sets the trait and marks it to be sent with the item's next batch.
		/// </summary>
		public virtual bool SetItemTrait(BaseInventoryItem item, string traitKey, string traitValue)
		{
			if (item == null)
			{
				return false;
			}
			item.SetTrait(traitKey, traitValue);
			if (!item.DirtyTraits().Contains(traitKey))
			{
				item.DirtyTraits().Add(traitKey);
			}
			MarkDirty(item);
			return true;
		}

		public virtual bool SetItemTrait(BaseInventoryItem item, string traitKey, int traitValue)
		{
			return SetItemTrait(item, traitKey, traitValue.ToString());
		}

		public virtual bool SetItemTrait(BaseInventoryItem item, string traitKey, long traitValue)
		{
			return SetItemTrait(item, traitKey, traitValue.ToString());
		}

		public virtual bool SetItemTrait(BaseInventoryItem item, string traitKey, bool traitValue)
		{
			return SetItemTrait(item, traitKey, traitValue.ToString());
		}

		public virtual bool SetItemTrait(BaseInventoryItem item, string traitKey, double traitValue)
		{
			return SetItemTrait(item, traitKey, traitValue.ToString());
		}

		/// <summary>
		/// Marks every item and every trait it holds to be sent.
		/// </summary>
		public void MarkAllDirty()
		{
			foreach (BaseInventoryItem item in m_InventoryData.Values)
			{
				foreach (string trait in item.TraitKeys())
				{
					if (!item.DirtyTraits().Contains(trait))
					{
						item.DirtyTraits().Add(trait);
					}
				}
				MarkDirty(item);
			}
		}

		private void MarkDirty(BaseInventoryItem item)
		{
			if (m_Dirty.Count == 0)
			{
				m_timeSinceFirstChange = 0f;
			}
			m_Dirty[item.Ref] = item;
		}

		private void StoreItem(BaseInventoryItem item)
		{
			item.SetOwner(this);
			m_InventoryData[item.Ref] = item;
		}

		/// <summary>
		/// A new item of the class whose InventoryItemType is the given type; any other type gives
		/// a plain Item.
		/// </summary>
		private static BaseInventoryItem NewItemOfType(string type)
		{
			if (s_itemTypes == null)
			{
				s_itemTypes = new Dictionary<string, Type>();
				foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type[] types;
					try { types = assembly.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
					foreach (Type candidate in types)
					{
						if (candidate == null || candidate.IsAbstract || !typeof(Item).IsAssignableFrom(candidate) || candidate.GetConstructor(Type.EmptyTypes) == null)
						{
							continue;
						}
						FieldInfo field = candidate.GetField("InventoryItemType", BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly);
						if (field != null && field.IsLiteral)
						{
							s_itemTypes[(string)field.GetValue(null)] = candidate;
						}
					}
				}
			}
			Type itemType;
			return type != null && s_itemTypes.TryGetValue(type, out itemType) ? (BaseInventoryItem)Activator.CreateInstance(itemType) : new Item();
		}

		#endregion

		#region Storage

		public static string GetFileName(string userID)
		{
			return FileEncryption.PrivatePersistentPath() + "/" + userID + "_" + InventoryFileName;
		}

		public virtual Dictionary<string, object> GetSaveStorageDict()
		{
			List<object> items = new List<object>();
			foreach (BaseInventoryItem item in m_InventoryData.Values)
			{
				bool isDirty = m_Dirty.ContainsKey(item.Ref) || (m_InFlight != null && m_InFlight.ContainsKey(item.Ref));
				items.Add(item.ViewModelForStorage(isDirty));
			}
			return new Dictionary<string, object> { { "items", items } };
		}

		/// <summary>
		/// Writes every item to the user's file. False when not initialized or the write fails.
		/// </summary>
		public bool Save()
		{
			if (!m_bInitialized)
			{
				return false;
			}
			try
			{
				string path = GetFileName(GetUserID());
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				File.WriteAllText(path, JSONHelper.ToJson(GetSaveStorageDict()));
			}
			catch (Exception e)
			{
				Debug.LogWarning("InventoryController: " + e.Message);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Loads the user's file, else the inventory shipped with the game, else starts empty.
		/// A saved inventory missing a critical item is an inventory failure.
		/// </summary>
		public override bool LoadContent()
		{
			if (!base.LoadContent())
			{
				return false;
			}

			string path = GetFileName(GetUserID());
			if (VelrilixFile.Exists(path))
			{
				try
				{
					parseJson(File.ReadAllText(path), false);
					usingDefaultInventory = false;
					foreach (string critical in m_criticalItems)
					{
						if (!m_InventoryData.ContainsKey(critical))
						{
							OnInventoryFailure("critical item missing: " + critical);
							break;
						}
					}
					return true;
				}
				catch (Exception e)
				{
					Debug.LogWarning("InventoryController - Error loading from disk: " + e.Message);
				}
			}

			TextAsset defaults = Resources.Load<TextAsset>(DefaultInventoryPath);
			if (defaults != null)
			{
				parseJson(defaults.text, false);
			}
			usingDefaultInventory = true;
			return true;
		}

		/// <summary>
		/// Reads {"items":[...]} or a bare list of items. Items in the JSON replace the stored
		/// ones with the same reference; only those flagged isDirty stay to be sent.
		/// </summary>
		protected virtual void parseJson(string json, bool fromServer)
		{
			object parsed = json.ParseLegacy();
			List<object> items = parsed as List<object>;
			if (items == null)
			{
				Dictionary<string, object> dict = parsed as Dictionary<string, object>;
				items = dict != null ? dict["items"] as List<object> : null;
			}
			if (items == null)
			{
				Debug.LogError("Invalid json for inventory: " + json);
				return;
			}

			m_Dirty.Clear();
			foreach (Dictionary<string, object> itemDict in items)
			{
				bool isDirty = itemDict.ContainsKey("isDirty") && Convert.ToBoolean(itemDict["isDirty"]);
				itemDict.Remove("isDirty");
				BaseInventoryItem item = NewItemOfType(itemDict.ContainsKey("type") ? Convert.ToString(itemDict["type"]) : null);
				item.SetViewModel(itemDict);
				StoreItem(item);
				if (isDirty)
				{
					m_Dirty[item.Ref] = item;
				}
			}
		}

		#endregion

		#region Server

		/// <summary>
		/// Fetches the server's inventory; on success it replaces the local items and is saved.
		/// Changes not yet sent, made on the inventory version the server still holds, are kept
		/// and stay to be sent.
		/// </summary>
		public virtual void QueryInventory(Action<bool> onComplete)
		{
			if (string.IsNullOrEmpty(m_QueryURL))
			{
				Debug.LogWarning("Inventory#QueryInventory - no inventory url");
				if (onComplete != null)
				{
					onComplete(false);
				}
				return;
			}

			WebRequest request = new WebRequest(m_QueryURL, (response, sent) =>
			{
				if (response.Success)
				{
					if (!string.IsNullOrEmpty(response.ResponseText))
					{
						string localToken = InventoryToken;
						List<BaseInventoryItem> unsent = new List<BaseInventoryItem>(m_Dirty.Values);
						parseJson(response.ResponseText, true);
						if (localToken == ServerToken)
						{
							foreach (BaseInventoryItem item in unsent)
							{
								StoreItem(item);
								MarkDirty(item);
							}
						}
						Save();
					}
					usingDefaultInventory = false;
				}
				else
				{
					Debug.LogWarning("Inventory#QueryInventory - request failed : " + response.ResponseText);
				}
				if (onComplete != null)
				{
					onComplete(response.Success);
				}
			});
			request.sendType = VelrilixRequestType.GET;
			m_webSend(request);
		}

		/// <summary>
		/// Sends the outstanding changes now. The callback gets false when nothing could be sent.
		/// </summary>
		public void ForceSendInventory(Action<bool> onInventorySent = null)
		{
			if (!m_bInitialized || !SendInventory(onInventorySent))
			{
				if (onInventorySent != null)
				{
					onInventorySent(false);
				}
			}
		}

		public override void Update(float deltaTime)
		{
			if (!m_bInitialized || m_Dirty.Count == 0)
			{
				return;
			}
			m_timeSinceLastChange += deltaTime;
			m_timeSinceFirstChange += deltaTime;
			if ((m_timeSinceLastChange >= SyncDelay || m_timeSinceFirstChange >= MaxSyncDelay) && m_InFlight == null)
			{
				SendInventory(null);
			}
		}

		/// <summary>
		/// Posts {updates:{ref:{quantity, dirty traits...}}} for the dirty batch; nothing goes out
		/// while another batch is in flight, while out of date, or without a url.
		/// </summary>
		private bool SendInventory(Action<bool> onInventorySent)
		{
			if (m_Dirty.Count == 0 || m_InFlight != null || IsInventoryOutOfDate())
			{
				return false;
			}

			// Saved first, so the batch stays on disk flagged dirty if the request never completes.
			Save();
			m_timeSinceLastChange = 0f;
			m_timeSinceFirstChange = 0f;

			if (string.IsNullOrEmpty(m_QueryURL))
			{
				return false;
			}

			Dictionary<string, object> updates = new Dictionary<string, object>();
			foreach (BaseInventoryItem item in m_Dirty.Values)
			{
				Dictionary<string, object> update = new Dictionary<string, object>();
				update["quantity"] = item.Quantity;
				foreach (string key in item.DirtyTraits())
				{
					update[key] = item.GetViewModelValue(key);
				}
				item.SetInFlightTraits(item.DirtyTraits());
				item.SetDirtyTraits(new ArrayList());
				updates[item.Ref] = update;
			}

			m_InFlight = m_Dirty;
			m_Dirty = new Dictionary<string, BaseInventoryItem>();
			m_onInFlightSent = onInventorySent;

			WebRequest request = new WebRequest(m_QueryURL, (response, sent) => OnSendComplete(response.Success, response.ResponseText));
			request.sendType = VelrilixRequestType.POST;
			request.m_parameters["updates"] = updates;
			SendInventoryRequest(request);
			return true;
		}

		protected virtual void SendInventoryRequest(WebRequest request)
		{
			m_webSend(request);
		}

		/// <summary>
		/// A sent batch is done; a failed one goes back to the dirty items, with its traits, to be
		/// sent again after the usual delay.
		/// </summary>
		protected virtual void OnSendComplete(bool success, string jsonText)
		{
			if (m_InFlight != null)
			{
				foreach (BaseInventoryItem item in m_InFlight.Values)
				{
					if (!success)
					{
						if (!m_Dirty.ContainsKey(item.Ref))
						{
							m_Dirty[item.Ref] = item;
						}
						if (item.inFlightTraits() != null)
						{
							foreach (string key in item.inFlightTraits())
							{
								if (!item.DirtyTraits().Contains(key))
								{
									item.DirtyTraits().Add(key);
								}
							}
						}
					}
					item.SetInFlightTraits(null);
				}
			}
			m_InFlight = null;
			if (success)
			{
				Save();
			}
			else
			{
				Debug.LogWarning("Inventory#SendInventory - request failed : " + jsonText);
			}

			Action<bool> onSent = m_onInFlightSent;
			m_onInFlightSent = null;
			if (onSent != null)
			{
				onSent(success);
			}
		}

		#endregion
	}
}
