/*
 * Button that flips local notifications on or off and colors itself to match the current setting.
 */
using UnityEngine;

public class NotificationsButtonToggle : MonoBehaviour {

	public BPUIButton m_button;
	// Use this for initialization
	void Start () {
		StyleButton();
		
	}

	public void OnClick()
	{
		SetButtonValue(!GetButtonValue());
		StyleButton();
	}
	
	/// <summary>
	/// The value argument is not read: the method inverts the controller's current flag itself, so
	/// each call toggles it once.
	/// </summary>
	void SetButtonValue(bool value)
	{
        // backwards
        bool val = !BingoPop.Get().m_notificationsController.LocalNotificationEnabled;
        BingoPop.Get().m_notificationsController.EnableLocalNotifications(val);
	}
    
    bool GetButtonValue()
    {
        return BingoPop.Get().m_notificationsController.LocalNotificationEnabled;
    }

    void StyleButton()
    {
        // Enabled shows green at full color; disabled shows red with the icon desaturated through
        // the material's _DesatAmount property.
        if (GetButtonValue())
        {
            m_button.SetState(true, BPButtonColor.BPButtonColors.Green);
            m_button.icon.material.SetFloat("_DesatAmount", 0);
        }
        else
        {
            m_button.SetState(true, BPButtonColor.BPButtonColors.Red);
            m_button.icon.material.SetFloat("_DesatAmount", 1);
        }
    }
}
