using UnityEngine;

/// <summary>
/// The target inside a node; an exploit whose flight ends here captures the node.
/// </summary>
public class Node3 : MonoBehaviour
{
	[System.NonSerialized]
	public Node node;
	
	public void ApplyHack ()
	{
		node.Capture();
	}
}
