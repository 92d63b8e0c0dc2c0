using UnityEngine;
using Velrilix.Framework.Casual;
using Bingo.ReferenceData;
using UnityEngine.UI;
using Velrilix.Library.Inventory;

/// <summary>
/// Card for one fish in the collection grid; a caught fish shows rarity, measurement and stars and
/// floats, an uncaught one is a desaturated black silhouette.
/// </summary>
public class GoneFishingCollectionCard : MonoBehaviour
{
    // Rarity Labels
    public const string CommonText = "Common";

    public const string UncommonText = "Uncommon";

    public const string RareText = "Rare";

    public const string VeryRareText = "Very Rare";

    public const string LegendaryText = "Legendary";

    /// <summary>
    /// Keys matched against item.m_rarityType in SetFish; a key not listed here leaves the rarity
    /// color and label as set in the prefab.
    /// </summary>
    public class RarityType
    {
        public const string Common = "common";

        public const string Uncommon = "uncommon";

        public const string Rare = "rare";

        public const string VeryRare = "very_rare";

        public const string Legendary = "legendary";
    }

    /// Fish Image
    public BPDynamicImage FishDisplay;

    /// BG Image
    public BPDynamicImage FishBG;

    /// New Record Text
    public BPText NewRecordText;

    /// Fish Name
    public BPText FishName;

    /// Fish Weight
    public BPText FishWeight;

    /// Rarity Label
    public BPText FishRarityText;

    /// Rarity Colors
    public Color CommonRarityBGColor;

    public Color UncommonRarityBGColor;

    public Color RareRarityBGColor;

    public Color VeryRareRarityBGColor;

    public Color LegendRarityBGColor;

    /// Rarity Sprites
    public Image FishRarityBG;

    /// Stars of Fish
    public FishStarController FishStar;

    /// Fish Data
    public string fishItemReference;

    /// Star Count
    public int starCount;

    /// Star Count
    public int previousStarCount;

    /// Desaturation Material
    private Material DesatMaterial;

    /// Darkened bg color
    private Color DarkenedBG = new Color(0.5f, 0.5f, 0.5f, 1.0f);

    /// Boolean to disable the floating animation
    private bool FishIsActive;

    /// The fish's starting local position
    private Vector3 FishStartPosition;

    /// Local fish position
    private Vector3 FishDeltaPosition;

    /// Random float offset
    private float RandomOffset;

    /// Method to initialize the fish card
    public void Initialize(GameObject parent, Transform startingTransform)
    {
        // Fish cards will be parented to the given parent
        this.AddToParent(parent, startingTransform);
    }

    /// <summary>
    /// Horizontal step between sibling cards, 61.5% of this card's width, so cards overlap or gap
    /// by that ratio; override to change the layout pitch.
    /// </summary>
    public virtual float Spacing()
    {
        return this.GetRectTransform().rect.width * 0.615f;
    }

    /// Method to add the stage view to the parent and to center it and space it correctly
    protected void AddToParent(GameObject parent, Transform startingTransform)
    {
        this.transform.SetParent(parent.transform, false);
        // Newest card becomes first sibling, so it draws beneath cards added earlier.
        this.transform.SetAsFirstSibling();

        // Set the position of the world object
        // to be centered and space them correctly
        this.transform.localPosition = new Vector3(
        // X is designated by the width of the stage width + stage spacing 
        // multiplied by the amount of children
            2 * this.transform.lossyScale.x + ((parent.transform.childCount - 1) * this.Spacing()),

            // Y is the exact same as the display
            startingTransform.localPosition.y,
            // Z remains the same
            startingTransform.localPosition.z);


    }

    /// <summary>
    /// Call after SetFish, which makes starCount the current value; the difference marks only the
    /// stars gained since the previous value as new.
    /// </summary>
    public void SetPreviousFishValue(int _previousValue)
    {
        previousStarCount = _previousValue;

        // Example: 3 stars now and 1 before marks 2 stars as new; a previous value above starCount
        // gives a negative difference.
        int starDifference = starCount - previousStarCount;

        FishStar.SetStarsAsNew(starDifference);
    }


