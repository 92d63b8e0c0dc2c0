/*
 * Inspector-set configuration for the game: server and network status URLs, debug switches, audio
 * flags and a card limit, for other code to read.
 */
using UnityEngine;
using Velrilix.Core;
using VelrilixObject = Velrilix.Core.VelrilixObject;

public class BingoEnvironment : Velrilix.Framework.Casual.CasualEnvironment
{
    [Header("Environment")]
	public string serverBaseUrl;
    public string networkStatusUrl;

	public bool DisableAutoDirectory;

	[Header("Game")]
	public bool DebugAutoDaubing;
	public bool DebugFastScratching;
	public bool DebugFastCherryRefill;
	public float DebugForcedCallInterval = 0.5f;
	public bool DebugUseForcedCallInterval;
	public bool DebugNoValidation;
	public bool DebugNoCallValidation;
	public float DebugBotScale = 1f;
	public bool DebugOfflineGame;
	public float DebugOfflineGameCountdown = 10f;
	public bool DebugFailedPayments;
	public bool DebugSwapButton;
	public bool OverideCardLimits;
	public bool DebugCrashOnQuit;
	public bool MusicEnabled = true;
	public bool SoundEnabled = true;
	public int MaxCards = 12;

	private void OnEnable()
	{
        // This is rebuilt on every enable as a file URL to an UploadToS3 folder under
        // Application.dataPath, replacing any inspector value.
        assetLocalPath = "file://" + Application.dataPath + "/UploadToS3/";
        
        // Only an empty scoreboardURL gets the relative default; a set value is kept.
        if (string.IsNullOrEmpty(scoreboardURL))
        {
            scoreboardURL = "scoreboard/api";
        }
    }
}
