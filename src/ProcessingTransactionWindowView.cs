/*
 * Window controller whose static Prefab holds its resource path.
 */
using UnityEngine;

public class ProcessingTransactionWindowView : WindowController
{
    public static string Prefab = "Prefabs/LobbyView/Store/ProcessingTransactionWindowView";
}
