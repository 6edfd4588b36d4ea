/*
 * An empty component with an editor menu entry that runs in edit mode.
 */
using UnityEngine;

namespace RacingGameKit
{
    [AddComponentMenu("Racing Game Kit/CheckPoints/CheckPoint Manager")]
    [ExecuteInEditMode]
    public class CheckPointManager : MonoBehaviour
    {
        public CheckPointManager()
        {

        }
    }
}
