/*
 * Tracks one jackpot's growing token value, computed locally from reference data.
 * CalculatePayoutValues must run first to set basePayout, maxPayout, payoutGrowthRate and
 * updateInterval from the stage's bet limits. Each GetCurrentJackpotValue call first lets
 * UpdateJackpotBotWinner move lastBotWinTime along a repeating, clock-aligned schedule of
 * simulated wins. It then grows the value linearly from basePayout since that time, capped at
 * maxPayout. Winner names are seeded from the win time, so the same win time and names file give
 * the same name.
 */
using System;
using UnityEngine;
using Velrilix.Library.VelrilixTime;

namespace Bingo.ReferenceData
{
	public class Jackpot
	{
		private RDJackpot m_jackpot;
		
		/// <summary>
		/// Seconds between value refreshes; CalculatePayoutValues resets it to about one token per
		/// tick, never below 0.1.
		/// </summary>
		public float updateInterval = .5f;
		/// <summary>
		/// Fixed fractions that place each simulated win within [minBotWinInterval,
		/// maxBotWinInterval]; the table is walked in order once per cycle.
		/// </summary>
		public static readonly float[] randomNumbers = new float[]{0.9f, 0.28f, 0.72f, 0.63f, 0.8f, 0.08f, 0.17f, 0.52f, 0.98f, 0.41f, 0.01f};
		/// <summary>
		/// Equals the sum of randomNumbers, so the cycle length computed in UpdateJackpotBotWinner
		/// matches the total of the loop's steps.
		/// </summary>
		public const float randomNumbersSum = 5.5f;
		
		//Bot Win Variables
		public DateTime lastBotWinTime = VelrilixTimeController.Epoch;
		/// <summary>
		/// Starts at the epoch so the first value query recomputes the bot schedule.
		/// </summary>
		public DateTime nextBotWinTime = VelrilixTimeController.Epoch;
		public const float oddsOfGuest = 0.15f;
		public const string possibleLastNameInitials = "ABCDEFGHJKLMNOPRSTVW";

		public int basePayout;
		public int maxPayout;
		public float payoutGrowthRate;
		/// <summary>
		/// Loaded lazily from the names resource and shared by every instance.
		/// </summary>
		public static string[] posibbleFirstNames = null; 
		
		public const string pathToFirstNamesFile = "JackpotResources/jackpot_names";
		
		public string lastWinName;
		public string nextBotWinName;

		public Jackpot(RDJackpot jackpot)
		{
			m_jackpot = jackpot;
		}
		public int JackpotCardsUnlocked
		{
			get
			{
				return m_jackpot.jackpotCardsUnlocked;
			}
		}

		public int CardsRequired
		{
			get
			{
				return m_jackpot.cardsRequired;
			}
		}

		public int MegaBingosRequired
		{
			get
			{
				return m_jackpot.megaBingosRequired;
			}
		}

		public string Reference
		{
			get
			{
				return m_jackpot.reference;
			}
		}
		public string StageID
		{
			get
			{
				return m_jackpot.stageId;
			}
		}
		public string Name
		{
			get
			{
				return m_jackpot.name;
			}
		}

		public bool IsUnlockedByNumberOfCards(int numberOfCards)
		{
			return (numberOfCards >= m_jackpot.cardsRequired);
		}

		public bool IsAvailable(bool maxBet,int numCards)
		{
			return (maxBet && IsUnlockedByNumberOfCards(numCards));
		}

		public void CalculatePayoutValues()
		{
			//using the jackpot data calculate the minumum, max, time jackpotpayout of the jackpot
			Stage stage = BingoPop.Get().stages.GetStageByStageRef(m_jackpot.stageId);

			if(stage == null)
			{
				return; //npthing to do here
			}

			// Example: min 10, increment 5 and 4 increments give maxBetPerCard 30.
			int maxBetPerCard = stage.betPerCardMin + (stage.betPerCardIncrementValue * stage.betPerCardIncrements); //the bigget bet you could make on this level 
			// With a quadruple multiplier of 4 and basePayoutMultiplier 2, basePayout is 30*4*2 =
			// 240.
			basePayout = (int) ((maxBetPerCard) * stage.m_quadrupleBingoMultiplier * m_jackpot.basePayoutMultiplier);
			// With payoutMultiplier 100 this gives 240 + 100*30 = 3240.
			maxPayout = (int) (basePayout + m_jackpot.payoutMultiplier * maxBetPerCard);
			// A 3000-token spread over maxTimeUntilJackpot 600 grows 5 tokens/sec; when the spread
			// is no larger than the time, 1 token/sec reaches maxPayout in at most
			// maxTimeUntilJackpot seconds.
			if(maxPayout - basePayout > m_jackpot.maxTimeUntilJackpot)
			{
				payoutGrowthRate = ((float)(maxPayout - basePayout)) / ((float)m_jackpot.maxTimeUntilJackpot);
			}
			else
			{ //that means that it would be above the max payout rate this is done to ensure that we can grow smoothly and reduce letting the client see stepped jumps in resynch
				payoutGrowthRate = 1; //set to the minimum rate 1 token/sec
			}

			// Rate 5 gives 0.2 s between updates; rate 1 gives 1 s.
			updateInterval = Math.Max(1f /payoutGrowthRate, 0.1f); //update at the same rate as the ammount change or 0.1s whichever is larger
		}
		
