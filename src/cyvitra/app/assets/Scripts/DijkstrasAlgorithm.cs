using UnityEngine;
using System.Collections.Generic;

// Shortest paths over RouteManager's nodes and edges (edges are one-way, nodeA to nodeB, costing
// Edge.getCost()). The search keeps its state on the nodes: AggregateCost (Node.INFINITY when not
// reached), EdgeWithLowestCost (the edge it was reached by), Visited, Deadend (no way out).
public class DijkstrasAlgorithm {

    public List<Node> listOfNodes = new List<Node>();
    public List<Edge> listOfEdges = new List<Edge>();
    public Node SourceVertex;

    // Clears the nodes' search state and gives each node the edges leaving it.
    public void Reset()
    {
        Dictionary<Node, List<Edge>> edgesOfNode = new Dictionary<Node, List<Edge>>();
        foreach (Node node in listOfNodes)
        {
            if (!node)
                continue;
            node.AggregateCost = Node.INFINITY;
            node.EdgeWithLowestCost = null;
            node.Visited = false;
            if (!edgesOfNode.ContainsKey(node))
                edgesOfNode.Add(node, new List<Edge>());
        }

        foreach (Edge edge in listOfEdges)
        {
            if (!edge || !edge.nodeA || !edge.nodeB)
                continue;
            List<Edge> edges;
            if (edgesOfNode.TryGetValue(edge.nodeA, out edges))
                edges.Add(edge);
        }

        foreach (KeyValuePair<Node, List<Edge>> pair in edgesOfNode)
        {
            pair.Key.listOfEdges = pair.Value.ToArray();
            pair.Key.Deadend = pair.Value.Count == 0;
        }
    }

    // From SourceVertex to every node it reaches; false without a source among listOfNodes.
    public bool CalculateShortestPath()
    {
        if (!SourceVertex || !listOfNodes.Contains(SourceVertex))
            return false;

        SourceVertex.AggregateCost = 0;
        while (true)
        {
            Node current = null;
            foreach (Node node in listOfNodes)
            {
                if (!node || node.Visited || node.AggregateCost == Node.INFINITY)
                    continue;
                if (current == null || node.AggregateCost < current.AggregateCost)
                    current = node;
            }
            if (current == null)
                break;

            current.Visited = true;
            if (current.Deadend)
                continue;

            foreach (Edge edge in current.listOfEdges)
            {
                Node next = edge.nodeB;
                if (next.Visited)
                    continue;
                int newCost = current.AggregateCost + edge.getCost();
                if (next.AggregateCost == Node.INFINITY || newCost < next.AggregateCost)
                {
                    next.AggregateCost = newCost;
                    next.EdgeWithLowestCost = edge;
                }
            }
        }
        return true;
    }

    // The nodes from SourceVertex to node, in driving order; empty when node is not reached.
    public List<Node> RetrieveShortestPath(Node node)
    {
        List<Node> path = new List<Node>();
        if (!node || node.AggregateCost == Node.INFINITY)
            return path;

        Node current = node;
        int guard = listOfNodes.Count + 1;
        while (current && guard-- > 0)
        {
            path.Insert(0, current);
            if (current == SourceVertex)
                return path;
            current = current.EdgeWithLowestCost ? current.EdgeWithLowestCost.nodeA : null;
        }
        return new List<Node>();
    }
}
