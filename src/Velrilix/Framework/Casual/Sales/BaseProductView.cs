using UnityEngine;
using UnityEngine.UI;
using Velrilix.Library.Web;

namespace Velrilix.Framework.Casual.Sales
{
	/// <summary>
	/// Shows one product of a sale: its item image, from a URL through the image cache or from a
	/// sprite resource.
	/// </summary>
	public class BaseProductView : MonoBehaviour
	{
		public Image itemImage;

		protected Product m_product;

		public virtual void Initialize(Product product, VelrilixImageCacher imageCacher)
		{
			m_product = product;
			switch (product.ItemImageSourceType)
			{
				case ImageSourceType.URL:
					imageCacher.DownloadImage(product.ItemImageSourcePath, (success, sprite) =>
					{
						if (success)
						{
							itemImage.sprite = sprite;
						}
					});
					break;
				case ImageSourceType.Sprite:
					if (!string.IsNullOrEmpty(product.ItemImageSourcePath))
					{
						itemImage.sprite = Resources.Load<Sprite>(product.ItemImageSourcePath);
					}
					break;
			}
		}
	}
}
