/*
 * Drives a rival car's AI using the same five-ray steering and base physics steps as the police
 * car, but every ray sees the player and obstacles and no player filter is applied. In RACE mode
 * it follows the route list from point 1. In INTERCEPTOR mode it wanders road markers, picking
 * junctions at random, and sets the game to GAMOVERPREPARE once it is more than 800 units from the
 * camera during PLAY. The wandering needs setCurrentRoadMarkerValues to be called before the first
 * AIUpdate, because Start_Controller never sets the current marker or group. isDestroyed always
 * returns false for this class.
 */
using UnityEngine;

public class RivalControl : BaseAIControl,IAIControl,ICarControl {
 
    /// <summary>
    /// When false, the next marker arrival steps along the group instead of branching, so the car
    /// cannot take two junctions in a row.
    /// </summary>
    private bool changeRoad = true;
    
    //for route picking and control
    private RouteManager routeManager;
    private RoadMarkerGroup currentRoadMarkerGroup;
    private int currentRoadMarkerIndex;
    private RoadMarker currentRoadMarker;
    private bool goRevertForRoute;

    public void Start_Controller (BaseCarControl baseCarControl){
        this.baseCarControl = baseCarControl;
        rigidbody.centerOfMass += new Vector3(0f,-0.9f,0f);
        dragMultiplier = new Vector3(2f, 5f, 1f);
        mainCamera =  GameObject.FindGameObjectWithTag("MainCamera").transform;
        playerTrans =  GameObject.FindGameObjectWithTag("Player").transform;
        playerController = playerTrans.GetComponent<PlayerCarController>();
        GameObject.Find("IAManagerObj").GetComponent<IAManager>().iaObjects.Add(this);

        layerMask1 = (1 << LayerMask.NameToLayer("vehicle")) + (1 << LayerMask.NameToLayer("Default")) + ( 1 << LayerMask.NameToLayer("player"))+(1<<LayerMask.NameToLayer("lowDistanceObj"))+(1 << LayerMask.NameToLayer("sideBarrier"));

        rayStartPoint_FL = Vector3.left*baseCarControl.carWidth + Vector3.forward*baseCarControl.carHeight + Vector3.up*0.7f;
        rayStartPoint_FM = Vector3.forward*baseCarControl.carHeight + Vector3.up*0.7f;
        rayStartPoint_FR =  Vector3.right*baseCarControl.carWidth + Vector3.forward*baseCarControl.carHeight + Vector3.up*0.7f;

        routeManager = GameObject.Find("routeManager").GetComponent<RouteManager>();
        if(GameData.CURRENT_GAME_TYPE == GameType.RACE){
            
            currentTarget = routeManager.currentRouteList[1].getPosition();
            currentTargetIndex = 1;
        } 
        SetupWheelColliders();
        SetupGears();
    }

    public bool isDestroyed() {
        return false;
    }

    public void FixedUpdate_Controller (){

        Vector3 localVelocity =  trans.InverseTransformDirection(rigidbody.velocity);
        CalculateState();
        updateRotation();
        updateMovement(localVelocity);
        UpdateFriction(localVelocity);
        UpdateDrag(localVelocity);
        UpdateWheelGraphics();
    }

    public void Update_Controller() {

    }

    public void AIUpdate (){

        if(GameData.CURRENT_GAME_TYPE != GameType.INTERCEPTOR){
            checkForNewTarget();
        } else {
            checkForNewRoadMarkerTarget();
            // The escape distance is checked every 30 frames and only matters while the state is
            // PLAY.
            if(Time.frameCount % 30 == 0){
                float dist = Vector3.Distance(trans.position,mainCamera.position);
                if(GameData.CURRENT_GAME_STATE == GameState.PLAY && dist > 800f){
                    GameIstatistics.rivalEscaped = true;
                    GameData.CURRENT_GAME_STATE = GameState.GAMOVERPREPARE;
                }
            }
        }

        RaycastHit hit;
        float totalAngleChange = 0;
        isBrake = false;
        
        int hitDirectionCount = 0;
        leftDistance = 99999f;
        rightDistance = 99999f;


        //////////////Front left hit check
        if (Physics.Raycast (trans.position + transform.TransformDirection(rayStartPoint_FL), trans.TransformDirection(Vector3.forward + Vector3.left*0.75f), out hit, hitRotationDistance, layerMask1))
        {
            leftDistance = hit.distance;
            totalAngleChange += Mathf.Min(hitRotationDistance,hitRotationDistance / hit.distance) * 0.02f;
        }
        if (Physics.Raycast (trans.position + transform.TransformDirection(rayStartPoint_FL), trans.TransformDirection(Vector3.forward), out hit, hitRotationDistance, layerMask1))
        {
            totalAngleChange += Mathf.Min(hitRotationDistance,hitRotationDistance / hit.distance) * 0.03f;
            hitDirectionCount ++;
        }
        /////////////Front middle hit check
        if (Physics.Raycast (trans.position + transform.TransformDirection(rayStartPoint_FM), trans.TransformDirection(Vector3.forward), out hit, hitDistance, layerMask1 ))
        {
            isBrake = true;
            hitDistanceBrakeCoef = Mathf.Min(hitDistance,hitDistance / hit.distance) * 0.25f;
        }
        /////////////Front right hit check
        if (Physics.Raycast (trans.position + transform.TransformDirection(rayStartPoint_FR), trans.TransformDirection(Vector3.forward), out hit, hitRotationDistance, layerMask1))
        {
            totalAngleChange -= Mathf.Min(hitRotationDistance,hitRotationDistance / hit.distance) * 0.03f;
            hitDirectionCount ++;
        }

        if (Physics.Raycast (trans.position + transform.TransformDirection(rayStartPoint_FR), trans.TransformDirection(Vector3.forward + Vector3.right*0.75f), out hit, hitRotationDistance, layerMask1))
        {
            rightDistance = hit.distance;

            totalAngleChange -= Mathf.Min(hitRotationDistance,hitRotationDistance / hit.distance) * 0.02f;
        }

        //sag solu kiyas etme
        if(hitDirectionCount > 1){
            if(leftDistance > rightDistance){
                totalAngleChange +=  -0.1f;
            } else if(leftDistance < rightDistance){
                totalAngleChange += 0.1f;
            }
        }

        // Non-zero magnitudes below 0.015 are raised to exactly 0.015.
        if(totalAngleChange != 0 &&  Mathf.Abs(totalAngleChange) < 0.015f)
            totalAngleChange = Mathf.Sign(totalAngleChange) * 0.015f;
        hitAngle = totalAngleChange;
    
    }
    
