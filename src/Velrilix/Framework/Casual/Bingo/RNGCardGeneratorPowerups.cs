/*
 * Generates bingo card rewards with powerups on top of the base RNG card generator. SetupPowerups
 * walks the configured powerup slots from last to first and gives each a call threshold; for
 * instant bingos, or when RNG powerups are on, it may also give a concrete cell.
 * updateColumnIndexMin folds those thresholds into the per-column ball requirements.
 * FinalizeTileLocations then picks cells for the still-unplaced powerups and collection tiles, and
 * ConfigurePowerupNumbers schedules the required balls into call positions. ConfigurePowerupCells
 * and ConfigureDaubPowerupCells write numbers into the card grid and tally powerupNums, daubCount
 * and bingoDaubCount.
 */
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Library;

namespace Velrilix.Framework.Casual.Bingo
{
	public class RNGCardGeneratorPowerups : BaseRNGCardGenerator
	{
		public RNGCardGeneratorPowerups () : base ()
		{
		}

        /// <summary>
        /// These codes are compared against PowerupData.m_powerupType and
        /// PowerupLocation.powerupType throughout. Extra and double daub are handled alike
        /// everywhere except SetupPowerups, where a double daub yields two locations.
        /// </summary>
        protected virtual int ExtraDaubPowerupType()
        {
            return 0;
        }

        protected virtual int DoubleDaubPowerupType()
        {
            return 1;
        }

        protected virtual int InstantBingoPowerupType()
        {
            return 2;
        }

        /// <summary>
        /// Lists every column index from 0 to m_columns - 1, used when any column may take an
        /// instant bingo cell.
        /// </summary>
        private List<int> AllColumns()
        {
            List<int> allColumnsList = new List<int>();
            for (int i = 0; i < m_gameConfig.m_columns; ++i)
            {
                allColumnsList.Add(i);
            }
            return allColumnsList;
        }

        //overrides, structure described in base
		protected override List<TileLocation> SetupCollectionItems()
		{
			List<TileLocation> locations = new List<TileLocation> ();
            return locations;
        }

