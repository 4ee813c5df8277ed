using UnityEngine;

/// <summary>
/// An attack program the player sends to a node; it takes up residence there when it arrives.
/// </summary>
public class Worm : MonoBehaviour
{
	[System.NonSerialized]
	public Node currentNode;
	
	public void ActivateSelf ()
	{
		currentNode.residentWorm = this;
	}
}
