using Velrilix.Core;
using Velrilix.Core.Extensions;
using Velrilix.Core.Web;
using Bingo;
using Bingo.ReferenceData;
using Bingo.Deprecated;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Velrilix.Library.Analytics;
using UnityEngine;

/// <summary>
/// Holds the player's items keyed by Ref. Changed items wait in m_Dirty. SendInventory moves that
/// whole batch to m_InFlight while its request runs. Only one request is out at a time, because
/// m_InFlight is null exactly when nothing is being sent.
/// </summary>
public class InventoryController : VelrilixController
{
	public int Tokens { get { return QuantityOfItem( "tokens" ); } }
	public int Coins { get { return QuantityOfItem( "cash" ); } }
	public int Xp { get { return QuantityOfItem( "xp" ); } }
	public int Level { get { return GetLevel(); } }
	public int TotalPowerUps { get { return _totalPowerUps; } }

	public bool usingDefaultInventory {get; private set;}

	private MigrationController m_migrationController = null;

	private int _totalPowerUps = 0;
	private Dictionary<string, InventoryInternal.BaseInventoryItem> m_InventoryData = new Dictionary<string, InventoryInternal.BaseInventoryItem>();
	private Dictionary<string, InventoryInternal.BaseInventoryItem> m_Dirty = new Dictionary<string, InventoryInternal.BaseInventoryItem>();
	private Dictionary<string, InventoryInternal.BaseInventoryItem> m_InFlight = null;

	/// <summary>
	/// timeSinceLastChange is reset by every quantity change, but timeSinceFirstChange is reset
	/// only when a batch is sent. With the defaults of 5 and 20 seconds, a change every 3 seconds
	/// still gets sent after 20 seconds.
	/// </summary>
	private float timeSinceLastChange     = 0f;
	private float timeSinceFirstChange    = 0f;

	public int InventoryVersion = 0;
	public int ServerInventoryVersion = 0;

	private bool bInitialized = false;

	private static string inventoryFileName           = "Inventory.json";
	private static string defaultInventoryFilePath    = "NetworkData/InventoryDefaults";

	private int GetLevel()
	{
		return BingoPop.Get().levelRequirements.LevelForXp (QuantityOfItem ("xp"));
	}

	public override void Initialize()
	{
		timeSinceLastChange     = 0f;
		timeSinceFirstChange    = 0f;
		bInitialized            = true;
		// Starting from 1 and -1 makes FetchInventory skip the network. A fetch only goes out once
		// ServerInventoryVersion is raised above InventoryVersion.
		InventoryVersion        = 1;
		ServerInventoryVersion  = -1;
		m_migrationController   = new MigrationController(this);
	}

	public bool ContainsBaseInventoryItemRefKey(string Ref)
	{
		return m_InventoryData.ContainsKey(Ref);
	}

	public bool HasItem( string Ref )
	{
		if (string.IsNullOrEmpty (Ref)) {
			return false;
		}
			
		// A key holding quantity 0 counts as not owned here. ContainsBaseInventoryItemRefKey only
		// checks the key.
		return	m_InventoryData.ContainsKeyAndValueNotNull( Ref )
				&& m_InventoryData[ Ref ].Quantity > 0;
	}

	public bool itemIsDirty(string itemRef)
	{
		// An item stays dirty until its request succeeds. That covers the time it waits in m_Dirty
		// and the time it sits in m_InFlight.
		return (m_Dirty.ContainsKeyAndValueNotNull (itemRef)) || (m_InFlight != null && m_InFlight.ContainsKeyAndValueNotNull (itemRef));
	}

	/// <summary>
	/// Writes every item, not just changed ones. Returns false when not initialized or on any
	/// exception.
	/// </summary>
	public bool Save()
	{
		if( bInitialized == false )
			return false;

		try
		{
			string savePath		= GetFilePath( BingoPop.Get().userController.UserID );

			using( Stream stream	= VelrilixFile.OpenWrite( savePath ) )
			{
				var writer		= new StreamWriter( stream );
				var invItems	= new ArrayList();

				foreach( InventoryInternal.BaseInventoryItem item in m_InventoryData.Values )
				{
					// The isDirty flag is stored so parseJson can rebuild m_Dirty on the next
					// load, and unsent changes survive a restart.
					bool isDirty = this.itemIsDirty( item.Ref );
					invItems.Add( item.ViewModelForStorage(isDirty) );
				}

				// Stored as {"version": n, "items": [...]}. parseJson also accepts a bare item
				// list.
				var fullInventory = new Dictionary<string, object>(){{"version", this.InventoryVersion}, {"items", invItems}};
				string json		= JSONHelper.ToJson( fullInventory, Formatting.None );

				writer.WriteLine( json );
				writer.Flush();

				VelrilixFile.SaveStream( stream, savePath );
				writer.Close();
			}
		}
		catch( Exception e )
		{
			Debug.LogWarning( "InventoryController: " + e.Message );

			return false;
		}

		return true;
	}

