/*
 * Keeps one road-graph waypoint, a child of a NodeManager, with its neighbours in a Transform
 * array that each new link grows by copying into an array one longer. Links are added either by
 * cloning this node as a new neighbour or by joining two existing nodes both ways, and NodeManager
 * later makes one Edge per array entry.
 */
using UnityEngine;

public class Node : MonoBehaviour {
    public const int INFINITY = -1;
    public Transform[] connectedNodes;
    public int id;
    public int AggregateCost;
    public Edge EdgeWithLowestCost;
    public bool Deadend;
    public bool Visited;
    public int crossCount = -1;
    public Edge[] listOfEdges = new Edge[] { };

    public void newConnectedNode(Transform baseNode)
    {
        NodeManager nm = transform.parent.GetComponent<NodeManager>();
        GameObject newNode = Instantiate(this.gameObject, baseNode.position + (Vector3.right * 50), Quaternion.identity) as GameObject;
        // The clone is not parented yet, so with 4 nodes it is named node_5; once the next line
        // parents it the count is 5, so its id is also 5.
        newNode.name = "node_" + (nm.getNodeCount()+1);
        newNode.transform.parent = this.transform.parent;

        Node nodeComponent = newNode.GetComponent<Node>();
        nodeComponent.id = nm.getNodeCount();
        nodeComponent.connectedNodes = new Transform[] { this.transform };

        Transform[] newArray = new Transform[this.connectedNodes.Length + 1];
        int i=0;
        foreach (Transform ct in this.connectedNodes)
        {
            newArray[i] = ct;
            i++;
        }
        newArray[i] = newNode.transform;
        this.connectedNodes = newArray;
    }

    /// <summary>
    /// Appends each node to the other's array without checking for an existing link, so calling it
    /// twice for the same pair lists each neighbour twice.
    /// </summary>
    public void connectNodes(Node node1, Node node2)
    {
        Transform[] node1Connections = new Transform[node1.connectedNodes.Length + 1];
        int i = 0;
        foreach (Transform ct in node1.connectedNodes)
        {
            node1Connections[i] = ct;
            i++;
        }
        node1Connections[i] = node2.transform;

        Transform[] node2Connections = new Transform[node2.connectedNodes.Length + 1];
        i = 0;
        foreach (Transform ct in node2.connectedNodes)
        {
            node2Connections[i] = ct;
            i++;
        }
        node2Connections[i] = node1.transform;

        node1.connectedNodes = node1Connections;
        node2.connectedNodes = node2Connections;
    }
}
