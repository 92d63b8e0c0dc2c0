/*
 * Finds a share image URL by scanning every document in the M25_FacebookShareImages depot for a
 * matching reference.
 */
using Velrilix.Library.ReferenceData;

namespace Bingo.ReferenceData
{
	public class FacebookShareImages : DepotController<BPDataStoreController> 
	{
		public FacebookShareImages(BPDataStoreController controller) : base(controller){}

		private DepotEntity<RDFacebookShareImage> m_FacebookShareImages => m_dataStoreController.Data.M25_FacebookShareImages;

		public string UrlForReference(string reference)
		{
			// The first document whose reference equals the argument wins, and null comes back
			// when none match.
			foreach (RDFacebookShareImage facebookImage in m_FacebookShareImages.GetDocuments())
			{
				if (facebookImage.reference == reference)
				{
					return facebookImage.URL;
				}
			}
			
			return null;
		}
	}
}
