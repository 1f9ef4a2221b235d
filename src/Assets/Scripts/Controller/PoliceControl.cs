/*
 * Drives a police car's AI. Start_Controller must run first: it caches the player, camera and
 * physics layers, sets the ray origins, picks an initial route or player target, and adds a
 * looping siren. AIUpdate chooses a target and casts five forward rays to set a steering offset
 * (hitAngle) and braking. Update_Controller copies that target into currentTarget, runs the
 * removal check every 30 frames and drives the siren. FixedUpdate_Controller then applies the base
 * class physics steps. All police cars share the two static fields: the active count and the
 * nearest police distance to the player.
 */
using UnityEngine;
using System;

public class PoliceControl : BaseAIControl,IAIControl,ICarControl {

    /// <summary>
    /// Decremented in checkDestroy once per car when it is marked destroyed.
    /// </summary>
    public static int currentActivePoliceCount;
    
    /// <summary>
    /// Latched true once by checkDestroy. After that, checkForNewTarget stops updating the target,
    /// and the GameObject is removed when it is more than 100 units from the player.
    /// </summary>
    private bool _isDestroyed= false;

    //for route picking and control
    private int currentRoadMarkerIndex;
    private RoadMarker currentRoadMarker;
    private RoadMarkerGroup currentRoadMarkerGroup;
    /// <summary>
    /// When true, updateRoadMarkerIndex walks toward lower marker indexes in the current group.
    /// </summary>
    private bool goRevertDir;

    private float FrontOfDistance;
    private AudioSource soundSiren;
    private Vector3 rayStartPoint_M = Vector3.zero;

    /// <summary>
    /// Shared by all police cars. Each running checkForNewTarget lowers it to its own distance, and
    /// checkDestroy resets it to 9999999 so the minimum can be rebuilt.
    /// </summary>
    public static float NearestPoliceDistanceToPlayer = 9999999f;

    public void Start_Controller (BaseCarControl baseCarControl){
        this.baseCarControl = baseCarControl;
        // Lowering the centre of mass by 0.9 units makes the car harder to roll over in turns.
        _rigidbody.centerOfMass += new Vector3(0f,-0.9f,0f);
        playerTrans =  GameObject.FindGameObjectWithTag("Player").transform;
        playerController = playerTrans.GetComponent<PlayerCarController>();
        dragMultiplier = new Vector3(2f, 5f, 0.25f);
        mainCamera =  GameObject.FindGameObjectWithTag("MainCamera").transform;
        GameObject.Find("IAManagerObj").GetComponent<IAManager>().iaObjects.Add(this);

        // The bits are added rather than ORed, which gives the same mask as long as the named
        // layers are distinct. This mask includes sideBarrier, and layerMask3 below is the same
        // set without it.
        layerMask1 = (1 << LayerMask.NameToLayer("vehicle")) + (1 << LayerMask.NameToLayer("Default")) + (1 << LayerMask.NameToLayer("lowDistanceObj"))+(1 << LayerMask.NameToLayer("player"))+(1 << LayerMask.NameToLayer("sideBarrier"));
        layerMask2 = (1 << LayerMask.NameToLayer("player"));
        layerMask3 = (1 << LayerMask.NameToLayer("vehicle")) + (1 << LayerMask.NameToLayer("Default")) + (1 << LayerMask.NameToLayer("lowDistanceObj"))+(1 << LayerMask.NameToLayer("player"));
      
        // The ray origins are local offsets that transformDirection turns into world space in
        // AIUpdate. The left and right origins sit at the front corners (carWidth sideways,
        // carHeight forward) and all origins are 0.7 units up.
        rayStartPoint_FL = Vector3.left*baseCarControl.carWidth+ Vector3.forward*baseCarControl.carHeight + Vector3.up*0.7f;
        rayStartPoint_FM = Vector3.forward*baseCarControl.carHeight + Vector3.up*0.7f;
        rayStartPoint_FR =  Vector3.right*baseCarControl.carWidth + Vector3.forward*baseCarControl.carHeight + Vector3.up*0.7f;
        rayStartPoint_M = Vector3.up * 0.7f;

        // In every game type except FREE_RIDE and INTERCEPTOR, the car starts by heading to route
        // point 1. In those two types it starts flagged as targeting the player, so
        // roadTargetControl's player branch runs the first time it is reached.
        if(GameData.CURRENT_GAME_TYPE != GameType.FREE_RIDE && GameData.CURRENT_GAME_TYPE != GameType.INTERCEPTOR){
            RouteManager routeManager = GameObject.Find("routeManager").GetComponent<RouteManager>();
            currentTarget = routeManager.currentRouteList[1].getPosition();
            currentTargetIndex = 1;
        } else {
            isPlayerTargeted = true;
        }
        SetupWheelColliders();
        SetupGears();

        soundSiren = gameObject.AddComponent<AudioSource>();
        soundSiren.clip = Resources.Load<AudioClip>("Sounds/policeSiren");
        soundSiren.playOnAwake = true;
        soundSiren.loop = true;
        // The volume starts at 0 and soundControl raises it to GameData.soundVolume every frame
        // while sound is enabled.
        soundSiren.volume = 0f;
        soundSiren.dopplerLevel = 0f;
        soundSiren.minDistance = 10f;
        soundSiren.maxDistance = 100f;
    }


    
    public bool isDestroyed(){
        return _isDestroyed;
    }

