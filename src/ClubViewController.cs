/*
 * Drives the club screens: intro, create and search views for players without a club, and home,
 * edit and member views for members. Initialize reads the "default" club configuration and
 * refreshes the player's club from the server. It then queries the player's role so SetUpViews can
 * wire each view's callbacks and show intro or home. Navigation uses the base view stack through
 * m_nextView, ShowNext and ShowPrev. The transitioning flag blocks back and member-view clicks
 * while a role query is pending. Non-OK server responses become a localized error popup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Velrilix.Framework.Casual.View;
using Velrilix.Library.Clubs;
using Bingo.ReferenceData;

public class ClubViewController : CasualViewController 
{
	[Header("Intro Views")]
	public ClubIntroView introView;
	public ClubEditView createView;
	public ClubSearchView searchView;

	[Header("Management Views")]
	public ClubHomeView homeView;
	public ClubEditView updateView;
	public ClubMemberView memberView;

	private BingoPop game;

	ClubsController clubsController;
	Club currentClub;

    private ClubConfiguration clubConfig;

	public override void Initialize(Velrilix.Framework.Casual.CasualSceneController parentController) 
	{
		base.Initialize(parentController);
		game = parentController.m_ActiveGame as BingoPop;
		clubsController = game.m_clubs;
		// Starts from the controller's cached club; RefreshUserClub replaces it only when the
		// server answers OK.
		currentClub = clubsController.GetClub();

        clubConfig = game.clubConfigurations.Get("default");

		// The response code is ignored here, because on failure RefreshUserClub has already shown
		// a popup and kept the cached club.
		RefreshUserClub(delegate(ClubResponseCode code, Club club) {
			if(currentClub == null)
			{
				SetUpViews(false);
			}
			else
			{
				currentClub.QueryUserRole(game.m_userProfiler.UserID(), delegate(ClubResponseCode response, Club.ClubRole role) 
				{
					// Admins and owners both get admin rights in the member view.
					bool isAdmin = (role == Club.ClubRole.ADMIN || role == Club.ClubRole.OWNER);
					SetUpViews(isAdmin);				
				});
			}
		});

	}

	private void SetUpViews(bool isAdmin)
	{
		// Creation and editing share the ClubEditView type and differ by their confirm callback
		// and the final flag.
		createView.Setup(clubConfig, CreateClub, OnClickBackButton, true);
		searchView.Setup(this, clubsController, OnClubJoined, OnApplicationSent);
		introView.Initialize(this);
		introView.Setup(clubConfig, ShowCreateView, ShowJoinView);
		memberView.Setup(this, clubsController, isAdmin);

		updateView.Setup(clubConfig, OnClubDataChanged, OnClickBackButton, false);
		homeView.Initialize(this);
		homeView.Setup(OnEditClick);


		if(currentClub == null)
		{
			m_activeView = introView;
			introView.Show();
		}
		else 
		{
			ShowHomeView(ClubResponseCode.OK, currentClub);
		}
	}

	public void OnClickBackButton()
	{
		if(transitioning)
			return;

		// When ShowPrev finds no earlier view, back leaves for the lobby. When it lands on home,
		// the role is queried again and home is refreshed with the current club.
		if(!ShowPrev(true))
			game.viewStackController.TransitionTo(LobbySceneController.sceneName, true);
		else if(m_activeView.m_previousView == (homeView))
		{
			transitioning = true;
			currentClub.QueryUserRole(game.m_userProfiler.UserID(), delegate(ClubResponseCode code, Club.ClubRole role) {
				homeView.Refresh( currentClub, role);
				transitioning = false;
			});
		}
	}

	/// <summary>
	/// Set while a role query behind back or member navigation is pending, so repeated taps do not
	/// start overlapping transitions.
	/// </summary>
	bool transitioning = false;

	public void ShowCreateView()
	{
		createView.ClearFields();
		m_activeView.m_nextView = createView;
		game.audioManager.FireSoundEvent(BPSoundEvents.EventKey.OnWindowViewShow);
		ShowNext(false);
	}

	/// <summary>
	/// Checks the balance of the configured currency before contacting the server. For example,
	/// with cost 500 and balance 300, it opens the matching store asking for 500 and sends nothing.
	/// Currencies other than "cash" and "tokens" just return.
	/// </summary>
	public void CreateClub(ClubData data)
	{
		int balance = game.Inventory.QuantityOfItem(clubConfig.CreationCurrency);

		if(balance < clubConfig.CreationCost)
		{
            if (clubConfig.CreationCurrency == "cash")
            {
                game.lobbyController.ShowImpulseCashStore(clubConfig.CreationCost);
            }
            else if (clubConfig.CreationCurrency == "tokens")
            {
                game.lobbyController.ShowImpulseCherryStore(clubConfig.CreationCost);
            }
			return;
		}

		clubsController.CreateClub(data, OnClubCreated);
	}

	public void OnClubCreated(ClubResponseCode response, Club club)
	{
		if(response == ClubResponseCode.OK)
		{
			// The cost is deducted locally as a negative quantity, and only after the server
			// reports the club was created.
			game.Inventory.Transaction(new Dictionary<string, int>{
				{clubConfig.CreationCurrency, - clubConfig.CreationCost}
			}, "clubs", "clubs_creation");

			// Reuses the join path, so the new club is fetched from the server before home is
			// shown.
			OnClubJoined(response, string.Empty);
		}
		else
		{
			ShowErrorPopup(response);
		}
	}

	public void OnEditClick()
	{
		m_activeView.m_nextView = updateView;
		game.audioManager.FireSoundEvent(BPSoundEvents.EventKey.OnWindowViewShow);
		ShowNext(false);
	}

	private void OnClubDataChanged(ClubData newData)
	{
		currentClub.UpdateClubProperty(newData, OnClubDataUpdated);
	}

	private void OnClubDataUpdated(ClubResponseCode response, string message)
	{
		if(response == ClubResponseCode.OK)
		{
			ShowHomeView(response, currentClub);
		}
		else
		{
			ShowErrorPopup(response);
		}
	}

	public void ShowJoinView()
	{
		m_activeView.m_nextView = searchView;
		game.audioManager.FireSoundEvent(BPSoundEvents.EventKey.OnWindowViewShow);
		ShowNext(false);
	}

	private void OnClubJoined(ClubResponseCode response, string message)
	{
		if(response == ClubResponseCode.OK)
		{
			// Fetches the club just joined, then shows home through ShowHomeView with the
			// refreshed club.
			RefreshUserClub(ShowHomeView);
		}
		else
		{
			ShowErrorPopup(response);
		}
	}

	private void OnApplicationSent(ClubResponseCode response, string message)
	{
		if(response == ClubResponseCode.OK)
		{
			string iconPath = "Sprites/Dialogs/Modals/success";
            string message2 = "Your application has been sent!";
			GenericWindowView window = WindowController.InstantiateWindowController(GenericWindowView.windowViewGenericPrefab, 
                            -1, WindowView.WindowTheme.Unset) as GenericWindowView;
			window.Setup(message2, iconPath, false, "BP#Ok", null, null, null, false);
            window.SetAutoCloseOnConfirm(true);
			window.Show();
		}
		else
		{
			ShowErrorPopup(response);
		}
	}

	public void LeaveClub()
	{
		// Leaves the club cached by the controller rather than currentClub.
		clubsController.GetClub().LeaveClub(OnClubLeft);
	}

	public void OnClubLeft(ClubResponseCode code, string message)
	{
		// Runs whatever the response code: the member views are hidden, search is refreshed and
		// intro becomes the active view.
		currentClub = null;
		homeView.Hide();
		memberView.Hide();
		updateView.Hide();
		searchView.Refresh();

		m_activeView = introView;
		introView.Show();
	}

	private void ShowHomeView(ClubResponseCode response, Club club) 
	{
		// A null club, such as a refresh that found none, sends the player back to the lobby.
		if(club == null)
		{
			game.viewStackController.TransitionTo(LobbySceneController.sceneName, true);
			return;
		}
		
		if(response == ClubResponseCode.OK)
		{
			updateView.Refresh(club);
			currentClub.QueryUserRole(game.m_userProfiler.UserID(), delegate(ClubResponseCode code, Club.ClubRole role) {
				homeView.Refresh(club, role);
			
				// The previous view is hidden only when switching, so calling this while home is
				// active just refreshes and reshows it.
				if (m_activeView != homeView)
				{
					if (m_activeView != null)
					{
						m_activeView.Hide();
					}
					m_activeView = homeView;
				}

				homeView.Show();
			});
		}
		else
		{
			ShowErrorPopup(response);
		}
	}

	private void RefreshUserClub(Action<ClubResponseCode, Club> onComplete)
	{
		// On failure this shows a popup but still calls onComplete, passing the unchanged
		// currentClub.
		clubsController.QueryUserClub(delegate(ClubResponseCode response, Club club) {

			if(response == ClubResponseCode.OK)
			{
				currentClub = club;
			}
			else
			{
				ShowErrorPopup(response);
			}

			if(onComplete != null)
			{
				onComplete(response, currentClub);
			}
		});
	}

	public void ShowMemberView()
	{
		if(transitioning)
			return;

		transitioning = true;		

		// The role decides whether the member view offers admin actions; the view is pushed only
		// after the answer arrives.
		currentClub.QueryUserRole(game.m_userProfiler.UserID(), delegate(ClubResponseCode code, Club.ClubRole role) 
		{
			bool isAdmin = (role == Club.ClubRole.ADMIN || role == Club.ClubRole.OWNER);

			memberView.Refresh(currentClub, isAdmin);
			m_activeView.m_nextView = memberView;
			game.audioManager.FireSoundEvent(BPSoundEvents.EventKey.OnWindowViewShow);
			ShowNext(false);
			transitioning = false;
		});
	}

	public void ShowClubDetailView(ClubData clubData)
	{
		// A club matching the player's own shows home; any other advances to the next view already
		// set on the active view.
		if(clubData.id == currentClub.ClubID)
		{
			ShowHomeView(ClubResponseCode.OK, clubsController.GetClub());
		}
		else
		{
			ShowNext(true);
		}
	}

	public void ShowErrorPopup(ClubResponseCode code, string iconPath = "Sprites/Dialogs/Modals/somethingWentWrong")
	{
		// The message comes from localization for the response code; the icon defaults to the
		// generic error sprite.
		string message = game.m_localization.MapClubResponseCodeToString(code);
		GenericWindowView window = WindowController.InstantiateWindowController(GenericWindowView.windowViewGenericPrefab, 
                                        -1, WindowView.WindowTheme.Unset) as GenericWindowView;
		window.Setup(message, iconPath,
			false,
			"BP#Ok");

        window.SetAutoCloseOnConfirm(true);
		window.Show();
	}

}
