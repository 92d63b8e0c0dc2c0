/*
 * Drives a collection event screen built around a mountain image that fills as points rise,
 * layered on the shared CollectionView behaviour. Setup reads the point total once, builds the
 * vertical tier list from it, runs the base setup, then loads the sprites for the mountain that
 * total has reached, plus either the item list or a downloaded image. Each fill change from the
 * base class goes to the fill image and the tier list. When a mountain's celebration ends, the
 * fill is reset, the tiers are rebuilt and the next mountain's sprites are loaded.
 */
using UnityEngine;
using Velrilix.Library.Animation;
using UnityEngine.UI;
using Velrilix.Library.Web;

namespace Velrilix.Framework.Casual.Events.Collections {
	public class MountainView : CollectionView {

		public VelrilixImageCacher imageCacher;
		public Image mountainBGImage;
		public Image mountainFillImage;
		public Image mountainBurnLineImage;
		public VerticalTierList verticalTierList;
        public CollectionItemListView itemListView;
		public Image collectionURL_Image;
		
		
		public override void Setup(CollectionEvent collectionEvent, CollectionViewController controller, Library.Inventory.InventoryController inventoryController)
		{
			// The points are read once and shared by the tier list and the mountain choice, so
			// both reflect the same total.
			int currentPoints = controller.GetCollectionPoints();
			verticalTierList.Setup(collectionEvent, currentPoints, controller.m_rewardGroups, controller.m_resourceManager, controller.m_InventoryController, controller.GetSceneController().m_ActiveGame);
			// LoadMountainSprites and LoadImageListView read m_collectionEvent and
			// parentController, so they are called only after this base setup.
			base.Setup(collectionEvent, controller, inventoryController);
			// The cacher is created here, before LoadImageListView uses it, so that method must
			// not run before Setup.
			imageCacher = new VelrilixImageCacher();

			//Setup Mountain
			int currentMountainIndex = collectionEvent.GetCurrentMountain(currentPoints);
			LoadMountainSprites(currentMountainIndex);

			LoadImageListView();
		}

		public void LoadImageListView(){
			// With no remote image URL, the local item list is shown and the remote image object
			// is hidden; otherwise the image is downloaded and faded in.
			if (string.IsNullOrEmpty(m_collectionEvent.collectionURLImage)) {
				itemListView.Setup(m_collectionEvent.collectionItem, m_collectionEvent.collectibleBackgroundImage, this);

				collectionURL_Image.gameObject.SetActive(false);
			}
			else { // Load the image off the interwebs
				// The image stays disabled until a download succeeds, so a failed download leaves
				// it hidden.
				collectionURL_Image.enabled = false;
				imageCacher.DownloadImage(m_collectionEvent.collectionURLImage,
										  (success, sprite) => {
										  	if (!success) return;
										  	collectionURL_Image.sprite = sprite;
										  	collectionURL_Image.sprite = sprite;
										  	// Starting from a clear colour and animating to white
										  	// over DEFAULT_FADE_TIME makes the downloaded image
										  	// fade in rather than appear at once.
										  	collectionURL_Image.color = Color.clear;
										  	collectionURL_Image.enabled = true;
										  	VelrilixAnim.Get().ChangeColor(collectionURL_Image, Color.white, DEFAULT_FADE_TIME);
										  }, 100);
				
			}
		}

		public override void OnPointsChanged(int startingPoints, int endingPoints) {
			base.OnPointsChanged(startingPoints, endingPoints);
			progressBar.OnPointsChanged(startingPoints, endingPoints);
		}

		protected override void SetMountainFillAmount(float percent){
			base.SetMountainFillAmount(percent);
			mountainFillImage.fillAmount = percent;
			verticalTierList.ReportCompletionProgress(percent);
		}

		protected override void OnMountainCelebrationComplete(){
			MountainCompleteText.SetActive(false);
			// If the point total doesn't yet finish the event, the fill restarts at zero for the
			// next mountain; otherwise the event is marked complete, which also hides the tier
			// list.
			if (!m_collectionEvent.IsComplete(parentController.GetCollectionPoints())) {
				ForceMountainFillAmount(0f);
			}
			else { // Event completed everything
				SetEventComplete();
			}
			// The tiers are rebuilt from the current points before the sprites of the mountain
			// those points now reach are loaded.
			verticalTierList.SetupTierData(m_collectionEvent, parentController.GetCollectionPoints());
			base.OnMountainCelebrationComplete();

			int currentMountainIndex = m_collectionEvent.GetCurrentMountain(parentController.GetCollectionPoints());
			LoadMountainSprites(currentMountainIndex);
		}

		public override void SetEventComplete(){
			base.SetEventComplete();
			verticalTierList.gameObject.SetActive(false);
		}

		protected override bool AnimateToTargetFill(){
			return base.AnimateToTargetFill();
		}

		protected override bool RunMountainCelebration(){
			// While the base celebration returns true, this returns at once; once it returns
			// false, the completion text is shown and false is passed on.
			if(base.RunMountainCelebration()){
				return true;
			}

			if(!MountainCompleteText.activeInHierarchy){
				MountainCompleteText.SetActive(true);
			}
			
			return false;
		}

		virtual protected void LoadMountainSprites(int mountainIndex) {

			// With no mountain images nothing is loaded. An index past the end falls back to the
			// last image, so with 3 images index 5 shows image 2, and one sprite fills both the
			// background and the fill image.
			if(m_collectionEvent.mountainImages != null && m_collectionEvent.mountainImages.Count > 0) {
				int count = m_collectionEvent.mountainImages.Count;
				string spritePath = (mountainIndex < count) ? m_collectionEvent.mountainImages[mountainIndex] : m_collectionEvent.mountainImages[count - 1];
				parentController.m_resourceManager.LoadSprite(spritePath,
															  (success, sprite) => {
															  	if (success) {
															  		mountainBGImage.sprite = sprite;
															  		mountainFillImage.sprite = sprite;
															  	}
															  });
			}
		}
	}
}
