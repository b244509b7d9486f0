/*
 * Picks random item data by drawing evenly from a list in which each item appears once per
 * percentage point of its weight. The constructor fills that list. InitGenData spends a budget of
 * 100 points on the configured GenData entries in order. CreateDefaultData then spreads whatever
 * is left over the base colors that no entry configured. GetRandomItemData indexes the list at
 * random, so an item's chance is its share of the entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FruitGarden
{
    public class ItemRandomCreator
    {

        private List<GenData> genList;

        private int colorLimit;

        private List<int> configuredColors;

        private List<BaseItemData> probabilityMap;

        /// <summary>
        /// Six shared base-color items, one for each color 0 to 5, used by every instance for the
        /// default fill, which indexes them by color.
        /// </summary>
        private static BaseItemData[] itemDatas;
        
        static ItemRandomCreator()
        {
            itemDatas = new BaseItemData[6];
            for (int i = 0; i < itemDatas.Length; i++)
            {
                itemDatas[i] = new BaseItemData(ItemType.Base, i, 1);
            }
        }

        public ItemRandomCreator(List<GenData> genList, int colorLimit)
        {
            this.genList = genList;
            this.colorLimit = colorLimit;
            this.configuredColors = new List<int>();
            this.probabilityMap = new List<BaseItemData>();
            InitGenData();
        }

        private void InitGenData()
        {
            // The budget is in percentage points, and each entry adds one list slot per point it
            // uses. Example: entries of 30 and 50 add 30 and 50 slots and leave 20; a later entry
            // of 40 gets only the remaining 20 and drops the budget to 0, and entries after that
            // add nothing.
            int baseProbability = 100;

            configuredColors.Clear();

            probabilityMap.Clear();

            if (genList != null)
            {
                for (int i = 0; i < genList.Count; i++)
                {
                    var genData = genList[i];

                    // One new instance is built for each entry, and that same instance fills all
                    // of the entry's slots.
                    var itemData = new BaseItemData(genData.itemData);

                    if (genData.itemData.id == ItemType.Base)
                    {
                        // Base items whose color is at or above colorLimit are skipped entirely
                        // and take no budget; the others mark their color as configured, so the
                        // default fill leaves that color out.
                        if (genData.itemData.color >= colorLimit) continue;
                        if (!configuredColors.Contains(genData.itemData.color))
                        {
                            configuredColors.Add(genData.itemData.color);
                        }
                    }

                    if (baseProbability >= genData.Probability && genData.Probability > 0)
                    {
                        baseProbability -= genData.Probability;

                        for (int j = 0; j < genData.Probability; j++)
                        {
                            probabilityMap.Add(itemData);
                        }
                    }
                    else if (baseProbability < genData.Probability && baseProbability > 0)
                    {
                        for (int k = 0; k < baseProbability; k++)
                        {
                            probabilityMap.Add(itemData);
                        }
                        baseProbability = 0;
                    }
                }
            }

            // This runs even when genList is null, in which case the whole 100 goes to the default
            // fill.
            CreateDefaultData(baseProbability);
        }

        private void CreateDefaultData(int remain)
        {
            if (genList == null)
            {
                genList = new List<GenData>();
            }

            int perColor = 0;

            // The leftover is split evenly over the unconfigured colors. Example: remain 20,
            // colorLimit 4, color 1 configured: perColor = floor(20 / 3) = 6, so colors 0, 2 and 3
            // get 6 slots each.
            int unconfiguredColors = colorLimit - configuredColors.Count;
            if (unconfiguredColors > 0)
            {
                perColor = Mathf.FloorToInt(((float)remain) / ((float)unconfiguredColors));
            } else
            {
                perColor = Mathf.FloorToInt(((float)remain) / ((float)colorLimit));
            }

            // rem is taken over colorLimit, not over the unconfigured count; when it is nonzero,
            // one more slot is added for every color below colorLimit, configured ones included.
            // Example: remain 10, colorLimit 3, none configured: perColor 3 gives 9 slots, and rem
            // 1 adds 3 more, so the list holds 102 entries.
            int rem = remain % colorLimit;

            for (int i = 0; i < colorLimit; i++)
            {
                if (configuredColors.Contains(i))
                {
                    continue;
                }
                for (int j = 0; j < perColor; j++)
                {
                    probabilityMap.Add(itemDatas[i]);
                }
            }

            if (rem > 0)
            {
                for (int k = 0; k < colorLimit; k++)
                {
                    probabilityMap.Add(itemDatas[k]);
                }
            }
        }

        public BaseItemData GetRandomItemData()
        {
            // Random.Range with int bounds excludes the upper bound, so each entry from 0 to Count
            // - 1 is equally likely.
            int index = UnityEngine.Random.Range(0, probabilityMap.Count);
            return probabilityMap[index];
        }
    }
}
