/*
 * Reference data describing a HUD icon: its type, image, text, placement, animation trigger and
 * linked resource. Flags control online-only display, a timer and a background starburst.
 */
using Velrilix.Library.ReferenceData;

namespace Bingo.ReferenceData
{
    [Group("Events")]
    public class RDHudIcon : BaseEntityDocument
    {
        public HudIconType IconType;
        public string IconPath;
        public string IconText;
        public HudIconLocation IconLocation;
        public HudAnimTrigger AnimTrigger;
        public string ResourceReference;
        public bool IsOnlineOnly;
        public bool ShowsTimer;
		public bool ShowBackgroundStarburst;
        
        public RDHudIcon(string _refName)
        {
            reference = _refName;
        }
    }
}
