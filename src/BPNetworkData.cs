/*
 * Base for network data objects that store a user ID tag and reload their content whenever that ID
 * changes.
 */
using UnityEngine;
using Velrilix.Library.NetworkData;

public abstract class BPNetworkData : NetworkDataObject
{
    protected BPNetworkData() : base()
    {
    }

    public void ConfigureURL(string URL, string userID)
    {
        ConfigureURL(URL);
        UpdateUserID(userID);
    }

    public void UpdateUserID(string userID)
    {
        if (string.IsNullOrEmpty(userID))
        {
            Debug.LogWarning("Error invalid UserID provided to NetworkData: " + this);
        }

        // A null or empty ID is still stored and loaded; the only effect of the check above is a
        // logged warning.
        m_userIDTag = userID;
        LoadContent();
    }
}
