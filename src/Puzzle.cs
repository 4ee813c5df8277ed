using UnityEngine;

/// <summary>
/// The inside of a node: one Node3 target on the inner shell, where the crosshair sits. An exploit
/// that reaches it captures the node.
/// </summary>
public class Puzzle : MonoBehaviour
{
	public GameObject Node3Prefab;
	public float elementScale = 0.05f;
	
	private GameObject target;
	
	public void GenerateNodePuzzle (Node node)
	{
		Transform pointer = CS.master.pointer.transform;
		target = (GameObject)Instantiate(Node3Prefab, pointer.position + pointer.forward * node.radius * 0.9f, pointer.rotation);
		target.GetComponent<Node3>().node = node;
	}
	
	public void CleanUpPuzzle ()
	{
		Destroy(target);
	}
}
