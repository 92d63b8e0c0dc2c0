/*
 * Describes simulated bot players. BotTimingData reads one bot's parameters from JSON and samples
 * how long that bot takes to reach each of its bingos.
 */
using System;
using System.Collections.Generic;
using Velrilix.Library.NetworkData;
using UnityEngine;
using Velrilix.Core.Extensions;


namespace Bingo.Deprecated
{
	[Obsolete]
	public class NDSimpleBotStore : NetworkDataStore
	{
		public Dictionary<string, BotTimingData>  botTypeToTimings = new Dictionary<string, BotTimingData>();
	}

	[Obsolete]
	public class BotTimingData
	{
		public string bot_type;
		public double median_bingo_calls;
		public double bingo_rate_scale;
		public int num_bingos;	
		public int min_num_calls;
		public int max_num_calls;
		public double seconds_per_call;
		public double variance_timing;

		public BotTimingData(Dictionary<string, object> botJsonData)
		{
			var json_bot_vars = botJsonData.AsDictionary("bot_vars");
			bot_type = botJsonData.AsString("bot_type", "default");
			median_bingo_calls = json_bot_vars.AsFloat("median_bingo_calls", 24.05f);
			bingo_rate_scale = json_bot_vars.AsFloat("bingo_rate_scale", 3.95f);
			num_bingos = json_bot_vars.AsInt("num_bingos", 33);
			min_num_calls = json_bot_vars.AsInt("min_num_calls", 6);
			max_num_calls = json_bot_vars.AsInt("max_num_calls", 35);
			seconds_per_call = json_bot_vars.AsFloat("seconds_per_call", 5.0f);
			variance_timing = json_bot_vars.AsFloat("variance_timing", 2.0f);
		}
		
		public List<double> GetTimingSet()
		{
			// maxP and minP are the logistic cumulative probabilities at max_num_calls and
			// min_num_calls. Drawing uniformly between them and inverting the logistic below keeps
			// every sample between those two call counts. With the defaults, minP is about 0.010
			// and maxP about 0.941. A draw of 0.5 gives ln(1) = 0, so 24.05 calls, which at 5
			// seconds per call is 120.25 seconds.
			double maxP = 1 / (1 + Math.Exp((median_bingo_calls - max_num_calls) / bingo_rate_scale));
			double minP = 1 / (1 + Math.Exp((median_bingo_calls - min_num_calls) / bingo_rate_scale));
			
			List<double> extractedNumbers = new List<double>();
			for (int i = 0; i < num_bingos; i++)
			{
				
				// Generate extracted Number count for this bingo
				double randomValue = minP + (UnityEngine.Random.Range(0.0f, 1.0f) * (maxP - minP));
				// The result is in seconds, one value per bingo, and the list is not sorted.
				double value = (median_bingo_calls - (bingo_rate_scale * Math.Log((1 / randomValue) - 1))) * seconds_per_call;

				extractedNumbers.Add(value);
			}
			
			return extractedNumbers;

		}
	}
}
