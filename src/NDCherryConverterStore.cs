/*
 * Network data store exposing one cherry converter data object, created on construction.
 */
using System;
using Velrilix.Library.NetworkData;

[System.Serializable]
public class NDCherryConverterStore : NetworkDataStore
{
    public CherryConverterData cherryConverterData = new CherryConverterData();
}
