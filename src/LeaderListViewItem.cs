/*
 * Leaderboard row for one leader. SetupLeader styles the rank badge, font and size from the rank,
 * writes the rank and score or an unranked message, toggles the ellipsis and profile objects, and
 * shows the dauber image. ApplyFacebookUserDataStyle, given Facebook user data, refreshes the
 * score and a shortened display name. Inspector flags turn off placement restyling, font sizing or
 * top-rank realignment.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderListViewItem : FriendListViewItem
{
   /// <summary>
   /// Null when data is not a LeaderboardData.Leader; SetupLeader assumes it is set.
   /// </summary>
   protected LeaderboardData.Leader leader
   {
      get { return data as LeaderboardData.Leader; }
   }

   /// <summary>
   /// Shared with CollectionLeaderboardRewardListViewItem for its rank row backgrounds.
   /// </summary>
   public static string FirstPlaceBackgroundPath = "Sprites/Leaderboards/generic/place1";
   public static string SecondPlaceBackgroundPath = "Sprites/Leaderboards/generic/place2";
   public static string ThirdPlaceBackgroundPath = "Sprites/Leaderboards/generic/place3";
   public static string NthPlaceBackgroundPath = "Sprites/Leaderboards/generic/placeOther";

   [Header("Rank Colors")]
   public Color FirstPlaceColor;
   public Color FirstPlaceBorder;

   public Color SecondPlaceColor;
   public Color SecondPlaceBorder;

   public Color ThirdPlaceColor;
   public Color ThirdPlaceBorder;

   public Color NthPlaceColor;
   public Color NthPlaceBorder;

   [Header("Strip Colors")]
   public Color DefaultStripColor;
   public Color WinnerStripColor;

   public BPText rank;

   public BPText leaderName;
   public BPText scoreText;

   public Image colouredRankBackground;
   public Outline colouredRankOutline;
   public Image stripBackground;

   public GameObject dotdotdotObject;
   public GameObject profileObject;

   public BPDynamicImage dauberImage;
   public BPProfilePicture profilePicture;

   /// <summary>
   /// ReStyleText controls rank font sizing; ReStylePlacement controls rank colours, outline and
   /// strip colour.
   /// </summary>
   public bool ReStyleText = true;
   public bool ReStylePlacement = true;

   /// <summary>
   /// When set, ranks 1 to 3 are aligned to the top centre.
   /// </summary>
   public bool RealignTopRanks = false;

   /// <summary>
   /// Written by LeaderListView before SetupLeader; readable only by this class and its subclasses.
   /// </summary>
   public LeaderboardsWindowState.Screen screenType
   {
      protected get;
      set;
   }

   public LeaderboardsWindowState.Board boardType
   {
      protected get;
      set;
   }

   public bool isDotDotDot
   {
      protected get;
      set;
   }

   protected override string FacebookId
   {
      get
      {
         if (leader != null)
         {
            return leader.facebookId;
         }

         // Gives an empty id when no leader is assigned.
         return string.Empty;
      }
   }

   public void SetupLeader()
   {
      //Set Medal Backgrounds

      switch (leader.rank)
      {
         // Font and line spacing change for every rank; colours change only when ReStylePlacement
         // is set.
         case 1:
            if (ReStylePlacement)
            {
               colouredRankBackground.color = FirstPlaceColor;
               colouredRankOutline.effectColor = FirstPlaceBorder;

               colouredRankBackground.gameObject.SetActive(true);
               rank.SetOutlineColor(BPColor.DarkGold);

               stripBackground.color = WinnerStripColor;
            }
            rank.GetTextComponent().font = Resources.Load<Font>("Fonts/HVDComicSerifPro");
            rank.GetTextComponent().lineSpacing = 0.8f;
               if(RealignTopRanks)
               {
                  rank.GetTextComponent().alignment = TextAnchor.UpperCenter;
               }
            break;
         case 2:
            if (ReStylePlacement)
            {
               colouredRankBackground.color = SecondPlaceColor;
               colouredRankOutline.effectColor = SecondPlaceBorder;

               colouredRankBackground.gameObject.SetActive(true);
               rank.SetOutlineColor(BPColor.DarkSilver);

               stripBackground.color = DefaultStripColor;
            }
            rank.GetTextComponent().font = Resources.Load<Font>("Fonts/HVDComicSerifPro");
            rank.GetTextComponent().lineSpacing = 0.8f;
            if (RealignTopRanks)
            {
               rank.GetTextComponent().alignment = TextAnchor.UpperCenter;
            }
            break;
         case 3:
            if (ReStylePlacement)
            {
               colouredRankBackground.color = ThirdPlaceColor;
               colouredRankOutline.effectColor = ThirdPlaceBorder;

               colouredRankBackground.gameObject.SetActive(true);
               rank.SetOutlineColor(BPColor.DarkBronze);

               stripBackground.color = DefaultStripColor;
            }
            rank.GetTextComponent().font = Resources.Load<Font>("Fonts/HVDComicSerifPro");
            rank.GetTextComponent().lineSpacing = 0.8f;
            if (RealignTopRanks)
            {
               rank.GetTextComponent().alignment = TextAnchor.UpperCenter;
            }
            break;
         default:
            // Ranks beyond 3 do not activate the coloured background, and their alignment is left
            // unchanged.
            if (ReStylePlacement)
            {
               colouredRankBackground.color = NthPlaceColor; ;
               colouredRankOutline.effectColor = NthPlaceBorder;

               rank.SetOutlineColor(BPColor.DarkRed);

               stripBackground.color = DefaultStripColor;
            }
            rank.GetTextComponent().font = Resources.Load<Font>("Fonts/HammersmithOne");
            rank.GetTextComponent().lineSpacing = 1f;
            break;
      }

      if (ReStyleText)
      {
         // Size bands by digit count: rank 7 gives 64, 42 gives 48, 1500 gives 32, and 25000 gives
         // 24.
         if (leader.rank < 10)
         {
            rank.GetTextComponent().fontSize = 64;
         }
         else if (leader.rank < 100)
         {
            rank.GetTextComponent().fontSize = 48;
         }
         else if (leader.rank < 10000)
         {
            rank.GetTextComponent().fontSize = 32;
         }
         else
         {
            rank.GetTextComponent().fontSize = 24;
         }
      }


      if (!leader.unranked)
      {
         rank.SetText(leader.rank.ToString());
         SetScoreLabels(leader.score);
      }
      else
      {
         // Unranked rows show "?" yet still take their font size from the rank value above.
         rank.SetText("?");
         // In unranked rows, the title shows a hint in brown at 55% opacity in place of the score.
         title.SetText(GetUnrankedMessage());
         Color titleColour = BPColor.Brown;
         titleColour.a = 0.55f;
         title.SetColor(titleColour);
      }

      dotdotdotObject.SetActive(isDotDotDot);
      profileObject.SetActive(!isDotDotDot);

      //Set Dauber
      if (!string.IsNullOrEmpty(leader.dauberImage))
      {
         dauberImage.gameObject.SetActive(true);
         dauberImage.SetBaseSprite("Assets/Bundles/Auto/Sprites/Daubs/" + leader.dauberImage + ".png");
      }
      else
      {
         dauberImage.gameObject.SetActive(false);
      }
   }

   public override void ApplyFacebookUserDataStyle(FacebookUserData data)
   {
      // Unity reports a destroyed component as equal to null, so data arriving for a destroyed row
      // is ignored.
      if (this == null || leader == null)
      {
         return;
      }

      base.ApplyFacebookUserDataStyle(data);

      // Reactivated first, because an empty name from an earlier call may have hidden it.
      if (!leaderName.gameObject.activeSelf)
      {
         leaderName.gameObject.SetActive(true);
      }

      if (!leader.unranked)
      {
         SetScoreLabels(leader.score);
      }
      else
      {
         title.SetText(GetUnrankedMessage());
         Color titleColour = BPColor.Brown;
         titleColour.a = 0.55f;
         title.SetColor(titleColour);
      }

      // Both screens show the first name, a space, and the last name's first letter with a period;
      // an empty last name leaves just the first name and the space. Other screens keep the
      // existing text.
      switch (screenType)
      {
         case LeaderboardsWindowState.Screen.Friends:
            leaderName.SetText(data.firstName + " " + (string.IsNullOrEmpty(data.lastName) ? string.Empty : data.lastName[0] + "."));
            break;
         case LeaderboardsWindowState.Screen.World:
            leaderName.SetText(data.firstName + " " + (string.IsNullOrEmpty(data.lastName) ? string.Empty : data.lastName[0] + "."));
            break;
      }


      // Hidden when no name text results.
      if (string.IsNullOrEmpty(leaderName.GetTextComponent().text))
      {
         leaderName.gameObject.SetActive(false);
      }
   }

   private string GetUnrankedMessage()
   {
      // Collection boards hint to add collectibles; every other board hints to play a game.
      if (boardType == LeaderboardsWindowState.Board.Collection)
      {
         return "Add collectibles first!";
      }

      return "Play a game first!";
   }

   private void SetScoreLabels(double score)
   {
      // Below one million, the score is truncated to int and shown with thousands separators; from
      // one million up it is abbreviated.
      bool useThousands = score < 1000000;

      string val = useThousands ? TextHelper.AddThousandsSeperators((int)score) : TextHelper.AbbreviateWithThousandsThreshold(score, 1000000, 2, 0);

      title.SetText(val);
      // scoreText is optional; when present, it mirrors the title text.
      if (scoreText != null)
      {
         scoreText.SetText(val, true);
      }
   }
}
