/*
 * Drives a bingo game-logic object from a Unity component and logs every event it reports. On
 * Start, RunTest builds a MultiBingo configuration with one card and creates a TimedBingoLogic
 * with a GameSummaryData built from the same config. It then registers logging handlers for cell,
 * card and powerup events and switches the logic to InProgress. After that, Update forwards each
 * frame's delta time to the logic, so the game advances only while this component is updating. The
 * handlers only format event data into multi-line console messages and never feed anything back to
 * the logic.
 */
using UnityEngine;
using System.Text;
using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.Bingo;
using Velrilix.Framework.Casual.Bingo.Logic;

namespace Velrilix.Framework.Casual.Bingo.Logic
{
    public class GameLogicUnitTest : MonoBehaviour
    {
        /// <summary>
        /// Null until RunTest succeeds. Update reads null as nothing to tick yet, and RunTest reads
        /// non-null as a run already started.
        /// </summary>
        GameLogic m_oLogic = null;

        public GameLogicUnitTest()
        {
        }

        void Start()
        {
            RunTest();
        }

        void Update()
        {
            if (null == m_oLogic)
                return;

            // Passes the seconds elapsed since the previous frame, so any timing inside the logic
            // follows Unity's frame clock.
            m_oLogic.Update((float)Time.deltaTime);
        }

#region UNIT TEST
        void RunTest()
        {
            // Sets the console filter to the Log level so the Debug.Log output from the handlers
            // below is not filtered out.
            Debug.logger.filterLogType = LogType.Log;
            // Refuses a second run on the same component, which would otherwise replace the logic
            // object that Update is still ticking.
            if (null != m_oLogic)
            {
                Debug.LogError("Can only run one unit test at a time");
                return;
            }

            GameLogicConfig oConfig = new GameLogicConfig("unity test",
                                                          GameLogicConfig.GameMode.MultiBingo);

            // Test settings are one card, 36 balls, up to 4 bingos per card and per round, a call
            // interval of 0.5, and auto-daub enabled.
            oConfig.m_callInterval = .5f;
            oConfig.m_maxBingosPerCard = 4;
            oConfig.m_totalBalls = 36;
            oConfig.m_totalCards = 1;
            oConfig.m_maxBingosPerRound = 4;
            oConfig.SetAutoDaub(true);

            m_oLogic = new TimedBingoLogic();
            m_oLogic.Configure(oConfig, new GameSummaryData(oConfig));

            // Handlers are grouped by source: cell events, card-level events including ball calls,
            // and powerup events.
            BingoCallbackData oData = new BingoCallbackData();
            oData.m_cellCallbacks = new CellCallbackData()
            {
                m_OnCellStateChanged = onCellStateChanged,
                m_OnCellRewardAdded = onCellRewardAdded
            };
            oData.m_cardCallbacks = new CardCallbackData()
            {
                m_OnBingosChanged = onBingosChanged,
                m_OnCardStateChanged = onCardStateChanged,
                m_OnBallCalled = onBallCalled
            };
            oData.m_powerupCallbacks = new PowerupCallbackData()
            {
                m_OnPowerupActivated = onPowerupActivated,
                m_OnPowerupLevelChanged = onPowerupLevelChanged
            };
            m_oLogic.SetupCallbacks(oData);
            // Callbacks are attached before this state change, so events raised once the game is
            // in progress reach the logging handlers.
            m_oLogic.SetGameState(GameLogic.GameState.InProgress);
        }

        private void onCellStateChanged(CardCellData data, bool validateBingo)
        {
            StringBuilder oSB = new StringBuilder();
            oSB.AppendLine("Cell state changed:");
            oSB.AppendLine("\tCall Number: " + data.m_callNumber);
            oSB.AppendLine("\tCard Index: " + data.m_cardIndex);
            oSB.AppendLine("\tColumn: " + data.m_column);
            oSB.AppendLine("\tRow: " + data.m_row);
            oSB.AppendLine("\tCell State: " + data.m_cellState);
            oSB.AppendLine("\tShould Validate: " + validateBingo);
            Debug.Log(oSB.ToString());
        }

        private void onCardStateChanged(CardData data)
        {
            StringBuilder oSB = new StringBuilder();
            oSB.AppendLine("Card state changed:");
            oSB.AppendLine("\tCard Index: " + data.m_cardIndex);
            Debug.Log(oSB.ToString());
        }

        private void onBallCalled(BallData data, BallData nextBallData)
        {
            StringBuilder oSB = new StringBuilder();
            oSB.AppendLine("Ball Called:");
            string strBall = "B";
            // Maps the column index to its letter, so column 3 with call number 52 logs as G52.
            // Any index outside 0 to 4 keeps the initial B.
            switch (data.m_column)
            {
                case 0:
                    strBall = "B";
                    break;
                case 1:
                    strBall = "I";
                    break;
                case 2:
                    strBall = "N";
                    break;
                case 3:
                    strBall = "G";
                    break;
                case 4:
                    strBall = "O";
                    break;
            }
            oSB.AppendLine("\tNumber: " + strBall + data.m_callNumber);
            oSB.AppendLine("\tCall Index: " + data.m_callIndex);
            Debug.Log(oSB.ToString());
        }

        private void onBingosChanged(int nNumBingos)
        {
            StringBuilder oSB = new StringBuilder();
            oSB.AppendLine("Bingo: ");
            oSB.AppendLine("\tNum Bingos: " + nNumBingos);
            Debug.Log(oSB.ToString());
        }

        private void onCellRewardAdded(CardCellData cellData)
        {
            StringBuilder oSB = new StringBuilder();
            oSB.AppendLine("Cell reward added to cell " + cellData.m_callNumber + ":");

            // A missing reward list is logged as an error, and the method returns before the
            // header built above is written.
            if(null == cellData.GetCellRewards())
            {
                Debug.LogError("Can't find any rewards on cell that just had reward added to it!!!!");
                return;
            }

            foreach(CardCellReward reward in cellData.GetCellRewards())
                oSB.AppendLine("\tReward Tile: " + reward.m_summaryName);

            Debug.Log(oSB.ToString());
        }

        private void onPowerupActivated(PowerupData pd)
        {
            StringBuilder oSB = new StringBuilder();
            oSB.AppendLine("Powerup Activated:");
            oSB.AppendLine("\t" + pd.m_description);
            oSB.AppendLine("\tImage Path: " + pd.m_imagePath);
            oSB.AppendLine("\tItem Name: " + pd.m_powerupItemName);
            oSB.AppendLine("\tType:" + pd.m_powerupType);

            Debug.Log(oSB.ToString());
        }

        private void onPowerupLevelChanged(PowerupData powerup)
        {
            StringBuilder oSB = new StringBuilder();
            oSB.AppendLine("Powerup level changed: ");
            oSB.AppendLine("\tName: " + powerup.m_powerupItemName);
            oSB.AppendLine("\tLevel: " + powerup.m_powerupLevel);

            Debug.Log(oSB.ToString());
        }

#endregion // UNIT TEST
    }
}
