using UnityEngine;

namespace Game.Player.Shield {
    /// <summary>
    /// Shield settings asset. MaxLength is compared with the summed segment length of the drawn
    /// line.
    /// </summary>
    [CreateAssetMenu(
        menuName = "LORVIVIO/ShieldConfig",
        fileName = "ShieldConfig")]
    public class PlayerShieldConfig : ScriptableObject {
        /// <summary>
        /// Color gradient of the player's active shield.
        /// </summary>
        public Gradient Gradient;

        /// <summary>
        /// Color gradient of the player's inactive shield (during drawing).
        /// </summary>
        public Gradient InactiveGradient;

        /// <summary>
        /// The maximum length of the shield.
        /// </summary>
        public float MaxLength;
    }
}
