/*
 * Dresses one runway ball from its call data: the column picks a sprite and letter, the number
 * goes on the label, and TriggerAnim fires the animator trigger. Configure must run before
 * TriggerAnim, since Configure is where the Animator is fetched.
 */
using UnityEngine;
using Velrilix.Framework.Casual.Bingo;
using UnityEngine.UI;

namespace BingoPopGame
{
	public class CallRunwayBallView : MonoBehaviour
	{
		public GameObject background;

		public GameObject title;

		public GameObject label;

	    public Sprite BallBlue;
	    public Sprite BallGreen;
	    public Sprite BallPurple;
	    public Sprite BallRed;
	    public Sprite BallYellow;

		public Animator m_Animator;

		public void Configure(BallData ballData)
		{
			string columnLetter = string.Empty;
			Sprite sprite = null;
			switch(ballData.m_column)
			{
				case 0:
					sprite = BallRed;
					columnLetter = "B";
					break;

				case 1:
					sprite = BallYellow;
					columnLetter = "I";
					break;
					
				case 2:
					sprite = BallPurple;
					columnLetter = "N";
					break;
	                
				case 3:
					sprite = BallGreen;
					columnLetter = "G";
					break;
	                
				case 4:
				// Column 4 and any value outside 0 to 3 show as a blue O ball.
				default:
					sprite = BallBlue;
					columnLetter = "O";
					break;
			}

	        background.GetComponent<Image>().sprite = sprite;
			label.GetComponent<Text>().text = ballData.m_callNumber.ToString();
			title.GetComponent<Text>().text = columnLetter;

			// seeing an issue where one ball reports to have no animator
			m_Animator = GetComponent<Animator>();
		}

		public void TriggerAnim()
		{
			// The trigger name must exist in the fetched Animator's controller.
			m_Animator.SetTrigger("Trigger");
		}
	}
}
