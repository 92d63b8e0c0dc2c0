/*
 * Opens an image popup for imagePath, at most one at a time per button, and allows another once it
 * hides.
 */
using UnityEngine;

public class BDShowImagePopup : ButtonDelegate
{
   public string imagePath;

   /// <summary>
   /// Set while this button's popup is open; cleared by the window's hidden callback.
   /// </summary>
   private bool displayed;

   public override void OnClick()
   {
      if (displayed)
      {
         return;
      }

      displayed = true;

      ImageWindowView imageWindowView = WindowController.InstantiateWindowController(ImageWindowView.imageWindowViewPrefab) as ImageWindowView;
      imageWindowView.Setup(imagePath);
      imageWindowView.SetOnHidden(OnPopupClosed);
      imageWindowView.Show();
   }

   private void OnPopupClosed()
   {
      displayed = false;
   }
}
