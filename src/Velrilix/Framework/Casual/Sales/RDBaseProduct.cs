using Velrilix.Library.ReferenceData;

namespace Velrilix.Framework.Casual.Sales
{
	/// <summary>
	/// What a product grants (item and quantity) and how it is shown. Format strings take the
	/// placeholders BaseProduct lists.
	/// </summary>
	[Group("Purchasing")]
	public class RDBaseProduct : BaseEntityDocument
	{
		public string itemName;
		public int quantity;
		public float bonusMultiplier = 1f;
		public int percentBonus;
		public bool showsBadge;
		public string displayNameSingular;
		public string displayNamePlural;
		public string badgeTextTopFormatString;
		public string badgeTextBottomFormatString;
		public string descriptionShortFormatString;
		public string descriptionMediumFormatString;
		public string descriptionLongFormatString;
		public ImageSourceType itemImageSourceType;
		public string itemImageSourcePath;
		public ImageSourceType backgroundImageSourceType;
		public string backgroundImageSourcePath;

		public virtual int PrefabType()
		{
			return 0;
		}

		/// <summary>
		/// A product grants a positive quantity of a named item.
		/// </summary>
		public virtual bool IsValid()
		{
			return !string.IsNullOrEmpty(itemName) && quantity > 0;
		}
	}
}
