/*
 * Fills each point-of-interest image on a map with a random sprite or hides it, using a
 * caller-supplied System.Random so that the same seed gives the same layout. In map mode SetPOIs
 * first picks indices that must stay visible. It then walks every slot once, and each slot is
 * either cleared or given a sprite path built from a two-digit asset number.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class POIController : MonoBehaviour
{
    public BPDynamicImage[] myPOIs;
    public bool UseWaves;
    int AssetCount;
    const string MapAssetsLocation = "Assets/Bundles/Auto/Sprites/Pirates/MapPieces/map-asset";
    const string WaveAssetsLocation = "Assets/Bundles/Auto/Sprites/Pirates/WavePieces/wave_asset";
    /// <summary>
    /// Number of slots picked in map mode to be shown whatever the coin flip below gives.
    /// </summary>
    const int ForceCount = 5;

    public void SetPOIs(System.Random _random)
    {
        List<int> Forced = new List<int>();
        List<int> PreCountered = new List<int>();

        if (UseWaves)
        {
            AssetCount = 6;
        }
        else
        {
            AssetCount = 31;

            for (int i = 0; i < ForceCount; i++)
            {
                int _random_index = _random.Next(0, myPOIs.Length);
                while (Forced.Contains(_random_index))
                {
                    _random_index = _random.Next(0, AssetCount);
                }

                Forced.Add(_random_index);
            }
        }

        for (int i = 0; i < myPOIs.Length; i++)
        {
            // Slots outside Forced are hidden about half the time; only NextDouble above 0.5 hides
            // them.
            if (!(Forced.Contains(i)) && _random.NextDouble() > 0.5)
            {
                var _image = myPOIs[i];

                _image.image.color = Color.clear;
            }
            else
            {
                // Next excludes its upper bound, so map mode draws 1 to 30 and wave mode draws 1
                // to 5. The retry loop keeps map numbers distinct, while wave numbers may repeat.
                int _asset_number = _random.Next(1, AssetCount);
                while (PreCountered.Contains(_asset_number) && !UseWaves)
                {
                    _asset_number = _random.Next(1, AssetCount);
                }
                PreCountered.Add(_asset_number);
                string _string_number = _asset_number.ToString();
                // Example: 7 becomes "07", which gives ".../map-asset07.png" below.
                _string_number = _string_number.PadLeft(2, '0');
                if (UseWaves)
                {
                    _string_number = WaveAssetsLocation + _string_number;
                }
                else
                {
                    _string_number = MapAssetsLocation + _string_number;
                }

                myPOIs[i].SetBaseSprite(_string_number + ".png");
                myPOIs[i].image.color = Color.white;
            }
        }
    }
}
