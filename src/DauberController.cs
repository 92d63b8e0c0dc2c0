/*
 * Resolves a dauber style name to a cached DauberStyle, building it on first request from the
 * catalog item's image and sounds. Unowned styles fall back to the classic dauber when ownership
 * is required.
 */
using System.Collections.Generic;
using Velrilix.Core.Extensions;

using Bingo.ReferenceData;

using Velrilix.Core;

public class DauberController : VelrilixController
{
    private const string DauberSpritePath = "Assets/Bundles/Auto/Sprites/Daubs/";

    private Dictionary<string, DauberStyle> daubers = new Dictionary<string, DauberStyle>();

	public DauberController()
    {
	}

    public DauberStyle GetStyleByName(string name, bool ownershipRequired = true)
    {
        // Example: asking for an unowned style with ownershipRequired true returns the classic
        // style.
        if(BingoPop.Get().Inventory.QuantityOfItem(name) <= 0 && ownershipRequired)
        {
            name = "dauber_classic";
        }
        if(!string.IsNullOrEmpty(name) && daubers.ContainsKey(name))
        {
            return daubers[name];
        }

        RDDauberItem dauberItem = null;
        if(BingoPop.Get() != null)
        {
            dauberItem = BingoPop.Get().Catalogs.GetDauberItem(name);    
        }
        if(dauberItem != null)
        {
            List<string> sounds = new List<string>();
            if(dauberItem.sounds != null)
            {
            foreach(string s in dauberItem.sounds)
                {
                    sounds.Add(s);
                }
            }
            string imgPath = string.Format("{0}{1}.png", DauberSpritePath, dauberItem.image_name);
            daubers.Add(name, new DauberStyle(imgPath, sounds, string.Empty));
        }
        else
        {
            // Names missing from the catalog are cached as an empty style, so later calls skip the
            // lookup.
            daubers.Add(name, new DauberStyle(string.Empty, null, string.Empty));
        }

        return daubers[name];
    }
}