		/// <summary>
		/// Builds one PowerupLocation per configured powerup, or two for a double daub, walking
		/// slots from last to first. Slot i (1-based) unlocks after i * m_powerupCallInterval
		/// balls, so three slots with an interval of 10 get thresholds 30, 20 and 10. Locations
		/// built from type and threshold alone are left for FinalizePowerupLocations, which places
		/// those whose bitPattern is 0. winningPattern collects the masks of placed cells that are
		/// not instant bingos.
		/// </summary>
		protected override List<PowerupLocation> SetupPowerups(List<List<int>> columnIndexMin, ref int bingosLeft, List<KeyValuePair<int, float>> cardBingoPatterns, out int winningPattern)
		{
			List<PowerupLocation> powerupCells = new List<PowerupLocation> ();
            winningPattern = 0;

			List<PowerupData> data = m_gameConfig.GetPowerups();
			// Columns already given a placed cell in this call; each entry cancels one matching
			// entry from the column list computed for slots handled afterwards.
			List<int> daubedColumns = new List<int>();
            for (int i = data.Count; i > 0; --i)
			{
				int calledAfter = i * m_gameConfig.m_powerupConfig.m_powerupCallInterval;
                if(data[i-1].m_powerupType == ExtraDaubPowerupType())
				{
					powerupCells.Add(new PowerupLocation(data[i-1].m_powerupType, calledAfter));
				}
                else if(data[i - 1].m_powerupType == DoubleDaubPowerupType())
                {
					powerupCells.Add(new PowerupLocation(data[i - 1].m_powerupType, calledAfter));
					powerupCells.Add(new PowerupLocation(data[i - 1].m_powerupType, calledAfter));
                }
                else if(data[i - 1].m_powerupType == InstantBingoPowerupType() || m_gameConfig.m_powerupConfig.m_useRNGPowerups == PowerupLogicConfig.RNGPowerups.On)
                {
                    //find a random spot that is in the winning columns, but not in any of the winning bingos
                    List<int> winningColumn = new List<int>();

                    // A column appears once for every entry in columnIndexMin at or past this
                    // threshold, so a column needing two such balls appears twice.
                    List<int> columnsWithWinningBalls = GetUsedPowerupColumns(columnIndexMin, calledAfter); //note: won't be sorted.
                    //deal with ball merging
                    foreach (int col in daubedColumns)
                    {
                        // Contains then Remove drops a single occurrence per placed column, so
                        // each cell already placed in a column uses up one of that column's needed
                        // balls.
                        if (columnsWithWinningBalls.Contains(col))
                        {
                            columnsWithWinningBalls.Remove(col);
                        }
                    }

					// If the balls left after the threshold outnumber the balls still needed plus
					// those already placed, any column may take the cell. For example, 75 balls
					// and a threshold of 30 leave 45, which beats 4 needed plus 1 placed.
					// Otherwise the cell is limited to the distinct columns that still need a
					// ball, and with none of those the candidate list stays empty.
					if((m_gameConfig.m_totalBalls - calledAfter) > (columnsWithWinningBalls.Count + daubedColumns.Count))
					{ //if we have enough upplanned balls to use any column
						winningColumn = AllColumns(); 
					}
					else if (columnsWithWinningBalls.Count > 0)
                    {   
                        foreach (int c in columnsWithWinningBalls)
                        {   //should use only unplanned columns	
                            if (!winningColumn.Contains(c))
                            {
                                winningColumn.Add(c);
                            }
                        }
                    }
					else
					{ //something terribly went wrong
						Debug.LogError("SOMETHING IS WRONG WHEN SETTING UP POWERUPS. No valid daubable columns.");
					}

                    //and nothing already planned
                    List<Coordinate> potentialCoords = new List<Coordinate>();

                    // Candidates are the rows of each allowed column that no location already in
                    // powerupCells occupies. The free centre at (m_columns/2, m_rows/2), for
                    // example (2,2) on a 5x5 card, is left out when that option is set.
                    for (int wc = 0; wc < winningColumn.Count; wc++)
                    {
                        for (int c = 0; c < m_gameConfig.m_rows; c++)
                        {
                            bool IsValid = true;

                            foreach (PowerupLocation plocation in powerupCells)
                            {
                                if ((plocation.coordinate.column == winningColumn[wc] && plocation.coordinate.row == c))
                                {
                                    IsValid = false;
                                    break;
                                }
                            }
							if(IsValid)
							{
								if(!m_gameConfig.m_bFreeCenterDaub || c != (m_gameConfig.m_rows/2) || winningColumn[wc] != (m_gameConfig.m_columns/2))
								{//don't want to specify daubing the center free space if there is one.
									potentialCoords.Add(new Coordinate(winningColumn[wc], c));
								}
							}
                        }
                    }

                    bool hasOption = (potentialCoords.Count > 0);
                    bool forcePowerup = (data[i - 1].m_powerupType == InstantBingoPowerupType());
                    bool useRNG = (m_gameConfig.m_powerupConfig.m_useRNGPowerups == PowerupLogicConfig.RNGPowerups.On);
                    // The roll uses this slot's own entry in m_powerupDaubRate. It only decides
                    // placement when RNG powerups are on and the type is not an instant bingo,
                    // because an instant bingo is placed whenever a candidate exists.
                    bool doPowerup = UnityEngine.Random.Range(0f, 1f) <= m_gameConfig.m_powerupConfig.m_powerupDaubRate[i - 1];
                    if (hasOption && (forcePowerup || (useRNG && doPowerup)))
                    { //if there's a valid location and (it's an instant bind or rng powerups are on)
                        Coordinate potentialCoord = potentialCoords[UnityEngine.Random.Range(0, potentialCoords.Count)];
                        int bitMask = GetBitMask(potentialCoord);

                        if (data[i - 1].m_powerupType == InstantBingoPowerupType())
                        { //if it's actually an instant bingo (and not a double daub)
                            // The cell's mask also becomes a card bingo pattern, weighted by the
                            // share of balls left after the threshold: 75 balls and a threshold of
                            // 30 give 45/75 = 0.6.
                            powerupCells.Add(new PowerupLocation(data[i - 1].m_powerupType, calledAfter, potentialCoord, bitMask));
                            //compute actual bingo chance
                            float winChance = (float)(m_gameConfig.m_totalBalls - calledAfter) / (float)m_gameConfig.m_totalBalls;
                            cardBingoPatterns.Add(new KeyValuePair<int, float>(bitMask, winChance));
                        }
                        else
                        {   //else it's a double daub
                            // Any other type that reaches this branch, which happens when RNG
                            // powerups are on, joins winningPattern, so updateColumnIndexMin and
                            // the cell configuration treat the cell as winning.
                            winningPattern = winningPattern | bitMask;
                            powerupCells.Add(new PowerupLocation(data[i - 1].m_powerupType, calledAfter, potentialCoord, bitMask));
                        }
                        daubedColumns.Add(potentialCoord.column);
                    }
                    else
                    {
                        // With no candidate or a failed roll, the location stays unplaced for
                        // FinalizePowerupLocations.
                        powerupCells.Add(new PowerupLocation(data[i-1].m_powerupType, calledAfter));
                    }
                }
			}
            return powerupCells;
        }

