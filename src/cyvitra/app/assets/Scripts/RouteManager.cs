/*
 * Builds a driving route over the node graph and lays out its line, checkpoints and finish. Awake
 * loads every Node and Edge under nodeManager into a DijkstrasAlgorithm, so it has to run before
 * any route call. generateCurrentRoute picks a start and end pair and turns the shortest node path
 * into the road markers of the edges between consecutive nodes, then draws them and places race
 * points. updateRouteForPlayer reroutes to the same end only when the player reaches a node that
 * is not on the last path, which is tracked in retrievedNodeIds.
 */
using UnityEngine;
using System.Collections.Generic;

public class RouteManager : MonoBehaviour {

    public GameObject checkPointPrefab;
    public GameObject finishPointPrefab;
    public Transform nodeManager;
    public Node[] startPoints;
    public Node[] endPoints;
    public int routeCount;

    private Node currentEndNode;
    private LineRenderer lineRenderer;
    public DijkstrasAlgorithm dj;
    public List<RoadMarker> currentRouteList = new List<RoadMarker>();
    private List<int> retrievedNodeIds = new List<int>();

    public static Vector3 finishLinePosition;

    private void Awake()
    {
        lineRenderer = GetComponent<LineRenderer>();
        routeCount = startPoints.Length;

        Node[] listOfNodes = nodeManager.GetComponentsInChildren<Node>();
        Edge[] listOfEdges = nodeManager.GetComponentsInChildren<Edge>();

        dj = new DijkstrasAlgorithm();
        dj.listOfNodes.Clear();
        foreach (Node node in listOfNodes)
        {
            dj.listOfNodes.Add(node);
        }

        dj.listOfEdges.Clear();
        foreach (Edge edge in listOfEdges)
        {
            dj.listOfEdges.Add(edge);
        }
        
    }

    public void generateCurrentRoute(int routeIndex)
    {
        // The index is clamped to the start point range: with 3 start points, 5 gives 2 and -2
        // gives 0; endPoints needs at least as many entries.
        int selectedRouteIndex = Mathf.Min(routeCount - 1, Mathf.Max(0, routeIndex));
        currentEndNode = endPoints[selectedRouteIndex];
        currentRouteList = generateRoutePath(startPoints[selectedRouteIndex], currentEndNode);
        drawRoutePath(currentRouteList);
        generateRacePoints(currentRouteList, true);
    }

    public void updateRouteForPlayer(Node newStartNode)
    {
        // Nodes on the last computed path need no reroute. Passing false keeps the existing finish
        // line, since the end node is unchanged.
        if(isRouteUpdateRequired(newStartNode.id))
        {
            List<RoadMarker> routeList = generateRoutePath(newStartNode, currentEndNode);        
            drawRoutePath(routeList);
            generateRacePoints(routeList, false);
        }
    }

    private bool isRouteUpdateRequired(int nodeId)
    {
        foreach(int nid in retrievedNodeIds)
        {
            if(nid == nodeId)
            {                
                return false;
            }
        }
        return true;
    }

    public List<RoadMarker> generateRoutePath(Node startNode, Node endNode)
    {
        dj.Reset();
        dj.SourceVertex = startNode;
        List<RoadMarker> roadMarkerList = new List<RoadMarker>();

        // If no path is found the list stays empty and retrievedNodeIds keeps the previous path.
        if (dj.CalculateShortestPath())
        {
            Node priorNode = null;
            List<Node> listOfNodes = dj.RetrieveShortestPath(endNode);
            retrievedNodeIds.Clear();
            foreach (Node node in listOfNodes)
            {
                retrievedNodeIds.Add(node.id);
                if (priorNode == null)
                {
                    priorNode = node;
                    continue;
                }

                // Only edges under the earlier node are searched, matching how NodeManager parents
                // each edge to its nodeA; if no edge there leads to the next node, that step adds
                // no markers.
                Edge[] listOfEdges = priorNode.GetComponentsInChildren<Edge>();
                foreach (Edge edge in listOfEdges)
                {
                    if (edge.nodeB.Equals(node))
                    {
                        foreach (RoadMarker rm in edge.roadMarkers)
                        {
                            roadMarkerList.Add(rm);
                        }
                        break;
                    }
                }
                priorNode = node;
            }
        }
        return roadMarkerList;
    }

    public void drawRoutePath(List<RoadMarker> roadMarkers)
    {
        lineRenderer.SetVertexCount(roadMarkers.Count);
        int i = 0;
        foreach (RoadMarker rm in roadMarkers)
        {
            // Points sit 20 units below each marker; an empty list sets zero vertices, which
            // clears the line.
            lineRenderer.SetPosition(i, rm.getPosition() + (Vector3.down * 20));
            i++;
        }
    }

    private void generateRacePoints(List<RoadMarker> routeList, bool withFinish)
    {
        GameObject[] checkpoints = GameObject.FindGameObjectsWithTag("checkPoint");
        foreach (GameObject cp in checkpoints)
        {
            Destroy(cp);
        }

        if (withFinish)
        {
            GameObject[] finishLines = GameObject.FindGameObjectsWithTag("finishPoint");
            foreach (GameObject fl in finishLines)
            {
                Destroy(fl);
            }
        }

        int roadMarkerCount = routeList.Count;
        for (int x = 0; x < roadMarkerCount; x++)
        {
            if (x < roadMarkerCount - 1)
            {
                // Checkpoints go on every 20th marker except the first and the last two: with 45
                // markers they land at 20 and 40, and with 42 only at 20.
                if (x > 0 && x % 20 == 0 && x < roadMarkerCount - 2)
                {
                    Instantiate(checkPointPrefab, routeList[x].getPosition(), routeList[x].getRotation());
                }
                continue;
            }

            // Only the final marker reaches here. Its position is also stored in the static
            // finishLinePosition, and an empty route leaves that value unchanged.
            if (withFinish)
            {
                Instantiate(finishPointPrefab, routeList[x].getPosition(), routeList[x].getRotation());
                finishLinePosition = routeList[x].getPosition();
            }
        }
    }    
}
