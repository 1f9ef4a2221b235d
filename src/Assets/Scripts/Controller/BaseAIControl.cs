using UnityEngine;

// Driving of the computer's cars (RivalControl, PoliceControl). The subclass picks currentTarget and,
// in AIUpdate, casts its rays and sets hitAngle / isBrake; this class steers the front wheels to the
// target, drives the rear wheels up to maxSpeed (km/h) and keeps the car on the road, the way the
// traffic's VehicleControl does.
public class BaseAIControl : MonoBehaviour {

    public BaseCarControl baseCarControl;
    public Rigidbody _rigidbody;
    public Transform trans;

    public Transform playerTrans;
    public PlayerCarController playerController;
    public Transform mainCamera;

    //drag per local axis (x sideways, y up, z forward)
    public Vector3 dragMultiplier = new Vector3(2f, 5f, 1f);

    public int layerMask1;
    public int layerMask2;

    //ray start points, local to the car
    public Vector3 rayStartPoint_FL = Vector3.zero;
    public Vector3 rayStartPoint_FM = Vector3.zero;
    public Vector3 rayStartPoint_FR = Vector3.zero;

    public Vector3 currentTarget = Vector3.zero;
    public int currentTargetIndex = 0;
    public bool isPlayerTargeted = false;
    public bool isActiveTracking = false;

    //set by the rays
    public bool isBrake = false;
    public float leftDistance = 99999f;
    public float rightDistance = 99999f;
    public float hitDistance = 15f;
    public float hitRotationDistance = 15f;
    public float hitDistanceBrakeCoef = 0f;
    public float hitAngle = 0f;

    //km/h, set by BaseCarControl before Start_Controller
    public float maxSpeed = 100f;

    private class Wheel {
        public WheelCollider collider;
        public Transform graphic;
        public bool steerWheel;
        public bool driveWheel;
        public float spin;
    }
    private Wheel[] wheels = new Wheel[0];

    //gears: top speed of each gear (km/h) and the motor torque it gives
    private const int numberOfGears = 5;
    private float[] gearSpeeds;
    private float[] gearTorques;
    private int currentGear = 0;

    private const float maxMotorTorque = 1800f;
    private const float maxBrakeTorque = 3000f;
    private const float rayBrakeTorque = 500f;
    private const float maxSteerAngle = 30f;
    private const float rotationAngleCoef = 2f;
    private const float rotationSpeedFactorCoef = 0.25f;
    //sideways grip the car may use in a turn (share of gravity), and the slowest it takes a turn (km/h)
    private const float cornerGrip = 0.8f;
    private const float minCornerSpeed = 15f;

    private bool canDrive = false;
    private bool canSteer = false;
    private float currentSpeed = 0f;//km/h, forward
    private float rotationSpeedFactor = 1f;
    private float cornerSpeedLimit = 9999f;//km/h
    private Vector3 tempVector = Vector3.zero;

    //stuck against something: back up for a while
    private float stuckTime = 0f;
    private float reverseTime = 0f;

    void Awake () {
        trans = transform;
        _rigidbody = rigidbody;
    }

    public void SetupWheelColliders () {
        WheelCollider[] colliders = GetComponentsInChildren<WheelCollider>();
        wheels = new Wheel[colliders.Length];
        for(int i = 0; i < colliders.Length; i++){
            Wheel w = new Wheel();
            w.collider = colliders[i];
            string wheelName = colliders[i].transform.name;
            w.graphic = colliders[i].transform.FindChild(wheelName + "Graphic");
            if(w.graphic == null && colliders[i].transform.childCount > 0)
                w.graphic = colliders[i].transform.GetChild(0);
            //front wheels steer, rear wheels drive
            w.steerWheel = wheelName.Equals("flWheel") || wheelName.Equals("frWheel");
            w.driveWheel = wheelName.Equals("rlWheel") || wheelName.Equals("rrWheel");
            wheels[i] = w;
        }
    }

    public void SetupGears () {
        //the gears of the player's car, the last one reaching maxSpeed
        gearSpeeds = PlayerCarController.gearSpeedsFor(maxSpeed, numberOfGears);
        gearTorques = new float[numberOfGears];
        for(int i = 0; i < numberOfGears; i++){
            //low gears pull harder
            gearTorques[i] = maxMotorTorque * (1f - 0.5f * i / (numberOfGears - 1));
        }
        currentGear = 0;
    }

