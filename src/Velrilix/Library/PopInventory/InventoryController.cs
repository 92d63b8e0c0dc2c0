using System;
using System.Collections.Generic;
using fastJSON;
using Velrilix.Core;
using Velrilix.Core.Extensions;
using Velrilix.Library.Inventory;
using UnityEngine;

namespace Velrilix.Library.PopInventory {
  // This inventory controller will have a version saved with it
  //  and when you update you will check against this version
  // to see if you are outdated.
  public class InventoryController : Velrilix.Library.Inventory.InventoryController {
    public const int InventoryDefaultsVersion = 1;
    public const int InitialClientInventoryVersion = 1;
    public const int BadInventoryVersion = -1;

    private int _localversion = InitialClientInventoryVersion;
    /// <summary>
    /// Starts below any real version, so IsInventoryOutOfDate stays false until the server reports
    /// one. For example, 1 &lt; -1 is false.
    /// </summary>
    private int _serverversion = BadInventoryVersion;

    public int InventoryVersion {
      get { return _localversion; }
      protected set {
        _localversion = value;
        // Keeps InventoryToken in step with the version as text, so version 2 gives "2".
        InventoryToken = value.ToString();
      }
    }

    public int ServerInventoryVersion {
      get { return _serverversion; }
      protected set {
        _serverversion = value;
        ServerToken = value.ToString();
      }
    }

    public InventoryController(string softCurrencyName,
                               string hardCurrencyName,
                               GetUserIDFunc userIDFunc,
                               Action<WebRequest> webInterface)
      : base(softCurrencyName, hardCurrencyName, userIDFunc, webInterface) { }

    public override void Initialize() {
      base.Initialize();
      InventoryVersion = InitialClientInventoryVersion;
      ServerInventoryVersion = BadInventoryVersion;
    }

    public override bool IsInventoryOutOfDate() {
      // With local 1 and server 2 this is true, and IsReadyForUse then returns false until the
      // local version catches up.
      return InventoryVersion < ServerInventoryVersion;
    }

    // This is called from the server on a fetchInventory, and shut off syncs until
    // we have finished fetching inventory
    public void SetServerVersion(int serverVersion) {
      ServerInventoryVersion = serverVersion;
      Debug.LogError("Inventory Server Version: " + ServerInventoryVersion);

      // This check is to test whether our assumption is correct and inventory versions never change.
      if (ServerInventoryVersion != InventoryVersion && InventoryVersion != InitialClientInventoryVersion) {
        Debug.LogError("InventoryVersion changed and is now: " + InventoryVersion);
      }
    }

    // Ready for use is called at login (AfterLoginSteps) and the transaction processor.
    public override bool IsReadyForUse() {
      if (!base.IsReadyForUse()) {
        return false;
      }

      if (IsInventoryOutOfDate()) {
        return false;
      }

      return true;
    }


    public override void QueryInventoryToken(Action<bool> onComplete) {
      // BINGOPOP you can feel free to do this instead of doing anything on the server, its a trust scenario.
      if (onComplete != null) {
        onComplete(true);
      }
    }

    public override void SetBaseURL(string baseURL) {
      m_QueryURL = baseURL;
    }

    public void RunTheTerribleDefaultInitHack() {
      // Due to a vague confusion regarding hows the userInit call works,
      //   during the new user auth there are few times where this happens.
      if (InventoryVersion == InitialClientInventoryVersion) {
        // Only while the version is still the initial one. Every item is then marked dirty, so the
        // defaults get sent.
        MarkAllDirty();
      }
    }

    public Dictionary<string, int> GetInventoryState() {
      Dictionary<string, int> items = new Dictionary<string, int>();

      foreach (InventoryInternal.BaseInventoryItem item in m_InventoryData.Values) {
        // Items with zero quantity are left out. Two items sharing a reference would make Add
        // throw.
        if (item.Quantity != 0) {
          items.Add(item.m_reference, item.Quantity);
        }
      }

      return items;
    }

    public override bool LoadContent() {
      // Returns true if loading was successful
      if (!base.LoadContent()) {
        return false;
      }

      RunTheTerribleDefaultInitHack();

      return true;
    }

    private void OnQueryComplete(bool success, string jsonText, Action<bool> onComplete) {
      if (success) {
        if (!string.IsNullOrEmpty(jsonText)) {
          // Parsed as server data, which also sets the server version, and then saved. Empty text
          // skips both but still clears the default flag.
          parseJson(jsonText, true);
          Save();
        }
        usingDefaultInventory = false;
      } else {
        string error = "failed";
        Debug.LogWarning("Inventory#FetchInventory - request failed : " + error);
      }

      if (onComplete != null) {
        onComplete(success);
      }
    }

    protected override void SendInventoryRequest(WebRequest request) {
      // Every inventory request carries the local version.
      request.m_parameters["version"] = InventoryVersion;
      base.SendInventoryRequest(request);
    }

    // You cannot manipulate this value in this inventory system.
    public override void SetServerToken(string serverToken) {
      // This always throws, so the server token can only change through SetServerVersion.
      throw new Exception("Bingopop does not support inventory tokens!");
    }

    protected override void OnSendComplete(bool success, string jsonText) {
      if (success) {
        Dictionary<string, object> jsonData = jsonText.ParseLegacy() as Dictionary<string, object>;
        if (jsonData.ContainsKeyAndValueNotNull("inventory_version")) {
          SetServerVersion(Convert.ToInt32(jsonData["inventory_version"]));

          // Upgrade client local invenotry version to server.
          if (InventoryVersion == InitialClientInventoryVersion && ServerInventoryVersion == 2) {
            InventoryVersion = ServerInventoryVersion;
            Save();
          } else if (ServerInventoryVersion != InventoryVersion) {
            Debug.LogError("Server version does not match local version! THIS IS NOT OK!");
          }
        }
      }
      // Runs whether or not the request succeeded, after the version has been handled.
      base.OnSendComplete(success, jsonText);
    }

    public override Dictionary<string, object> GetSaveStorageDict() {
      Dictionary<string, object> ret = base.GetSaveStorageDict();
      // Stored under "version" so parseJson can read it back. Add throws if the base dictionary
      // already has that key.
      ret.Add("version", InventoryVersion);
      return ret;
    }

    protected override void parseJson(string json, bool fromServer) {
      object jsonData = json.ParseLegacy();

      if (jsonData is List<object>) {
        // A JSON list carries no version, so it is treated as the initial version 1.
        InventoryVersion = InventoryController.InitialClientInventoryVersion;
      } else {
        Dictionary<string, object> dict = jsonData as Dictionary<string, object>;
        if (dict == null) {
          Debug.LogError("Invalid json for inventory? : " + jsonData);
        }

        int inventoryVersion = -1;
        // If the value does not parse as an int, the current version is kept.
        if (int.TryParse(dict["version"].ToString(), out inventoryVersion)) {
          InventoryVersion = inventoryVersion;
        }

        if (fromServer) {
          Debug.LogError("Setting inventory version from user server parseJson");
          // Server data makes both versions equal, so the inventory is no longer out of date.
          SetServerVersion(InventoryVersion);
        }
      }
      // The base parse runs only after the version has been set.
      base.parseJson(json, fromServer);
    }
  }
}