        /// <summary>
        /// Returns column c once for each value in columnIndexMin[c] that is at least calledAfter;
        /// repeats are kept.
        /// </summary>
        private List<int> GetUsedPowerupColumns(List<List<int>> columnIndexMin, int calledAfter)
        {
            List<int> retVal = new List<int>();
            for (int c = 0; c < columnIndexMin.Count; c++)
			{
				foreach (int i in columnIndexMin[c])
				{
					if (i >= calledAfter)
					{
						retVal.Add (c);
					}
				}
			}
            return retVal;
        }

        /// <summary>
        /// Merges each column's existing ball requirements with the thresholds of placed winning
        /// powerups that are not extra or double daubs. Both lists are sorted descending and
        /// consumed, so previous_column_index, which must hold at least m_columns lists, is emptied
        /// in place. Each pass takes one value and removes from each list the first entry not above
        /// it, so a threshold is absorbed by an equal or larger requirement. Example: powerup [30]
        /// with previous [40, 10] gives [40, 10], and powerup [30] with previous [20] gives [30].
        /// </summary>
        protected override List<List<int>> updateColumnIndexMin(List<List<int>> previous_column_index, int winningPattern, List<PowerupLocation> powerupCells)
        {
            List<List<int>> columnIndexMin = new List<List<int>>();
            List<List<int>> powerupMin = new List<List<int>>();

            for(int i = 0; i < m_gameConfig.m_columns; ++i)
            {
                columnIndexMin.Add(new List<int>());
                powerupMin.Add(new List<int>());
            }

			foreach (PowerupLocation powerup in powerupCells)
			{
				// Only powerups whose cell lies in the winning pattern add a threshold to their
				// column.
				if ((powerup.bitPattern & winningPattern) != 0)
				{
					if(powerup.powerupType != ExtraDaubPowerupType() && powerup.powerupType != DoubleDaubPowerupType()) //doesn't matter what number its on, just daub it
						powerupMin[powerup.coordinate.column].Add(powerup.calledAfter);
				}
			}
			
			//distribute, creating a sum of all the numbers needed to be called from each column
			for (int c = 0; c < m_gameConfig.m_columns; c++)
            {
				previous_column_index[c].Sort();
				previous_column_index[c].Reverse();
				powerupMin[c].Sort();
				powerupMin[c].Reverse();
                //always add the higher number first.
				while ((powerupMin[c].Count > 0 || previous_column_index[c].Count > 0))
                {
					int max;
					// The list with more entries supplies the value; at equal length, the larger
					// head does.
					if(powerupMin[c].Count > previous_column_index[c].Count)
					{
						max = powerupMin[c][0];
					}
					else if(powerupMin[c].Count < previous_column_index[c].Count)
					{
						max = previous_column_index[c][0];
					}
					else
					{
						max = System.Math.Max(powerupMin[c][0], previous_column_index[c][0]);
					}

                    // Both lists are descending, so each loop removes the largest entry not above
                    // max, at most one per list per pass.
                    for (int j = 0;j < powerupMin[c].Count;++j){
                        if (max>= powerupMin[c][j]) {
						    powerupMin[c].RemoveAt(j);
							break;
						}
                    }
					for (int p = 0; p < previous_column_index[c].Count; ++p)
					{
						if (max >= previous_column_index[c][p])
						{
							previous_column_index[c].RemoveAt(p);
							break;
						}
					}

                    columnIndexMin[c].Add(max);
				}
            }
			
            return columnIndexMin;
        }

