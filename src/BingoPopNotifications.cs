/*
 * Supplies the game's local notifications to the framework's CasualNotification base.
 * GetNotificationData maps four reference strings to builders. Each builder looks up the
 * configured message in m_localNotifications and sets the trigger time from game state: the cherry
 * pot timer, farm plots, or pets on adventure. A builder returns null when there is nothing to
 * schedule, and other references fall back to the base. A PlayerPrefs switch per
 * ENotificationType, read by LocalPlayerPrefEnabled and the public getter and setter, lets the
 * player turn local notifications off.
 */
using Velrilix.Core;
using Velrilix.Framework.Casual;
using Velrilix.Library.Notifications;
using Velrilix.Library.VelrilixTime;
using UnityEngine;

public class BingoPopNotifications : CasualNotification
{
    /// <summary>
    /// Pref keys use the member name, not the number. For example, Local gives
    /// "bp_notifications_Local".
    /// </summary>
    public enum ENotificationType
    {
        Local = 0,
        Push = 1
    }

    const string mc_sPlayerPrefsPrefix = "bp_notifications_";

    const string mc_sCherryPotFullRef = "cherry_pot_full";
    const string mc_sCherryPotFullOnExitRef = "cherry_pot_full_on_exit";
    const string mc_sFarmCropsReadyRef = "farm_crops_ready";
    const string mc_sAllPetsReturnedRef = "all_pets_returned";

    /// <summary>
    /// Every notification id is put in the same group.
    /// </summary>
    protected override string GetNotificationGroup(int notificationId)
    {
        return "Bingo_Pop";
    }

    /// <summary>
    /// References that none of the cases below match are handled by the base class.
    /// </summary>
    protected override NotificationData GetNotificationData(Notification notification)
    {
        switch (notification.reference)
        {
            case mc_sCherryPotFullRef:
                return CreateCherryPotNotification();

            case mc_sCherryPotFullOnExitRef:
                return CreateCherryPotFullOnExitNotification();

            case mc_sFarmCropsReadyRef:
                return CreateFarmCropsReadyNotification();

            case mc_sAllPetsReturnedRef:
                return CreateAllPetsReturnedNotification();
        }

        return base.GetNotificationData(notification);
    }

    protected override bool LocalPlayerPrefEnabled()
    {
        // check base app's enabled state first
        if (!base.LocalPlayerPrefEnabled())
        {
            return false;
        }

        // A missing pref reads as 1, so notifications are on until the player turns them off. Both
        // this pref and the base check must pass.
        int prefEnabled = PlayerPrefs.GetInt(mc_sPlayerPrefsPrefix + ENotificationType.Local, 1);
        return prefEnabled > 0;
    }

    /// <summary>
    /// The player's choice for the type, kept under the key LocalPlayerPrefEnabled reads; on
    /// until the player turns it off.
    /// </summary>
    public bool NotificationsEnabled(ENotificationType type)
    {
        return PlayerPrefs.GetInt(mc_sPlayerPrefsPrefix + type, 1) > 0;
    }

    public void SetNotificationsEnabled(ENotificationType type, bool enabled)
    {
        // Stores 1 or 0 under the same key that NotificationsEnabled and LocalPlayerPrefEnabled
        // read.
        PlayerPrefs.SetInt(mc_sPlayerPrefsPrefix + type, enabled ? 1 : 0);
    }

    // ------------------------------------------------------------------------
    NotificationData CreateAllPetsReturnedNotification()
    {
        // Without configured message data there is nothing to show, so the method returns null
        // before any game state is read.
        var d = m_localNotifications != null ? m_localNotifications.Get(mc_sAllPetsReturnedRef) : null;
        if (d == null)
        {
            return null;
        }

        var currentTime = BingoPop.Get().m_time.UtcNow();
        long lastAdventureTimeInSeconds = -1;

        var petsInAdventure = BingoPop.Get().Catalogs.GetAllPetItems();

        var playerPetsInAdventure = new System.Collections.Generic.List<PetItem>();
        foreach (var petData in petsInAdventure)
        {
            // Only pets the player owns are considered.
            if (BingoPop.Get().Inventory.QuantityOfItem(petData.reference) > 0)
            {
                playerPetsInAdventure.Add(BingoPop.Get().Inventory.GetItem<PetItem>(petData.reference));
            }
        }

        foreach (PetItem playerPetInAdventure in playerPetsInAdventure)
        {
            int petSlot = playerPetInAdventure.GetSlotIndex();
            // Only pets whose slot index lies between 0 and the count of slotUnlockLevels are
            // timed.
            if (petSlot >= 0 && petSlot <= BingoPop.Get().petDataController.AdventureSet.slotUnlockLevels.Count)
            {
                // Tracks the longest remaining adventure, so the notification fires when the last
                // pet is back.
                var secondsRemaining = (long)playerPetInAdventure.GetAdventureTimeRemaining(currentTime).TotalSeconds;
                if (secondsRemaining > lastAdventureTimeInSeconds)
                {
                    lastAdventureTimeInSeconds = secondsRemaining;
                }
            }
        }

        // The -1 start value means no pet is still out when this check is reached, and no
        // notification is made.
        if (lastAdventureTimeInSeconds <= 0)
        {
            return null;
        }

        // The delay is raised to at least 30 seconds. For example, 12 seconds left becomes 30,
        // while 900 stays 900.
        lastAdventureTimeInSeconds = System.Math.Max(30, lastAdventureTimeInSeconds);
        System.DateTime triggerDate = System.DateTime.UtcNow;
        triggerDate = triggerDate.AddSeconds(lastAdventureTimeInSeconds);

        return new NotificationData
        {
            m_message = d.message,
            m_millisecondsSinceEpoch = BingoPop.Get().m_time.UnixMillisecondsSinceEpoch(triggerDate)
        };
    }

