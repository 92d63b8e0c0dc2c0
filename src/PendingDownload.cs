/*
 * Holds a WWW request alongside a list of bool callbacks that starts empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class PendingDownload {
	public WWW www;
	public List<System.Action<bool>> onCompleteCBs = new List<System.Action<bool>>();
}