		/// <summary>
		/// Places every location whose bitPattern is still 0. A cell may not hold two locations of
		/// the same kind, counting extra and double daubs as one kind and all other powerups as the
		/// other. A daub may share a cell with another powerup only if its threshold is not
		/// earlier, and a powerup may share a cell with a daub only if its threshold is not later.
		/// Daubs go only outside undaubedPattern, other powerups only outside winningPattern, and
		/// the free centre is skipped. With no candidate, a random cell is used and an error is
		/// logged.
		/// </summary>
		private void FinalizePowerupLocations(List<PowerupLocation> cells, ref int undaubedPattern, int winningPattern)
		{
			for(int i = 0; i < cells.Count; ++i)
			{
				if(cells[i].bitPattern == 0)
				{
					bool isExtra = ((cells[i].powerupType == ExtraDaubPowerupType() || cells[i].powerupType == DoubleDaubPowerupType()));
					int bitMask;
					List<Coordinate> validCoordinates = new List<Coordinate> ();
					for(int j = 0; j < m_gameConfig.m_columns; ++j)
					{
						for(int k = 0; k < m_gameConfig.m_rows; ++k)
						{
							bitMask = GetBitMask(j, k);
							bool isValid = true;

							foreach(PowerupLocation plocation in cells)
							{
								if((plocation.bitPattern & bitMask) != 0) //cell is taken by a powerup
								{
									bool isLocationExtra = (plocation.powerupType == ExtraDaubPowerupType() || plocation.powerupType == DoubleDaubPowerupType());
									if(isExtra == isLocationExtra) //extra and extra, not extra and not extra
									{ //can't be the same cell
										isValid = false;
										break;
									}
                                    if ((isExtra && cells[i].calledAfter < plocation.calledAfter) || (isLocationExtra && cells[i].calledAfter > plocation.calledAfter))
                                    { //if it's extra and comes after a normal on ... if it's normal and comes after an extra
                                        isValid = false;
                                        break;
                                    }
                                }
							}
							if(isValid)
							{
								if(!m_gameConfig.m_bFreeCenterDaub || k != (m_gameConfig.m_rows/2) || j != (m_gameConfig.m_columns/2))
								{ //don't want to spec daubing the center free space if there is one
									if( ((bitMask & undaubedPattern) == 0  && isExtra) || ((bitMask & winningPattern) == 0 && !isExtra))
									{ //only allow a double daub powerup in a daubed cell and only allow a regular powerup in an undaubed cell
										Coordinate co = new Coordinate (j, k);
										validCoordinates.Add (co);
									}
								}
							}
						}
					}

                    Coordinate newCoordinate;
                    if (validCoordinates.Count > 0)
                    {
                        newCoordinate = validCoordinates[UnityEngine.Random.Range(0, validCoordinates.Count)];
                    }
                    else
                    {
                        Debug.LogError("No valid cell for a powerup, putting in a random cell instead");
                        newCoordinate = new Coordinate(UnityEngine.Random.Range(0, m_gameConfig.m_columns), UnityEngine.Random.Range(0, m_gameConfig.m_rows));
                    }
					cells[i].bitPattern = GetBitMask(newCoordinate);
					cells[i].coordinate = newCoordinate;
					// A non-daub powerup adds its cell to undaubedPattern, which keeps daub
					// locations placed after it out of that cell.
					if(!isExtra) //if it's an extra powerup, it can't add to the list of undaubed powerups
						undaubedPattern = undaubedPattern | cells[i].bitPattern;
				}
			}
			//just in case two powerups got the same location; feels easier than doing rng check. change called after to equal the other
			for(int i = 0; i < cells.Count; ++i)
        	{
				// Locations on the same cell both get the later threshold; for example, 10 and 30
				// both become 30.
				for (int j = (i+1); j < cells.Count; ++j)
                {
                    if (cells[i].coordinate.Equals(cells[j].coordinate))
                    {
                        if (cells[i].calledAfter < cells[j].calledAfter)
                        {
                            cells[i].calledAfter = cells[j].calledAfter;
                        }
                        else
                        {
                            cells[j].calledAfter = cells[i].calledAfter;
                        }
                    }
                }
			}
        }

