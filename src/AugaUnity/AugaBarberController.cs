/*
 * Drives the plug-in's barber screen. Instance is the controller that woke last. It previews the
 * local player, taking whoever that is when it has none; ResetLocalPlayer drops the one it has,
 * so after a respawn it takes the new local player.
 */
using UnityEngine;

namespace AugaUnity
{
    public class AugaBarberController : MonoBehaviour
    {
        public static AugaBarberController Instance;

        public Player LocalPlayer { get; private set; }

        private void Awake() => Instance = this;

        private void Update()
        {
            if (LocalPlayer == null)
            {
                LocalPlayer = Player.m_localPlayer;
            }
        }

        public void ResetLocalPlayer() => LocalPlayer = null;
    }
}
