/*
 * A road made of ordered RoadMarker children, whose array and count are filled in by
 * RoadMarkerManager. In the editor it draws a red sphere on each marker that has a
 * connectedMarkers array and forVehicleGeneration set.
 */
using UnityEngine;

public class RoadMarkerGroup : MonoBehaviour {

    public float distance;//distance with next roadMarkerGroup
    public RoadMarker[] roadMarkers;
    public int markerCount;

    public bool isWideRoad = true;
    public bool isSingleWay = true;

    void Awake () {

    }
    void OnDrawGizmos (){
        // The component list includes this object's own transform, which has no RoadMarker unless
        // one is attached.
        Transform[] transforms = transform.GetComponentsInChildren<Transform>();
       
        for(int i=0; i< transforms.Length; i++){        
            Vector3 sphereDrawVec =  transforms[i].position;
            RoadMarker r = transforms[i].GetComponent<RoadMarker>();
            if(r && r.connectedMarkers != null){
                Gizmos.color = Color.red;
                if(r.forVehicleGeneration){
                    Gizmos.DrawSphere(sphereDrawVec,1f);
                }
            }       

            if(!transforms[i].Equals(transform) && i>0){
                Gizmos.color = Color.cyan;
            } 
        }
    }
}