    private void checkForNewTarget() {
        // Past the last route point the index keeps rising but the target stays put. For example,
        // with 10 points the index reaches 10 and the car keeps aiming at point 9.
        if(Vector3.Distance(trans.position,currentTarget) <= 25f){
            currentTargetIndex ++;
            if(currentTargetIndex < routeManager.currentRouteList.Count)
                currentTarget = routeManager.currentRouteList[currentTargetIndex].getPosition();
        }
    }

    public void checkForNewRoadMarkerTarget() {
        if(Vector3.Distance(trans.position,currentTarget) <= 20f){
           if(!goRevertForRoute ){
                currentRoadMarkerIndex ++;
            } else {
                currentRoadMarkerIndex --;
            }

            // Random.Range with int bounds excludes the upper bound, so any connected marker can
            // be chosen. The index stepped just above is then replaced by the chosen marker's
            // index.
            if(currentRoadMarker.connectedMarkers != null && currentRoadMarker.connectedMarkers.Length > 0 && changeRoad){
                
                RoadMarker connectedMarker = null;
                int randConnectedIndex = Random.Range(0,currentRoadMarker.connectedMarkers.Length);
                connectedMarker = currentRoadMarker.connectedMarkers[randConnectedIndex].GetComponent<RoadMarker>();
                
                //get road markergroup that contains new roadMarker
                RoadMarkerGroup group = connectedMarker.getTransform().parent.GetComponent<RoadMarkerGroup>();
                // Landing on a group's last marker reverses travel so the next step goes back
                // toward index 0. Any other marker goes forward.
                if(connectedMarker.index >= group.markerCount-1){
                    goRevertForRoute = true;
                } else {
                  goRevertForRoute = false;
                }

                setCurrentRoadMarkerValues(group,connectedMarker.index,goRevertForRoute);
                
                changeRoad = false;
            } else if(currentRoadMarkerIndex < 0 || currentRoadMarkerIndex> currentRoadMarkerGroup.roadMarkers.Length-1){
                changeRoad = true;

                if(currentRoadMarkerIndex < 0){
                        currentRoadMarkerIndex = currentRoadMarkerGroup.roadMarkers.Length-1;
                    
                } else {
                    currentRoadMarkerIndex = 0;
                }


                currentRoadMarker = currentRoadMarkerGroup.roadMarkers[currentRoadMarkerIndex];
                currentTarget = currentRoadMarker.getPosition();
            } else {
                changeRoad = true;
                currentRoadMarker = currentRoadMarkerGroup.roadMarkers[currentRoadMarkerIndex];
                currentTarget = currentRoadMarker.getPosition();
            }  
        }
    }

    /// <summary>
    /// Sets the group, index, marker, direction and target together so the wandering logic starts
    /// from a consistent state. markerIndex must be valid for rmg.roadMarkers.
    /// </summary>
    public void setCurrentRoadMarkerValues(RoadMarkerGroup rmg, int markerIndex, bool isReverted) {
        currentRoadMarkerGroup = rmg;
        currentRoadMarkerIndex = markerIndex;
        currentRoadMarker = rmg.roadMarkers[markerIndex];
        goRevertForRoute = isReverted;
        currentTarget = currentRoadMarker.getPosition();
    }

    public void Destroy_Controller (){
    }
}
