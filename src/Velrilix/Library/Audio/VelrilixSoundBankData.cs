/*
 * Builds a map from a sound bank name to its sound event names, taking both from enum types: the
 * enum's type name is the key and its member names are the list. GetSoundBankInfo seeds a fresh
 * map from the Generic enum and can be overridden. AddSoundBankInfo merges further enums into a
 * caller's map, sorting and dropping duplicates when the key is already there.
 */
using System;
using System.Collections.Generic;

namespace Velrilix.Library.Audio
{ 
    [System.Serializable]
    public partial class VelrilixSoundBankData
    {
            public VelrilixSoundBankData()
            { }

            /// <summary>
            /// Override this function to set the name of the soundbank
            /// to be used as the Key and list the SoundEvents 
            /// </summary>
            public virtual Dictionary<string, List<string>> GetSoundBankInfo()
            {
                // The key is the enum's simple type name, so the map returned here has exactly one
                // entry, named after Generic.
                var name = typeof(Generic).Name;
                var ary = Enum.GetNames(typeof(Generic));
                var dict = new Dictionary<string,List<string>>();
                var list = new List<string>();
                if (ary != null)
                {
                    list.AddRange(ary); 
                }
                dict.Add(name, list);
                return dict;
            }

            /// <summary>
            /// Adds the sound bank info.
            /// </summary>
            /// <returns><c>true</c>, if sound bank info was added, <c>false</c> otherwise.</returns>
            /// <param name="dict">Dict.</param>
            /// <param name="enumType">Enum type.</param>
            public bool AddSoundBankInfo(Dictionary<string, List<string>> dict, Type enumType)
            {
                var name = enumType.Name;
                var addList = new List<string>();
                addList.AddRange(Enum.GetNames(enumType));
                // A null map gets nothing added and reports false.
                if (dict == null)
                {
                    return false;
                }
                if (dict.ContainsKey(name))
                {
                    var currList = dict[name];
                    var currCount = currList.Count;
                    currList.AddRange(addList);
                    // Sorting puts equal names side by side, so the loop below drops duplicates by
                    // comparing each name only with the last one kept. For example, existing [B,
                    // A] plus enum names [A, C] sorts to [A, A, B, C] and keeps [A, B, C].
                    currList.Sort();
                    if (currList.Count > 0)
                    {
                        var prevItem = currList[0];

                        addList.Clear();
                        addList.Add(currList[0]);
                        for (var i = 1; i < currList.Count; i++)
                        {
                            if (currList[i] == prevItem)
                            {
                                //omit duplicate
                                continue;
                            }
                            addList.Add(currList[i]);
                            prevItem = currList[i];
                        }
                        // The deduplicated list replaces the stored one, and the result is true
                        // only if the count changed. In the example above, 2 names become 3, so it
                        // returns true; adding only names already present returns false.
                        dict[name] = addList;
                        return (addList.Count != currCount);
                    }
                    else
                    {
                        // Reached only when both the stored list and the enum's names are empty.
                        return false;
                    }
                }


                // For a new key, the names go in unsorted, in the order Enum.GetNames returns
                // them.
                dict.Add(name, addList);
                return true;
            }
    }
}
