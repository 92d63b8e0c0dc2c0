/*
 * Component that exposes a UI Button field to assign in the inspector.
 */
using UnityEngine;

public class BPHandleTouchOnPurchase : MonoBehaviour 
{
  public UnityEngine.UI.Button button;

  void Update () {
	
  }

  
}