    //ground contact, forward speed and the gear for it
    public void CalculateState () {
        canDrive = false;
        canSteer = false;
        WheelHit wheelHit;
        foreach(Wheel w in wheels){
            if(w.collider.GetGroundHit(out wheelHit)){
                if(w.steerWheel) canSteer = true;
                if(w.driveWheel) canDrive = true;
            }
        }

        currentSpeed = trans.InverseTransformDirection(_rigidbody.velocity).z * 3.6f;

        if(gearSpeeds == null)
            SetupGears();
        currentGear = 0;
        while(currentGear < numberOfGears-1 && Mathf.Abs(currentSpeed) > gearSpeeds[currentGear])
            currentGear++;
    }

    public void updateRotation () {
        if(wheels.Length == 0)
            return;

        tempVector.x = currentTarget.x;
        tempVector.y = trans.position.y;
        tempVector.z = currentTarget.z;

        Vector3 relativePos = trans.InverseTransformPoint(tempVector);
        float targetDistance = relativePos.magnitude;
        float targetDir = targetDistance > 0.01f ? relativePos.x / targetDistance : 0f;
        //a target behind turns fully to its side
        if(relativePos.z < 0f)
            targetDir = relativePos.x >= 0f ? 1f : -1f;

        //the arc through the target: slow enough for the grip to hold it
        float turnRadius = Mathf.Abs(targetDir) > 0.01f ? targetDistance / (2f * Mathf.Abs(targetDir)) : 99999f;
        cornerSpeedLimit = Mathf.Max(minCornerSpeed, Mathf.Sqrt(cornerGrip * 9.81f * turnRadius) * 3.6f);

        float speedRatio = Mathf.Clamp01(Mathf.Abs(currentSpeed) / Mathf.Max(1f, maxSpeed));
        float speedFactor = (1f - speedRatio) * 0.5f;
        float rotationCoef = (rotationAngleCoef + speedFactor) * targetDir;

        //add ray distance value: the AI's rays weigh a fifth of VehicleControl's (0.02/0.03 against 0.1/0.15)
        rotationCoef += hitAngle * 5f;
        rotationCoef *= 20f;

        //less lock at speed
        float maxAngle = Mathf.Lerp(maxSteerAngle, baseCarControl != null ? baseCarControl.minimumTurn : 10f, speedRatio);
        rotationCoef = Mathf.Clamp(rotationCoef, -maxAngle, maxAngle);

        rotationSpeedFactor = 1f - Mathf.Abs(rotationCoef * rotationSpeedFactorCoef) / maxSteerAngle;

        //backing up: wheels the other way
        if(reverseTime > 0f)
            rotationCoef = -rotationCoef;

        foreach(Wheel w in wheels){
            if(w.steerWheel)
                w.collider.steerAngle = rotationCoef;
        }
    }

    public void updateMovement (Vector3 localVelocity) {
        if(wheels.Length == 0)
            return;

        float speed = localVelocity.z * 3.6f;
        float acce = baseCarControl != null ? baseCarControl.acceUpgrade : 0.5f;
        float brakeCoef = 0.5f + (baseCarControl != null ? baseCarControl.brakeUpgrade : 0.5f);
        float velocityLimit = Mathf.Min(maxSpeed * rotationSpeedFactor, cornerSpeedLimit);

        float motor = 0f;
        float brake = 0f;

        checkStuck(speed);

        if(reverseTime > 0f){
            motor = -gearTorques[0] * Mathf.Max(0.3f, acce);
        } else if(isBrake){
            //as VehicleControl: the ray's coefficient (0.25 at its end, more when closer) scales a light brake, so the
            //car closes up on what is ahead instead of stopping at the ray's length
            brake = rayBrakeTorque * brakeCoef * hitDistanceBrakeCoef;
        } else if(speed < velocityLimit){
            motor = gearTorques[currentGear] * Mathf.Max(0.2f, acce);
        } else if(speed > 0f){
            brake = maxBrakeTorque * brakeCoef * (1f - velocityLimit / speed);
        }

        if(!canDrive)
            motor = 0f;

        foreach(Wheel w in wheels){
            if(w.driveWheel){
                w.collider.motorTorque = motor;
                w.collider.brakeTorque = brake;
            } else {
                w.collider.motorTorque = 0f;
                w.collider.brakeTorque = brake;
            }
        }
    }

