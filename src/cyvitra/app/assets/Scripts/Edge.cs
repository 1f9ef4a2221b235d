using UnityEngine;
using System.Collections.Generic;

// A one-way link of the route graph, a child of its nodeA (NodeManager.generateEdges). Its road markers
// (findNearestRoadMarker) are the way a car drives from nodeA to nodeB; RouteManager joins them into a
// route and the path search pays their length.
public class Edge : MonoBehaviour {

    public Node nodeA;
    public Node nodeB;
    public RoadMarker roadMakerA;
    public RoadMarker roadMakerB;
    public RoadMarker[] roadMarkers = new RoadMarker[] { };
    public int cost;

    // On the road marker group that passes nearest both nodes: the marker nearest nodeA, the marker
    // nearest nodeB and those between them, in the order of driving from A to B.
    public void findNearestRoadMarker()
    {
        roadMakerA = null;
        roadMakerB = null;
        roadMarkers = new RoadMarker[] { };
        if (!nodeA || !nodeB)
            return;

        Vector3 posA = nodeA.transform.position;
        Vector3 posB = nodeB.transform.position;
        float bestSum = float.MaxValue;
        RoadMarker[] bestGroupMarkers = null;
        int bestA = 0;
        int bestB = 0;

        foreach (Object obj in FindObjectsOfType(typeof(RoadMarkerGroup)))
        {
            RoadMarkerGroup group = (RoadMarkerGroup)obj;
            RoadMarker[] markers = group.roadMarkers;
            if (markers == null || markers.Length == 0)
                markers = group.GetComponentsInChildren<RoadMarker>();

            int iA = -1, iB = -1;
            float dA = float.MaxValue, dB = float.MaxValue;
            for (int i = 0; i < markers.Length; i++)
            {
                float da = Vector3.Distance(markers[i].getPosition(), posA);
                float db = Vector3.Distance(markers[i].getPosition(), posB);
                if (da < dA) { dA = da; iA = i; }
                if (db < dB) { dB = db; iB = i; }
            }
            if (iA < 0 || iA == iB)
                continue;

            if (dA + dB < bestSum)
            {
                bestSum = dA + dB;
                bestGroupMarkers = markers;
                bestA = iA;
                bestB = iB;
            }
        }

        if (bestGroupMarkers == null)
        {
            cost = Mathf.Max(1, Mathf.RoundToInt(Vector3.Distance(posA, posB)));
            return;
        }

        List<RoadMarker> list = new List<RoadMarker>();
        int step = bestB > bestA ? 1 : -1;
        for (int i = bestA; ; i += step)
        {
            list.Add(bestGroupMarkers[i]);
            if (i == bestB)
                break;
        }
        roadMarkers = list.ToArray();
        roadMakerA = roadMarkers[0];
        roadMakerB = roadMarkers[roadMarkers.Length - 1];

        float length = Vector3.Distance(posA, roadMakerA.getPosition()) + Vector3.Distance(roadMakerB.getPosition(), posB);
        for (int i = 1; i < roadMarkers.Length; i++)
            length += Vector3.Distance(roadMarkers[i - 1].getPosition(), roadMarkers[i].getPosition());
        cost = Mathf.Max(1, Mathf.RoundToInt(length));
    }

    // The path search's cost: the road length found above, else the straight distance of the nodes.
    public int getCost()
    {
        if (cost > 0)
            return cost;
        if (nodeA && nodeB)
            return Mathf.Max(1, Mathf.RoundToInt(Vector3.Distance(nodeA.transform.position, nodeB.transform.position)));
        return 1;
    }
}
