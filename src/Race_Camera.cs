/*
 * Drives the player's race camera. OnEnable subscribes to the spawn and wreck events. A spawn
 * caches the car's four camera anchors found under "_CameraLocations" and records their spawn
 * poses. changeCamTo then picks a view from the ID stored on the HUD. Each frame, LateUpdate
 * either chases the target anchor with damped yaw and height, or turns in place inside the car.
 * Update widens the field of view with speed, and the peek methods add a yaw offset used by both
 * view modes.
 */
using UnityEngine;
using RacingGameKit;

public class Race_Camera : MonoBehaviour
{
    public Transform target;
    private Camera CameraComponent;

    public bool DisableTargetChange = false;

    /// <summary>
    /// Yaw offset in degrees added to the target's yaw in both modes; the peek methods set it to
    /// 90, -90 or 180, and resetPeek sets it back to 0.
    /// </summary>
    public float CameraAngle = 0;

    public DynamicFoVSettings DynamicFOVSettings;

    // DYNAMIC FOV PRIVATE VARIABLES
    private float NewFov;
    private float SpeedAs;
    private float FovDif;
    private float ActualFov;

    public int LockFPSTo = 30;

    /// <summary>
    /// firstperson takes the value 0.
    /// </summary>
    public enum modetype
    {
        thirdperson = -1,
        firstperson
    };

    public modetype mode = modetype.thirdperson;

    /// <summary>
    /// These defaults are overwritten by changeCamTo on every view switch. The damping values are
    /// multiplied by Time.deltaTime to form the per-frame lerp factor.
    /// </summary>
    public float Distance = 9;
    public float Height = 3;
    public float HeightDamping = 3.5f;
    public float RotationDamping = 2;

    Transform t;

    Transform Car;
    vehicleController carController;
    Rigidbody carRigidbody;
    Transform lookAt_thirdperson;
    /// <summary>
    /// Spawn-time local poses, kept so changeCamTo can put every anchor back before choosing a new
    /// view.
    /// </summary>
    Vector3 thirdperson_base_pos;
    Quaternion thirdperson_base_rot;
    Transform lookAt_bonnet;
    Vector3 bonnet_base_pos;
    Quaternion bonnet_base_rot;
    Transform lookAt_roof;
    Vector3 roof_base_pos;
    Quaternion roof_base_rot;
    Transform lookAt_driver;
    Vector3 driver_base_pos;
    Quaternion driver_base_rot;

    gameManager gm;

