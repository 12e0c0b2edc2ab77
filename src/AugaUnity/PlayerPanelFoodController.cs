/*
 * One food panel of the HUD, for the local player's food at Index. Each frame its Bar fills to
 * the share of that food's time left, out of the full time FoodDuration kept when it was eaten.
 */
using Auga;
using UnityEngine;
using UnityEngine.UI;

namespace AugaUnity
{
    public class PlayerPanelFoodController : MonoBehaviour
    {
        public int Index;
        public Image Bar;

        private void Update()
        {
            Player player = Player.m_localPlayer;
            Bar.fillAmount = player != null && Index < player.GetFoods().Count ? FoodDuration.Remaining(player.GetFoods()[Index]) : 0f;
        }
    }
}