	public override void LoadContent()
	{
		base.LoadContent();

		bool loadedFromDisk				= false;
		string savePath					= GetFilePath( BingoPop.Get().userController.UserID );
		if (BPAnalyticsLogger.Get() != null) {
			AnalyticsEventLog log = BPAnalyticsLogger.Get ().Create ("debug", "inventory_controller_load_content");
			log.EventData ("file_path", savePath);
			log.Send ();
		}
		// A missing file, a read error or a parse error all fall through to the bundled defaults
		// below.
		if( VelrilixFile.Exists( savePath ) )
		{
			// default(DateTime) marks that the write time could not be read.
			DateTime written = default(DateTime);

			try{
				written = File.GetLastWriteTimeUtc(savePath);
			}catch(Exception){
				// The way inventory is loaded in general seems to assume that this call could fail...
			}

			if(AnalyticsLogger.Get() != null){
				if(written != default(DateTime)){
					var log = AnalyticsLogger.Get().Create("debug", "last_write_time_of_inventory");
					log.EventData("last_write_time", written.ToString());
					log.Send();
				}else{
					var log = AnalyticsLogger.Get().Create("debug", "get_last_write_time_of_inventory_failed");
					log.EventData ("file_path", savePath);
					log.Send ();
				}
			}

			try
			{
				Stream stream			= VelrilixFile.OpenRead( savePath );
				StreamReader reader		= new StreamReader( stream );
				string json				= reader.ReadToEnd();

				stream.Close();

				parseJson( json );

				usingDefaultInventory	= false;
				loadedFromDisk			= true;

				if (AnalyticsLogger.Get() != null) {
					AnalyticsEventLog log = AnalyticsLogger.Get ().Create ("debug", "inventory_controller_load_content_succeeded");
					log.EventData ("file_path", savePath);
					log.Send ();
				}
			}
			catch( Exception e )
			{
				Debug.LogWarning( "InventoryController - Error loading from disk: " + e.Message );

				loadedFromDisk			= false;

				if (AnalyticsLogger.Get() != null) {
					AnalyticsEventLog log = AnalyticsLogger.Get ().Create ("debug", "inventory_controller_load_content_failed");
					log.EventData ("file_path", savePath);
					log.Send ();
				}
			}
		}

		if( loadedFromDisk == false )
		{
			TextAsset defaultTextAsset		= Resources.Load< TextAsset >( defaultInventoryFilePath );

			// Defaults are parsed into the same dictionaries, and usingDefaultInventory records
			// where the data came from.
			parseJson( defaultTextAsset.text );

			usingDefaultInventory			= true;

			if (AnalyticsLogger.Get() != null) {
				AnalyticsEventLog log = AnalyticsLogger.Get ().Create ("debug", "inventory_controller_load_content_load_defaults");
				log.EventData ("file_path", savePath);
				log.Send ();
			}
		}
	}

	public static string GetFileName( string userID )
	{
		// For example, user "abc" gets "abc_Inventory.json" under the private persistent path.
		return userID + "_" + inventoryFileName;
	}

	public static string GetFilePath( string userID )
	{
		return FileEncryption.PrivatePersistentPath() + "/" + GetFileName( userID );
	}

	/// <summary>
	/// Fetchs the inventory.
	/// </summary>
	/// <param name="onComplete">On complete.</param>
	public void FetchInventory(Action<bool> onComplete)
	{
		if( bInitialized == false )
		{
			Debug.LogWarning( "Error inventory not initialized!" );

			OnFetchComplete(false, null, onComplete);
			return;
		}

		//This is kind of wrong. We want to wait until processing the user payload has finished before skipping this request.
		if (InventoryVersion >= ServerInventoryVersion)
		{
			Debug.LogWarning("warning using local inventory store!");

			OnFetchComplete(true, null, onComplete);
			return;
		}

		string url = BingoPop.Get().userController.Endpoints.Inventory;

		if( url != null )
		{
			Dictionary<string, object> getParams = new Dictionary<string, object>();

			VelrilixWebController.Get().Send( url, VelrilixRequestType.GET, getParams, (success, request) => OnFetchComplete(success, request, onComplete), null, false);
		}
	}