        /// <summary>
        /// Places each collection tile whose bitPattern is 0 in a random cell that no other tile in
        /// this list holds, outside the free centre and winningPattern. Occupancy is checked
        /// against the collection list only. Each placed tile's cell is added to undaubedPattern.
        /// </summary>
        private void FinalizeCollectionLocations(List<TileLocation> cells, ref int undaubedPattern, int winningPattern)
		{
			for (int i = 0; i < cells.Count; ++i)
			{
				if (cells[i].bitPattern == 0)
				{
					int bitMask;
					List<Coordinate> validCoordinates = new List<Coordinate>();
					for (int j = 0; j < m_gameConfig.m_columns; ++j)
					{
						for (int k = 0; k < m_gameConfig.m_rows; ++k)
						{
							bitMask = GetBitMask(j, k);
							bool isValid = true;

							foreach (TileLocation plocation in cells)
							{
								if ((plocation.bitPattern & bitMask) != 0) //cell is taken by a powerup
								{
									isValid = false;
									break;
								}
							}

                            bool isFreeCenter = (m_gameConfig.m_bFreeCenterDaub && k == (m_gameConfig.m_rows / 2) && j == (m_gameConfig.m_columns / 2));

                            if (isValid && !isFreeCenter)
							{
								{
									if ((bitMask & winningPattern) == 0)
									{ //only allow a collectable in an unwinning cell
										Coordinate co = new Coordinate(j, k);
										validCoordinates.Add(co);
									}
								}
							}
						}
					}

                    Coordinate newCoordinate;
                    if (validCoordinates.Count > 0)
                    {
                        newCoordinate = validCoordinates[UnityEngine.Random.Range(0, validCoordinates.Count)];
                    }
                    else
                    {
                        Debug.LogError("No valid cell for a collection tile putting in a random cell instead");
                        newCoordinate = new Coordinate(UnityEngine.Random.Range(0, m_gameConfig.m_columns), UnityEngine.Random.Range(0, m_gameConfig.m_rows));
                    }

                    cells[i].bitPattern = GetBitMask(newCoordinate);
					cells[i].coordinate = newCoordinate;
                    undaubedPattern = undaubedPattern | cells[i].bitPattern; //anything not in a winning cell can be daubed manually
                }
			}

		}

