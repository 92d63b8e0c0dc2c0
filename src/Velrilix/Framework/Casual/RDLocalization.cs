/*
 * Reference data record holding one entry's translations keyed by language. A language that has no
 * key in the dictionary has no translation.
 */
using System.Collections.Generic;

namespace Velrilix.Framework.Casual
{
    public class RDLocalization : Velrilix.Library.ReferenceData.BaseEntityDocument
    {
        public enum LanguageKey
        {
            English,
            German,
            Spanish,
            French,
            Italian,
            Japanese,
            Korean,
            PT,
            Russian,
            TR,
            TraditionalChinese,
            SimplifiedChinese
        }

        public Dictionary<LanguageKey, string> translationData = new Dictionary<LanguageKey, string>();
    }
}
