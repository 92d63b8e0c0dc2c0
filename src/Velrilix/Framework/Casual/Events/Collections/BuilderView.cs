using UnityEngine;
using Velrilix.Library.Animation;
using UnityEngine.UI;

namespace Velrilix.Framework.Casual.Events.Collections {
	//This is the most simple of the collection views, only updating a progress bar
	//This is a simplified form of the MountainView
	public class BuilderView : MountainView {

		/// <summary>
		/// Shows the previous stage as the background and the current stage as the fill, so filling
		/// reveals the next build step.
		/// </summary>
		protected override void LoadMountainSprites(int mountainIndex) {
			string previousMountainSpritePath;
			if(mountainIndex <= m_collectionEvent.mountainImages.Count-1){
				//regular case;
				previousMountainSpritePath = mountainIndex > 0 ? m_collectionEvent.mountainImages[mountainIndex - 1] : m_collectionEvent.builderBaseImagePath;
			}
			else{
				//we've completed the last mountain, we want to display it as full
				//so use the last one as the previous image, and roll the index back one.
                mountainIndex = m_collectionEvent.mountainImages.Count-1;
				previousMountainSpritePath = m_collectionEvent.mountainImages[mountainIndex];
			}
				
			// The fill sprite is loaded only after the background load reports back, whether or
			// not that load succeeded.
			parentController.m_resourceManager.LoadSprite(previousMountainSpritePath,	(previousMountainSuccess, previousMountainSprite) => {
				if (previousMountainSuccess) {
					mountainBGImage.sprite = previousMountainSprite;
				}
				parentController.m_resourceManager.LoadSprite(m_collectionEvent.mountainImages[mountainIndex], (currentMountainSuccess, currentMountainSprite) => {
					if (currentMountainSuccess) {
						mountainFillImage.sprite = currentMountainSprite;
					}
				});
			});
		}		
	}
}
