using UnityEngine;

/// <summary>
/// A UI button to open fullscreen postcard
/// </summary>
public class BDFullscreenPostcard : ButtonDelegate
{
	public PostcardAnimator postcardAnimator;
	/// <summary>
	/// The inspector flag picks whether this button enters or leaves fullscreen.
	/// </summary>
	public bool fullscreen;

	public override void OnClick ()
	{
		postcardAnimator.SetFullscreen(fullscreen);
	}
}