		/// <summary>
		/// Powerups are placed before collection tiles, and both add their cells to the same
		/// undaubedPattern.
		/// </summary>
		protected override void FinalizeTileLocations(CardRewardDistributionData rewardCells, ref int undaubedPattern, int winningPattern)
		{
			FinalizePowerupLocations(rewardCells.m_powerupLocations, ref undaubedPattern, winningPattern);
            FinalizeCollectionLocations(rewardCells.m_collectionItemLocations, ref undaubedPattern, winningPattern);
		}

        protected override void ConfigureCollectionNumbers(List<List<KeyValuePair<int, int>>> callTheseNumbers, List<List<int>> uncalledNumbers, int[] callNums, ref int numBalls)
        {
            //nothing to be done here
        }

        /// <summary>
        /// Schedules the balls each column needs. Each value in columnIndexMin maps to powerup slot
        /// value / m_powerupCallInterval - 1 (with an interval of 10, 30 goes to slot 2), so value
        /// / interval must fall between 1 and the slot count. For each column listed in a slot, the
        /// column's next uncalled number goes into a random empty callNums position at or after the
        /// slot's threshold. That number is recorded with its position in callTheseNumbers and
        /// counted in numBalls.
        /// </summary>
        protected override void ConfigurePowerupNumbers(List<List<KeyValuePair<int, int>>> callTheseNumbers, List<List<int>> uncalledNumbers, int[] callNums, ref int numBalls, List<List<int>> columnIndexMin)
		{
            List<List<int>> powerupIndexMin = new List<List<int>>();
			for (int i = 0; i < m_gameConfig.GetPowerups().Count; ++i)
			{
				powerupIndexMin.Add (new List<int>());
			}
			for (int i = 0; i < columnIndexMin.Count; ++i)
			{
				foreach (int number in columnIndexMin[i])
				{
					powerupIndexMin[number/m_gameConfig.m_powerupConfig.m_powerupCallInterval - 1].Add(i);
				}
			}
			// The latest slot goes first because its range of positions is the narrowest and lies
			// inside every earlier slot's range. It is therefore filled before earlier slots can
			// take those positions.
			for (int i = (powerupIndexMin.Count); i > 0; --i)
			{
				int calledAfter = i*m_gameConfig.m_powerupConfig.m_powerupCallInterval;
				List<int> validPositions = emptiesAfterIndex(calledAfter, callNums);
				foreach (int column in powerupIndexMin[i-1])
				{
					// Once a slot runs out of empty positions, the remaining columns get no ball
					// and an error is logged for each.
					if(validPositions.Count > 0)
					{
                        int index = UnityEngine.Random.Range(0, validPositions.Count);
						int ballPosition = validPositions[index];
						callNums[ballPosition] = uncalledNumbers [column] [0];
						callTheseNumbers [column].Add (new KeyValuePair<int, int> (uncalledNumbers [column] [0], ballPosition));
						uncalledNumbers [column].RemoveAt (0);
						validPositions.RemoveAt(index);
						numBalls++;
					}
					else
					{
						Debug.LogError("Something is wrong. Not enough spaces to set up bingo balls for wpowerup numbers. Help");
					}
				}
			}
		}

		/// <summary>
		/// Returns, in ascending order, each index from index onward whose callNums entry is 0, the
		/// value used for an unfilled call position.
		/// </summary>
		private List<int> emptiesAfterIndex(int index, int[] callNums)
		{
			List<int> emptyIndices = new List<int> ();
			for(int i = index; i < callNums.Length; ++i)
			{
				if(callNums[i] == 0)
					emptyIndices.Add(i);
			}
			return emptyIndices;
		}
        

