/*
 * Keeps each food's full time, reported when the local player eats it, so the food panels can show
 * how much of it is left. Foods of one name share their full time.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Auga
{
    public static class FoodDuration
    {
        private static readonly Dictionary<string, float> FullTime = new Dictionary<string, float>();

        public static void Eaten(Player.Food food) => FullTime[food.m_item.m_shared.m_name] = food.m_time;

        /// <summary>The share of the food's time left, 1 for a food whose meal was never reported.</summary>
        public static float Remaining(Player.Food food) =>
            FullTime.TryGetValue(food.m_item.m_shared.m_name, out float full) && full > 0f ? Mathf.Clamp01(food.m_time / full) : 1f;
    }
}