    // ------------------------------------------------------------------------
    NotificationData CreateFarmCropsReadyNotification()
    {
        var activeEvents = BingoPop.Get().farmCollectionEvents.GetActiveCollectionEvents(BingoPop.Get().m_time.UtcNow());
        // With no active farm event, no notification is built.
        if (activeEvents.Count == 0)
        {
            return null;
        }

        var d = m_localNotifications != null ? m_localNotifications.Get(mc_sFarmCropsReadyRef) : null;
        if (d == null)
        {
            return null;
        }

        long longestTimeRemaining = -1;
        int eventPlotCount = 0;
        foreach (var activeEvent in activeEvents)
        {
            for (int i = 0; i < activeEvent.PlotCount; ++i)
            {
                var plotType = activeEvent.GetPlotType(i);
                // Plots with an empty or PlotTypeEmpty type hold no crop and are skipped.
                if (!string.IsNullOrEmpty(plotType) && plotType != Bingo.ReferenceData.RDFarmCollectionEvent.PlotTypeEmpty)
                {
                    ++eventPlotCount;
                    // For example, planted plots with 100 and 400 seconds left give 400, so the
                    // notification fires when the last crop is ready.
                    longestTimeRemaining = System.Math.Max(longestTimeRemaining, (long)activeEvent.GetTimeLeftForPlot(i).TotalSeconds);
                }
            }
        }

        // Active events with no planted plots produce no notification.
        if (eventPlotCount < 1)
        {
            return null;
        }

        // The same 30-second minimum applies as for pets.
        longestTimeRemaining = System.Math.Max(30, longestTimeRemaining);
        System.DateTime triggerDate = System.DateTime.UtcNow;
        triggerDate = triggerDate.AddSeconds(longestTimeRemaining);

        return new NotificationData
        {
            m_message = d.message,
            m_millisecondsSinceEpoch = BingoPop.Get().m_time.UnixMillisecondsSinceEpoch(triggerDate)
        };
    }

    // ------------------------------------------------------------------------
    NotificationData CreateCherryPotNotification()
    {
        // The time until the daily bonus reaches its maximum, truncated to whole seconds.
        long cherryPotTimeRemaining = (long)BingoPop.Get().userController.dailyBonusData.GetTimeLeftUntilMaxBonus();
        var d = m_localNotifications != null ? m_localNotifications.Get(mc_sCherryPotFullRef) : null;
        // This builder applies only while the pot is still filling, and it fires at the moment the
        // pot fills.
        if (cherryPotTimeRemaining <= 0 || d == null)
        {
            return null;
        }

        System.DateTime triggerDate = System.DateTime.UtcNow;
        triggerDate = triggerDate.AddSeconds(cherryPotTimeRemaining);
        return new NotificationData
        {
            m_message = d.message,
            m_millisecondsSinceEpoch = BingoPop.Get().m_time.UnixMillisecondsSinceEpoch(triggerDate)
        };
    }

    // ------------------------------------------------------------------------
    NotificationData CreateCherryPotFullOnExitNotification()
    {
        long cherryPotTimeRemaining = (long)BingoPop.Get().userController.dailyBonusData.GetTimeLeftUntilMaxBonus();
        var d = m_localNotifications != null ? m_localNotifications.Get(mc_sCherryPotFullOnExitRef) : null;
        // This is the reverse of CreateCherryPotNotification: it applies only once the pot is
        // already full, that is, when the remaining time is 0 or less.
        if (cherryPotTimeRemaining > 0 || d == null)
        {
            return null;
        }

        long triggerTime = 30; // 30 seconds after we leave the game
        System.DateTime triggerDate = System.DateTime.UtcNow;
        triggerDate = triggerDate.AddSeconds(triggerTime);
        return new NotificationData
        {
            m_message = d.message,
            m_millisecondsSinceEpoch = BingoPop.Get().m_time.UnixMillisecondsSinceEpoch(triggerDate)
        };
    }
}
