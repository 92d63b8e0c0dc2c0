/*
 * While DebugLogsEnabled is set, writes game events to the Unity console: each card's contents at
 * creation, each called ball, cell and card state changes, and a per-card bingo tally when the
 * round ends. Each override still calls its base method, so the normal view keeps updating and the
 * logging is only extra.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Velrilix.Framework.Casual.Bingo
{
    public class GameTestViewController : GameViewController
    {
        /// <summary>
        /// When false, every event passes through to the base class and nothing is logged.
        /// </summary>
        public bool DebugLogsEnabled = true;

        /// <summary>
        /// Set after the first result log, so the summary is written at most once even if
        /// OnRoundEnded is raised again.
        /// </summary>
        private bool m_bLogFinished = false;

        public override void Initialize(CasualSceneController parentController)
        {
            base.Initialize(parentController);
        }

        public void Awake()
        {

        }

        void Update()
        {

        }

        public override void OnGameCreated(List<CardData> cards, GameController cntrl, GameSceneController sceneCntrl, Library.Audio.VelrilixSoundController audioCntrl)
        {
            base.OnGameCreated(cards, cntrl, sceneCntrl, audioCntrl);

            if (DebugLogsEnabled)
            {
                // Card numbers in this log start at 1 and follow list order, not each card's own
                // index.
                int i = 1;
                foreach (CardData cardData in cards)
                {
                    StringBuilder builder = new StringBuilder();

                    builder.AppendLine("Card #" + i);
                    builder.AppendLine(cardData.GetString());

                    Debug.Log(builder.ToString());

                    i++;
                }
            }
        }

        public override void OnRoundEnded(float timeUntilQuit)
        {
            if (DebugLogsEnabled && !m_bLogFinished)
            {
                StringBuilder builder = new StringBuilder();

                builder.AppendLine("Result:");

                // Cards are looked up by zero-based index. A card missing from this map is
                // reported with 0 bingos rather than skipped.
                Dictionary<int, int> bingos = m_gameController.m_gameSummaryData.GetAllBingos();

                for (int i = 0; i < m_gameController.m_gameConfig.m_totalCards; i++)
                {
                    int numBingos = 0;
                    if (bingos.ContainsKey(i))
                    {
                        numBingos = bingos[i];
                    }

                    // Printed as i + 1, so card index 0 appears as "Card #1".
                    builder.AppendFormat("\tCard #{0}: {1} Bingo\n", i + 1, numBingos);
                }

                Debug.Log(builder.ToString());

                m_bLogFinished = true;
            }

            // The base call comes after the log, so the view's hide timeout is still scheduled as
            // usual.
            base.OnRoundEnded(timeUntilQuit);
        }

        public override void OnBallCalled(List<BallData> ballData, List<BallData> nextBallData)
        {
            base.OnBallCalled(ballData, nextBallData);

            // The base view has already been updated at this point, so turning logs off only skips
            // the console output.
            if (!DebugLogsEnabled)
            {
                return;
            }
            
            foreach (BallData data in ballData)
            {
                StringBuilder builder = new StringBuilder();

                builder.AppendLine("Ball Called:");
                // Maps column 0 to 4 onto B, I, N, G, O, and any other value falls back to "B".
                // Example: column 3 with number 52 logs "G52".
                string column = "B";
                switch(data.m_column)
                {
                    case 0:
                        column = "B";
                        break;
                    case 1:
                        column = "I";
                        break;
                    case 2:
                        column = "N";
                        break;
                    case 3:
                        column = "G";
                        break;
                    case 4:
                        column = "O";
                        break;
                }
                builder.AppendLine("\tNumber: " + column + data.m_callNumber);
                builder.AppendLine("\tCall Index: " + data.m_callIndex);

                Debug.Log(builder.ToString());
            }
        }

        public override void OnCellStateChanged(CardCellData cellData)
        {
            if (DebugLogsEnabled)
            {
                StringBuilder builder = new StringBuilder();

                builder.AppendLine("Cell state changed:");
                builder.AppendLine("\tCall Number: " + cellData.m_callNumber);
                builder.AppendLine("\tCard Index: " + cellData.m_cardIndex);
                builder.AppendLine("\tColumn: " + cellData.m_column);
                builder.AppendLine("\tRow: " + cellData.m_row);
                builder.AppendLine("\tCell State: " + cellData.m_cellState);

                Debug.Log(builder.ToString());
            }

            base.OnCellStateChanged(cellData);
        }

        public override void OnCardStateChanged(CardData cardData)
        {
            if (DebugLogsEnabled)
            {
                StringBuilder builder = new StringBuilder();

                builder.AppendLine("Card state changed:");
                builder.AppendLine("\tCard Index: " + cardData.m_cardIndex);

                Debug.Log(builder.ToString());
            }

            base.OnCardStateChanged(cardData);
        }
    }
}
