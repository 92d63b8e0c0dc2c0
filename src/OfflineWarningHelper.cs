using UnityEngine;
using Velrilix.Core;
using System.Collections.Generic;
using Bingo;

public class OfflineWarningHelper : VelrilixController
{
	private static bool bOfflineInternetViewVisible = false;
	
	//show the offline warning (used for dauber store and daily spin)
	public static bool ShowInternetRequiredMessage( string warning = "BP#You need an internet connection\nto access this feature!", bool localized = true)
    {
        if (bOfflineInternetViewVisible)
        {
            return false;
        }

        var internetRequiredWindow = (GenericWindowView)WindowController.InstantiateWindowController(GenericWindowView.windowViewGenericPrefab);
				internetRequiredWindow.Setup(warning, "Sprites/Icons/iconNoConnection", false, "BP#Ok");
				internetRequiredWindow.localizedMessage = localized;
				internetRequiredWindow.iconImage.transform.localPosition += new Vector3(-0.08f, -0.3f, 0.0f);
				internetRequiredWindow.iconImage.transform.localScale = new Vector3(1.6f, 1.6f, 1.0f);
				internetRequiredWindow.showCloseButton = DialogController.ConditionalBool.False;
				internetRequiredWindow.messageLabel.SetAlignment(TextAnchor.MiddleCenter);
				internetRequiredWindow.SetAutoCloseOnConfirm(true);
				internetRequiredWindow.Show();

        bOfflineInternetViewVisible = true;

        internetRequiredWindow.SetOnHidden(delegate()
            {
                bOfflineInternetViewVisible = false;
            });

        return true;
    }
    
	//active windows which should not show up when offline (curently the Dauber Store and the Daily Spin).
	List<WindowController> onlineOnlyWindows = new List<WindowController>();
	
	//last known network status
	bool lastOnlineStatus;
	float timeSinceLastCheck;
	
	//setup
	public override void Initialize()
	{
		base.Initialize();
	}
	
	//update
	public override void Update(float deltaTime)
	{
		base.Update(deltaTime);
		
		// Uses Time.deltaTime rather than the passed deltaTime.
		timeSinceLastCheck += Time.deltaTime;
		
		//if its been half a second
		if(timeSinceLastCheck > 0.5f) {
			RefreshOnlineStatus();
			timeSinceLastCheck = 0;
		}
	}
	
	void RefreshOnlineStatus()
	{
		bool status = BingoPop.Get() != null && BingoPop.Get().m_networkStatus.IsOnlineAndTimeValid();
		//if the network status changes
		if(status != lastOnlineStatus) {
			lastOnlineStatus = status;
			NetworkStatusChanged(status);
		}
	}
	
	/// <summary>
	/// tells the offline warning helper that the specified window should not appear when internet connection is absent
	/// also allows this window to be hidden when the network drops out
	/// </summary>
	public static void RegisterOnlineOnlyWindow(WindowController window) 
	{
		BingoPop.Get().offlineWarningHelper.DoRegisterOnlineOnlyWindow(window);
	}
	
	void DoRegisterOnlineOnlyWindow(WindowController window) 
	{
		//add the window
		onlineOnlyWindows.Add(window);
	}
	
	//called externally to remove a window which has been hidden for other reasons
	public void OnlineOnlyWindowHidden(DialogController sender)
	{
		List<WindowController> removeWindows = new List<WindowController>();
		
		//for each window
		foreach(WindowController window in onlineOnlyWindows) {
			//if its the sender
			if(window == sender) {
				removeWindows.Add(window);
			}
		}
		
		//remove all the windows
		foreach(WindowController window in removeWindows) {
			onlineOnlyWindows.Remove(window);
		}
	}
	
	/// <summary>
	/// Windows are removed before Hide so a hide callback that calls OnlineOnlyWindowHidden does
	/// not change the list mid-loop.
	/// </summary>
	public void NetworkStatusChanged(bool status)
	{
		//if we are offline
		if(!status) {
			if(onlineOnlyWindows.Count > 0) {
				ShowInternetRequiredMessage( "BP#You need an internet connection\nto access this feature!");
			}
			
			//close all online only windows
			while(onlineOnlyWindows.Count > 0) {
				//dont instant remove - its breaks the list
				WindowController window = onlineOnlyWindows[0];
				onlineOnlyWindows.RemoveAt(0);
				window.Hide(0);
			}
			
			onlineOnlyWindows.Clear();
		}
	}
}
