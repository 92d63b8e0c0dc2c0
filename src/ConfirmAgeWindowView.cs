/*
 * Shows an age gate: a scrollable list of ages 1 to 99, a play button that stays disabled until an
 * age is picked, and a locked-out state. Setup builds the list rows and gives each one a reference
 * back to this window, and UpdateAgeView records the row that was chosen. Start picks the locked
 * or selecting state from the googlePlayFileController's first-seen time and seen-twice flag.
 * SubmitAge accepts ages of 18 or more and otherwise shows a warning or the locked state. Every
 * submission, accepted or not, reports the chosen age in a census POST.
 */
using UnityEngine;
using System.Collections.Generic;
using Velrilix.Core;
using Velrilix.Library.Web;

public class ConfirmAgeWindowView : WindowController
{

    private const int fourHoursInSeconds = 14400;
    private const int ageMin = 1;
    private const int ageMax = 99;
    /// <summary>
    /// Minimum age SubmitAge accepts: 18 passes and 17 does not.
    /// </summary>
    private const int ageAllowed = 18;

    public static string PrefabPath = "Prefabs/LobbyView/ConfirmAgeView";

    public GameObject buttonWantToPlay;
    public GameObject buttonImAnAsshole;
    public GameObject redDontBeStupidText;
    public GameObject lockedOutState;
    public GameObject ageSelectState;
    public GameObject ageContainer;
    public GameObject ageScrollContainer;
    public TextMesh ageText;
    public BPScrollPanel ageScrollPanel;
    public AgeView currentAgeView;
    private int _selectedAge;

    /// <summary>
    /// Setting the age also rewrites ageText, so 25 shows "Age 25".
    /// </summary>
    public int selectedAge
    {
        get
        {
            return _selectedAge;
        }
        set
        {
            _selectedAge = value;
            ageText.text = "Age " + _selectedAge.ToString();
        }
    }

    /// <summary>
    /// Builds one AgeView row per age from ageMin to ageMax, which makes 99 rows under the scroll
    /// panel. The dropdown starts hidden and the play button disabled until UpdateAgeView runs.
    /// </summary>
    public override void Setup()
    {
        ageScrollContainer.SetActive(false);
        buttonWantToPlay.GetComponent<BPButton>().state = BPButton.State.Disabled;

        float totalHeight = 0;
        float prototypeHeight = 0;
        for (int i = ageMin; i <= ageMax; ++i)
        {
            AgeView ageView = ((GameObject)Instantiate(Resources.Load("Prefabs/LobbyView/AgeView"))).GetComponent<AgeView>();
            ageView.age = i;
            ageView.confirmAgeWindowView = this;
            ageView.transform.parent = ageScrollPanel.transform;

            // Rows stack downward by their local y scale: age 1 sits at y 0 and age 3 at y = -2 ×
            // localScale.y.
            ageView.transform.localPosition = new Vector3(0, ((ageMin - i) * ageView.transform.localScale.y), 0);
            if (i == ageMin)
            {
                // The first row's y scale is the row step used for the initial scroll target
                // below.
                prototypeHeight = ageView.transform.localScale.y;
            }

            totalHeight += ageView.GetComponent<BoxCollider2D>().size.y;
        }

        ageScrollPanel.SetAutoScrollTarget(0, prototypeHeight * 21.667f, true);
    }

    /// <summary>
    /// Locks the player out when fewer than four hours have passed since first seen and the gate
    /// was seen twice. Otherwise the age list is shown, and the tried-age state is reset only if a
    /// first-seen time was recorded (not 0). base.Start runs last, after the state is chosen.
    /// </summary>
    public override void Start()
    {
        double currentTime = BingoPop.Get().m_time.UnixSecondsSinceEpoch();
        double firstSeen = BingoPop.Get().googlePlayFileController.GetTimeFirstSeen();
        if (currentTime - firstSeen < fourHoursInSeconds && BingoPop.Get().googlePlayFileController.HasSeenAgeGateTwice())
        {
            showLockedOutState();
        }
        else
        {

            if (firstSeen != 0)
            {
                BingoPop.Get().googlePlayFileController.ResetTriedSetAgeStates();
            }
            showAgeSelectState();
        }

        base.Start();
    }

    /// <summary>
    /// Called with the chosen row. It enables the play button, clears the current flag on the
    /// previously chosen row, then stores the new row and its age, which also updates ageText.
    /// </summary>
    public void UpdateAgeView(AgeView ageView)
    {
        buttonWantToPlay.GetComponent<BPButton>().state = BPButton.State.Normal;
        if (currentAgeView != null)
        {
            currentAgeView.SetCurrent(false);
        }
        currentAgeView = ageView;
        selectedAge = ageView.age;
    }

    public void CloseAgeMenu()
    {
        ageScrollContainer.SetActive(false);
    }

    /// <summary>
    /// Ages at or above ageAllowed mark the player as over 18, start the Google game services
    /// auto-login and close the window. Younger ages show the red warning if the gate was seen
    /// once, or else the locked state if it was seen twice. Neither flag is changed here.
    /// </summary>
    public void SubmitAge()
    {
        if (selectedAge >= ageAllowed)
        {
            BingoPop.Get().googlePlayFileController.SetIsOver18();
            BingoPop.Get().userController.DoAutoLoginToGoogleGameServices();
            Hide();
        }
        else if(BingoPop.Get().googlePlayFileController.HasSeenAgeGateOnce())
        {
            redDontBeStupidText.SetActive(true);
        }
        else if (BingoPop.Get().googlePlayFileController.HasSeenAgeGateTwice())
        {
            showLockedOutState();
        }

        // Sent for every submission as {"info": {"reported_age": age}}.
        Dictionary<string, object> info = new Dictionary<string, object>();
        info.Add("reported_age", selectedAge);
        Dictionary<string, object> body = new Dictionary<string, object>();
        body.Add("info", info);
        VelrilixWebController.Get().Send(BingoPop.Get().userController.Endpoints.CensusInfo, VelrilixRequestType.POST, body);
    }

    public void showLockedOutState()
    {
        ageSelectState.SetActive(false);
        lockedOutState.SetActive(true);

        ageContainer.SetActive(false);
        ageScrollContainer.SetActive(false);
    }

    /// <summary>
    /// The warning text is only ever turned on here, never off, so an earlier warning stays
    /// visible.
    /// </summary>
    public void showAgeSelectState(bool showDontBeStupid = false)
    {
        lockedOutState.SetActive(false);
        ageSelectState.SetActive(true);

        ageContainer.SetActive(true);

        if (showDontBeStupid)
        {
            redDontBeStupidText.SetActive(true);
        }
    }

    protected override void Update()
    {
        base.Update();
        // Escape acts like a click on buttonImAnAsshole.
        if (InputHelper.isEscapedPressed())
        {
            buttonImAnAsshole.GetComponent<BPButton>().OnClick();
        }
    }
}
