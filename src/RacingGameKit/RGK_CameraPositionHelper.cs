using UnityEngine;

namespace RacingGameKit
{
    /// <summary>
    /// Holds per-position camera settings as data only; it has no behaviour of its own.
    /// </summary>
    [AddComponentMenu("Racing Game Kit/Camera/RGK Camera Position")]
    public class RGK_CameraPositionHelper : MonoBehaviour
    {
        /// <summary>
        /// Select if back camera position.
        /// </summary>
        public bool BackCamera;

        /// <summary>
        /// Is look to side of car allowed.
        /// </summary>
        public bool AllowLookSides;

        public float FieldOfValue = 60;
    }
}