	private void OnFetchComplete( bool success, VelrilixRequest request, Action<bool> onComplete )
	{
		// Server data overwrites local items with the same Ref and is saved to disk at once.
		if( success && request != null )
		{
			parseJson( request.Text );
			Save();
			usingDefaultInventory			= false;
		}
		else
		{
			string error = "failed";
			if (request != null) {
				error = request.Error;
			}
			Debug.LogWarning( "Inventory#FetchInventory - request failed : " + error);
		}

		// Migrations run whether or not the fetch succeeded.
		if(m_migrationController != null)
			m_migrationController.RunMigrations();

		if(onComplete != null)
			onComplete(success);
	}

	public Item GetItem( string Ref )
	{
		if( bInitialized == false )
			return null;

		if( !m_InventoryData.ContainsKey( Ref ) )
			return null;

		// Every value reaches m_InventoryData through storeInventoryItem(Item), so this cast
		// holds.
		return (Item) m_InventoryData[ Ref ];
	}

	public List< Item > GetItemsOfType( CatalogueItem.CatalogueType type )
	{
		List< Item > itemList = new List<Item>();

		// Includes items with quantity 0.
		foreach( Item item in m_InventoryData.Values )
			if ( item.Type.Equals( type ) )
				itemList.Add( item );

		return itemList;
	}

	/// <summary>
	/// Clears the item.
	/// </summary>
	/// <param name="itemRef">Item reference.</param>
	/// <param name="event_name">Event name.</param>
	/// <param name="source_sink">Source sink.</param>
	public bool ClearItem( string itemRef, string event_name, string source_sink )
	{
		if (m_InventoryData != null && m_InventoryData.ContainsKey (itemRef)) 
		{
			// Sets an absolute 0, which min_quantity can still raise.
			return SetItem (m_InventoryData[itemRef].Ref, 0, event_name, source_sink);
		}
		return false;
	}

	/// <summary>
	/// Sets an absolute quantity. Returns false when not initialized, when Ref is unknown, or when
	/// the clamped value equals the current one.
	/// </summary>
	protected bool SetItem( string Ref, int quantity, string event_name, string source_sink )
	{
		if( bInitialized == false )
			return false;

		if( !m_InventoryData.ContainsKey( Ref ) )
			return false;
		
		return updateBaseInventoryItem (m_InventoryData [Ref], quantity, event_name, source_sink);
	}

	private bool updateBaseInventoryItem(InventoryInternal.BaseInventoryItem inventoryBaseInventoryItem, int quantity, string event_name, string source_sink)
	{
		// max is applied before min, so min wins if they conflict. With max 10 and min 0, a
		// request of 15 gives 10 and a request of -3 gives 0.
		if (inventoryBaseInventoryItem.max_quantity != null) 
		{
			quantity = Math.Min (inventoryBaseInventoryItem.max_quantity.Value, quantity);
		}
		if (inventoryBaseInventoryItem.min_quantity != null) 
		{
			quantity = Math.Max (inventoryBaseInventoryItem.min_quantity.Value, quantity);
		}

		// An unchanged quantity is not logged, not marked dirty and does not reset the timer.
		if(inventoryBaseInventoryItem.Quantity == quantity)
			return false;

		int oldQuantity = inventoryBaseInventoryItem.Quantity;

		// This is logged before SetQuantity, so analytics gets the balance from before the change.
		// The delta uses the clamped value: 8 to a requested 15 with max 10 logs +2.
		LogTransaction(inventoryBaseInventoryItem, quantity - oldQuantity, event_name, source_sink);

		inventoryBaseInventoryItem.SetQuantity( quantity );

		// The stored object is the live item, so later changes show up without re-adding it.
		if(m_Dirty.ContainsKey(inventoryBaseInventoryItem.Ref) == false)
			m_Dirty[ inventoryBaseInventoryItem.Ref ] = inventoryBaseInventoryItem;

		// Only the last-change timer is reset here, so MaxSyncDelay still caps how long changes
		// wait.
		timeSinceLastChange	= 0f;

		return true;
	}

