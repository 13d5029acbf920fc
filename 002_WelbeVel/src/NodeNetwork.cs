using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The spawn and patrol points of a battle scene. Each child of this object is a node; a node's
/// own children are the nodes' positions it connects to.
/// </summary>
public class NodeNetwork : MonoBehaviour
{
    [Serializable]
    public class Node
    {
        public Transform myTransform;

        /// <summary>
        /// Points reachable from this node (a spawned enemy is placed on one of them).
        /// </summary>
        public Transform[] NodeConnections = new Transform[0];

        public Node(Transform transform, Transform[] connections)
        {
            myTransform = transform;
            NodeConnections = connections;
        }
    }

    public Node[] Nodes = new Node[0];

    /// <summary>
    /// Builds the nodes from the children when none were set in the inspector.
    /// </summary>
    protected virtual void Awake()
    {
        if (Nodes != null && Nodes.Length > 0)
        {
            return;
        }
        List<Node> nodes = new List<Node>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            Transform[] connections = new Transform[child.childCount];
            for (int j = 0; j < connections.Length; j++)
            {
                connections[j] = child.GetChild(j);
            }
            nodes.Add(new Node(child, connections));
        }
        Nodes = nodes.ToArray();
    }
}
