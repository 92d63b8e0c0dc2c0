/*
 * Keeps a persisted install token and records device mutex violations reported by the server.
 * Initialize loads the token from PlayerPrefs and registers two hooks: ConfigureParameters adds
 * the token and user id to outgoing requests, and HandleRequest reads response headers for a new
 * token or a violation. The first violation shows a forced logout, and HasViolatedToken reports it
 * only while the network is available.
 */
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Core.Extensions;

using Velrilix.Core;

using Velrilix.Library.Web;

public class DeviceMutexController : VelrilixController
{
	private bool bViolatedToken;
	
	/// <summary>
	/// The same key names the PlayerPrefs entry and the response header.
	/// </summary>
	private string TokenKey = "BINGO-INSTALL-TOKEN";
	private string CurrentToken = "";
	
	public DeviceMutexController()
    {
	}
	
	public override void Initialize()
    {
        base.Initialize();

		CurrentToken = "";
		bViolatedToken = false;
		if(PlayerPrefs.HasKey(TokenKey))
        {
			CurrentToken = PlayerPrefs.GetString(TokenKey);
		}
		
		VelrilixRequest.CONFIGURE_REQUEST_PARAMETERS = ConfigureParameters;
		VelrilixWebController.Get().AddBeforeResponseHandler(HandleRequest);
	}
	
	// Used to verify install, keep track of device ID(s)
	// By getting the install Token from the server - but can send local Device Id
	public string GetLoginToken()
    {
		return CurrentToken;
	}
	
	public void HandleRequest(VelrilixRequest request)
    {
		if(request.ResponseHeaders != null)
        {
			ParseHeaders(request.ResponseHeaders);
		}
	}
	
	public void ConfigureParameters(VelrilixRequest request, ref Dictionary<string, object> parameters)
    {
		if(parameters == null)
        {
			parameters = new Dictionary<string, object>();
		}
		// GET requests carry the values as flat keys such as bp_header[install_token]; other
		// request types get a single nested bp_header dictionary.
		if(request.m_requestType == VelrilixRequestType.GET)
        {
			if(!string.IsNullOrEmpty(CurrentToken))
            {
				parameters["bp_header[install_token]"] = CurrentToken;
			}
			if(BingoPop.Get().userController != null && !string.IsNullOrEmpty(BingoPop.Get().userController.UserID))
			{
				parameters["bp_header[user_id]"] = BingoPop.Get().userController.UserID;
			}
		}
		else
        {
			parameters["bp_header"] = GetBPHeaderDictionary();
		}
	}
	
	public void ParseHeaders(Dictionary<string, string> headers)
	{
		if(headers.ContainsKey(TokenKey))
        {
			Debug.Log("NEW INSTALL TOKEN: " + headers[TokenKey]);
			UpdateToken(headers[TokenKey]);
		}
		if(headers.ContainsKey("BP-DEVICE-MUTEX-VIOLATION"))
        {
			ReportViolation("Violation detected as true");
		}
	}
	
	public bool HasViolatedToken()
	{
		// While offline this returns false even after a violation, since the flag itself stays
		// set.
		if(!BingoPop.Get().m_networkStatus.IsNetworkAvailable())
		{
			return false;
		}
		
		if(bViolatedToken)
		{
			return true;
		}
		return false;
	}
	
	public void UpdateToken(string newToken)
	{
		CurrentToken = newToken;
		PlayerPrefs.SetString(TokenKey, CurrentToken);
	}
	
	public void ReportViolation(string reason)
	{
        // Only the first report shows the forced logout; later reports just log.
        if(!bViolatedToken)
        {
			BingoPop.Get().updatesController.ShowForcedLogout(LogNames.MutexViolation, UpdatesController.mutexViolationMessage);
		}
		Debug.Log("DeviceMutexViolation: " + reason);
		bViolatedToken = true;
	}
	
	private Dictionary<string, object> GetBPHeaderDictionary()
    {
		Dictionary<string, object> headerDict = new Dictionary<string, object>();

		// An empty token or user id is left out of the header rather than sent empty.
		if(!string.IsNullOrEmpty(CurrentToken))
        {
			headerDict.Add("install_token", CurrentToken);
		}
		
		if(BingoPop.Get().userController != null && !string.IsNullOrEmpty(BingoPop.Get().userController.UserID))
        {
			headerDict.Add("user_id", BingoPop.Get().userController.UserID);
		}
		
		return headerDict;
	}
}
