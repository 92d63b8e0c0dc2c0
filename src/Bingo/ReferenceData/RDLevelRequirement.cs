/*
 * Maps a level to the XP it requires.
 */
using Newtonsoft.Json;

using Velrilix.Library.ReferenceData;

namespace  Bingo.ReferenceData
{
    public class RDLevelRequirement : BaseEntityDocument 
    {
		public int XP;
        public int Level;
        
        /// <summary>
        /// Chosen by Newtonsoft.Json. It sets Level and XP to 0 until the serializer fills them
        /// from the data.
        /// </summary>
        [JsonConstructor]
        public RDLevelRequirement(string _ref)
            : this(_ref, 0, 0)
        { }
            
        public RDLevelRequirement(string _refName, int _level, int _xp)
        {
            reference = _refName;
            Level = _level;
            XP = _xp;
        }
    }
}
