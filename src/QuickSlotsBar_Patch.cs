/*
 * Harmony postfix on Hud.Awake that makes the quick-slot hotkey bar a MovableHudElement. It
 * carries over the anchor and position from an older ConfigPositionedElement if one is attached,
 * then moves the bar after the food, stat and carry-weight panels so it draws on top of them.
 */
using HarmonyLib;
using JetBrains.Annotations;
using System.Linq;
using UnityEngine;

namespace Auga
{
  [HarmonyPatch(typeof(Hud), nameof(Hud.Awake))]
  public static class QuickSlotsBar_Patch
  {
    private static readonly string[] DrawnAbove = 
    [
      "FoodPanel0", "FoodPanel1", "FoodPanel2", "HealthBar", "StaminaBar", "EitrBar", "CarryWeight"
    ];

    /// <summary>
    /// Priority.Last runs this after other postfixes on Hud.Awake.
    /// </summary>
    [HarmonyPriority(Priority.Last), UsedImplicitly]
    public static void Postfix(Hud __instance)
    {
      var hudRoot = __instance.m_rootObject ? __instance.m_rootObject.transform : null;
      var hotkeyBar = hudRoot?.Find("QuickSlotsHotkeyBar");
      if (hotkeyBar == null)
        return;

      // Defaults kept when no older component exists or its values have another type.
      var anchorConfig = TextAnchor.LowerLeft;
      var positionConfig = new Vector2(216, 74);

      // If a ConfigPositionedElement is present, migrate its settings and remove it
      var migration = hotkeyBar.GetComponents<MonoBehaviour>()
        .FirstOrDefault(c => c != null && c.GetType().Name == "ConfigPositionedElement");
      if (migration != null)
      {
        var t = Traverse.Create(migration);
        if (t.Field("AnchorConfig").Property("Value").GetValue() is TextAnchor a)
          anchorConfig = a;
        if (t.Field("PositionConfig").Property("Value").GetValue() is Vector2 p)
          positionConfig = p;
        Object.Destroy(migration);
      }

      var movable = hotkeyBar.GetComponent<MovableHudElement>();
      if (movable == null)
        movable = hotkeyBar.gameObject.AddComponent<MovableHudElement>();
      movable.Init("QuickSlotsHotkeyBar", anchorConfig, positionConfig.x, positionConfig.y);
      movable.GroupScale = ValConfig.StatBarScale;

      // Force QuickSlot bar to appear in front of the HUD overlaps
      var above = -1;
      foreach (var n in DrawnAbove)
      {
        var other = hudRoot.Find(n);
        if (other != null)
          above = Mathf.Max(above, other.GetSiblingIndex());
      }
      // Later siblings draw on top; e.g. with the highest listed panel at index 5 and the bar at
      // 2, setting the bar to 5 shifts that panel to 4, so the bar follows it.
      if (above > hotkeyBar.GetSiblingIndex())
        hotkeyBar.SetSiblingIndex(above);
    }
  }
}
