/*
 * Collects a name, email, category and message from the window's input fields, checks them locally
 * and posts them as a question to the feedback endpoint. Start fills the category dropdown and a
 * parallel array of category ids, and OnSubmitClicked maps the selected index to its id before
 * calling SendFeedback. SendFeedback either shows one prompt listing every failed check or sends
 * the request. While a request is pending, sendingFeedback blocks repeat submits until the
 * completion callback runs. ShowPrompt is a static helper that builds the modal used for both
 * validation and send results.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Velrilix.Core;
using Velrilix.Library.Web;
using UnityEngine;
using UnityEngine.UI;

public class FeedbackWindowView : WindowController
{
	public static string WindowPrefab = "Prefabs/LobbyView/FeedbackWindowView";
	public InputField nameInputField;
	public InputField emailInputField;
	public InputField feedbackInputField;
	public Dropdown categoryDropDown;

	/*** EMAIL VALIDATION REGEX ***/
	private const string EmailRegex = @"^[A-Za-z0-9._%+-]+@[A-Za-z0-9.-]+\.[A-Za-z]{2,8}$";
	
	/*** URL */
	private const string FeedbackUrl = "/questions";
	
	/*** ICONS ***/
	public const string FeedbackSuccessIcon = "Sprites/Dialogs/Modals/success";
	public const string FeedbackFailedIcon = "Sprites/Dialogs/Modals/somethingWentWrong";

	/*** FEEDBACK STATE ***/
	public object[] feedbackCategoryIds;
	/// <summary>
	/// Set just before the request goes out and cleared first thing in the completion callback;
	/// while true, SendFeedback returns at once, so repeated submit taps send a single request.
	/// </summary>
	public bool sendingFeedback = false;

	/*** VIEW UI STATE ***/
	public List<string> feedbackCategoryNames = new List<string>();
	
	/*** ENUMERATORS ***/
	public enum CategoryType
	{
		None = 0,
		Account,
		GeneralInquiry,
		Payments,
		ReportABug,
		ReportCheating,
		SuggestionsAndFeedback
	};

	public override void Setup()
	{
		base.Setup();
		
		OfflineWarningHelper.RegisterOnlineOnlyWindow(this);
	}

	public override void Start()
	{
		initializeCategoryComboBox();
		base.Start();
	}
	
	public void SendFeedback(string name, string email, string feedback, string category)
	{
		if(sendingFeedback)
		{
			return;
		}
		
		// Every failing check adds its own line, so a form with several problems reports them all
		// in one prompt rather than one at a time.
		var failedValidations = new List<string>();
		
		if(string.IsNullOrEmpty(name))
		{
			failedValidations.Add(LM.Text("BP#A name is required.") + "\n");
		}
		if(string.IsNullOrEmpty(category))
		{
			failedValidations.Add(LM.Text("BP#A category is required.") + "\n");
		}
		if(string.IsNullOrEmpty(email))
		{
			failedValidations.Add(LM.Text("BP#An email is required.") + "\n");
		}
		else if(!Regex.IsMatch(email, EmailRegex))
		{
			failedValidations.Add(LM.Text("BP#A valid email is required.") + "\n");
		}
		// Null, empty or under 5 characters fails; e.g. "help" is rejected and "hello" passes.
		if(string.IsNullOrEmpty(feedback) || feedback.Length < 5)
		{
			failedValidations.Add(LM.Text("BP#A message longer than 5 characters is required.") + "\n");
		}

		var validationErrorMessage = string.Empty;

		if(failedValidations.Count > 0)
		{
			foreach(var err in failedValidations)
			{
				validationErrorMessage += err;
			}
			
			// These messages were already run through LM.Text when added, and this call passes
			// false, while the completion prompts pass raw keys with true.
			ShowPrompt(validationErrorMessage, false, FeedbackFailedIcon);
			return;
		}
		System.Action<bool, VelrilixRequest> completion = (success, request) =>
		{
			// Cleared before anything else so the guard no longer blocks, whatever the outcome.
			sendingFeedback = false;

			if(success)
			{
				ShowPrompt("BP#Your feedback was sent!\nWe'll get back to you shortly.",
                    true,
				    FeedbackSuccessIcon);
			} 
			else 
			{
				ShowPrompt("BP#There was an error sending the feedback!\nPlease try again later.",
				    true,
				    FeedbackFailedIcon);
				UnityEngine.Debug.Log("Feedback failed to send.");
			}

			// Closes the feedback window on both success and failure, leaving only the result
			// prompt on screen.
			Hide(0);
		};

        // Form values go nested under "question", with the user ID beside it at the top level of
        // the posted body.
        Dictionary<string, object> questionParams = new Dictionary<string, object>
        {
            {"text", feedback},
            {"email", email},
            {"name", name},
            {"category", category}
        };
		
		var questionData = new Dictionary<string, object>
		{
		    {"question", questionParams},
            {"user_id", BingoPop.Get().userController.UserID}
        };

		// Set only after validation passed, so a rejected form never blocks a later submit.
		sendingFeedback = true;
		VelrilixWebController.Get().Send(FeedbackUrl, VelrilixRequestType.POST, questionData, completion, null, false);
	}
	
	/// <summary>
	/// Builds a generic modal with one Ok button, scales its icon to 0.75, centers the text and
	/// makes confirming close it; the caller gets the window back already shown.
	/// </summary>
	public static GenericWindowView ShowPrompt(string prompt, 
	                                           bool localized, 
	                                           string icon = FeedbackFailedIcon)
	{
		var windowView = (GenericWindowView)WindowController.InstantiateWindowController(GenericWindowView.windowViewGenericPrefab, 
		                                                               -1);
		windowView.Setup(prompt, 
		                 icon, 
		                 false, 
		                 "BP#Ok");
		
		windowView.localizedMessage = localized;
		windowView.iconImage.transform.localScale = new Vector3(0.75f, 0.75f, 1);
		windowView.SetAutoCloseOnConfirm(true);
		windowView.messageLabel.SetAlignment(TextAnchor.MiddleCenter);
		
		windowView.Show();
		
		return windowView;
	}
	
	private void initializeCategoryComboBox()
	{
		// Cleared first so calling this again rebuilds the names rather than appending to them.
		feedbackCategoryNames.Clear();
		feedbackCategoryNames.Add(LM.Text("BP#- Category -"));
		feedbackCategoryNames.Add(LM.Text("BP#Account"));
		feedbackCategoryNames.Add(LM.Text("BP#General Inquiry"));
		feedbackCategoryNames.Add(LM.Text("In-App Purchases"));
		feedbackCategoryNames.Add(LM.Text("BP#Report a Bug"));
		feedbackCategoryNames.Add(LM.Text("BP#Report Cheating"));
		feedbackCategoryNames.Add(LM.Text("BP#Suggestions and Feedback"));

		// Ids line up with the names above by position, not with the CategoryType values; e.g.
		// index 4, Report a Bug, sends "7", and the placeholder at index 0 is never sent.
		feedbackCategoryIds = new object[]
		{
		    "0",
            "2",
            "3",
            "5",
            "7",
            "4",
            "8"
        };
		
		categoryDropDown.ClearOptions();

		if( categoryDropDown.options.Count <= 0 )
		{
			categoryDropDown.ClearOptions();
		}
		
		categoryDropDown.AddOptions(feedbackCategoryNames);
	}

	public void TextChanged()
    {
	}
	
	public void OnSubmitClicked()
	{
		var categoryId = string.Empty;
		
		// Index 0 is the placeholder, and an index past the id array also leaves categoryId empty,
		// so SendFeedback reports a missing category.
		if(categoryDropDown.value > 0 && 
		   categoryDropDown.value < feedbackCategoryIds.Length)
		{
			categoryId = feedbackCategoryIds[categoryDropDown.value].ToString();
		}
		
		SendFeedback(nameInputField.text, 
		             emailInputField.text,
		             feedbackInputField.text,
		             categoryId);
	}
}
