/*
 * Shows called balls as a runway, drawing ball views from a pool filled up front. Configure must
 * run first, since it creates the list and the pool. Each OnBallCalled takes a pooled or new ball,
 * dresses it, puts it first under the anchor and retriggers the animation of every shown ball.
 */
using System.Collections.Generic;
using Velrilix.Framework.Casual.Bingo;
using UnityEngine;
using UnityEngine.UI;

namespace BingoPopGame
{
	public class CallRunwayView : MonoBehaviour
	{
		public CallRunwayBallView m_ballTemplate;

		public GameObject ballAnchor;

		public List<CallRunwayBallView> m_balls;

		public GameViewController m_gameViewController;

		Stack<CallRunwayBallView> m_pooledBalls;

		void Awake()
		{
			m_ballTemplate.gameObject.SetActive( false );
		}
		
		public void Configure(GameViewController gameViewController, int defaultBallCount = 45)
		{
			m_gameViewController = gameViewController;

			m_balls = new List<CallRunwayBallView>();
			m_pooledBalls = new Stack<CallRunwayBallView>();
			for( int i = 0; i < defaultBallCount; i++)
			{
				CallRunwayBallView ballView = Object.Instantiate(m_ballTemplate);
				ballView.gameObject.SetActive(false);
				ballView.transform.SetParent(transform, false);
				m_pooledBalls.Push(ballView);
			}
		}

		public void OnBallCalled(BallData ballData)
		{
			CallRunwayBallView ball;
			if( m_pooledBalls.Count > 0)
			{
				ball = m_pooledBalls.Pop();
			}
			else
			{
				// When the pool is empty a fresh copy is made instead, so calls beyond the
				// prewarmed count still show.
				ball = Object.Instantiate(m_ballTemplate);
			}
			ball.Configure(ballData);
			ball.transform.SetParent(ballAnchor.transform, false);
			ball.transform.SetAsFirstSibling();
			ball.gameObject.SetActive ( true );
			m_balls.Add(ball);

			for( int i = 0; i < m_balls.Count; i++)
			{
				m_balls[i].TriggerAnim();
			}
		}
	}
}
