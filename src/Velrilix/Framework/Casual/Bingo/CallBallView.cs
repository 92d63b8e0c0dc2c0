/*
 * Shows the latest called ball's number and a countdown of calls left, fed one ball at a time or
 * as a batch of CallBallData records built by GameView. Setup must run first, because it stores
 * the total that the countdown subtracts from.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using Velrilix.Framework.Casual.View;

namespace Velrilix.Framework.Casual.Bingo
{
    public class CallBallView : CasualViewItem
    {
        public class CallBallData
        {
            public int m_column;
            public int m_number;
            public int m_callCount;

            public CallBallData(int column, int number, int callCount)
            {
                m_column = column;
                m_number = number;
                m_callCount = callCount;
            }
        }

        public Image m_BallImage;
        public Text m_BallNumber;
        public Text m_CallCount;

        protected int m_totalCalls;

        public virtual void Setup(int totalCalls)
        {
            m_totalCalls = totalCalls;

            // Before any ball is called, the label shows the full total.
            m_CallCount.text = m_totalCalls.ToString();
        }

        public virtual void OnBallCalled(List<CallBallData> balls)
        {
            foreach (CallBallData callBallData in balls)
            {
                // Every ball overwrites the same two labels, so after a batch only the last ball's
                // number and count stay visible.
                OnBallCalled(callBallData.m_column, callBallData.m_number, callBallData.m_callCount);
            }
        }

        public virtual void OnBallCalled(int column, int number, int callCount)
        {
            // Update ball number
            if (null != m_BallNumber)
            {
                m_BallNumber.text = number.ToString();
            }

            // Update total number of calls
            if (null != m_CallCount)
            {
                // Example: with m_totalCalls at 75 and callCount 0, this shows 74; the extra minus
                // one also counts the ball just shown.
                m_CallCount.text = (m_totalCalls - callCount - 1).ToString();
            }
        }
    }
}