    public void FixedUpdate_Controller (){
        Vector3 localVelocity =  trans.InverseTransformDirection(_rigidbody.velocity);
        FrontOfDistance = getTargetFrontOfDistance(trans,playerTrans.position);
        CalculateState();
        updateRotation();
        updateMovement(localVelocity);
        UpdateFriction(localVelocity);
        UpdateDrag(localVelocity);
        UpdateWheelGraphics();
    }

    

    public void Update_Controller() {
        // targetVec is written by checkForNewTarget during AIUpdate. setTargetForPlayerPosition
        // also reads currentTarget as the start point of its Lerp.
        currentTarget = targetVec;
        if(Time.frameCount % 30 == 0){
            checkDestroy();
        }
        soundControl();
    }


    private void soundControl() {
        if(!GameData.isSoundEnabled){
            if(soundSiren.isPlaying)
                soundSiren.Stop();
            return;
        }

        if(GameData.isSoundEnabled){
            if(!soundSiren.isPlaying)
                soundSiren.Play();

            soundSiren.volume = GameData.soundVolume;
        }
    }

    private void checkDestroy() {
        
        if(!_isDestroyed){
            // The car is retired when its health reaches 0 or it is more than 400 units from the
            // player. This branch runs at most once per car because it sets _isDestroyed.
            if(baseCarControl.health <= 0 || Vector3.Distance(trans.position,playerTrans.position) > 400f){
                currentActivePoliceCount--;
                _isDestroyed = true;

                if(GameState.PLAY == GameData.CURRENT_GAME_STATE ){
                    // The escape counter and the event message only change while the game is in
                    // PLAY state.
                    GameIstatistics.escapeCopCount++;
                    GameIstatistics.eventDescQueue.Enqueue(new GameIstatistics.EventInfoData(EventType.EVENT,"ESCAPED FROM COP : "+GameIstatistics.escapeCopCount));
                }

                NearestPoliceDistanceToPlayer = 9999999f;
                return;
            }
        }

        // Deletion is a separate step that only happens once the car is more than 100 units from
        // the player. On the call that marks the car destroyed, the early return delays this until
        // at least the next 30-frame check.
        if(_isDestroyed && Vector3.Distance(trans.position,playerTrans.position) > 100f){
            DestroyObject(gameObject);
        }
    }

