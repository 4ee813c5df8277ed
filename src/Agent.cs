using UnityEngine;

/// <summary>
/// A security agent that resides on a node.
/// </summary>
public class Agent : MonoBehaviour
{
	[System.NonSerialized]
	public Node currentNode;
}
