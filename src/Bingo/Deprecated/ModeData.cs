/*
 * Describes one bingo game mode: call timing, card grid size, ball count, countdowns, daub
 * options, rules texts and icons, prefab paths and pattern type. Helpers map ball numbers to
 * columns and column letters, choose a readable name from the mode key, and load the rules screen
 * prefab with a fallback path.
 */
using UnityEngine;
using System.Collections.Generic;

using Bingo.ReferenceData;

namespace Bingo.Deprecated
{
    [System.Obsolete]
    public class ModeData
    {
        public int id;
        public string key;

        public float badBingoDuration;
        public float callInterval = 5.0f;
        public float autodaub_callInterval = 2.0f;
        public float powerUpCooldownDuration;
        public float gameSummaryAnimationDelay;
        public int numberOfRows;
        public int numberOfColumns;
        /// <summary>
        /// Size of each column's number range, used as the step in ColumnForNumber.
        /// </summary>
        public int columnStartBallOffset = 15;
        public int totalBalls;
        public int roundOverCountdown;
        public float roundStartCountdown = 5;
        public bool freeCenterDaub;
        public bool showDaubs;
        public bool hideWinnersPanel;
        public bool skipPostcardScreen;
        public RDMode.GameMode ruleSet;
        public List<string> rulesText;
        public List<string> rulesIcons;
        public string rulesPrefabPath;
        public string cardPrefabFormatString;
        public PatternType patternType;
        public enum PatternType
        {
            Default,
            Blackout
        }

        public List<string> tipCategories;

        /// <summary>
        /// Ignores the column argument and splits balls evenly with integer division, so 75 balls
        /// over 5 columns gives 15.
        /// </summary>
        public int NumberOfBallsForColumn(int column)
        {
            return totalBalls / numberOfColumns;
        }

        /// <summary>
        /// Steps through the column ranges. With offset 15, number 15 gives column 0, 16 gives 1
        /// and 75 gives 4. Numbers of 0 or less return 0. With offset 0, the break stops the loop
        /// after one step, so any positive number returns 1.
        /// </summary>
        public int ColumnForNumber(int number)
        {
            int column = 0;
            int tempNumber = columnStartBallOffset;
            while (tempNumber < number)
            {
                column++;
                tempNumber += columnStartBallOffset;

                // ERROR CODE: This is here to prevent ios from hard-crashing when serving out bad data
                if (columnStartBallOffset == 0)
                {
                    UnityEngine.Debug.LogWarning("ERROR: ModeData->ColumnForNumber infinite loop");
                    break;
                }
            }

            return column;
        }

        public string TitleForColumn(int column)
        {
            string[] titles = { "B", "I", "N", "G", "O" };
            // Only columns 0 to 4 exist; any other index throws IndexOutOfRangeException.
            return titles[column];
        }

        public bool HasPowerups()
        {
            return key != "no_powerups";
        }

        public bool IsDynamicStage()
        {
            // Only the exact key "dynamic_pattern" counts as dynamic.
            if (key == "dynamic_pattern")
            {
                return true;
            }

            return false;
        }

        public string ReadableName()
        {
            // Four keys share the classic label, and any unlisted key falls back to the generic
            // rules text.
            switch (key)
            {
                case "no_powerups":
                    return LM.Text("BP#No Powerups");

                case "standard":
                case "slower_bots":
                case "first_game":
                case "classic_1":
                    return LM.Text("BP#Classic Bingo");

                default:
                    return LM.Text("BP#Rules");
            }
        }

        public GameObject RulesScreenPrefab()
        {
            if (!string.IsNullOrEmpty(this.rulesPrefabPath))
            {
                // Resources.Load is given the configured path whenever one is set, with no
                // fallback to the default path.
                return Resources.Load<GameObject>(this.rulesPrefabPath);
            }

            return Resources.Load<GameObject>("Prefabs/LobbyView/Rules/GameRulesState");
        }

        public override string ToString()
        {
            return "Mode: id " + id + ", key " + key;
        }
    }
}
