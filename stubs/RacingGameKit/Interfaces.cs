// Stand-in for the Racing Game Kit's small shared types (the kit is not available here): the road
// position enum, the checkpoint item base, the racer and car controller interfaces and the racer helper.
using UnityEngine;

namespace RacingGameKit
{
    public enum eAIRoadPosition { UnKnown }

    public class ItemBase : MonoBehaviour { }
}

namespace RacingGameKit.Interfaces
{
    // a car the kit's race tracking can follow
    public interface IRGKRacer { }

    // a car input the kit's AI driver steers: Racer_Register feeds it every frame while it is enabled
    public interface IRGKCarController
    {
        void ApplyDrive(float Throttle, float Brake, bool HandBrake);
        void ApplySteer(float Steer);
        bool IsBraking { set; }
    }
}

namespace RacingGameKit.Racers
{
    public static class RGK_Racer_Helper
    {
        // makes sure the car carries the racer registration that the race tracking reads
        public static void HelperInit(Transform racer)
        {
            if (racer.GetComponent<Racer_Register>() == null)
                racer.gameObject.AddComponent<Racer_Register>();
        }
    }
}
