/*
 * Reference data for a game number, with a bingo count and a probability.
 */
using System;
using Velrilix.Library.ReferenceData;
using UnityEngine;

namespace Bingo.ReferenceData
{
    public class RDRiggedGame : BaseEntityDocument
    {
        public int gameNumber;
        public int numberOfBingos;
        public float probability;

        public RDRiggedGame(string _refName)
        {
            reference = _refName;
        }

        /// <summary>
        /// Unity's Random.value includes both 0 and 1, so a probability of 1 always returns true.
        /// </summary>
        public bool ShouldRigNumbers()
        {
            return (UnityEngine.Random.value <= probability);
        }
    }
}
