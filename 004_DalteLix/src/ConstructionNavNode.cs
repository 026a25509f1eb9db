using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A point of the construction nav graph, linked both ways to its neighbours, holding the items
/// built there.
/// </summary>
public class ConstructionNavNode
{
    public struct Item
    {
        public int id;
        public string uid;
        public NodeItemType type;
        public bool isRoot;
    }

    public readonly Vector3 position;
    readonly List<ConstructionNavNode> neighbours = new List<ConstructionNavNode>();
    readonly List<Item> items = new List<Item>();

    public ConstructionNavNode(Vector3 position)
    {
        this.position = position;
    }

    /// <summary>
    /// An item built at this node; isRoot when the node stands for that item itself.
    /// </summary>
    public void AddItem(int id, string uid, NodeItemType type, bool isRoot)
    {
        items.Add(new Item { id = id, uid = uid, type = type, isRoot = isRoot });
    }

    internal IReadOnlyList<ConstructionNavNode> Neighbours => neighbours;

    internal void Link(ConstructionNavNode other)
    {
        if (other == this || neighbours.Contains(other))
        {
            return;
        }
        neighbours.Add(other);
        other.neighbours.Add(this);
    }
}