    //held still while trying to drive, or braked behind something that stays: back up for a second and a half
    private void checkStuck (float speed) {
        if(reverseTime > 0f){
            reverseTime -= Time.fixedDeltaTime;
            return;
        }
        if(Mathf.Abs(speed) < 3f && canDrive)
            stuckTime += Time.fixedDeltaTime;
        else
            stuckTime = 0f;
        if(stuckTime > 3f){
            stuckTime = 0f;
            reverseTime = 1.5f;
        }
    }

    //extra sideways grip, less as the car slides faster (as friction curves do)
    public void UpdateFriction (Vector3 localVelocity) {
        if(!canDrive && !canSteer)
            return;
        float sqrVel = localVelocity.x * localVelocity.x;
        float grip = Mathf.Clamp(300f - sqrVel, 0f, 300f) / 300f;
        Vector3 sideForce = Vector3.right * (-localVelocity.x * grip * 5f);
        _rigidbody.AddForce(trans.TransformDirection(sideForce) * _rigidbody.mass);
    }

    //air and rolling drag per local axis, scaled by dragMultiplier
    public void UpdateDrag (Vector3 localVelocity) {
        Vector3 relativeDrag = new Vector3(-localVelocity.x * Mathf.Abs(localVelocity.x),
                                           -localVelocity.y * Mathf.Abs(localVelocity.y),
                                           -localVelocity.z * Mathf.Abs(localVelocity.z));
        Vector3 drag = Vector3.Scale(dragMultiplier, relativeDrag) * 0.002f;

        //slow slides die out
        if(Mathf.Abs(localVelocity.x) < 5f)
            drag.x = -localVelocity.x * dragMultiplier.x;

        _rigidbody.AddForce(trans.TransformDirection(drag) * _rigidbody.mass);
    }

    //wheels turn with the car's speed and the front ones show the steering
    public void UpdateWheelGraphics () {
        float forwardSpeed = trans.InverseTransformDirection(_rigidbody.velocity).z;
        foreach(Wheel w in wheels){
            if(w.graphic == null)
                continue;
            float radius = w.collider.radius > 0f ? w.collider.radius : 0.35f;
            w.spin = Mathf.Repeat(w.spin + forwardSpeed / radius * Mathf.Rad2Deg * Time.fixedDeltaTime, 360f);
            float steer = w.steerWheel ? w.collider.steerAngle : 0f;
            w.graphic.localRotation = Quaternion.Euler(w.spin, steer, 0f);
        }
    }

    //a race rival through the finish line has finished: BaseCarControl.updateRacePosition counts it ahead of the player
    void OnTriggerEnter (Collider coll) {
        if(GameData.CURRENT_GAME_TYPE != GameType.RACE || baseCarControl == null || baseCarControl.carType != CarType.RIVAL)
            return;
        for(Transform t = coll.transform; t != null; t = t.parent){
            if(t.tag == "finishPoint"){
                baseCarControl.raceFinished = true;
                GameIstatistics.racersFinished[baseCarControl.raceIndex] = true;
                GameIstatistics.racersFinishDistance[baseCarControl.raceIndex] = 0;
                return;
            }
        }
    }

    //distance from t to point, negative when the point is behind t
    public float getTargetFrontOfDistance (Transform t, Vector3 point) {
        float distance = Vector3.Distance(t.position, point);
        if(t.InverseTransformPoint(point).z < 0f)
            return -distance;
        return distance;
    }

    public bool isSameDirectionWithTrans (Transform t) {
        return isSameDirection(trans, t);
    }

    //headings within 90 degrees of each other; road markers lie rotated x = -90, so only the heading counts
    public bool isSameDirection (Transform a, Transform b) {
        return Mathf.Abs(Mathf.DeltaAngle(a.eulerAngles.y, b.eulerAngles.y)) < 90f;
    }
}
