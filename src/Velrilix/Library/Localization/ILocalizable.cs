using System;

namespace Velrilix.Library.Localization {
	/// <summary>
	/// Interface used to inject localization information into an object
	/// </summary>
	public interface ILocalizable
	{	
		/// <summary>
		/// The string key used to perform this conversion
		/// </summary>
		/// <value>The translation key.</value>
		String TranslationKey { get; }
		
		/// <summary>
		/// Update the translation. Cast this object as the appropriate object
		/// </summary>
		/// <param name="oTranslatedData">The translated data.</param>
		void UpdateTranslation(object oTranslatedData);
	}
}
