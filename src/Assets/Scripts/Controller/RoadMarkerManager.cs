/*
 * Editor-time setup that numbers each group's markers in child order, fills the group's array and
 * count, stores distances, and flags markers that have connections as nodes.
 */
using UnityEngine;

public class RoadMarkerManager : MonoBehaviour {
  
    
    public void calculateIndexesAndDistances() {
        RoadMarkerGroup[] groups = gameObject.GetComponentsInChildren<RoadMarkerGroup>();
        foreach (RoadMarkerGroup group in groups) {
            group.roadMarkers = group.GetComponentsInChildren<RoadMarker>();
            group.markerCount = group.roadMarkers.Length;

            int i = 0;
            Vector3 prevPos = Vector3.zero;
            foreach (RoadMarker marker in group.roadMarkers) {
                marker.index = i;

                if(i == 0){
                    // prevPos is set only at the first marker, so each later distance is measured
                    // from marker 0. The group's distance ends up holding the last marker's value.
                    prevPos = marker.getPosition();
                    marker.distance = 0f;
                } else {
                    float dist = Vector3.Distance(prevPos,marker.getPosition());
                    marker.distance = dist;
                    group.distance = dist;
                }

                // Throws if a marker's connectedMarkers is null.
                if(marker.connectedMarkers.Length > 0){
                    marker.isNode = true;
                }
                i++;
            }
        }
    }
}