	/// <summary>
	/// Quantity of item specified by Ref
	/// </summary>
	/// <returns>The of item.</returns>
	/// <param name="Ref">Reference.</param>
	public int QuantityOfItem( string Ref )
	{
		if( !m_InventoryData.ContainsKeyAndValueNotNull( Ref ) )
			return 0;

		return m_InventoryData[ Ref ].Quantity;
	}

	/// <summary>
	/// A delta of 0 does nothing. An unknown Ref is first created from the catalogue, and this
	/// returns false when the catalogue has no such item.
	/// </summary>
	public bool Transaction( string Ref, int delta, string event_name, string source_sink )
	{
		if( bInitialized == false || delta == 0 )
			return false;

		InventoryInternal.BaseInventoryItem inventoryBaseInventoryItem;

		if( !m_InventoryData.ContainsKeyAndValueNotNull( Ref ) )
		{
			inventoryBaseInventoryItem = this.CreateItem( Ref );

			if( inventoryBaseInventoryItem == null )
				return false;
		}
		else
		{
			inventoryBaseInventoryItem = m_InventoryData[ Ref ];
		}

		return SetItem( inventoryBaseInventoryItem.Ref, inventoryBaseInventoryItem.Quantity + delta, event_name, source_sink );
	}

	/// <summary>
	/// Transaction based off of a dictionary
	/// </summary>
	/// <param name="deltas">Deltas by reference.</param>
	/// <param name="event_name">Event name.</param>
	/// <param name="source_sink">Source sink.</param>
	public void Transaction(Dictionary<string, int> deltas, string event_name, string source_sink)
	{
		// Each entry is applied on its own. A failed entry is ignored and earlier ones are not
		// undone.
		foreach(KeyValuePair< string, int > kvp in deltas)
		{
			Transaction( kvp.Key, kvp.Value, event_name, source_sink );
		}
	}

	public ItemCatalogueStore ItemCatalogue()
	{
		if( BingoPop.Get() == null || BingoPop.Get().networkDataController == null )
			return null;

        // Returns null if that store is missing or of another type.
        return BingoPop.Get().networkDataController.GetDataStore(21) as ItemCatalogueStore;
	}

	/// <summary>
	/// The catalogue entry is cloned so the template is never changed. The copy replaces any stored
	/// item with the same Ref and is then forced to quantity 0. If the template held a non-zero
	/// quantity, that reset is logged as "create_item" and marked dirty.
	/// </summary>
	public Item CreateItem( string Ref )
	{
		Item newItem     = null;

		if(BingoPop.Get() != null)
			newItem      = ItemCatalogue().GetItem( Ref );

		if(newItem == null)
		{
			UnityEngine.Debug.LogWarning("not in catalogue! " + Ref);
			return null;
		}

		Item cloneItem   = newItem.Clone();

		storeInventoryItem( cloneItem );
		updateBaseInventoryItem (cloneItem, 0, "create_item", "internal");

		return cloneItem;
	}

	public Item FindOrCreateItem(string Ref)
	{
		if(m_InventoryData.ContainsKey(Ref) == false)
			return CreateItem(Ref);

		return GetItem(Ref);
	}

	public override void Update( float deltaTime )
	{
		// Timers only run while something is dirty.
		if( bInitialized == false || m_Dirty.Count == 0)
		{
			return;
		}

		timeSinceLastChange   += deltaTime;
		timeSinceFirstChange  += deltaTime;

		if (timeSinceLastChange >= InventorySyncSettings.SyncDelay() || timeSinceFirstChange >= InventorySyncSettings.MaxSyncDelay()) 
		{
			// Changes made while a request is out stay in m_Dirty for the next batch.
			if (m_InFlight == null) 
			{
				SendInventory (false);
			}
		}
	}

	/// <summary>
	/// Force the inventory to send outstanding changes to the server
	/// </summary>
	/// <param name="queueForAtomic">If set to <c>true</c> queues the request for an atomic call, instead of sending it immediately.</param>
	/// <param name="OnInventorySent">Function to be invoked when the request has completed.</param>
	public void ForceSendInventory(bool queueForAtomic = false, Action<bool> OnInventorySent = null)
	{
		if(bInitialized == false)
		{
			if(OnInventorySent != null)
				OnInventorySent(false);
			return;
		}

		SendInventory(queueForAtomic, OnInventorySent);
	}