    public void AIUpdate (){
        checkForNewTarget();


        RaycastHit hit;

        float totalAngleChange = 0;
        isBrake = false;

        int hitDirectionCount = 0;
        leftDistance = 99999f;
        rightDistance = 99999f;


        //////////////Front left hit check
        if (Physics.Raycast (trans.position + transform.TransformDirection(rayStartPoint_FL), trans.TransformDirection(Vector3.forward + Vector3.left*0.75f ), out hit, hitRotationDistance, layerMask1) && !hit.transform.tag.Equals("Player"))
        {
            leftDistance = hit.distance;

            // Left-side hits add to the angle and right-side hits subtract, so obstacles on both
            // sides partly cancel.
            totalAngleChange += Mathf.Min(hitRotationDistance,hitRotationDistance / hit.distance) * 0.02f;
        }
        // The straight rays use layerMask3, so side barriers do not count here. Each hit is
        // counted for the two-sided check below.
        if (Physics.Raycast (trans.position + transform.TransformDirection(rayStartPoint_FL), trans.TransformDirection(Vector3.forward), out hit, hitRotationDistance, layerMask3) && !hit.transform.tag.Equals("Player"))
        {
            totalAngleChange += Mathf.Min(hitRotationDistance,hitRotationDistance / hit.distance) * 0.03f;
            hitDirectionCount ++;
        }
        /////////////Front middle hit check
        if (Physics.Raycast (trans.position + transform.TransformDirection(rayStartPoint_FM), trans.TransformDirection(Vector3.forward), out hit, hitDistance, layerMask1) && !hit.transform.tag.Equals("Player"))
        {
            isBrake = true;
            hitDistanceBrakeCoef = Mathf.Min(hitDistance,hitDistance / hit.distance) * 0.25f;
        }
        /////////////Front right hit check
        if (Physics.Raycast (trans.position + transform.TransformDirection(rayStartPoint_FR), trans.TransformDirection(Vector3.forward), out hit, hitRotationDistance, layerMask3)&& !hit.transform.tag.Equals("Player"))
        {
            totalAngleChange -= Mathf.Min(hitRotationDistance,hitRotationDistance / hit.distance) * 0.03f;
            hitDirectionCount ++;
        }

        if (Physics.Raycast (trans.position + transform.TransformDirection(rayStartPoint_FR), trans.TransformDirection(Vector3.forward + Vector3.right*0.75f), out hit, hitRotationDistance, layerMask1) && !hit.transform.tag.Equals("Player"))
        {
            rightDistance = hit.distance;

            totalAngleChange -= Mathf.Min(hitRotationDistance,hitRotationDistance / hit.distance) * 0.02f;
        }


        // When both straight rays hit, the sum is replaced by a full ±1 toward the side whose
        // diagonal ray found more room. If the distances are equal, including when neither
        // diagonal ray hit and both stay at 99999, the sum is kept.
        if(hitDirectionCount > 1){
            if(leftDistance > rightDistance){
                totalAngleChange = -1;
            } else if(leftDistance < rightDistance){
                totalAngleChange = 1;
            }
        }

        // Small non-zero results are snapped to ±0.02, e.g. 0.01 becomes 0.02.
        if(totalAngleChange != 0 &&  Mathf.Abs(totalAngleChange) < 0.025f)
            totalAngleChange = Mathf.Sign(totalAngleChange) * 0.02f;

        hitAngle = totalAngleChange;
    
    }


    Vector3 targetVec = Vector3.zero;

    private void setTargetForPlayerPosition() {

        // Above speed 20, the car aims 4 units to the player's left and 20 units ahead, or behind
        // when the player's throttle is negative, measured in the player's local frame. Otherwise
        // it eases from the current target toward the player by 2·deltaTime per call, e.g. 4% of
        // the gap when deltaTime is 0.02.
        if(GameIstatistics.currentSpeed > 20f){
            targetVec = playerTrans.position+playerTrans.TransformDirection( Vector3.left*4f + (playerController.throttle >= 0f ?(Vector3.forward*20f):(Vector3.back*20f)));
        } else {
            targetVec = Vector3.Lerp(currentTarget,playerTrans.position,2f*Time.deltaTime);
        }
    }



