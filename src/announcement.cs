/*
 * Holds one announcement and decides how long it lives. The constructor reads a loosely typed
 * dictionary, either from the server or from the saved file, and missing keys leave defaults.
 * IsActive decides whether the announcement may be shown, and ShouldBeDestroyed decides whether it
 * is pruned; both compare the app clock against EndDate.
 */
using Velrilix.Core;
using Velrilix.Core.Extensions;
using Velrilix.Library.Web;
using System;
using System.Collections.Generic;
using UnityEngine;
using JSON = fastJSON.JSON;

public class Announcement
{
    public bool ReceivedFromServer;
    public string ImageUrl;
    public bool Seen;
    public int MinViewTime;
    public int SortOrder;
    public int id;
    public bool OnlyOnce;
    public DateTime EndDate;
    public bool Acked;

    ///////////////// Parse Data ///////////////
    public Announcement(Dictionary<string, object> announcementData)
    {
        // A missing received_from_server key means fresh server data, so the flag defaults to
        // true; saved entries carry the flag explicitly.
        if (announcementData.ContainsKeyAndValueNotNull("received_from_server"))
        {
            ReceivedFromServer = Convert.ToBoolean(announcementData["received_from_server"]);
        }
        else
        {
            ReceivedFromServer = true;
        }

        if (announcementData.ContainsKeyAndValueNotNull("url")) ImageUrl = announcementData["url"].ToString();
        if (announcementData.ContainsKeyAndValueNotNull("seen"))
        {
            Seen = Convert.ToBoolean(announcementData["seen"]);
        }
        else
        {
            Seen = false;
        }

        if (announcementData.ContainsKeyAndValueNotNull("min_view_time")) MinViewTime = Convert.ToInt32(announcementData["min_view_time"]);
        if (announcementData.ContainsKeyAndValueNotNull("sort_order")) SortOrder = Convert.ToInt32(announcementData["sort_order"]);
        if (announcementData.ContainsKeyAndValueNotNull("id")) id = Convert.ToInt32(announcementData["id"]);
        if (announcementData.ContainsKeyAndValueNotNull("only_once")) OnlyOnce = Convert.ToBoolean(announcementData["only_once"]);

        // Without end_at, EndDate stays DateTime.MinValue, so the announcement is inactive by time
        // and gets pruned.
        if (announcementData.ContainsKeyAndValueNotNull("end_at")) EndDate = BingoPop.Get().m_time.StringToDateTime(announcementData["end_at"].ToString(), DateTime.MinValue);
    }

    ///////////////////////////// Time ///////////////////////////////
    public void SetViewed()
    {
        Seen = true;
    }

    /////////////// Should be destroyed ////////////
    public bool IsActive()
    {
        if (IsActiveByTime())
        {
            // Equivalent to not (OnlyOnce and Seen): repeatable announcements show until they
            // expire, and only-once ones show until they are viewed.
            if ((OnlyOnce && !Seen) || !OnlyOnce)
            {
                return true;
            }
        }

        return false;
    }

    public bool IsActiveByTime()
    {
        DateTime now = BingoPop.Get().m_time.UtcNow();
        // Adding one second keeps the whole end second active: with EndDate 12:00:00, 12:00:00.5
        // is still active and 12:00:01 is not.
        return (now < EndDate.AddSeconds(1));
    }

    public bool ShouldBeDestroyed()
    {
        // If not active by time, destroy it
        if (!IsActiveByTime()) return true;
        // If only_once has been acked and viewed, destroy it
        if (Acked && OnlyOnce && Seen) return true;

        // If not only_once and didn't received from server think that is deleted by the admin and destroy it
        if (!OnlyOnce && !ReceivedFromServer) return true;

        return false;
    }
}
