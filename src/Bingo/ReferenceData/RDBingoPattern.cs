/*
 * Reference-data record holding a bingo pattern as a list of strings, keyed by the reference
 * passed to the constructor.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Velrilix.Library.ReferenceData;

namespace Bingo.ReferenceData
{
    [Group("Stage")]
    public class RDBingoPattern : BaseEntityDocument
    {

        public List<string> pattern;
        public RDBingoPattern(string _ref)
        {
            reference = _ref;
        }


    }
}
