/*
 * Builds a 75-number call board once and recolors an entry when its ball is called. Configure
 * hides the template, then fills five column layouts with 15 gray copies each, numbered 1 to 75
 * and kept by number for OnBallCalled to look up.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Velrilix.Framework.Casual.Bingo;

namespace BingoPopGame
{
	public class CallBoardView : MonoBehaviour
	{
		public Text m_numberTemplate;

		public VerticalLayoutGroup[] GridColumn;

		public Color[] ColumnColors;

		Dictionary<int, Text> numbers = new Dictionary<int, Text>();

		bool setup = false;

		public void Configure()
		{
			m_numberTemplate.gameObject.SetActive(false);
			SetupNumbers();
		}

		void SetupNumbers()
		{
			// Either guard keeps a repeated Configure from adding duplicate keys.
			if (numbers.Count > 0)
			{
				return;
			}

			if (setup)
			{
				return;
			}

			setup = true;

			int ballNumber = 1;

			for (int i = 0; i < 5; i++)
			{
				for (int j = 0; j < 15; j++)
				{
					GameObject newNum = Object.Instantiate(m_numberTemplate.gameObject) as GameObject;
					newNum.transform.SetParent(GridColumn[i].transform, false);
					Text textNum = newNum.GetComponent<Text>();
					
					textNum.text = ballNumber.ToString();
					textNum.color = Color.gray;
					newNum.SetActive(true);
					numbers.Add( ballNumber, textNum );

					ballNumber++;
				}
			}
		}

		public void OnBallCalled(BallData ballData)
		{
			if (numbers.ContainsKey(ballData.m_callNumber))
			{
				// The color is picked by column: 47 gives 46 / 15 = 3, the fourth color.
				numbers[ballData.m_callNumber].color = ColumnColors[(ballData.m_callNumber-1) / 15];
			}
			else
			{
				Debug.Log("No number for: " + ballData.m_callNumber);
			}
		}
	}
}
