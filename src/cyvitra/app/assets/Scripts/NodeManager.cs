/*
 * Manages the Node children under this object: it seeds the first node, renumbers nodes in
 * hierarchy order, rebuilds every Edge from the nodes' neighbour arrays and asks each edge to find
 * its road markers. Edges need rebuilding before the marker search, because that search runs only
 * on the edges that exist at the time. The scene gizmo then shows each edge's marker pair.
 */
using UnityEngine;

public class NodeManager : MonoBehaviour {

    public GameObject nodePrefab;
    public GameObject edgePrefab;

    public void newNode(Transform connectedNode)
    {
        Node[] nodes = transform.GetComponentsInChildren<Node>();
        // A node is created only when none exist; later nodes come from Node.newConnectedNode.
        if( nodes.Length < 1 )
        {            
            GameObject newNode = Instantiate(nodePrefab, Vector3.zero, Quaternion.identity) as GameObject;
            Node nodeComponent = newNode.GetComponent<Node>();
            nodeComponent.id = 1;
            newNode.name = "node_" + (1);
            newNode.transform.parent = this.transform;     
        }       
    }

    public int getNodeCount()
    {
        return transform.GetComponentsInChildren<Node>().Length;
    }

    public void fixNodeNames()
    {
        // Numbering follows GetComponentsInChildren order, so ids run from 1 to n in hierarchy
        // order.
        Node[] nodes = transform.GetComponentsInChildren<Node>();
        int i = 0;
        foreach (Node manode in nodes)
        {
            i++;
            manode.transform.name = "Node_" + i;
            manode.id = i;
        }
    }

    public void generateEdges()
    {
        Edge[] listEdges = transform.GetComponentsInChildren<Edge>();
        foreach (Edge edge in listEdges)
        {
            // Destroyed at once rather than at frame end, so a later GetComponentsInChildren<Edge>
            // call, such as the one in findNearestRoadMarkerOfEdges, no longer finds them.
            DestroyImmediate(edge.gameObject);
        }

        Node[] nodes = transform.GetComponentsInChildren<Node>();
        foreach (Node aNode in nodes)
        {
            // One edge per neighbour entry, parented under its source node with that node as
            // nodeA; a link made both ways yields two edges, one under each node.
            foreach(Transform cn in aNode.connectedNodes)
            {
                GameObject newEdge = Instantiate(edgePrefab, aNode.transform.position, Quaternion.identity) as GameObject;
                newEdge.transform.parent = aNode.transform;
                Edge edgeComponent = newEdge.GetComponent<Edge>();
                edgeComponent.nodeA = aNode;
                edgeComponent.nodeB = cn.GetComponent<Node>();
            }
        }
    }

    public void findNearestRoadMarkerOfEdges()
    {
        Edge[] listEdges = transform.GetComponentsInChildren<Edge>();
        foreach (Edge edge in listEdges)
        {
            edge.findNearestRoadMarker();
        }
        Debug.Log("***** FINISHED *****");
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.magenta;
        Edge[] listEdges = transform.GetComponentsInChildren<Edge>();

        foreach (Edge edge in listEdges)
        {
            if(edge.roadMakerA && edge.roadMakerB)
            {
                Gizmos.DrawLine(edge.roadMakerA.getPosition(), edge.roadMakerB.getPosition());
            }
        }
    }
}
