using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The nodes the tinies can walk between over what was built in the village.
/// </summary>
public class ConstructionNavGraph
{
    readonly List<ConstructionNavNode> nodes = new List<ConstructionNavNode>();

    /// <summary>
    /// Adds the node; linkNearest links it with the nearest node already in the graph.
    /// </summary>
    public void AddNode(ConstructionNavNode node, bool linkNearest)
    {
        if (nodes.Contains(node))
        {
            return;
        }
        if (linkNearest)
        {
            ConstructionNavNode nearest = null;
            float best = float.MaxValue;
            foreach (var other in nodes)
            {
                float d = Vector3.Distance(other.position, node.position);
                if (d < best)
                {
                    best = d;
                    nearest = other;
                }
            }
            if (nearest != null)
            {
                node.Link(nearest);
            }
        }
        nodes.Add(node);
    }

    /// <summary>
    /// Searches from the node nearest start to the node nearest target (A* over the links, the
    /// distance as cost): path gets the nodes from one to the other, exploredNodes those visited.
    /// False when the graph is empty or no link leads there.
    /// </summary>
    public bool FindPathToPosition(Vector2 start, Vector2 target, List<ConstructionNavNode> path, List<ConstructionNavNode> exploredNodes)
    {
        var from = nearest(start);
        var to = nearest(target);
        if (from == null)
        {
            return false;
        }
        var cameFrom = new Dictionary<ConstructionNavNode, ConstructionNavNode>();
        var cost = new Dictionary<ConstructionNavNode, float> { [from] = 0f };
        var open = new List<ConstructionNavNode> { from };
        while (open.Count > 0)
        {
            var node = open.OrderBy(n => cost[n] + Vector3.Distance(n.position, to.position)).First();
            open.Remove(node);
            exploredNodes.Add(node);
            if (node == to)
            {
                for (var n = to; n != null; n = cameFrom.GetValueOrDefault(n))
                {
                    path.Insert(0, n);
                }
                return true;
            }
            foreach (var next in node.Neighbours)
            {
                float c = cost[node] + Vector3.Distance(node.position, next.position);
                if (cost.TryGetValue(next, out float known) && known <= c)
                {
                    continue;
                }
                cost[next] = c;
                cameFrom[next] = node;
                if (!open.Contains(next))
                {
                    open.Add(next);
                }
            }
        }
        return false;
    }

    ConstructionNavNode nearest(Vector2 position)
    {
        return nodes.OrderBy(n => Vector2.Distance(n.position, position)).FirstOrDefault();
    }
}
