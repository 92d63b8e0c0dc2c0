using UnityEngine;
using UnityEngine.UI;
using Velrilix.Library.AssetBundles;

namespace Velrilix.Library.Localization
{
	/// <summary>
	/// LocalizedText automatically contacts the LocalizationManager to
	/// acquire and set its translated text given its associated key.
	/// </summary>
	public class LocalizedText : Text, ILocalizable
	{
		public string m_key;
		
		public LocalizedText()
		{

		}

		public string TranslationKey 
		{
			get
			{
				return m_key;
			}
		}

		protected override void Start ()
		{
			base.Start ();

			// try to acquire our translation from the localization system
			if ( Velrilix.Framework.Casual.CasualGame.Get() != null )
			{
				Velrilix.Framework.Casual.CasualGame.Get().m_localization.AddListener( this );	
				// A missing key or missing data gives an empty string, which clears any text set
				// in the editor.
				text = Velrilix.Framework.Casual.CasualGame.Get().m_localization.GetTextTranslation( m_key );
			}
		}

		public void UpdateTranslation(object oTranslatedText)
		{
			// Only text entries are valid here; an image translation would fail the cast.
			text = (string)oTranslatedText;
		}	

		protected override void OnDestroy()
		{
			base.OnDestroy ();
			
			if ( Velrilix.Framework.Casual.CasualGame.Get() != null )
			{
				Velrilix.Framework.Casual.CasualGame.Get().m_localization.RemoveListener( this );	
			}
		}

	}
}
