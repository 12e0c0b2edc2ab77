/*
 * The plug-in's colours for floating damage and heal numbers.
 */
using UnityEngine;

namespace Auga
{
    /// <summary>
    /// Every colour here is built with three arguments, so alpha is 1. Program prints each floating
    /// text's colour, and those values can be checked against these.
    /// </summary>
    public static class Colors
    {
        public static readonly Color Healing = new Color(0.45f, 0.82f, 0.34f);
        public static readonly Color PlayerDamage = new Color(0.91f, 0.29f, 0.25f);
        public static readonly Color PlayerNoDamage = new Color(0.6f, 0.6f, 0.6f);
        public static readonly Color NormalDamage = new Color(0.96f, 0.93f, 0.86f);
        public static readonly Color ResistDamage = new Color(0.62f, 0.66f, 0.8f);
        public static readonly Color WeakDamage = new Color(1f, 0.82f, 0.26f);
        public static readonly Color ImmuneDamage = new Color(0.45f, 0.45f, 0.45f);
        public static readonly Color TooHard = new Color(0.78f, 0.56f, 0.36f);
    }
}
