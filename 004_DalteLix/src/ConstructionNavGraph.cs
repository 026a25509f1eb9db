using System.Collections.Generic;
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
}
