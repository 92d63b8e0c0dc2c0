/*
 * Shows a collection event as a character walking along a road, with a tier list tracking
 * progress, layered on CollectionView. Setup runs the base setup first, then builds the tier list
 * from the current points and loads the item list or remote image, the character sprite and the
 * road sprite. Fill changes from the base class go to the tier list. The character's Walking flag
 * follows the result of the base fill animation, and when a celebration ends the tier list moves
 * on to the new mountain.
 */
using UnityEngine;
using Velrilix.Library.Animation;
using UnityEngine.UI;
using Velrilix.Library.Web;

namespace Velrilix.Framework.Casual.Events.Collections {
	public class PathView : CollectionView {

		public VelrilixImageCacher imageCacher;
		public Image BingusImage;
		public Animator BingusAnimator;
		public Image adventurePathRoad;
		public CollectionPathTierList tierList;
		public CollectionItemListView itemListView;
		public Image collectionURL_Image;

		public override void Setup(CollectionEvent collectionEvent, CollectionViewController controller, Library.Inventory.InventoryController inventoryController)
		{			
			base.Setup(collectionEvent, controller, inventoryController);

			int collectionPoints = controller.GetCollectionPoints();
			tierList.Setup(collectionEvent, collectionPoints, controller.m_resourceManager, controller.m_InventoryController, controller.GetSceneController().m_ActiveGame);
			// The cacher is created before LoadImageListView downloads through it.
			imageCacher = new VelrilixImageCacher();

			LoadImageListView();
			LoadImages();
		}

		public void LoadImageListView(){
			// With no remote image URL, the local item list is shown and the remote image is
			// hidden; otherwise the image stays disabled until a download succeeds, then fades in
			// from clear to white.
			if (string.IsNullOrEmpty(m_collectionEvent.collectionURLImage)) {
				itemListView.Setup(m_collectionEvent.collectionItem, 
								   m_collectionEvent.collectibleBackgroundImage, 
								   this);
				collectionURL_Image.gameObject.SetActive(false);
			}
			else { // Load the image off the interwebs
				collectionURL_Image.enabled = false;
				imageCacher.DownloadImage(m_collectionEvent.collectionURLImage,
										  (success, sprite) => {
										  	if (!success) return;
										  	collectionURL_Image.sprite = sprite;
										  	collectionURL_Image.sprite = sprite;
										  	collectionURL_Image.color = Color.clear;
										  	collectionURL_Image.enabled = true;
										  	VelrilixAnim.Get().ChangeColor(collectionURL_Image, Color.white, DEFAULT_FADE_TIME);
										  }, 100);
		
			}
		}

		private void LoadImages(){
			
			//Load the Bingus
			parentController.m_resourceManager.LoadSprite(m_collectionEvent.adventurePathBingusBody,  
				(success, sprite) => {											
					if (success) {
						BingusImage.sprite = sprite;
					}
				});

			//Load the road
			parentController.m_resourceManager.LoadSprite(m_collectionEvent.adventurePathRoad, 
				(success, sprite) =>{
					// If the road sprite fails to load, the road image is disabled; the character
					// image, by contrast, is left as it was when its load fails.
					if (success)
						adventurePathRoad.sprite = sprite;
					else
					{
						adventurePathRoad.enabled = false;
					}
			});			
		}

		protected override void OnMountainCelebrationComplete(){
			MountainCompleteText.SetActive(false);
			base.OnMountainCelebrationComplete();
			
			// This runs after the base completion handler, so the tier list moves on using the
			// point total as it stands at that moment.
			tierList.OnMountainChanged(m_collectionEvent, parentController.GetCollectionPoints());
		}

		protected override void SetMountainFillAmount(float percent){
			base.SetMountainFillAmount(percent);
			tierList.ReportCompletionProgress(percent);			
		}
		
		public override void SetEventComplete(){
			base.SetEventComplete();
			
			//no more tabs to show
			for(int i = 0; i < tierList.rewardTabs.Count; i++){
				// Once the event is complete, every reward tab in the tier list is hidden.
				tierList.rewardTabs[i].gameObject.SetActive(false);
			}
		}

		protected override bool AnimateToTargetFill(){
			bool hasAnimated = base.AnimateToTargetFill();
			// When the base call returns true, Walking is cleared, and only if it was set; while
			// the base returns false, Walking is set on every call, so the character walks for as
			// long as the base keeps returning false.
			if(hasAnimated){
				//stop walking
				if(BingusAnimator.GetBool("Walking")){ 
					BingusAnimator.SetBool("Walking", false);
				}
			}
			else{
				BingusAnimator.SetBool("Walking", true);
			}
			return hasAnimated;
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
		
		bool AnimateToPosition(float percent){
			return false;
		}
	}
}
