/*
 * Supplies the plain variant of the base RNG card generator, where every reward hook does nothing,
 * so a card gets no powerup or collection tiles. The setup hooks return empty lists and a zero
 * winning pattern. The column minimums pass through untouched, and the cell hooks leave the grid
 * and the number pools as they were passed in.
 */
using System.Collections.Generic;
using Velrilix.Library;

namespace Velrilix.Framework.Casual.Bingo
{
    public class RNGCardGenerator : BaseRNGCardGenerator
    {
        public RNGCardGenerator() 
		: base() 
		{
            
        }

		/// <summary>
		/// Reports no powerup cells and a winning pattern of 0, and leaves bingosLeft and
		/// cardBingoPatterns as passed in.
		/// </summary>
		protected override List<PowerupLocation> SetupPowerups(List<List<int>> columnIndexMin, ref int bingosLeft, List<KeyValuePair<int, float>> cardBingoPatterns, out int winningPattern)
        {
			winningPattern = 0;
			return new List<PowerupLocation>();
        }

        /// <summary>
        /// An empty list leaves FinalizeTileLocations with no collection tiles to place.
        /// </summary>
        protected override List<TileLocation> SetupCollectionItems()
        {
            List<TileLocation> locations = new List<TileLocation>();
            return locations;
        }

        /// <summary>
        /// Both setup hooks return empty lists, so there is nothing to place and undaubedPattern
        /// keeps its incoming value.
        /// </summary>
        protected override void FinalizeTileLocations(CardRewardDistributionData rewardCells, ref int undaubedPattern, int winningPatter)
        {
        }

        protected override List<List<int>> updateColumnIndexMin(List<List<int>> previous_column_index, int winningPattern, List<PowerupLocation> powerupCells)
        {
            return previous_column_index; //nothing to do; no powerup logic for RNG
        }

		protected override void ConfigurePowerupNumbers(List<List<KeyValuePair<int, int>>> callTheseNumbers, List<List<int>> uncalledNumbers, int[] callNums, ref int numBalls, List<List<int>> columnIndexMin)
		{   //nothing to do, nothing called in configure powerup cells
        }

        protected override void ConfigureCollectionNumbers(List<List<KeyValuePair<int, int>>> callTheseNumbers, List<List<int>> uncalledNumbers, int[] callNums, ref int numBalls)
        {  //nothing to do, no collectible logic here
        }

        protected override void ConfigurePowerupCells(CardInfo cardInfo, int[,] cells, List<List<KeyValuePair<int, int>>> calledNumbers, List<List<int>> uncalledNumbers, List<int> bingoPatterns, out int winningCellCount, out int emptyCellCount, Dictionary<int, int> powerupNums, Dictionary<int, int> daubCount, Dictionary<int, int> bingoDaubCount)
        {
            //nothing to configure. Counts set to 0
            winningCellCount = 0;
            emptyCellCount = 0;
        }

        protected override void ConfigureDaubPowerupCells(CardInfo cardInfo, int[,] cells, List<List<KeyValuePair<int, int>>> calledNumbers, List<List<int>> uncalledNumbers, Dictionary<int, int> powerupNums, Dictionary<int, int> daubCount)
        {
            //nothing to do, no powerups here
        }
    }
}
