/*
 * Picks a reward by two weighted draws. The first chooses a BaitItemList from m_possibleItems by
 * m_weight, and the second chooses an item in that list by its Weight. The item's name and weight
 * are then wrapped in a Reward. GetAllSpecialObjectItems looks each listed item name up in the
 * catalog and returns the entries it finds.
 */
using System.Collections.Generic;
using Velrilix.Framework.Casual;
using UnityEngine;
using Velrilix.Library.ReferenceData;
using System.Xml.Serialization;
using System;
using Bingo.ReferenceData;


public class SpecialObjectDistributor
{
    public string m_type = "standard";
    public int m_unlockBetAmount;
    public string m_imagePath = "Assets/Sprites/baitbetter.png";
    public List<BaitItemList> m_possibleItems = new List<BaitItemList>();
    public class BaitItemList{
        public BaitItemList(float weight){m_weight = weight;}
        public float m_weight;
        public List<SpecialObjectItemDefinition> m_itemList = new List<SpecialObjectItemDefinition>();
        /// <summary>
        /// Builds running totals and returns the first item whose total reaches the draw. Weights 1
        /// and 3 give totals 1 and 4, and a draw of 2.5 picks the second item. An empty list gives
        /// null.
        /// </summary>
        public SpecialObjectItemDefinition GetRandomItem()
        {
            List<KeyValuePair<float,SpecialObjectItemDefinition>> weightedItemList = new List<KeyValuePair<float, SpecialObjectItemDefinition>>();
            float totalWeight = 0;
            foreach(var item in m_itemList)
            {
                totalWeight+=item.Weight;
                weightedItemList.Add(new KeyValuePair<float, SpecialObjectItemDefinition>(totalWeight,item));
            }
            float randomWeight = UnityEngine.Random.Range(.001f,totalWeight-.001f);
            for(int i =0;i< weightedItemList.Count;i++)
            {
                if(weightedItemList[i].Key>= randomWeight) return weightedItemList[i].Value;    
            }
            return null;
        }
        public class SpecialObjectItemDefinition
        {
            public string ItemName = string.Empty;
            public float Weight;
        }
    }

    /// <summary>
    /// Draws from 0 to just under the total and walks the groups by running sum. Groups weighted 2
    /// and 8 pick the first for a draw of 1.5 and the second for 5. An empty m_possibleItems yields
    /// null.
    /// </summary>
    public Reward ChooseSpecialItem()
    {
        BaitItemList itemGroup = null;

        float totalWeight = TotalWeight();
        float weight = UnityEngine.Random.Range(0f,totalWeight-.001f);
        float sumOfWeights = 0f;
        for(int i = 0;i<m_possibleItems.Count;i++)
        {
            sumOfWeights +=m_possibleItems[i].m_weight;
            if(weight<= sumOfWeights)
            {
                itemGroup = m_possibleItems[i];     
                break;
            }
        }        
        if (itemGroup == null)
        {
            return null;
        }
                
        // GetRandomItem returns null for an empty group, and then no reward is picked.
        var itemDef = itemGroup.GetRandomItem();
        if (itemDef == null)
        {
            return null;
        }

        Reward reward = new Reward(itemDef.ItemName,1,1,1,1,itemDef.Weight);
        return reward;
    }

    public List<RDSpecialObjectItem> GetAllSpecialObjectItems()
    {
        List<RDSpecialObjectItem> items = new List<RDSpecialObjectItem>();
        // Returns an empty list without BingoPop. Names missing from the catalog are skipped, and
        // a name listed twice is added twice.
        if (BingoPop.Get()==null) return items;
        foreach(var itemGroup in m_possibleItems)
        {
            foreach (var item in itemGroup.m_itemList)
            {
                var specialObjectItem = BingoPop.Get().Catalogs.GetSpecialObjectItem(item.ItemName);
                if (specialObjectItem != null)
                {
                    items.Add(specialObjectItem);
                }
            }
        }
        return items;
    }

    private float TotalWeight()
    {
        float totalWeight = 0f;
        for (int i = 0; i < m_possibleItems.Count; i++)
        {
            totalWeight+=m_possibleItems[i].m_weight;
        }
        return totalWeight;
    }
}
