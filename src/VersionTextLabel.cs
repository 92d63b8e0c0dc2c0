/*
 * Label that writes the build version and the current user ID, each through a translated format
 * string, into its BPText once on Awake.
 */
using UnityEngine;

/// <summary>
/// Ensures the GetComponent call in UpdateTranslation finds a BPText.
/// </summary>
[RequireComponent(typeof(BPText))]
public class VersionTextLabel : MonoBehaviour {

	void Awake ()
	{	
		UpdateTranslation();
}

	// Key to be translated.
	public string TranslationKey {
		// Always null; UpdateTranslation builds the text itself without a key.
		get {
			return null;
		}
	}

	/// <summary>
	/// Format strings are translated before formatting, so a translation must keep its {0}
	/// placeholder for the value to appear.
	/// </summary>
	public void UpdateTranslation() {
		// Translate.
		gameObject.GetComponent<BPText>().SetText(	
			string.Format(BingoPop.Get().m_localization.TranslateString("BP#Bingo Pop Version {0}"), 
				VelrilixSettings.BuildVersion) + 
			"\n" + string.Format(BingoPop.Get().m_localization.TranslateString("BP#User ID: {0}"), BingoPop.Get().userController.UserID));
	}

}
