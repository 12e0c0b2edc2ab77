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
        var bar = healthBar.GetComponent<AugaUnity.AugaHealthBar>();
        if (bar is not null)
        {
          // Show settings are inverted into Hide.
          bar.Hide = !ValConfig.HealthBarShow.Value;
          bar.FixedLength = ValConfig.HealthBarFixedSize.Value;
          bar.TextDisplay = ValConfig.HealthBarTextDisplay.Value;
          bar.DisplayTextPosition = ValConfig.HealthBarTextPosition.Value;
          bar.ShowTicks = ValConfig.HealthBarShowTicks.Value;
          // All three bars share the single StatBarMaxLength limit.
          bar.MaxScreenShare = ValConfig.StatBarMaxLength.Value;
        }
      }
      if (staminaBar != null)
      {
        var bar = staminaBar.GetComponent<AugaUnity.AugaHealthBar>();
        if (bar is not null)
        {
          bar.Hide = !ValConfig.StaminaBarShow.Value;
          bar.FixedLength = ValConfig.StaminaBarFixedSize.Value;
          bar.TextDisplay = ValConfig.StaminaBarTextDisplay.Value;
          bar.DisplayTextPosition = ValConfig.StaminaBarTextPosition.Value;
          bar.ShowTicks = ValConfig.StaminaBarShowTicks.Value;
          bar.MaxScreenShare = ValConfig.StatBarMaxLength.Value;
        }
      }
      if (eitrBar != null)
      {
        var bar = eitrBar.GetComponent<AugaUnity.AugaHealthBar>();
        if (bar is not null)
        {
          bar.Hide = !ValConfig.EitrBarShow.Value;
          bar.FixedLength = ValConfig.EitrBarFixedSize.Value;
          bar.TextDisplay = ValConfig.EitrBarTextDisplay.Value;
          bar.DisplayTextPosition = ValConfig.EitrBarTextPosition.Value;
          bar.ShowTicks = ValConfig.EitrBarShowTicks.Value;
          bar.MaxScreenShare = ValConfig.StatBarMaxLength.Value;
        }
      }
    }
  }
}