    void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable means only an enabled camera reacts to
        // spawns and wrecks.
        Race_Manager.onLocalPlayerSpawned += onLocalPlayerSpawned;
        ArenaManager.OnArenaPlayerCarSpawn += OnArenaCarSpawned;
        ArenaCarController.OnPlayerLost += OnPlayerWrecked;
    }
    void OnDisable()
    {
        Race_Manager.onLocalPlayerSpawned -= onLocalPlayerSpawned;
        ArenaManager.OnArenaPlayerCarSpawn -= OnArenaCarSpawned;
        ArenaCarController.OnPlayerLost -= OnPlayerWrecked;
    }
    void Start()
    {
        t = transform;
        CameraComponent = (Camera)t.GetComponent(typeof(Camera));

        // Registers this camera on the HUD of the object named "Game Manager".
        gm = GameObject.Find("Game Manager").GetComponent<gameManager>();
        gm.HUD.cam = this;
    }

    /// <summary>
    /// If a car is set, changeCamTo(6) replaces this wreck target with the car's third-person
    /// anchor; with no car it returns early and the camera keeps following the wreck.
    /// </summary>
    void OnPlayerWrecked(GameObject wreck)
    {
        target = wreck.transform;
        changeCamTo(6);
    }
    
    void onLocalPlayerSpawned(Transform car)
    {
        // Looked up again so gm is set even if this event arrives before Start.
        gm = GameObject.Find("Game Manager").GetComponent<gameManager>();
        Car = car;

        carController = car.GetComponent<vehicleController>();
        carRigidbody = car.GetComponent<Rigidbody>();

        // Each anchor must exist under this path, or reading its pose below fails.
        lookAt_thirdperson = Car.Find("_CameraLocations/lookAt_thirdperson");
        lookAt_bonnet = Car.Find("_CameraLocations/lookAt_bonnet");
        lookAt_roof = Car.Find("_CameraLocations/lookAt_roof");
        lookAt_driver = Car.Find("_CameraLocations/lookAt_driver");

        thirdperson_base_pos = lookAt_thirdperson.localPosition;
        thirdperson_base_rot = lookAt_thirdperson.localRotation;
        bonnet_base_pos = lookAt_bonnet.localPosition;
        bonnet_base_rot = lookAt_bonnet.localRotation;
        roof_base_pos = lookAt_roof.localPosition;
        roof_base_rot = lookAt_roof.localRotation;
        driver_base_pos = lookAt_driver.localPosition;
        driver_base_rot = lookAt_driver.localRotation;

        // Reapplies the HUD's stored view ID, so the chosen view carries over to the new car.
        changeCamTo(gm.HUD.camID);
    }
    void OnArenaCarSpawned(Transform car)
    {
        // Repeats Start's camera and HUD setup, then caches the car exactly as
        // onLocalPlayerSpawned does.
        t = transform;
        CameraComponent = (Camera)t.GetComponent(typeof(Camera));

        gm = GameObject.Find("Game Manager").GetComponent<gameManager>();
        gm.HUD.cam = this;

        Car = car;

        carController = car.GetComponent<vehicleController>();
        carRigidbody = car.GetComponent<Rigidbody>();

        lookAt_thirdperson = Car.Find("_CameraLocations/lookAt_thirdperson");
        lookAt_bonnet = Car.Find("_CameraLocations/lookAt_bonnet");
        lookAt_roof = Car.Find("_CameraLocations/lookAt_roof");
        lookAt_driver = Car.Find("_CameraLocations/lookAt_driver");

        thirdperson_base_pos = lookAt_thirdperson.localPosition;
        thirdperson_base_rot = lookAt_thirdperson.localRotation;
        bonnet_base_pos = lookAt_bonnet.localPosition;
        bonnet_base_rot = lookAt_bonnet.localRotation;
        roof_base_pos = lookAt_roof.localPosition;
        roof_base_rot = lookAt_roof.localRotation;
        driver_base_pos = lookAt_driver.localPosition;
        driver_base_rot = lookAt_driver.localRotation;

        changeCamTo(gm.HUD.camID);
    }

    // Update is called once per frame
    void Update()
    {
        // No target exists before the first spawn, so all per-frame work is skipped.
        if (target == null)
            return;
        if (DynamicFOVSettings.Enabled == true)
        {
            ProcessFoV();
        }
    }
    void LateUpdate()
    {
        if (target == null)
            return;
        // Chase view. Example: target yaw 30, current yaw 10, RotationDamping 2, deltaTime 0.02
        // gives a factor of 0.04, so the yaw moves to 10.8 this frame.
        if (mode == modetype.thirdperson)
        {
            
            float wantedRotationAngle = target.eulerAngles.y + CameraAngle;
            float wantedHeight = target.position.y + Height;

            float currentRotationAngle = t.eulerAngles.y;
            float currentHeight = t.position.y;

            currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, RotationDamping * Time.deltaTime);
            currentHeight = Mathf.Lerp(currentHeight, wantedHeight, HeightDamping * Time.deltaTime);

            Quaternion currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);

            // Puts the camera Distance behind the target along the damped yaw; at yaw 0 and
            // Distance 5 it sits at target minus (0,0,5).
            Vector3 positionCam = target.position - (currentRotation * Vector3.forward * Distance);

            // Height is damped on its own track, separately from the horizontal offset.
            positionCam.y = currentHeight;

            t.position = positionCam;


            // Aiming after positioning keeps the anchor centred whatever the lag.
            t.LookAt(target);
        }
        if (mode == modetype.firstperson)
        {
            // The camera is parented inside the car here, so local angles are in car space. Only
            // the yaw is damped toward the anchor yaw plus CameraAngle; pitch and roll are copied
            // straight, and position stays where changeCamTo snapped it.
            float currentRotationAngle = Mathf.LerpAngle(t.localEulerAngles.y, target.localEulerAngles.y + CameraAngle, RotationDamping * Time.deltaTime);
            t.localRotation = Quaternion.Euler(target.localEulerAngles.x, currentRotationAngle, target.localEulerAngles.z);
        }
        
      
    }
    void ProcessFoV()
    {
        // Keeps StartSpeed at least 1.
        if (DynamicFOVSettings.StartSpeed < 1)
        {
            DynamicFOVSettings.StartSpeed = 1;
        }

        // Multiplies the speed by 3.6, as from metres per second to km/h.
        SpeedAs = carRigidbody.velocity.magnitude * 3.6f;
        FovDif = (DynamicFOVSettings.MaxFov - DynamicFOVSettings.MinFov);
        if (SpeedAs >= DynamicFOVSettings.StartSpeed)
        {
            // The curve input is (speed - StartSpeed) / MaxSpeed. With defaults at 135 km/h:
            // 115/250 = 0.46; a curve returning 0.46 gives 60 + 10 * 0.46 = 64.6.
            NewFov = DynamicFOVSettings.ActionFovEffectCurve.Evaluate((SpeedAs - DynamicFOVSettings.StartSpeed) / DynamicFOVSettings.MaxSpeed);
            ActualFov = DynamicFOVSettings.MinFov + (FovDif * NewFov);
            CameraComponent.fieldOfView = ActualFov;
        }
        else
        {
            // Below StartSpeed the view stays at MinFov. When enabled, this runs every frame and
            // replaces the 80 set by the first-person views.
            CameraComponent.fieldOfView = DynamicFOVSettings.MinFov;
        }
    }

    void changeCamTo(int ID)
    {
        // Before any spawn the anchors are null, so there is nothing to switch.
        if (Car == null)
            return;
        // Deactivates all anchors and restores their spawn poses, so only the chosen anchor is
        // active and no earlier offsets remain.
        lookAt_thirdperson.gameObject.SetActive(false);
        lookAt_bonnet.gameObject.SetActive(false);
        lookAt_roof.gameObject.SetActive(false);
        lookAt_driver.gameObject.SetActive(false);
        lookAt_thirdperson.localPosition = thirdperson_base_pos;
        lookAt_thirdperson.localRotation = thirdperson_base_rot;
        lookAt_bonnet.localPosition = bonnet_base_pos;
        lookAt_bonnet.localRotation = bonnet_base_rot;
        lookAt_roof.localPosition = roof_base_pos;
        lookAt_roof.localRotation = roof_base_rot;
        lookAt_driver.localPosition = driver_base_pos;
        lookAt_driver.localRotation = driver_base_rot;

        // IDs 0-2 are chase views at distances 3.8, 5 and 6.5, with height 0.2 in arena and
        // otherwise 0.4, 0.6 or 0.8. IDs 3-5 are the bonnet, roof and driver views, and ID 6 is
        // the high chase view used after a wreck. Any other ID leaves all anchors inactive and
        // keeps the previous mode and target.
        switch (ID)
        {

            case 0:
                mode = modetype.thirdperson;
                Distance = 3.8f;
                if (gm.raceMode == RaceType.arena)
                {
                    Height = 0.2f;
                }
                else
                {
                    Height = 0.4f;
                }
                // Unparented so the chase view moves in world space.
                t.parent = null;
                HeightDamping = 20;
                lookAt_thirdperson.gameObject.SetActive(true);
                target = lookAt_thirdperson;
                carController.showGlass();
                break;


            case 1:
                mode = modetype.thirdperson;
                Distance = 5f;
                if (gm.raceMode == RaceType.arena)
                {
                    Height = 0.2f;
                }
                else
                {
                    Height = 0.6f;
                }
                t.parent = null;
                HeightDamping = 20;
                lookAt_thirdperson.gameObject.SetActive(true);
                target = lookAt_thirdperson;
                carController.showGlass();
                break;


            case 2:
                mode = modetype.thirdperson;
                Distance = 6.5f;
                if (gm.raceMode == RaceType.arena)
                {
                    Height = 0.2f;
                }
                else
                {
                    Height = 0.8f;
                }
                t.parent = null;
                HeightDamping = 20;
                lookAt_thirdperson.gameObject.SetActive(true);
                target = lookAt_thirdperson;
                carController.showGlass();
                break;


            case 3:
                mode = modetype.firstperson;
                CameraComponent.fieldOfView = 80;
                Height = 0.8f;
                HeightDamping = 20;
                lookAt_bonnet.gameObject.SetActive(true);
                target = lookAt_bonnet;
                // Parented beside the anchor and snapped to its pose; LateUpdate then only turns
                // it.
                t.parent = target.parent;
                t.position = target.position;
                t.rotation = target.rotation;
                carController.showGlass();
                break;


            case 4:
                mode = modetype.firstperson;
                CameraComponent.fieldOfView = 80;
                Height = 0.8f;
                HeightDamping = 20;
                lookAt_roof.gameObject.SetActive(true);
                target = lookAt_roof;
                t.parent = target.parent;
                t.position = target.position;
                t.rotation = target.rotation;
                carController.showGlass();
                break;


            case 5:
                mode = modetype.firstperson;
                CameraComponent.fieldOfView = 80;
                Height = 0.8f;
                HeightDamping = 20;
                lookAt_driver.gameObject.SetActive(true);
                target = lookAt_driver;
                t.parent = target.parent;
                t.position = target.position;
                t.rotation = target.rotation;
                // Only the driver view hides the glass; case 6 leaves the glass as it was.
                carController.hideGlass();
                break;
            case 6:
                mode = modetype.thirdperson;
                Distance = 5.0f;
                Height = 3f;
                HeightDamping = 20;
                t.parent = null;
                lookAt_thirdperson.gameObject.SetActive(true);
                target = lookAt_thirdperson;
                break;
        }
        
    }

    public void nextCam()
    {
        // Cycles through IDs 0-5, so ID 6 is never reached from here.
        gm.HUD.camID++;
        if (gm.HUD.camID > 5)
        {
            gm.HUD.camID = 0;
        }
        changeCamTo(gm.HUD.camID);
    }
    public void peekRight()
    {
        // In chase mode, the damped yaw turns the camera to the side gradually rather than
        // snapping it.
        CameraAngle = 90;
    }
    public void peekLeft()
    {
        CameraAngle = -90;
    }
    public void peekBack()
    {
        Debug.Log("peekBack()");

        CameraAngle = 180;
    }
    public void resetPeek()
    {
        Debug.Log("resetPeek()");

        CameraAngle = 0;
    }

    /// <summary>
    /// Inspector-editable settings. The curve's output scales the span from MinFov to MaxFov.
    /// </summary>
    [System.Serializable]
    public class DynamicFoVSettings
    {
        public bool Enabled = true;
        public float StartSpeed = 20;
        public float MaxSpeed = 250;
        public float MinFov = 60;
        public float MaxFov = 70;
        public AnimationCurve ActionFovEffectCurve;
    }
}
