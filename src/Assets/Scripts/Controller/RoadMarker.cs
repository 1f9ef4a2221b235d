/*
 * A waypoint on a road. It holds its index and distance within its group and any linked junction
 * markers, and exposes its transform.
 */
using UnityEngine;


public class RoadMarker : MonoBehaviour {

    public bool isNode;
    public float distance;//distance with next roadMarker
    public Transform [] connectedMarkers;
    public int index;
    public bool forReverted;

    public bool forVehicleGeneration = true;

    public Vector3 getPosition(){
        return transform.position;
    }

    public Quaternion getRotation(){
        return transform.rotation;
    }

    public Transform getTransform(){
        return transform;
    }

}
