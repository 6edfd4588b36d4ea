/*
 * Each frame picks the front axle's maximum steering angle from the car's speed, using a smaller
 * limit above SteerSwitchSpeed km/h, and reapplies the wheel parameters.
 */
using UnityEngine;

public class WelmeniaPlayerSteering : MonoBehaviour
{

    Axles AxleComponent;
    CarDynamics CarDynamicsComponent;

    private float CarSpeed;

    public float maxAngleMultiplayer = 1.0f;

    public float SlowMaxSteering = 25.0f;
    public float FastMaxSteering = 5.0f;
    public float SteerSwitchSpeed = 50.0f;



    void Start()
    {
        AxleComponent = (transform.GetComponent(typeof(Axles)) as Axles);
        CarDynamicsComponent = (transform.GetComponent(typeof(CarDynamics)) as CarDynamics);
    }

    void Update()
    {
		// m/s times 3.6 gives km/h, rounded; e.g. 20 m/s is 72, above the default 50, so the limit
		// becomes 5 times maxAngleMultiplayer.
		CarSpeed = Mathf.Round(rigidbody.velocity.magnitude * 3.6f);

        if (CarSpeed > SteerSwitchSpeed)
        {
            AxleComponent.frontAxle.maxSteeringAngle = FastMaxSteering * maxAngleMultiplayer;
            CarDynamicsComponent.SetWheelsParams();
        }
        else
        {
            AxleComponent.frontAxle.maxSteeringAngle = SlowMaxSteering * maxAngleMultiplayer;
            CarDynamicsComponent.SetWheelsParams();
        }
    }
}
