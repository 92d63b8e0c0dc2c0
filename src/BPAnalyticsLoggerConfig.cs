/*
 * Configures the shared analytics logger. Setup restores a persisted event counter, points uploads
 * at a per-user logs path and registers the filters. appendContextData runs as a queue filter and
 * stamps each event with inventory, device, network, identity and session fields, plus a counter
 * saved to PlayerPrefs. ensureUserId, and debugLog only when a condition holds, run as post
 * filters. A missing user ID makes ensureUserId abort with an exception.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using Velrilix.Legacy;

public static class BPAnalyticsLoggerConfig
{
    /// <summary>
    /// Running count of events stamped by appendContextData, mirrored to PlayerPrefs under
    /// "eventCounter" so that it continues across app launches.
    /// </summary>
    private static int eventCounter;

    public static void Setup()
    {
        // The stored count must be loaded before any event is stamped; otherwise the first
        // increment would start from the field's default of zero and overwrite the saved value
        // with 1.
        eventCounter = PlayerPrefs.GetInt("eventCounter", 0);
        // The delegate reads UserID each time it is invoked, so the path follows the current user
        // rather than the one present when Setup ran.
        BPAnalyticsLogger.Get().RemoteUrl = delegate
        {
            return "/users/" + BingoPop.Get().userController.UserID + "/logs";
        };
        BPAnalyticsLogger.Get().QueueFilter += appendContextData;
        BPAnalyticsLogger.Get().PostFilter += ensureUserId;
        if ((int)Debug.logger.filterLogType < 0)
        {
            BPAnalyticsLogger.Get().PostFilter += debugLog;
        }
    }

    /// <summary>
    /// Each group of fields has its own null check, so a missing controller only leaves those
    /// fields out instead of failing the whole event.
    /// </summary>
    public static void appendContextData(Velrilix.Library.Analytics.AnalyticsEventLog log)
    {
        // The Inventory check guards the inventory lookups below; userController is checked again
        // further down before it is read.
        if (BingoPop.Get().userController != null && BingoPop.Get().Inventory != null)
        {
            log.ContextData("level", BingoPop.Get().Inventory.Level);
            log.ContextData("cash", BingoPop.Get().Inventory.Coins);
            log.ContextData("tokens", BingoPop.Get().Inventory.Tokens);
            log.ContextData("xp", BingoPop.Get().Inventory.Xp);
            log.ContextData("default_inventory", BingoPop.Get().Inventory.usingDefaultInventory.ToString());
        }
        if (BingoPop.Get().velrilixDevice != null)
        {
            string platformName = "n/a";
            VelrilixDevice velrilixDevice = BingoPop.Get().velrilixDevice;
            // A build_platform attribute other than "ios" is used as is. iOS builds, and devices
            // without the attribute, fall back to the device model with digits, commas and dots
            // removed and then lowercased, so "iPhone10,3" becomes "iphone".
            if (velrilixDevice.Attributes.ContainsKey("build_platform") && velrilixDevice.Attributes["build_platform"] as string != "ios")
            {
                platformName = (velrilixDevice.Attributes["build_platform"] as string);
            }
            else
            {
                platformName = Regex.Replace(SystemInfo.deviceModel, "[\\d,.]", string.Empty).ToLower();
            }
            log.ContextData("platform", platformName);
        }
        if (BingoPop.Get().m_networkStatus != null)
        {
            // Recorded as true when the network is not available.
            log.ContextData("offline", !BingoPop.Get().m_networkStatus.IsNetworkAvailable());
        }
        if (BingoPop.Get().velrilixDevice != null)
        {
            VelrilixDevice velrilixDevice = BingoPop.Get().velrilixDevice;
            if (velrilixDevice.Attributes.ContainsKey("ifa"))
            {
                log.ContextData("ifa", velrilixDevice.Attributes["ifa"] as string);
            }
            if (velrilixDevice.Attributes.ContainsKey("ifv"))
            {
                log.ContextData("ifv", velrilixDevice.Attributes["ifv"] as string);
            }
            if (velrilixDevice.Attributes.ContainsKey("aid"))
            {
                log.ContextData("aid", velrilixDevice.Attributes["aid"] as string);
            }
        }
        // userController is checked again here because the first block only ran when both it and
        // Inventory were present.
        string facebookId = BingoPop.Get().userController != null ? BingoPop.Get().userController.facebookId : null;
        if (facebookId != null)
        {
            log.ContextData("facebook_id", facebookId);
        }
        if (BingoPop.Get().Inventory != null)
        {
            log.ContextData("bingo_scratcher_purchased", BingoPop.Get().Inventory.QuantityOfItem("bingo_scratcher"));
            log.ContextData("bingo_scratcher_free", BingoPop.Get().Inventory.QuantityOfItem("bingo_scratcher_free"));
        }
        log.ContextData("app_version", VelrilixSettings.BuildVersion);
        log.ContextData("event_id", BingoPop.Get().m_time.UnixMillisecondsSinceEpoch());
        log.ContextData("session_id", BingoPop.Get().session_id);
        // A new GUID for each event gives every record a distinct insert_id, even when two events
        // share the same millisecond event_id.
        log.ContextData("insert_id", Guid.NewGuid().ToString());
        // The counter is incremented before it is saved, so the first event after a fresh install
        // reports 1 and the stored value matches the last number stamped.
        PlayerPrefs.SetInt("eventCounter", ++eventCounter);
        log.ContextData("event_counter", eventCounter);
        log.ContextData("os", SystemInfo.operatingSystem);
    }

    /// <summary>
    /// Post filter that writes user_id as an integer. A null or empty ID throws here, and a
    /// non-numeric one makes int.Parse throw a FormatException.
    /// </summary>
    public static void ensureUserId(Velrilix.Library.Analytics.AnalyticsEventLog log)
    {
        string userID = BingoPop.Get().userController.UserID;
        if (string.IsNullOrEmpty(userID))
        {
            throw new Exception("User ID not ready");
        }
        log.Set("user_id", int.Parse(userID));
    }

    /// <summary>
    /// Post filter that prints the whole event, through its ToString, to the Unity console.
    /// </summary>
    public static void debugLog(Velrilix.Library.Analytics.AnalyticsEventLog log)
    {
        Debug.Log(log.ToString());
    }
}