    float targetDistance;
    public void checkForNewTarget() {//WANTED controll
        
        // While destroyed or outside PLAY state, targetVec keeps its last value.
        if( _isDestroyed || GameState.PLAY != GameData.CURRENT_GAME_STATE )
            return;
        

        targetDistance = Vector3.Distance(trans.position,playerTrans.position);

        if(targetDistance < NearestPoliceDistanceToPlayer){
            NearestPoliceDistanceToPlayer = targetDistance;
        }

        // isActiveTracking latches on within 40 units and nothing in this class resets it. The
        // chase then continues while the car is under 80 units away and falls back to road markers
        // beyond that.
        if(targetDistance < 40f){
            isActiveTracking = true;
        }

        if(targetDistance < 80f && isActiveTracking){
            setTargetForPlayerPosition();
            isPlayerTargeted = true;
        } else {
            targetVec = roadTargetControl();
        }
       
    }

    int layerMask3;
    /// <summary>
    /// First call: snaps to the nearest marker. After a chase: snaps to the player's nearest
    /// marker. Otherwise the car keeps the current marker until it is within 25 units, then
    /// advances along the group or takes a junction.
    /// </summary>
    private Vector3 roadTargetControl () {
        //first time intialize
        if(!currentRoadMarker){
            currentRoadMarker = getNearestRoadMarkerInFront(trans); 
            currentRoadMarkerIndex = currentRoadMarker.index;
            currentRoadMarkerGroup = currentRoadMarker.transform.parent.GetComponent<RoadMarkerGroup>();

            RoadMarker playerRoadMarker = PlayerCarController.nearestRoadMarker;
            // Groups are compared by the parent object's name, not by reference.
            bool areSameGroup = currentRoadMarker.transform.parent.name.Equals(playerRoadMarker.transform.parent.name);

            if(areSameGroup){
                bool isSameDirWIthPlayer = isSameDirectionWithTrans(playerTrans);
                // The car drives against index order only when it faces a different way from the
                // player and is at a higher index than the player's marker.
                if(!isSameDirWIthPlayer && currentRoadMarker.index > playerRoadMarker.index)
                    goRevertDir = true;
                else 
                    goRevertDir = false;
            }
            
            return currentRoadMarker.getPosition();
        }

        if(isPlayerTargeted){
            isPlayerTargeted = false;
            
            currentRoadMarker = PlayerCarController.nearestRoadMarker;
            currentRoadMarkerIndex = currentRoadMarker.index;
            currentRoadMarkerGroup = currentRoadMarker.transform.parent.GetComponent<RoadMarkerGroup>();

            // After a chase, the direction of travel comes from how the player's nearest marker is
            // oriented relative to the player.
            if(isSameDirection(currentRoadMarker.transform,playerTrans)){
                goRevertDir = false;
            } else {
                goRevertDir = true;
            }

            return currentRoadMarker.getPosition();
        } 

        //////////////////FIRST TIME WONT COME IN BELOW/////////////////////
        if(Vector3.Distance(trans.position,currentRoadMarker.getPosition()) <= 25f){

            RoadMarker playerRoadMarker = PlayerCarController.nearestRoadMarker;
            bool arePlayerMarkerSameGroup = true;

            bool isSameDirWIthPlayer = isSameDirectionWithTrans(playerTrans);
            if(!currentRoadMarker.transform.parent.name.Equals(playerRoadMarker.transform.parent.name)){
                arePlayerMarkerSameGroup = false;
            }

            //for all time control. if it is not same direction
            if(!isSameDirWIthPlayer && targetDistance <= 100f && arePlayerMarkerSameGroup){
                if(currentRoadMarker.index > playerRoadMarker.index)
                    goRevertDir = true;
                else 
                    goRevertDir = false;
            }


            // The index advances before the junction check, and taking a junction overwrites it.
            updateRoadMarkerIndex();

            //connected markerControl
            if(!roadChanged && currentRoadMarker.connectedMarkers != null && currentRoadMarker.connectedMarkers.Length > 0){
                roadChanged = true;

                float bestDistanceToPlayer = 99999f;
                RoadMarker bestTarget = null;

                float minDstanceWithSameDir = 99999f;
                RoadMarker bestTargetWithSameDir = null;
                float tempPlayerDist = 0f;
                foreach (Transform rmTrans in currentRoadMarker.connectedMarkers) {

                    RoadMarker rScp = rmTrans.GetComponent<RoadMarker>(); 
                    tempPlayerDist = Vector3.Distance(rmTrans.position,playerTrans.position);

                    // arePlayerMarkerSameGroup is fixed for the whole loop, so exactly one of the
                    // two candidates is filled. Both branches pick the connected marker closest to
                    // the player.
                    if(arePlayerMarkerSameGroup){
                        //from same group with player pick closest one to player
                        if(tempPlayerDist < bestDistanceToPlayer){
                            bestDistanceToPlayer = tempPlayerDist;
                            bestTarget = rScp;
                        }



                    } else  {

                       if(tempPlayerDist < minDstanceWithSameDir) {
                        minDstanceWithSameDir = tempPlayerDist;
                        bestTargetWithSameDir = rScp;
                       }
                    }
                }

                if(bestTarget != null)
                    currentRoadMarker = bestTarget;
                else if(bestTargetWithSameDir != null)// control for case there are no connecteds are same group and same direction
                    currentRoadMarker = bestTargetWithSameDir;

                currentRoadMarkerIndex = currentRoadMarker.index;
                currentRoadMarkerGroup = currentRoadMarker.transform.parent.GetComponent<RoadMarkerGroup>();

                // The new direction compares the new marker's index with the player marker's
                // index, even when the two are in different groups.
                if(currentRoadMarker.index > playerRoadMarker.index)
                    goRevertDir = true;
                else 
                    goRevertDir = false;

                return currentRoadMarker.getPosition();
            } else {
                roadChanged = false;
                currentRoadMarker = currentRoadMarkerGroup.roadMarkers[currentRoadMarkerIndex]; 
                return currentRoadMarker.getPosition();
            }
        } else {
            return currentRoadMarker.getPosition();
        }
    
    }

