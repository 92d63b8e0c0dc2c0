/*
 * Generic dialog variant that can move its message label up by a set amount. When it hides as a
 * game flow step, it advances the flow.
 */
using UnityEngine;
using Velrilix.Library.Animation;

public class ShareWindowView : GenericWindowView
{
	public static string windowPrefab = "Prefabs/Dialogs/ShareWindowView";
	
	public void Setup(string message,
		string iconName,
		bool showStarburst,
		string confirmButtonText,
		string confirmButtonImageName,
		string rejectButtonText,
		string rejectButtonImageName,
		bool shiftImageUp,
		float _shiftTextBy)
	{
		// The shift is stored before the base Setup runs, and Start applies it only when it is
		// positive.
		m_shiftTextBy = _shiftTextBy;
		Setup(message, iconName, showStarburst, confirmButtonText, confirmButtonImageName, rejectButtonText, rejectButtonImageName, shiftImageUp);
	}
	
	public override void Start()
	{
		base.Start();

		if (m_shiftTextBy > 0)
		{
			messageLabel.transform.localPosition += new Vector3(0, m_shiftTextBy, 0); 
		}
	}

	public void pulseConfirmButton()
	{
		VelrilixAnim.Get().Pulse(confirmButton.gameObject, 2, new Vector3( 1.15f, 1.15f, 1f ));
	}

	protected override void OnHideComplete()
	{
		if( IsGameFlowStep() )
		{
			// The next flow step is requested before the base hide handling runs.
			BingoPop.Get().gameFlowController.GoToNextStep();
		}
		base.OnHideComplete();
	}
}
