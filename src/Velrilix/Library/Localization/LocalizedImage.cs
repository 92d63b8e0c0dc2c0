/*
 * A UI Image that shows the sprite stored under m_key for the current language. On Start it
 * registers with the game's localization manager and requests its sprite once; registering is what
 * lets later language changes reach UpdateTranslation. OnDestroy unregisters it.
 */
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Library.AssetBundles;

namespace Velrilix.Library.Localization
{
	/// <summary>
	/// LocalizedImage automatically contacts the LocalizationManager to
	/// acquire and set the translation for the sprite associated with its key.
	/// </summary>
	public class LocalizedImage : Image, ILocalizable
	{
		public string m_key;
		
		public LocalizedImage()
		{

		}

		public string TranslationKey 
		{
			get
			{
				return m_key;
			}
		}

		public void UpdateTranslation(object oTranslatedData)
		{
			// Anything that is not a Sprite, such as the string of a Text entry, is ignored and
			// the current sprite stays.
			Sprite oSprite = oTranslatedData as Sprite;

			if ( null != oSprite )
			{
				sprite = oSprite;
			}
		}

		protected override void Start ()
		{
			base.Start ();

			// If no game instance exists, the image keeps its own sprite and never receives
			// language changes.
			if ( Velrilix.Framework.Casual.CasualGame.Get() != null )
			{
				Velrilix.Framework.Casual.CasualGame.Get().m_localization.AddListener( this );	
				Velrilix.Framework.Casual.CasualGame.Get().m_localization.GetTranslation( m_key, onLoadComplete );
			}
			else
			{
				Debug.LogWarning("Unable to register localized image");
			}
		}

		private void onLoadComplete(bool bSuccess, object data)
		{
			if ( bSuccess )
			{
				UpdateTranslation( data );
			}
			else
			{
				Debug.LogWarning("Failed translation for object: " + gameObject.name);
			}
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