    private void updateRoadMarkerIndex() {
        // The index is clamped rather than wrapped. For example, with 5 markers, stepping forward
        // from index 4 stays at 4, so the car keeps targeting the end marker.
        if(!goRevertDir)
            currentRoadMarkerIndex ++;
        else 
            currentRoadMarkerIndex --;

        if(currentRoadMarkerIndex < 0)
            currentRoadMarkerIndex = 0;
        else if(currentRoadMarkerIndex >= currentRoadMarkerGroup.roadMarkers.Length )
            currentRoadMarkerIndex = currentRoadMarkerGroup.roadMarkers.Length-1;
    }

    private RoadMarker getNearestRoadMarkerInFront(Transform sourceTrans){
       
        int roadMarkerLayerMask = (1 << LayerMask.NameToLayer("roadMarker"));
        // Only road-marker colliders within 100 units are considered.
        Collider[] roadMarkers  = Physics.OverlapSphere(sourceTrans.position, 100f, roadMarkerLayerMask);


        float bestDistanceInFront = 9999f;
        float bestDistance = 9999f;

        RoadMarker bestTargetInFront = null;
        RoadMarker bestTarget = null; 
        foreach (Collider rmObj in roadMarkers) {

            float rmDist =  getTargetFrontOfDistance(sourceTrans,rmObj.transform.position);

            // A non-negative front distance is preferred, choosing the smallest. If no marker is
            // in front, the fallback is the marker with the smallest absolute front distance.
            if(rmDist >= 0 && rmDist < bestDistanceInFront){
                bestTargetInFront = rmObj.transform.GetComponent<RoadMarker>();
                bestDistanceInFront = rmDist;
            }

            if(Mathf.Abs(rmDist) < bestDistance){
                bestTarget = rmObj.transform.GetComponent<RoadMarker>();
                bestDistance = Mathf.Abs(rmDist);
            }
        }

        if(bestTargetInFront != null)
            return bestTargetInFront;

        if(bestTarget != null)
            return bestTarget;


        if(bestTargetInFront == null && bestTarget == null){
            // Throws if no road marker lies within 100 units.
            throw new Exception("Nearest RoadMarker Couldnt Find!!!");
        }

        return null;
    }

    //variables for route and control
    private bool roadChanged;

    public void Destroy_Controller (){
    }
}
