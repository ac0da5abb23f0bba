/*
 * Provides random selection built on UnityEngine.Random: uniform picks from a list, weighted picks
 * that return an index or an item, and a uniform point inside a Bounds. The weighted methods share
 * one scheme. They sum the weights of accepted entries, scale Random.value by that total to get a
 * cursor, then walk the entries subtracting each weight until the cursor falls below the current
 * one. The IEnumerable variants walk their inputs twice, so the sequences must yield the same
 * values on each pass; the Optimized variants index IList inputs instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Branevia.Utilities
{
    public static class RandomTools
    {
        /// <summary>
        /// Returns default(T) for a null or empty list; with a predicate it picks among the matching
        /// items and falls back to the last item when none matches.
        /// </summary>
        public static T GetRandomItem<T>(this IList<T> p_list, Predicate<T> p_condition = null)
        {
            if (p_list == null || p_list.Count == 0)
            {
                return default(T);
            }

            if (p_condition == null)
            {
                // Range with int bounds excludes the maximum, so the index runs 0..Count-1.
                return p_list[UnityEngine.Random.Range(0, p_list.Count)];
            }

            return GetRandomItemWithPredicate(p_list, p_condition);
        }

        /// <summary>
        /// Each matching item owns one slot of a range as long as the number of matches; rejected
        /// items own none. With 2 matches of 4 items, the target lies in 0..2.
        /// </summary>
        private static T GetRandomItemWithPredicate<T>(IList<T> p_list, Predicate<T> p_condition)
        {
            int matches = 0;
            for (int i = 0; i < p_list.Count; i++)
            {
                if (p_condition(p_list[i]))
                {
                    matches++;
                }
            }

            // Traced: 3 matches and Random.value 0.5 give 1.5. The first match holds 1, which is
            // below 1.5, so the step grows to 2 and the second match is returned.
            float randomValue = UnityEngine.Random.value * matches;
            float step = 1f;
            float totalSteps = step;

            for (int i = 0; i < p_list.Count; i++)
            {
                if (p_condition(p_list[i]))
                {
                    if (totalSteps >= randomValue)
                    {
                        return p_list[i];
                    }

                    totalSteps += step;
                }
            }

            // Reached only when no item matches.
            return p_list[p_list.Count - 1];
        }

        /// <summary>
        /// Forwards with no activity flags and no predicate; items pair with weights by position.
        /// </summary>
        public static T GetRandomItemFromWeightedList<T>(IEnumerable<T> p_list, IEnumerable<float> p_weights)
        {
            return GetRandomItemFromWeightedList(p_list, p_weights, null, null);
        }

        public static T GetRandomItemFromWeightedList<T>(IEnumerable<T> p_list, IEnumerable<float> p_weights, Predicate<T> p_condition)
        {
            return GetRandomItemFromWeightedList(p_list, p_weights, null, p_condition);
        }

        /// <summary>
        /// Forwards with only the activity flags; a false flag excludes the item at the same
        /// position.
        /// </summary>
        public static T GetRandomItemFromWeightedList<T>(IEnumerable<T> p_list, IEnumerable<float> p_weights, IEnumerable<bool> p_itemIsActive)
        {
            return GetRandomItemFromWeightedList(p_list, p_weights, p_itemIsActive, null);
        }

        /// <summary>
        /// Traced: weights {1, 3} give a total of 4. Random.value 0.5 makes the cursor 2, which is
        /// not below 1, so it drops to 1 and index 1 is returned. An empty sequence returns 0.
        /// </summary>
        public static int GetRandomIndexFromWeights(IEnumerable<float> p_weights)
        {
            float totalWeight = 0f;
            foreach (float weight in p_weights)
            {
                totalWeight += weight;
            }

            int index = 0;
            using (IEnumerator<float> weightEnumerator = p_weights.GetEnumerator())
            {
                float cursor = totalWeight * UnityEngine.Random.value;

                while (weightEnumerator.MoveNext())
                {
                    float currentWeight = weightEnumerator.Current;
                    if (cursor < currentWeight)
                    {
                        return index;
                    }
                    cursor -= currentWeight;

                    index++;
                }
            }

            return 0;
        }

        public static T GetRandomItemFromWeightedList<T>(IEnumerable<T> p_list, IEnumerable<float> p_weights, IEnumerable<bool> p_itemIsActive, Predicate<T> p_condition)
        {
            IEnumerator<bool> activeEnum = p_itemIsActive == null ? null : p_itemIsActive.GetEnumerator();

            // Called once per item in each pass. It advances the shared activity enumerator before
            // anything else so flags stay aligned with items, and it calls the predicate only for
            // active items.
            Func<IEnumerator<T>, IEnumerator<bool>, bool> acceptItem = (p_listEnum, p_activeEnum) =>
                {
                    if (activeEnum != null)
                    {
                        activeEnum.MoveNext();
                        if (!activeEnum.Current)
                        {
                            return false;
                        }
                    }

                    if (p_condition != null && !p_condition(p_listEnum.Current))
                    {
                        return false;
                    }

                    return true;
                };

            float totalWeight = 0f;

            using (IEnumerator<T> listEnum = p_list.GetEnumerator())
            using (IEnumerator<float> weightEnum = p_weights.GetEnumerator())
            {
                // Stops at the shorter of items and weights; extra entries in either are ignored.
                while (listEnum.MoveNext() && weightEnum.MoveNext())
                {
                    if (!acceptItem(listEnum, activeEnum))
                    {
                        continue;
                    }

                    totalWeight += weightEnum.Current;
                }
            }

            using (IEnumerator<T> listEnum = p_list.GetEnumerator())
            using (IEnumerator<float> weightEnum = p_weights.GetEnumerator())
            {
                // A fresh activity enumerator restarts the flags at the first item, since the
                // first pass consumed the previous one.
                activeEnum = p_itemIsActive == null ? null : p_itemIsActive.GetEnumerator();

                float cursor = totalWeight * UnityEngine.Random.value;

                while (listEnum.MoveNext() && weightEnum.MoveNext())
                {
                    if (!acceptItem(listEnum, activeEnum))
                    {
                        continue;
                    }

                    float currentWeight = weightEnum.Current;
                    if (cursor < currentWeight)
                    {
                        return listEnum.Current;
                    }
                    cursor -= currentWeight;
                }
            }

            // Reached when no accepted item absorbed the cursor, for example when every item is
            // rejected and the total is 0.
            return default(T);
        }

        /// <summary>
        /// Returns a random point with a uniform distribution from inside the bounds.
        /// </summary>
        public static Vector3 GetPositionInsideBounds(Bounds p_bounds)
        {
            // Each axis is drawn independently from -1..1 and scaled by the extents. With center 0
            // and extents (2, 1, 1), an x draw of 0.5 lands at x = 1.
            Vector3 direction;
            direction.x = UnityEngine.Random.Range(-1f, 1f);
            direction.y = UnityEngine.Random.Range(-1f, 1f);
            direction.z = UnityEngine.Random.Range(-1f, 1f);
            return p_bounds.center + Vector3.Scale(direction, p_bounds.extents);
        }

        /// <summary>
        /// Same walk as GetRandomIndexFromWeights over an indexed list; index always equals i.
        /// </summary>
        public static int GetRandomIndexFromWeightsOptimized(IList<float> p_weights)
        {
            float totalWeight = 0f;
            for (int i = 0; i < p_weights.Count; i++)
            {
                totalWeight += p_weights[i];
            }

            int index = 0;
            float cursor = totalWeight * UnityEngine.Random.value;

            for (int i = 0; i < p_weights.Count; i++)
            {
                float weight = p_weights[i];
                if (cursor < weight)
                {
                    return index;
                }
                cursor -= weight;
            
                index++;
            }

            return 0;
        }

        public static T GetRandomItemFromWeightedListOptimized<T>(IList<T> p_itemList, IList<float> p_weightList, IList<bool> p_isItemActiveList, Predicate<T> p_isValidItem = null)
        {
            // Only the first min(weights, items) entries count, and a non-null activity list needs
            // at least that many entries, indexed alongside them.
            int numberOfItems = Mathf.Min(p_weightList.Count, p_itemList.Count);
            float totalWeight = 0f;
            for (int i = 0; i < numberOfItems; i++)
            {
                // The filter runs in both passes, so the predicate must give the same answer each
                // time for the total to match the walk.
                if ((p_isItemActiveList != null && !p_isItemActiveList[i]) || (p_isValidItem != null && !p_isValidItem(p_itemList[i])))
                {
                    continue;
                }
                totalWeight += p_weightList[i];
            }

            // Traced: weights {1, 2, 3} with the second item inactive total 4. Random.value 0.6
            // gives a cursor of 2.4, and the first item lowers it to 1.4. The second item is
            // skipped, and the third is returned because 1.4 is below 3.
            float cursor = totalWeight * UnityEngine.Random.value;
            for (int i = 0; i < numberOfItems; i++)
            {
                if ((p_isItemActiveList != null && !p_isItemActiveList[i]) || (p_isValidItem != null && !p_isValidItem(p_itemList[i])))
                {
                    continue;
                }

                float weight = p_weightList[i];
                if (cursor < weight)
                {
                    return p_itemList[i];
                }
                cursor -= weight;
            }

            return default(T);
        }
    }
}
