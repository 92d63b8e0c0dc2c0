namespace BPWebServiceShared
{
	/// <summary>
	/// Adjust events the session sends, as the ids BPAdjust registers their tokens under.
	/// </summary>
	public static class AdjustSessionTracker
	{
		public const int eventTokenCompleteTutorial = (int)BPAdjust.BPAdjustEvent.EVENT_TUTORIAL_COMPLETE;
	}
}