	/// <summary>
	/// Parses the json
	/// </summary>
	/// <param name="json">Json.</param>
	private void parseJson( string json )
	{
		// Only items flagged isDirty in this JSON stay dirty. Items missing from the JSON are
		// kept, not removed.
		m_Dirty.Clear();
		List< object > invList 			= null;
		object inventory				= JSONHelper.ParseLegacy( json );
		if( inventory is List<object> ) 
		{
			invList						= inventory as List< object >;
			// The legacy bare list counts as version 1 and leaves ServerInventoryVersion
			// unchanged.
			InventoryVersion			= 1;
		}
		else
		{	
			Dictionary< string, object > invValues	= inventory as Dictionary< string, object >;
			invList						= invValues["items"] as List<object>;
			// A missing "items" or "version" key throws. LoadContent catches that and falls back
			// to defaults.
			InventoryVersion			= Convert.ToInt32(invValues["version"]);
			ServerInventoryVersion		= InventoryVersion;
		}

		// Each entry must be a dictionary, or the foreach cast throws.
		foreach( Dictionary< string, object > itemDict in invList )
		{
			InventoryInternal.BaseInventoryItem item  = (InventoryInternal.BaseInventoryItem) this.storeInventoryItem( itemDict );
			if( item == null ) 
				continue;

			if( itemDict.ContainsKey( "isDirty" ) && Convert.ToBoolean( itemDict["isDirty"] ) == true )	
			{
				m_Dirty[ item.Ref ] = item;
				itemDict.Remove( "isDirty" );
			}
		}
	}

	/// <summary>
	/// Stores key updated inventory item
	/// </summary>
	/// <returns>Key updated inventory item </returns>
	/// <param name="itemDict">Item dictionary.</param>
	private Item storeInventoryItem( Dictionary<string, object> itemDict )
	{
		// Every stored item needs "type" and "category" keys.
		string typeStr					= itemDict["type"].ToString();
		string categoryStr				= itemDict["category"].ToString();
		CatalogueItem.CatalogueType typ			= CatalogueItem.StringToCatalogType( typeStr, categoryStr );

		Item item					= Item.Create( typ, itemDict );

		return storeInventoryItem( item );
	}

	private Item storeInventoryItem( Item item ) 
	{
		this.m_InventoryData[ item.Ref ]			= item;

		return item;
	}

	/// <summary>
	/// Sends the local inventory to the server.
	/// </summary>
	/// <param name="queueForAtomic">If set to <c>true</c> queues the request for an atomic call, instead of sending it immediately.</param>
	/// <param name="OnInventorySent">Function to be invoked when the request has completed.</param>
	private void SendInventory(bool queueForAtomic = false, Action<bool> OnInventorySent = null)
	{
		// Nothing is sent while the local version is behind the server's.
		if(m_Dirty.Count == 0 || InventoryVersion < ServerInventoryVersion )
			return;

		// Saving first keeps the batch on disk flagged dirty, in case the request never completes.
		Save();

		// Timers are reset before the endpoint check, so a missing URL still restarts the wait.
		timeSinceLastChange         = 0f;
		timeSinceFirstChange        = 0f;

		string url					= BingoPop.Get().userController.Endpoints.Inventory;

		if(string.IsNullOrEmpty(url))
			return;

		if (m_InFlight != null)
			return;
		else
		{
			Dictionary<string, object> itemUpdates	= new Dictionary<string, object>();
			foreach( InventoryInternal.BaseInventoryItem invItem in m_Dirty.Values )
			{
				Dictionary<string, object> jsonItem			= new Dictionary<string, object>();
				// Quantity is always sent. Traits are sent only when dirty.
				jsonItem["quantity"]			= invItem.Quantity;

				if( invItem.DirtyTraits().Count > 0 )
				{
					foreach( string key in invItem.DirtyTraits() )
						jsonItem[key]			= invItem.ViewModel()[key];

					// Sent traits move to in-flight so a failure can restore them. Traits set
					// after this point start a fresh dirty list.
					invItem.SetInFlightTraits(invItem.DirtyTraits());
					invItem.SetDirtyTraits(new ArrayList());
				}

				itemUpdates[invItem.Ref]			= jsonItem;
			}

			Dictionary<string, object> getParams	= new Dictionary<string, object>();

			getParams["updates"]				= itemUpdates;
			getParams["version"]				= InventoryVersion;

			// Move dirty over to inflight to prevent race conditions
			m_InFlight = this.m_Dirty;
			// A new dictionary is used so changes made during the request join the next batch
			// instead of this one.
			m_Dirty = new Dictionary<string, InventoryInternal.BaseInventoryItem>();

			if (queueForAtomic)
			{
				BingoPop.Get().atomicRouteController.QueueAtomicRequest(BingoPop.Get().userController.Endpoints.Inventory, VelrilixRequestType.POST, getParams,
					(success, request) =>
					{
						// On the atomic route the caller is told first, before success or failure
						// is handled.
						if (OnInventorySent != null)
							OnInventorySent(success);

						if (success)
							OnSendComplete(request);
						else
							OnSendFailure(request);
					},
					null, null, null, true);
			}
			else
			{
				VelrilixWebController.Get().Send(BingoPop.Get().userController.Endpoints.Inventory, VelrilixRequestType.POST, getParams,
					(success, request) =>
					{
						if (OnInventorySent != null)
							OnInventorySent(success);

						OnSendComplete(success, request);
					},
					null, true);
			}
		}
	}

