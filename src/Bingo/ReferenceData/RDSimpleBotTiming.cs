/*
 * Stage reference data for bot bingo timing. Each bot bingo's time is drawn from a logistic curve
 * limited to a range of call counts.
 */
using System;
using System.Collections.Generic;
using Velrilix.Library.ReferenceData;

namespace Bingo.ReferenceData
{
	[Group("Stage")]
	public class RDSimpleBotTiming : BaseEntityDocument
	{
		public string bot_type;
		public double median_bingo_calls;
		public double bingo_rate_scale;
		public int num_bingos;
		public int min_num_calls;
		public int max_num_calls;
		public double seconds_per_call;
		public double variance_timing;

		public RDSimpleBotTiming(string _refName)
		{
			reference = _refName;
		}

		/// <summary>
		/// Inverts the logistic CDF 1/(1+exp((m-x)/s)) at a uniform sample taken between its values
		/// at min_num_calls and max_num_calls, so each call count lies in that range. With median
		/// 20, a sample of 0.5 gives 20 calls, which is then multiplied by seconds_per_call.
		/// bingo_rate_scale must be non-zero.
		/// </summary>
		public List<double> GetTimingSet()
		{
			// calculate left and right sigmoid curve bounds
			var maxBounds = 1.0 / (1.0 + System.Math.Exp((median_bingo_calls - max_num_calls)/bingo_rate_scale));
			var minBounds = 1.0 / (1.0 + System.Math.Exp((median_bingo_calls - min_num_calls)/bingo_rate_scale));

			var timingSet = new List<double>();
			// A num_bingos of zero or less yields an empty list.
			for (var i = 0; i < num_bingos; i++)
			{
				// select a random sample between the two bounds
				var randomSample = minBounds + UnityEngine.Random.Range(0.0f, 1.0f) * (maxBounds - minBounds);
				
				// calculate the number of calls to this bingo
				var timing = (median_bingo_calls - bingo_rate_scale*System.Math.Log(1.0/randomSample - 1.0))*seconds_per_call;

				timingSet.Add(timing);
			}
			return timingSet;
		}
		
	}

}