        /// <summary>
        /// Fills the card cells that hold powerups. Extra and double daub cells are set to -1 here,
        /// and ConfigureDaubPowerupCells writes numbers into them. A powerup in the winning pattern
        /// takes the first number in its column's calledNumbers whose call position is at or after
        /// its threshold, and that number is removed from the list. A powerup outside the winning
        /// pattern takes the column's first uncalled number. winningCellCount counts the first
        /// outcome and emptyCellCount the second, including fallbacks.
        /// </summary>
        protected override void ConfigurePowerupCells(CardInfo cardInfo, int[,] cells, List<List<KeyValuePair<int, int>>> calledNumbers, List<List<int>> uncalledNumbers, List<int> bingoPatterns, out int winningCellCount, out int emptyCellCount, Dictionary<int, int> powerupNums, Dictionary<int, int> daubCount, Dictionary<int,int> bingoDaubCount)
		{
            winningCellCount = 0;
            emptyCellCount = 0;
            List<PowerupLocation> powerupLocations = cardInfo.rewardCells.m_powerupLocations;
			for (int i = 0; i < powerupLocations.Count; ++i)
			{
                if (powerupLocations[i].powerupType == ExtraDaubPowerupType() || powerupLocations[i].powerupType == DoubleDaubPowerupType())
                {
                    cells[powerupLocations[i].coordinate.column, powerupLocations[i].coordinate.row] = -1;
                }
                else
                {
                    PowerupLocation thisPowerupLocation = powerupLocations[i];
                    if ((thisPowerupLocation.bitPattern & cardInfo.winningPattern) != 0)
                    {
                        //find the first ball to call that's not called before this powerup
                        for (int j = 0; j < calledNumbers[thisPowerupLocation.coordinate.column].Count; ++j)
                        {
                            if (calledNumbers[thisPowerupLocation.coordinate.column][j].Value >= thisPowerupLocation.calledAfter)
                            {
                                int bellNum = calledNumbers[thisPowerupLocation.coordinate.column][j].Key;
                                cells[thisPowerupLocation.coordinate.column, thisPowerupLocation.coordinate.row] = bellNum; //use it
                                calledNumbers[thisPowerupLocation.coordinate.column].RemoveAt(j); //remove from used
                                winningCellCount++;

								if(!powerupNums.ContainsKey(bellNum))
								{ //if we didn't have this number, but it on the list so you can use it later and set the minimum time for it
									powerupNums.Add(bellNum, thisPowerupLocation.calledAfter);
								}
								else if( thisPowerupLocation.calledAfter > powerupNums[bellNum] )
								{ //if we need a later minimum time for this number, update it
									powerupNums[bellNum] = thisPowerupLocation.calledAfter;
								}

								if( daubCount.ContainsKey(bellNum) )
								{
									++daubCount[bellNum]; //count how many times we've actually daubed this number
								}
								else
								{
									daubCount.Add(bellNum, 1); 
								}

                                // A number counts toward bingoDaubCount when the powerup is an
                                // instant bingo, or when clearing this cell's bit from
                                // winningPattern lowers the MatchBingos result, meaning the cell
                                // completes at least one bingo pattern.
                                if (thisPowerupLocation.powerupType == InstantBingoPowerupType() || MatchBingos(cardInfo.winningPattern, bingoPatterns) > MatchBingos((cardInfo.winningPattern ^ thisPowerupLocation.bitPattern), bingoPatterns))
                                { //if it's an instant bingo (and not a double daub)
                                    if (bingoDaubCount.ContainsKey(bellNum))
                                    {
                                        ++bingoDaubCount[bellNum];
                                    }
                                    else     //if this new pattern is exactly one bitwise check away from matching (a.k.a one daub away from call a bingo)
                                    {
                                        bingoDaubCount.Add(bellNum, 1);     //add this number to a list of numbers that would add a bingo if we daubed them
                                    }
                                }
                                break;
                            }
                            else if (j == (calledNumbers[thisPowerupLocation.coordinate.column].Count - 1) && uncalledNumbers.Count > thisPowerupLocation.coordinate.column && uncalledNumbers[thisPowerupLocation.coordinate.column].Count > 0)
                            {
                                // Reached only when even the last called number in the column
                                // comes before the threshold; the column's first uncalled number
                                // is used instead and the cell counts as empty. If the column's
                                // calledNumbers list is empty, the loop never runs and the cell
                                // keeps its value.
                                Debug.LogError("No number to put in an instant bingo daubbed cell. Putting an uncalled number in instead.");
                                cells[thisPowerupLocation.coordinate.column, thisPowerupLocation.coordinate.row] = uncalledNumbers[thisPowerupLocation.coordinate.column][0];
                                uncalledNumbers[thisPowerupLocation.coordinate.column].RemoveAt(0);
                                emptyCellCount++;
                            }
                        }
                    }
                    else if (uncalledNumbers.Count > thisPowerupLocation.coordinate.column && uncalledNumbers[thisPowerupLocation.coordinate.column].Count > 0)
                    {
                        //give it a number from the pool of uncalled numbers in this column
                        cells[thisPowerupLocation.coordinate.column, thisPowerupLocation.coordinate.row] = uncalledNumbers[thisPowerupLocation.coordinate.column][0];
                        uncalledNumbers[thisPowerupLocation.coordinate.column].RemoveAt(0);
                        emptyCellCount++;
                    }
                }
			}
        }