	private void OnSendComplete( bool success, VelrilixRequest request )
	{
		if(success)
			OnSendComplete(request);
		else
			OnSendFailure(request);
	}

	private void OnSendComplete(VelrilixRequest request)
	{
		// The response body must be a JSON object, or this cast throws.
		Dictionary< string, object > res		= (Dictionary< string, object >) request.json;

		// Get the latest server inventory version
		if(res.ContainsKeyAndValueNotNull("inventory_version"))
		{
			ServerInventoryVersion = Convert.ToInt32(res["inventory_version"]);

			if(InventoryVersion == 1 && ServerInventoryVersion == 2)
			{
				// This will happen if the block at the start of this method didn't fire in BingoPop#LoadUserPayload 
				// but the server returns version 2 in response to a inventory post 
				// e.g. IAP purchase -> IAP Manager -> inventory.setItem -> server sees v1 and returns v2
				// this is all very edge casey

				InventoryVersion = ServerInventoryVersion;
				Save();
			}
			else if(ServerInventoryVersion > InventoryVersion)
			{
				// This can happen when a migration doesn't follow the proper steps
				BingoPop.Get().updatesController.ShowForcedLogout("old_inventory_version", UpdatesController.oldInventoryMessage);
			}
		}

		//Clear the inflight versions of the dirty traits that we need to track while the request is in flight
		foreach( InventoryInternal.BaseInventoryItem invItem in m_InFlight.Values )
		{
			invItem.SetInFlightTraits( null );
		}

		// Clearing m_InFlight allows the next send.
		m_InFlight = null;
	}

	private void OnSendFailure( VelrilixRequest request )
	{
		Debug.LogWarning( "Inventory#SendInventory - request failed : ");

		// Once the failed batch is back in m_Dirty, Update retries after the normal delay. Both
		// timers were reset when the batch was sent.
		MergeInFlightToDirty();
	}

	private void MergeInFlightToDirty()
	{
		if (m_InFlight == null) {
			return;
		}
		//The in flight is a failure, so we need to merge the state in the inflight array with the state in the dirty array. Dirty should win if there is a conflict (which it shouldn't because we will null in flight at this point)
		foreach( InventoryInternal.BaseInventoryItem invItem in m_InFlight.Values )
		{
			//This is kind of confused. We didn't actually send dirty entries, but we should merge them in anyway or they will be lost.
			if( m_Dirty.ContainsKey(invItem.Ref) == false )
				m_Dirty[invItem.Ref] = m_InFlight[invItem.Ref];

			if( invItem.inFlightTraits() == null )
				continue;
			
			// Trait keys from the failed request go back into the dirty traits so the next batch
			// sends them again.
			foreach( string key in invItem.inFlightTraits() )
			{
				//Note we don't need to add quantity to the dirty traits because of the logic in update and server side inventory logic
				if( !invItem.DirtyTraits().Contains(key) )
					invItem.DirtyTraits().Add(key);
			}
		}

		// We dont need to batch this code anymore so set inflight to null so we will send this time!
		m_InFlight = null;
	}