		public int GetCurrentJackpotValue()
		{
			// Must run first so lastBotWinTime reflects any simulated win that has already passed.
			UpdateJackpotBotWinner();
			long timeElapsedSinceLastBotWin = (long) (BingoPop.Get().time.UtcNow() - lastBotWinTime).TotalMilliseconds;

			// Negative only when lastBotWinTime lies ahead of the clock.
			if(timeElapsedSinceLastBotWin < 0)
			{
				return 0; //it is not yet time for a new jackpot to kick in 
			}

			// Milliseconds are turned into seconds: 10 s at 5 tokens/sec on base 240 gives 290.
			int currentValue = basePayout + (int) (timeElapsedSinceLastBotWin * 0.001 * payoutGrowthRate);

			return Math.Min (currentValue, maxPayout);
		}

		public string GetFormattedJackpotValue()
		{
			return TextHelper.AddThousandsSeperators (GetCurrentJackpotValue ());
		}

		private void UpdateJackpotBotWinner()
		{
			DateTime currentTime = BingoPop.Get().time.UtcNow();

			// Skipped while offline or before the scheduled next win, so the schedule is
			// recomputed once per win rather than on every query.
			if(currentTime >= nextBotWinTime && BingoPop.Get().networkStatusCentre.IsNetworkAvailable())
			{//update the winner
				float intervalSpan = m_jackpot.maxBotWinInterval - m_jackpot.minBotWinInterval;
				// Full cycle length: min 60 and max 120 give 11*60 + 60*5.5 = 990 seconds.
				float intervalTime = ((float)randomNumbers.Length) * m_jackpot.minBotWinInterval + intervalSpan * randomNumbersSum;

				long totalSecondsTranspired = Convert.ToInt64((currentTime - VelrilixTimeController.Epoch).TotalSeconds);

				// Cycles are aligned to the epoch, so the same time and data give the same
				// schedule; 10000 s elapsed is 100 s into the cycle that began at 9900.
				int extraSecondsTranspired = (int) (totalSecondsTranspired % ((long) intervalTime));

				DateTime dateOfLastIntervalStart = VelrilixTimeController.Epoch.AddSeconds(totalSecondsTranspired - extraSecondsTranspired);


				lastBotWinTime = dateOfLastIntervalStart;

				// The first step is 60 + 60*0.9 = 114 s, landing at 10014, past 10000, so that
				// becomes nextBotWinTime and lastBotWinTime stays at the cycle start.
				for(int i  = 0; i < randomNumbers.Length; i++)
				{
					double timeToAdd = m_jackpot.minBotWinInterval + intervalSpan * randomNumbers[i];
					dateOfLastIntervalStart = dateOfLastIntervalStart.AddSeconds(timeToAdd);



					if(dateOfLastIntervalStart > currentTime)
					{
						nextBotWinTime = dateOfLastIntervalStart;
						break;
					}
					
					lastBotWinTime = dateOfLastIntervalStart;
				}

				UpdateLastWinnerNameBasedOnWinTime();
			}
		}
		
		
		private void UpdateLastWinnerNameBasedOnWinTime()
		{
			// Seeding Unity's shared random state with the win time makes the name repeatable for
			// that time; it also resets the sequence other UnityEngine.Random callers see.
			UnityEngine.Random.InitState((int) ((lastBotWinTime - VelrilixTimeController.Epoch).TotalSeconds));
			
			if(UnityEngine.Random.Range(0f,1f) < oddsOfGuest)
			{
				// The integer overload of Range excludes its upper bound.
				lastWinName = "Guest " + UnityEngine.Random.Range(50000, 12000000);
			}
			else
			{
				char lastInitial = possibleLastNameInitials[UnityEngine.Random.Range(0, possibleLastNameInitials.Length)]; 
				if(posibbleFirstNames == null)
				{
					TextAsset textAsset = Resources.Load(pathToFirstNamesFile) as TextAsset;
					// Cached after the first load; the text is split on newlines, one name per
					// entry.
					posibbleFirstNames = textAsset.text.Split('\n');
				}

				lastWinName = posibbleFirstNames[ UnityEngine.Random.Range(0, posibbleFirstNames.Length)] + " " + lastInitial + "."; 

			}
		}
	}
}