        /// <summary>
        /// Gives every extra and double daub cell a random number from its column. The choice is
        /// any uncalled number, or a called number whose position is at or after the cell's
        /// threshold and that no earlier daub in this call took. An uncalled pick is removed from
        /// the pool. A called pick is reserved in plannedNumbers, raises its powerupNums entry to
        /// the latest threshold, and adds one to its daubCount entry.
        /// </summary>
        protected override void ConfigureDaubPowerupCells(CardInfo cardInfo, int[,] cells, List<List<KeyValuePair<int, int>>> calledNumbers, List<List<int>> uncalledNumbers, Dictionary<int, int> powerupNums, Dictionary<int, int> daubCount)
        {
            List<int> plannedNumbers = new List<int>();
            foreach (PowerupLocation potentialPowerupCell in cardInfo.rewardCells.m_powerupLocations)
            {
                if (potentialPowerupCell.powerupType == ExtraDaubPowerupType() || potentialPowerupCell.powerupType == DoubleDaubPowerupType())
                {
                    //it's an extra daub and needs to be daubed somewhere.
                    //Set a list of possible numbers to daub;
                    List<int> possibleNumbers = new List<int>();
                    possibleNumbers.AddRange(uncalledNumbers[potentialPowerupCell.coordinate.column]);
                    foreach (KeyValuePair<int, int> calledNum in calledNumbers[potentialPowerupCell.coordinate.column])
                    {
                        if (calledNum.Value >= potentialPowerupCell.calledAfter && !plannedNumbers.Contains(calledNum.Key))
                        {
                            possibleNumbers.Add(calledNum.Key);
                        }
                    }
                    int myNumber = possibleNumbers[UnityEngine.Random.Range(0, possibleNumbers.Count)];
                    cells[potentialPowerupCell.coordinate.column, potentialPowerupCell.coordinate.row] = myNumber;
                    if (uncalledNumbers[potentialPowerupCell.coordinate.column].Contains(myNumber))
                    {
                        uncalledNumbers[potentialPowerupCell.coordinate.column].Remove(myNumber);
                    }
                    else
                    {
                        plannedNumbers.Add(myNumber);
						if(!powerupNums.ContainsKey(myNumber))
						{
							powerupNums.Add(myNumber, potentialPowerupCell.calledAfter);
						}
						else if( potentialPowerupCell.calledAfter > powerupNums[myNumber] )
						{
							powerupNums[myNumber] = potentialPowerupCell.calledAfter;
						}
						// Incrementing through the indexer requires myNumber to already be a key
						// in daubCount; ConfigurePowerupCells adds keys for the numbers it places.
						++daubCount[myNumber]; //count how many times we daub things now
                    }
                }
            }
        }
    }
}