	/// <summary>
	/// Number of merged postcard pieces of the stage that are not yet part of a completed puzzle
	/// </summary>
	/// <returns>The active merged piece count.</returns>
	public int ActiveMergedPostcardPieces( string stage )
	{
		Stage stageData						= BingoPop.Get().stages.GetStageByStageRef( stage );

		int mergedCount						= BingoPop.Get().networkDataController.Inventory.QuantityOfItem(ItemConstants.Puzzle.Merged(stage));
		int completed						= BingoPop.Get().networkDataController.Inventory.QuantityOfItem( ItemConstants.Puzzle.Complete(stage) );

		int completedPieces					= stageData.GetTotalPieceCountForPuzzle( completed );
		// For example, 30 merged pieces with 24 used by completed puzzles gives 6 active.
		int activePieces					= mergedCount - completedPieces;

		return activePieces;
	}


	/// <summary>
	/// Sets a trait on an item. This trait is sent to the server and merged with existing a item with the same ref.
	/// </summary>
	/// <param name="Ref">Reference.</param>
	/// <param name="traitValue">Trait value.</param>
	public bool SetItemTrait(string Ref, string traitKey, string traitValue)
	{
		// Check if we have an items to set the trait on.
		if(m_InventoryData.ContainsKey(Ref) == false)
			return false;

		InventoryInternal.BaseInventoryItem item					= m_InventoryData[Ref];
		return SetItemTrait(item, traitKey, traitValue);
	}

	/// <summary>
	/// This does not check initialization and does not reset timeSinceLastChange. A trait-only
	/// change is sent once that timer reaches SyncDelay.
	/// </summary>
	public bool SetItemTrait(InventoryInternal.BaseInventoryItem item, string traitKey, string traitValue)
	{
		InventoryInternal.BaseInventoryItem inventoryItem	= item;
		inventoryItem.SetTrait(traitKey, traitValue);

		// Make sure the dirtyTraits array has this key so the trait is sent to the server
		if( !inventoryItem.DirtyTraits().Contains( traitKey ) )
			inventoryItem.DirtyTraits().Add( traitKey );

		if(m_Dirty.ContainsKey(inventoryItem.Ref) == false)
			m_Dirty[inventoryItem.Ref] = inventoryItem;

		return true;
	}

	/// <summary>
	/// Activates an item with the key provided as Ref.
	/// </summary>
	/// <returns><c>true</c>, if item caused to be activated, <c>false</c> otherwise.</returns>
	/// <param name="Ref">The key of the item you want to activate.</param>
	public bool ActivateItem(string Ref)
	{
		if(m_InventoryData.ContainsKey(Ref) == false)
			return false;

		InventoryInternal.BaseInventoryItem item					= m_InventoryData[Ref];
		ActivateItem (item);
		return true;
	}

	/// <summary>
	/// Activates an item with the specified item.
	/// </summary>
	/// <returns>The item.</returns>
	/// <param name="item">Item.</param>
	public void ActivateItem(InventoryInternal.BaseInventoryItem item)
	{
		// The trait value is Unix seconds stored as a string.
		SetItemTrait (item, "activated_at", System.Convert.ToString (BingoPop.Get ().time.UnixSecondsSinceEpoch ()));
	}

	/// <summary>
	/// Force the local inventory to send everything to the server and merge and set it
	/// </summary>
	public void ForceSendEntireInventory(bool queueForAtomic = false)
	{
		// Every item and every trait it holds from ItemConstants.Traits.All is marked dirty, so
		// the next send carries the whole inventory.
		foreach( InventoryInternal.BaseInventoryItem item in m_InventoryData.Values )
		{
			if( m_Dirty.ContainsKeyAndValueNotNull( item.Ref ) == false )
				m_Dirty.Add( item.Ref, item );

			foreach( string trait in ItemConstants.Traits.All)
			{
				if(item.ContainsKeyAndValueNotNull(trait) == true)
					item.DirtyTraits().Add(trait);
			}
		}

		ForceSendInventory(queueForAtomic, null);
	}


	private void LogTransaction(InventoryInternal.BaseInventoryItem item, int delta, string eventName, string sourceSink)
	{
		//Bingo XP is not persisted on the server in inventory. Exclude it from transaction logging or it will mess up reporting.
		if (item.Ref == "xp") {
			return;
		}

		// The delta is never 0 here, because equal quantities return before logging.
		bool isAdd = delta > 0;
		BingoPop.Get().analytics.CurrencyTransaction(item.Ref, delta, eventName, sourceSink, item.Quantity, isAdd);
	}
}
