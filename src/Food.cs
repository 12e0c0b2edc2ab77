/*
 * Shows the remaining time of each eaten food on the HUD and reports fresh meals. The EatFood
 * postfix runs after other patches and only for the local player's successful eats; it passes
 * FoodDuration each food entry whose shared name matches the item. HudFoodTimer is cloned from a
 * text template into a food panel. Each frame it reads the food at its panel's index and shows the
 * time left, pulsing when under a minute.
 */
using System.Collections.Generic;
using System.Linq;
using AugaUnity;
using HarmonyLib;
using JetBrains.Annotations;
using TMPro;
using UnityEngine;

namespace Auga
{
    /// <summary>
    /// After a successful eat by the local player, the matching food is resolved by name and reported as eaten.
    /// </summary>
    [HarmonyPatch(typeof(Player), nameof(Player.EatFood))]
    public static class Player_EatFood_Patch
    {
        [UsedImplicitly]
        [HarmonyPriority(Priority.Last)]
        public static void Postfix(Player __instance, ItemDrop.ItemData item, bool __result)
        {
            if (!__result || __instance != Player.m_localPlayer || item == null)
            {
                return;
            }

            // Every entry with the same name is reported, not just the first match.
            foreach (Player.Food food in __instance.m_foods)
            {
                if (food.m_item.m_shared.m_name == item.m_shared.m_name)
                {
                    FoodDuration.Eaten(food);
                }
            }
        }
    }

    /// <summary>
    /// The remaining time above a food panel: seconds in the last minute, whole minutes rounded up before that.
    /// </summary>
    public class HudFoodTimer : MonoBehaviour
    {
        private PlayerPanelFoodController _panel;
        private TMP_Text _text;
        private Color _color;
        /// <summary>
        /// The cache holds seconds as positive numbers and minutes as negative ones, so a switch
        /// between units is always seen as a change. For example, 1s and 1m never compare equal.
        /// </summary>
        private int _shown = -1;

        public static void Create(Transform foodPanel, TMP_Text template)
        {
            PlayerPanelFoodController panel = foodPanel.GetComponent<PlayerPanelFoodController>();
            if (panel == null || template == null)
            {
                return;
            }

            GameObject timeObj = Object.Instantiate(template.gameObject, foodPanel, false);
            timeObj.name = "TimeText";
            RectTransform timeRT = (RectTransform)timeObj.transform;
            // Anchored at the panel's bottom centre, 3 units up, in a 60×20 box; the text starts
            // disabled until Update finds a food for the panel.
            timeRT.anchorMax = timeRT.anchorMin = new Vector2(.5f, 0f);
            timeRT.pivot = new Vector2(.5f, .5f);
            timeRT.anchoredPosition = new Vector2(0f, 3f);
            timeRT.sizeDelta = new Vector2(60f, 20f);

            HudFoodTimer timer = timeObj.AddComponent<HudFoodTimer>();
            timer._panel = panel;
            timer._text = timeObj.GetComponent<TMP_Text>();
            timer._text.raycastTarget = false;
            // The template's colour is kept as the base, so the pulsing alpha never builds up from
            // frame to frame.
            timer._color = timer._text.color;
            timer._text.enabled = false;
        }

        private void Update()
        {
            Player player = Player.m_localPlayer;
            List<Player.Food> foods = player != null ? player.GetFoods() : null;
            // Hidden when the setting is off, when there is no local player, or when fewer foods
            // are active than this panel's index.
            bool show = ValConfig.FoodTimeOnHud.Value && foods != null && _panel.Index < foods.Count;
            if (_text.enabled != show)
            {
                _text.enabled = show;
            }

            if (!show)
            {
                return;
            }

            // The stored time is divided by the food rate, with 0.01 as a floor against division
            // by zero. At a rate of 1, 125 left gives ceil(2.08) = 3 and shows "3m", while 59.7
            // shows "59s".
            float remaining = foods[_panel.Index].m_time / Mathf.Max(Game.m_foodRate, 0.01f);
            bool seconds = remaining < 60f;
            int display = seconds ? Mathf.FloorToInt(remaining) : -Mathf.CeilToInt(remaining / 60f);
            if (display != _shown)
            {
                _shown = display;
                _text.text = seconds ? display + "s" : -display + "m";
            }

            Color color = _color;
            if (seconds)
            {
                // Under a minute the alpha follows a sine of game time, so the text blinks; over a
                // minute it keeps the template's alpha.
                color.a = 0.4f + Mathf.Sin(Time.time * 10f) * 0.6f;
            }
            _text.color = color;
        }
    }
}
