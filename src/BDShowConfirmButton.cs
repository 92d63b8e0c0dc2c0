using UnityEngine;

/// <summary>
/// A UI button that results in flipping to confirm purchase buttons
/// </summary>
public class BDShowConfirmButton : ButtonDelegate
{
	public GameObject storeProductInterfaceObject;
	public ButtonFlipper buttonFlipper;
	
	public override void OnClick()
	{
		IStoreProductView storeProductInterface = storeProductInterfaceObject != null ? storeProductInterfaceObject.GetComponent(typeof(IStoreProductView)) as IStoreProductView : null;

		// The store log is written only when a product view object is assigned. The flipper turns
		// to the confirm buttons regardless.
		if (storeProductInterfaceObject != null)
		{
			StoreLogger.LogStoreBuyStart("show_confirmation", storeProductInterface.GetViewProductData());
		}
		
		buttonFlipper.Select();
	}
}