    /// <summary>
    /// Only a caught fish reads its inventory instance, so hasItem must be true only when the
    /// inventory holds item.reference.
    /// </summary>
    public void SetFish(Stage stage, RDSpecialObjectItem item, bool hasItem)
    {
        // Set the fish reference
        this.fishItemReference = item.reference;

        // We don't show the new record unless it is new (set to true in the review screen)
        NewRecordText.gameObject.SetActive(false);

        // Bg Sprite
        FishBG.SetBaseSprite(stage.GetSpecialSummaryCardImage());

        // Set the fish name
        FishName.SetText(item.m_name);

        // Set Fish Display Image
        FishDisplay.SetBaseSprite(item.m_image);

        // Set the card based on if the player has caught it yet or not.
        if (hasItem)
        {
            // Handle the rarity sprites / text
            switch (item.m_rarityType)
            {
                case RarityType.Common:
                    FishRarityBG.color = CommonRarityBGColor;
                    FishRarityText.SetText(CommonText);
                    break;
                case RarityType.Uncommon:
                    FishRarityBG.color = UncommonRarityBGColor;
                    FishRarityText.SetText(UncommonText);
                    break;
                case RarityType.Rare:
                    FishRarityBG.color = RareRarityBGColor;
                    FishRarityText.SetText(RareText);
                    break;
                case RarityType.VeryRare:
                    FishRarityBG.color = VeryRareRarityBGColor;
                    FishRarityText.SetText(VeryRareText);
                    break;
                case RarityType.Legendary:
                    FishRarityBG.color = LegendRarityBGColor;
                    FishRarityText.SetText(LegendaryText);
                    break;
            }

            // The special object item instance
            SpecialObjectItem instance = BingoPop.Get().Inventory.GetItem<SpecialObjectItem>(item.reference);

            // Number of units of measurement the fish is (Weight of fish in oz, skin color)
            float unitsMeasured = Mathf.Lerp((float)item.m_displayedValueMin, (float) item.m_displayedValueMax, instance.m_starValue);
            // Fish weight text setting
            if (stage.GetMeasurementText() == "weight")
            {
                // Weight is in ounces: 16 or more shows whole pounds only, with the remaining
                // ounces dropped; below 16 shows ounces.
                if (this.PoundsFromWeight(unitsMeasured) > 0)
                {
                    string unit = "lbs";
                    // Singular unit only for exactly one pound, e.g. 20 oz shows "1 lb", 40 oz
                    // shows "2 lbs".
                    if (this.PoundsFromWeight(unitsMeasured) == 1)
                    {
                        unit = "lb";
                    }
                    this.FishWeight.SetText(string.Format("{0} {1}", this.PoundsFromWeight(unitsMeasured), unit));
                }
                else
                {
                    this.FishWeight.SetText(string.Format("{0} oz", this.OuncesFromWeight(unitsMeasured)));
                }
            } else if (stage.GetMeasurementText() == "wingspan") {
                this.FishWeight.SetText(string.Format("{0} {1}", (int)unitsMeasured, "cm"));
            } else {
                // Any other measurement name is used as the unit label itself, after the truncated
                // value.
                this.FishWeight.SetText(string.Format("{0} {1}", (int)unitsMeasured, stage.GetMeasurementText()), true);
            }
            

            // Set the star counts
            this.previousStarCount = this.starCount = stage.GetStarCountFromValue(instance.m_starValue, item.m_rarityType);
            
            // Set up the stars
            FishStar.SetStars(this.starCount, false);

            // Enable the fish floating animation
            FishIsActive = true;

            // Set up the local position to float from    
            FishStartPosition = FishDisplay.transform.localPosition;

            // Integer overload, so the offset is a whole number from -20 to 19; it puts each
            // card's float cycle at a different phase.
            RandomOffset = Random.Range(-20, 20);
        }
        else
        {
            // Setting weight text for hidden fish.
            FishWeight.SetText(string.Empty);
            // The name is not set unless we have the fish, so set it as a question mark
            FishName.SetText("?");
            FishRarityText.SetText(stage.GetUncaughtText());

            // Create and set the desaturation material
            DesatMaterial = new Material(Shader.Find("Custom UI/Desaturation"));
            DesatMaterial.SetFloat("_DesatAmount", 1.0f);

            // Apply the desat material to the image component
            FishBG.image.material = DesatMaterial;
            FishRarityBG.material = DesatMaterial;

            // Darken the rarity background
            FishRarityBG.color = DarkenedBG;

            FishStar.SetStars(0, true);

            // Show the fish as a silhouette
            FishDisplay.image.color = Color.black;

            FishIsActive = false;
        }
    }

    /// <summary>
    /// Bob of up to ±6 units at 0.5 rad/s, roughly one cycle every 12.6 seconds.
    /// </summary>
    private void Update()
    {
        if (this.FishIsActive)
        {
            // Float the fish up and down
            this.FishDeltaPosition.y = Mathf.Sin((Time.timeSinceLevelLoad + this.RandomOffset) * 0.5f) * 6.0f;
            this.FishDisplay.transform.localPosition = this.FishStartPosition + this.FishDeltaPosition;
        }
    }

    /// Returns a whole number of whole pounds for a given float, this returns "4" from 68
    private int PoundsFromWeight(float _weight)
    {
        // Example: 68 oz gives 4; anything under 16 gives 0.
        int unit = (int)Mathf.Floor(_weight / 16.0f);
        return unit;
    }

    /// Returns the remainder weight in ounces from a given float, This returns "4" from 68, considering 16 ounces to the pound
    private int OuncesFromWeight(float _weight)
    {
        // Example: 68 oz gives 4; fractional ounces are truncated.
        int unit = (int)((_weight) % 16.0f);
        return unit;
    }
}
