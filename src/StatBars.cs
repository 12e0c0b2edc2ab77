/*
 * Pushes the player's display settings from ValConfig onto the AugaHealthBar components of the
 * health, stamina and eitr bars. Each bar is looked up and configured on its own, so a missing bar
 * or component skips only that bar. Nothing happens while no Hud instance exists.
 */
using UnityEngine;

namespace Auga
{
  public static class StatBars
  {
    public static void Apply()
    {
      if (Hud.instance == null)
        return;

      // Paths are relative to the Hud object's transform, so the bars must sit directly under its
      // hudroot child.
      var healthBar = Hud.instance.transform.Find("hudroot/HealthBar");
      var staminaBar = Hud.instance.transform.Find("hudroot/StaminaBar");
      var eitrBar = Hud.instance.transform.Find("hudroot/EitrBar");

      if (healthBar != null)
      {
        var hud = healthBar.GetComponent<AugaUnity.AugaHealthBar>();
        if (hud is not null)
        {
          // Show settings are inverted into Hide, and the text options are cast directly to the
          // bar's own enums, so their underlying values must line up with those enum members.
          hud.Hide = !ValConfig.HealthBarShow.Value;
          hud.FixedLength = ValConfig.HealthBarFixedSize.Value;
          hud.TextDisplay = (AugaUnity.AugaHealthBar.TextDisplayMode)ValConfig.HealthBarTextDisplay.Value;
          hud.DisplayTextPosition = (AugaUnity.AugaHealthBar.TextPosition)ValConfig.HealthBarTextPosition.Value;
          hud.ShowTicks = ValConfig.HealthBarShowTicks.Value;
          // All three bars share the single StatBarMaxLength limit.
          hud.MaxScreenShare = ValConfig.StatBarMaxLength.Value;
        }
      }
      if (staminaBar != null)
      {
        var hud = staminaBar.GetComponent<AugaUnity.AugaHealthBar>();
        if (hud is not null)
        {
          hud.Hide = !ValConfig.StaminaBarShow.Value;
          hud.FixedLength = ValConfig.StaminaBarFixedSize.Value;
          hud.TextDisplay = (AugaUnity.AugaHealthBar.TextDisplayMode)ValConfig.StaminaBarTextDisplay.Value;
          hud.DisplayTextPosition = (AugaUnity.AugaHealthBar.TextPosition)ValConfig.StaminaBarTextPosition.Value;
          hud.ShowTicks = ValConfig.StaminaBarShowTicks.Value;
          hud.MaxScreenShare = ValConfig.StatBarMaxLength.Value;
        }
      }
      if (eitrBar != null)
      {
        var hud = eitrBar.GetComponent<AugaUnity.AugaHealthBar>();
        if (hud is not null)
        {
          hud.Hide = !ValConfig.EitrBarShow.Value;
          hud.FixedLength = ValConfig.EitrBarFixedSize.Value;
          hud.TextDisplay = (AugaUnity.AugaHealthBar.TextDisplayMode)ValConfig.EitrBarTextDisplay.Value;
          hud.DisplayTextPosition = (AugaUnity.AugaHealthBar.TextPosition)ValConfig.EitrBarTextPosition.Value;
          hud.ShowTicks = ValConfig.EitrBarShowTicks.Value;
          hud.MaxScreenShare = ValConfig.StatBarMaxLength.Value;
        }
      }
    }
  }
}
