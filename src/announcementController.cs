/*
 * Keeps the current user's announcements, loaded from an encrypted per-user file on construction.
 * Server payloads are merged by id, stale entries are pruned, and the list is sorted by SortOrder
 * and saved. Only-once announcements not yet acknowledged are then posted to the server, and a
 * successful reply marks them Acked so the next prune can remove the seen ones. Viewing an
 * announcement marks it seen and saves at once.
 */
using System.Collections.Generic;
using Velrilix.Library.Web;
using Velrilix.Core;
using System;
using System.Collections;
using UnityEngine;

public class AnnouncementController
{
    public static bool DebugAnnouncements = false;
    public List<Announcement> announcements = new List<Announcement>();

    public AnnouncementController()
    {
        ReadSavedData();
    }

    /// <summary>
    /// Each item must be a Dictionary&lt;string, object&gt;, or the cast throws. An id already in
    /// the list is updated in place, keeping its Seen and Acked flags; otherwise the new entry is
    /// added unacknowledged. A repeated id within one payload updates the first copy.
    /// </summary>
    public void ParseAnnouncements(List<object> node)
    {
        // iterates each item of the announcement data
        foreach (object item in node)
        {
            var announcement = new Announcement((Dictionary<string, object>)item);

            if (!CheckIfAnnouncementExistsAndUpdate(announcement))
            {
                announcement.Acked = false;
                announcements.Add(announcement);
            }
        }
    }

    public void ParseServerAnnouncements(List<object> node)
    {
        // The order matters: clear the received flags, merge, then prune, sort, save, and only
        // then acknowledge, so the server is never told about ids that were just removed.
        foreach (Announcement item in announcements) item.ReceivedFromServer = false;
        ParseAnnouncements(node);
        DestroyUnneededAnnouncements();
        // List.Sort is not stable, so entries with equal SortOrder may swap places.
        announcements.Sort(((Announcement x, Announcement y) => x.SortOrder.CompareTo(y.SortOrder)));
        SaveToFile();
        AcknowledgeAnnouncements();
    }
        
    /// <summary>
    /// Saving right away keeps an only-once announcement from showing again after a restart.
    /// </summary>
    public void OnHideAnnouncement(Announcement announcement)
    {
        announcement.SetViewed();
        SaveToFile();
    }

    ///////////// Persistence ///////////////
    public void SaveToFile()
    {
        if (DebugAnnouncements)
        {
            Debug.Log("Announcements::saveToFile: " + FilePath());
        }

        string filePath = FilePath();
        List<object> toBeSaved = new List<object>();

        // Acked is not written, so entries read back from the file start unacknowledged and are
        // acknowledged again on the next server parse.
        foreach (var item in announcements)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("received_from_server", item.ReceivedFromServer);
            data.Add("url", item.ImageUrl);
            data.Add("seen", item.Seen);
            data.Add("min_view_time", item.MinViewTime);
            data.Add("sort_order", item.SortOrder);
            data.Add("id", item.id);
            data.Add("only_once", item.OnlyOnce);
            data.Add("end_at", item.EndDate);

            toBeSaved.Add(data);
        }

        FileEncryption.SaveEncrypted(filePath, JSONHelper.ToJson(toBeSaved));
    }

    /// <summary>
    /// Runs from the constructor while the list is still empty, so each saved entry is added with
    /// the ReceivedFromServer value it was saved with. A null load or parse result leaves the list
    /// unchanged.
    /// </summary>
    public void ReadSavedData()
    {
        var data = FileEncryption.LoadEncrypted(FilePath());
        if (data != null)
        {
            var jsonData = JSONHelper.ParseLegacy(data);
            if (jsonData != null)
            {
                ParseAnnouncements((List<object>)jsonData);
            }
        }
    }

    ///////////////////// AnnouncementController //////////////////////
    public List<Announcement> ActiveAnnouncements()
    {
        List<Announcement> activeAnnouncements = new List<Announcement>();
        foreach (Announcement item in announcements)
        {
            if (item.IsActive()) activeAnnouncements.Add(item);
        }

        return activeAnnouncements;
    }

    private string FilePath()
    {
        // The user tag in the file name gives each user a separate file.
        return FileEncryption.PrivatePersistentPath() + "/" + "announcements_" + BingoPop.Get().userController.GetTag() + FileEncryption.FILE_EXTENSION;
    }

    /////////////////// Helpers ////////////////
    public void DestroyUnneededAnnouncements()
    {
        bool needSaveFile = false;

        // Walking backwards means RemoveAt only shifts entries that have already been checked.
        for (int i = announcements.Count - 1; i >= 0; i--)
        {
            if (announcements[i].ShouldBeDestroyed())
            {
                needSaveFile = true;
                announcements.RemoveAt(i);
            }
        }

        if (needSaveFile) SaveToFile();
    }

    /// <summary>
    /// Matches by id only. Seen is kept from the stored entry, and ReceivedFromServer is forced to
    /// true so the entry survives the next prune.
    /// </summary>
    private bool CheckIfAnnouncementExistsAndUpdate(Announcement newAnnouncement)
    {
        foreach (Announcement item in announcements)
        {
            if (item.id == newAnnouncement.id)
            {
                // If announcement exists, update
                item.ImageUrl = newAnnouncement.ImageUrl;
                item.MinViewTime = newAnnouncement.MinViewTime;
                item.SortOrder = newAnnouncement.SortOrder;
                item.OnlyOnce = newAnnouncement.OnlyOnce;
                item.EndDate = newAnnouncement.EndDate;
                item.ReceivedFromServer = true;
                return true;
            }
        }
        return false;
    }

    private void AcknowledgeAnnouncements()
    {
        if (announcements.Count == 0) return;

        List<Announcement> onlyOnceAnnouncements = OnlyOnceAndNotAckedAnnouncements();
        //if there are no only once announcements to acknowledge don't make network call
        if (onlyOnceAnnouncements.Count == 0) return;

        ArrayList idsParameter = new ArrayList();
        for (int i = 0; i < onlyOnceAnnouncements.Count; ++i)
        {
            idsParameter.Add(onlyOnceAnnouncements[i].id);
        }

        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("announcements", idsParameter);

        // The callback captures this exact list, so only the entries that were sent are marked
        // Acked, even if the main list changed while the request was in flight. On failure they
        // stay unacknowledged and are sent again on the next server parse.
        VelrilixWebController.Get().Send(
                BingoPop.Get().userController.Endpoints.AcknowledgeAnnouncements,
                VelrilixRequestType.POST,
                parameters,
                (bool success, VelrilixRequest request) =>
                {
                    if (success)
                    {
                        for (int i = 0; i < onlyOnceAnnouncements.Count; ++i)
                        {
                            onlyOnceAnnouncements[i].Acked = true;
                        }
                        SaveToFile(); 
                    }
                    else
                    {
                        string message = "ERROR: announcement acknolwedgement failed: ";
                        if (request != null) message += request.Error;
                        Debug.Log(message);
                    }
                }
        );
    }

    List<Announcement> OnlyOnceAndNotAckedAnnouncements()
    {
        List<Announcement> onlyOnceAnnouncements = new List<Announcement>();
        for (int i = 0; i < announcements.Count; ++i)
        {
            if (announcements[i].OnlyOnce == true && announcements[i].Acked == false)
            {
                onlyOnceAnnouncements.Add(announcements[i]);
            }
        }

        return onlyOnceAnnouncements;
    }
}
