/*
 * Abstract base for scoreboard web requests. Subclass constructors fill m_parameters, and Validate
 * then checks any "leaderboards" list in it and records the outcome in m_bIsValidated.
 */
using System;
using Velrilix.Core;
using System.Collections.Generic;

namespace Velrilix.Library.Scoreboards
{
    public abstract class ScoreboardBaseQuery : WebRequest
    {
        /// <summary>
        /// This is false until Validate runs, because a bool property starts at its default.
        /// </summary>
        public bool m_bIsValidated { get; protected set; }

        public ScoreboardBaseQuery(string url,Action<WebResponse,WebRequest> onComplete)
            :base(url,onComplete)
        {}

        public void Validate()
        {
            // Starts true and only failures clear it, so a request with no "leaderboards" entry
            // counts as validated.
            m_bIsValidated = true;

            if(m_parameters.ContainsKey("leaderboards"))
            {
                // The as-cast needs the stored value to be a List<ScoreboardDefinition>; any other
                // type gives null here.
                var scoreboards = m_parameters["leaderboards"] as List<ScoreboardDefinition>;
                foreach(var score in scoreboards)
                {
                    // The loop does not stop at the first failure, so every invalid scoreboard is
                    // logged by name.
                    if(!score.ValidForPost())
                    {
                        UnityEngine.Debug.LogError("Error invalid scoreboard passed to PostScore: " + score.name);
                        m_bIsValidated = false;
                    }
                }
            }
        }
    }
}
