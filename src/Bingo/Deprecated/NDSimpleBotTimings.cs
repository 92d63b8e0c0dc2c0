/*
 * Loads lists of timings for each bot type from a network response and hands out copies of them. A
 * bot type with no timings of its own falls back to a shared entry. ValidateResponse passes only a
 * dictionary that holds a "data" key. ProcessJSON then builds a fresh store keyed by each entry's
 * bot_type, and getOfflineBotTimesForStage reads whichever store GetActiveData returns.
 */
namespace Bingo.Deprecated
{
    using System.Collections.Generic;
    using Velrilix.Library.NetworkData;

    [System.Obsolete]
    public class NDSimpleBotTimings : BPNetworkData
    {
        public NDSimpleBotTimings() : base()
        {
        }

        public override string GetDataName()
        {
            return "nd_simple_bot_timings";
        }

        protected override bool ValidateResponse(ref object response)
        {
            var typedResponse = response as Dictionary<string, object>;

            if (typedResponse == null)
            {
                return false;
            }

            if (!typedResponse.ContainsKey("data"))
            {
                return false;
            }

            return true;
        }

        protected override bool ProcessJSON(ref object response, out NetworkDataStore newDataStore)
        {
            //Start a new store
            NDSimpleBotStore data;
            newDataStore = data = new NDSimpleBotStore();

            //Grab the List of botTimings from response
            var botJson = (Dictionary<string, object>)response;
            List<object> botTimingList = (List<object>)botJson["data"];

            //Grab each individual botTiming
            //Grab the ID and create a new botTimingData Object for each botTiming in the response
            //Throw new botTiming into the botTimings dictionary
            foreach (var botTimingJson in botTimingList)
            {
                BotTimingData botTiming = new BotTimingData((Dictionary<string, object>)botTimingJson);

                if (botTiming != null)
                {
                    // Dictionary.Add throws on a repeated key, so two entries with the same
                    // bot_type end the parse with an exception instead of keeping either one.
                    data.botTypeToTimings.Add(botTiming.bot_type, botTiming);
                }
            }

            return true;
        }

        protected override NetworkDataStore GenerateEmptyData()
        {
            return new NDSimpleBotStore();
        }

        public List<double> getOfflineBotTimesForStage(string botType)
        {
            List<double> defaultTimingSet = null;

            if (((NDSimpleBotStore)GetActiveData()).botTypeToTimings.ContainsKey(botType))
            {
                defaultTimingSet = ((NDSimpleBotStore)GetActiveData()).botTypeToTimings[botType].GetTimingSet();
            }
            else
            {
                // An unknown bot type falls back to the "default" entry; if the response had no
                // such entry, this indexer throws KeyNotFoundException.
                defaultTimingSet = ((NDSimpleBotStore)GetActiveData()).botTypeToTimings["default"].GetTimingSet();
            }

            // The list is copied, so callers can change what they get back without altering the
            // timings held in the store.
            List<double> timingSet = new List<double>(defaultTimingSet);
            return timingSet;
        }
    }
}
