/*
 * Loads a per-locale string table from Resources and pushes its translations to registered UI
 * elements. LocalizedItem pairs a data kind with a text or resource path, then resolves and caches
 * it on demand. LocalizationData keeps keys and items in two parallel lists, which Unity can
 * serialize where it cannot serialize a Dictionary. During LoadContent, LocalizationManager picks
 * the locale from PlayerPrefs or the system language and accepts either a LocalizationData asset
 * or a JSON text asset; it then hands each listener its translation through a completion callback,
 * and ChangeLanguage repeats this for another locale.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Resources;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.RegularExpressions;
using System.IO;

using Velrilix.Core;
using Velrilix.Library.AssetBundles;

namespace Velrilix.Library.Localization
{
	[Serializable]
	public class LocalizedItem
	{
		[SerializeField]
		public ELocalizedDataType	tag;
		[SerializeField]
		public string				path;

		/// <summary>
		/// Cached result of GetData. While it is null, each GetData call resolves the item again.
		/// </summary>
		private object				m_data;
		private VelrilixResourceManager	m_resources;

		public LocalizedItem( ELocalizedDataType eType, string sData )
		{
			tag		= eType;
			path	= sData;
			m_data	= null;
		}

		public string GetRawData()
		{
			return path;
		}

		public void GetData( LoadCompletedFunc func, VelrilixResourceManager res )
		{
			// Text entries call back at once, using the stored path itself as the text. Image
			// entries call back when the resource manager finishes loading the sprite.
			if ( null == m_data )
			{
				switch( tag )
				{
					case ELocalizedDataType.Text:		// raw text (from file)
					{
						m_data = path;
						func( true, m_data );
						break;
					}

					case ELocalizedDataType.Image:		// resource
					{
						if ( null == res )
						{
							func( false, null );
							break;
						}

						res.LoadSprite( path, (bSuccess,oSprite)=>
						{
							// The sprite is cached whatever the outcome, so a null result leaves
							// the item to try loading again next time.
							m_data = oSprite;
							func( bSuccess, m_data );
						});

						break;
					}

					case ELocalizedDataType.Audio:		// audio clip
					{
						break;
					}
				}
			}
			else
			{
				func( true, m_data );
			}
		}
	}
	
	[Serializable]
	public class LocalizationData : ScriptableObject, IEnumerable<KeyValuePair<string,LocalizedItem>>
	{
		/// <summary>
		/// m_keys[i] and m_values[i] form one entry. AddEntry and ChangeKey add and remove at the
		/// same positions in both lists to keep them aligned.
		/// </summary>
		[SerializeField]
		private List<string>			m_keys;
		[SerializeField]
		private List<LocalizedItem>		m_values;

		public LocalizationData()
		{
			m_keys		= new List<string>();
			m_values	= new List<LocalizedItem>();
		}

		public int Count
		{
			get
			{
				if ( IsEmpty() )
				{
					return 0;
				}

				return m_keys.Count;
			}
		}

		public IEnumerator<KeyValuePair<string,LocalizedItem>> GetEnumerator()
		{
			if ( (null == m_keys) || ( null == m_values ) )
			{
				yield break;
			}

			for ( int i=0; i<m_keys.Count; ++i )
			{
				yield return new KeyValuePair<string, LocalizedItem>( m_keys[i], m_values[i] );				
			}
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public LocalizedItem this[ string key ]
		{
			get
			{
				int index = m_keys.IndexOf( key );

				// The index is also checked against m_values, so a missing key (index -1) or a
				// value list shorter than the key list returns null.
				if ( ( index >= 0 ) && ( index < m_values.Count ) )
				{
					return m_values[index];
				}

				return null;
			}
		}

		public bool IsEmpty()
		{
			return ( null == m_keys ) || ( 0 == m_keys.Count );
		}

		public bool AddEntry( string sKey, ELocalizedDataType eType, string sData )
		{
			if ( null == m_keys )
			{
				m_keys = new List<string>();
			}

			if ( null == m_values )
			{
				m_values = new List<LocalizedItem>();
			}

			// Keys stay unique: adding an existing key changes nothing and returns false.
			// UpdateEntry is the way to replace one.
			if ( m_keys.Contains( sKey ) )
			{
				return false;
			}
			
			m_keys.Add( sKey );
			m_values.Add( new LocalizedItem( eType, sData ) );
			return true;
		}

		public bool ChangeKey( string sOldKey, string sNewKey )
		{
			if ( (null == m_keys) || ( m_keys.Contains(sNewKey) ) || ( false == m_keys.Contains(sOldKey) ) )
			{
				return false;
			}

			int index = m_keys.IndexOf( sOldKey );

			// The entry moves to the end of both lists. With keys [a, b, c], renaming a to d gives
			// [b, c, d], with a's item last.
			m_keys.Add( sNewKey );
			m_values.Add( m_values[index] );

			m_keys.RemoveAt( index );
			m_values.RemoveAt( index );

			return true;
		}

		public void UpdateEntry( string sKey, ELocalizedDataType eType, string sData )
		{
			if ( IsEmpty() )
			{
				AddEntry( sKey, eType, sData );
				return;
			}

			int index = m_keys.IndexOf( sKey );

			if ( ( index >= 0 ) && ( index < m_keys.Count ) )
			{
				// A new item replaces the old one, dropping any cached sprite or text.
				m_values[index] = new LocalizedItem( eType, sData );
			}
			else
			{
				AddEntry( sKey, eType, sData );
			}
		}

		public string GetRawTranslation( string sKey )
		{
			if ( ( null == m_keys ) || ( false == m_keys.Contains( sKey ) ) )
			{
				return null;
			}

			int index = m_keys.IndexOf( sKey );

			if ( null == m_values[index] )
			{
				Debug.LogError("Invalid data stored for translation key: " + sKey );
				return null;
			}

			return m_values[index].GetRawData();
		}

		public void GetTranslation( string sKey, VelrilixResourceManager resources, LoadCompletedFunc func )
		{
			if ( ( null == m_keys ) || ( false == m_keys.Contains( sKey ) ) )
			{
				func( false, null );
				return;
			}
			
			int index = m_keys.IndexOf( sKey );
			
			if ( null == m_values[index] )
			{
				Debug.LogError("Invalid data stored for translation key: " + sKey );
				func( false, null );
				return;
			}
			
			m_values[index].GetData( func, resources );
		}
	}

	/// <summary>
	/// LocalizationManager contains lists of assets and translations by language.
	/// Unity does not allow various asset types to be access by name across bundles.
	/// Therefore, the assets and their data are stored locally on GameObjects and 
	/// pass their name/path to this manager to acquire the correct translation.
	/// Activating the language triggers the assets to request new translation 
	/// texts/resources from this manager.
	/// </summary>
	public class LocalizationManager : VelrilixController
	{
		// Settings
		private const string mc_playerPrefsKey 			= "com.velrilix.framework.selected_culture";
		private const string mc_resxIdentifier 			= "Microsoft ResX Schema";
		private const string mc_defaultAssetDir 		= "Assets";

		private const string mc_resourceDirectory		= "Resources";
		private const string mc_localizeSubDir 			= "Localization";
		private const string mc_translationDir 			= "Translations";
		private const string mc_importSubDir 			= "import";
		private const string mc_exportSubDir 			= "export";
			
		private const string mc_resourceExt 			= ".asset";
		
		private const string mc_excelPath				= "ExcelTranslations/";
		
		private const string mc_defaultLanguage 		= "en";
		
		#region Member Variables
		
		private string m_currentLocale;
		private LocalizationData m_data;
		
		private List<ILocalizable> m_assets;
		private VelrilixResourceManager m_resources;

		#endregion

		public LocalizationManager()
		{
			m_assets = new List<ILocalizable>();
		}

		#region Getters/Setters

		public string CurrentCulture
		{ 
			get 
			{ 	
				// The first read stores the detected system language, so later reads return that
				// stored choice rather than detecting the language again.
				if ( PlayerPrefs.HasKey( mc_playerPrefsKey ) )
				{
					return PlayerPrefs.GetString( mc_playerPrefsKey );
				}

				string sLang = GetSystemLanguage();
				PlayerPrefs.SetString( mc_playerPrefsKey, sLang );
				return sLang;
			}
		}

		private string GetSystemLanguage()
		{			
			if (Application.systemLanguage == SystemLanguage.Unknown)
			{
				Debug.LogWarning("Localizationmanager.cs: The system language of this application is Unknown");
				return "Unknown";
			}

			// Matches the Unity language name against each culture's English name. For example,
			// French matches the neutral culture named "fr", which becomes the locale.
			string targetLanguage = Application.systemLanguage.ToString();
			CultureInfo[] cultureInfoList = CultureInfo.GetCultures(CultureTypes.AllCultures);

			foreach (CultureInfo cultureInfo in cultureInfoList)
			{
				if (cultureInfo.EnglishName == targetLanguage)
				{
					return cultureInfo.Name;
				}
			}

			Debug.LogWarning ("LocalizationManager.cs: A system language of this application is could not be found!");
			return "System Language not found!";			// This should not occur
		}
		#endregion

		#region Public Interface

		public override bool LoadContent ()
		{
			base.LoadContent ();

			// Start by figuring out our current locale
			m_currentLocale = CurrentCulture;
			if (string.IsNullOrEmpty(m_currentLocale))
			{
				m_currentLocale = mc_defaultLanguage;
			}

			// Looks up Localization/<locale> inside a Resources folder, for example
			// Localization/fr. The result may be a LocalizationData asset or a TextAsset.
			object asset = Resources.Load ( Path.Combine ( mc_localizeSubDir, m_currentLocale ) );		

			// Get our translation object
			m_data = AsLocalizationData( asset );
			
			if (null != m_data)
			{
				// If nothing loads, m_data stays null: text lookups then return empty strings and
				// GetTranslation never calls back.
				ApplyLanguage(m_data);
			}
			else
			{
				Debug.LogError("Could not load: " + Path.Combine(mc_localizeSubDir, m_currentLocale));
			}
			return true;
		}

		/// <summary>
		/// A loaded string table: the data asset itself, or a text asset holding a JSON object of
		/// key to text.
		/// </summary>
		private static LocalizationData AsLocalizationData( object asset )
		{
			TextAsset text = asset as TextAsset;
			if ( null == text )
			{
				return asset as LocalizationData;
			}

			LocalizationData data = ScriptableObject.CreateInstance<LocalizationData>();
			// A JSON object such as {"title": "Hello"} becomes a Text entry with key title and
			// text Hello. A fresh in-memory LocalizationData is built on each load.
			foreach ( KeyValuePair<string, string> entry in Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>( text.text ) )
			{
				data.AddEntry( entry.Key, ELocalizedDataType.Text, entry.Value );
			}
			return data;
		}

		public void GetTranslation( string sKey, LoadCompletedFunc onComplete )
		{
			// Without a loaded table, the callback is never invoked.
			if ( m_data != null )
			{
				m_data.GetTranslation( sKey, m_resources, onComplete );
			}
		}
		
		public string GetTextTranslation(string sKey)
		{
			if ( m_data != null )
			{
				if ( false == string.IsNullOrEmpty( sKey ) )
				{
					string sData = m_data.GetRawTranslation(sKey);

					if ( false == string.IsNullOrEmpty( sData ) )
					{
						// Stored text may hold escape sequences. Regex.Unescape turns, for
						// example, a backslash followed by n into a real newline.
						return Regex.Unescape(sData);
					}

					// Missing data, an empty key and an unknown key all give an empty string,
					// which the two-argument overload treats as no translation.
					return string.Empty;	
				}

				return string.Empty;					
			}
			
			return string.Empty;
		}

		public string GetTextTranslation(string sKey, string sDefaultText)
		{
			string sData = GetTextTranslation(sKey);
			
			if (string.IsNullOrEmpty(sData))
			{
				return sDefaultText;
			}
			
			return sData;			
		}

		public void SetResourceManager( VelrilixResourceManager resourceLoader )
		{
			// Image entries need this: until it is set, their lookups call back with failure.
			m_resources = resourceLoader;
		}

		static private string assetLocation
		{
			get
			{
				return Path.Combine(mc_resourceDirectory, mc_localizeSubDir) + Path.AltDirectorySeparatorChar;
			}
		}

		static void OverwriteLocData( string sLanguage, LocalizationData data )
		{
		}

		static LocalizationData CreateLocData( string sLanguage )
		{
			return null;
		}

		static void ImportResXTextFile( LocalizationManager mgr, string sFullPath )
		{
		}

		static void ImportExcelFile( LocalizationManager mgr, string sFullPath )
		{
		}

		static void ImportCSVFile( LocalizationManager mgr, string sFullPath )
		{
		}

		public void ChangeLanguage(string sLocale)
		{
			// Same lookup as LoadContent. A locale with no matching asset leaves the current
			// language and the saved choice unchanged.
			object resource = Resources.Load (Path.Combine(mc_localizeSubDir, sLocale));

			LocalizationData data = AsLocalizationData( resource );

			if ( null != data )
			{
				ApplyLanguage(data);
				// The locale is saved to PlayerPrefs only when loading succeeds.
				PlayerPrefs.SetString( mc_playerPrefsKey, sLocale );
				m_currentLocale = sLocale;
			}
			else
			{
				Debug.LogError("Invalid language: " + sLocale);
			}
		}

		private void ApplyLanguage( LocalizationData data )
		{
			if ( null == m_assets ) 
			{
				return;
			}

			if ( null == data )
			{
				Debug.LogError( "Invalid tanslation data" );
				return;
			}

			// Cache
			m_data = data;

			// Finally use that language
			for ( int i = 0; i < m_assets.Count; i++ )
			{
				// Null listeners are skipped rather than failing the whole pass.
				if ( null == m_assets[i] )
				{
					continue;
				}

				// Image loads may finish after this loop; the lambda uses the asset captured for
				// this iteration.
				ILocalizable localizable = m_assets[i];
				// Text entries update the listener inside this call, while image entries update it
				// whenever their sprite load finishes. Failed lookups leave the listener's current
				// content in place.
				data.GetTranslation( localizable.TranslationKey, m_resources, (bSuccess,oData)=>
				{
					if ( bSuccess )
					{
						localizable.UpdateTranslation( oData );
					}
				});
			}
		}

		public void AddListener(ILocalizable obj)
		{
			if (null == m_assets)
			{
				m_assets = new List<ILocalizable>();
			}

			// The list does not check for duplicates, so registering twice makes the listener
			// receive each translation twice.
			m_assets.Add(obj);
		}

		public void RemoveListener(ILocalizable obj)
		{
			if (null == m_assets)
			{
				return;
			}
			
			// Only the first matching registration is removed.
			m_assets.Remove(obj);
		}

		void ExportToCSV()
		{
		}

		void ExportToExcel()
		{
		}

		void VerifyExportDirectory()
		{
		}
		#endregion
	}
		

}
