using UnityEngine;

namespace RacingGameKit
{
    /// <summary>
    /// Represents a checkpoint racing game item.
    /// </summary>
    [ExecuteInEditMode]
    [AddComponentMenu("Racing Game Kit/CheckPoints/CheckPoint Item")]
    public class CheckPointItem : ItemBase
    {
        /// <summary>
        /// Checkpoint time in seconds.
        /// </summary>
        public float CheckpointTime = 0;

        /// <summary>
        /// Not supported in current realise.
        /// </summary>
        public float CheckpointBonus = 0;

        /// <summary>
        /// Gizmos draw only in the editor; Unity looks up the icon file in the Gizmos folder.
        /// </summary>
        void OnDrawGizmos()
        {
            Gizmos.DrawIcon(transform.position, "icon_checkpoint.tif");
        }
    }
}
