using UnityEngine;

/// <summary>
/// On Android, trigger any BPButton components on this GameObject when the back button is pressed.
/// </summary>
[RequireComponent(typeof(BPButton))]
public class AndroidBackButtonTrigger : MonoBehaviour
{
   private void Update()
   {
      // Simulate hitting the button when the physical back button is pressed.
      if (InputHelper.isEscapedPressed() && BingoPop.Get().overlayManager.IsObjectInFrontOfAllOverlays(gameObject))
      {
         this.GetComponent<BPButton>().OnClick();
      }
   }
}
