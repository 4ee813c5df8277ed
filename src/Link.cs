/*
 * Shows a connection between two nodes and changes its mesh materials to match what those nodes
 * emit. Start grows the link into view after a random delay, hides the effect mesh, then sets the
 * status; UpdateStatus picks a display mode from both nodes' flags and starts material transitions
 * only when that mode changes. Suicide removes the link from both nodes and destroys it.
 */
using UnityEngine;

public class Link : MonoBehaviour {
	public GameObject MainMesh;
	public GameObject EffectMesh;
	public CurvySpline Spline;
	public GameObject IceMesh;
	public Material LinkFirewallMat;
	public Material LinkAdjacencyMat;
	[System.NonSerialized] public Node node1;
	[System.NonSerialized] public Node node2;
	[System.NonSerialized] public Vector3 node1ContactPoint = Vector3.zero;
	[System.NonSerialized] public Vector3 node2ContactPoint = Vector3.zero;
	private LinkDisplayMode displayMode;

	void Start(){
		// Scale animates to one over 2.5 seconds, starting 5 to 10 seconds past the level start
		// delay.
		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "time", 2.5f, "delay", Random.Range(5f,10f)+CS.levelStartDelay));
		EffectMesh.renderer.material.color = Color.clear;
		EffectMesh.SetActive(false);
		// Setting Base before the first UpdateStatus means a link whose nodes emit nothing starts
		// no transition.
		displayMode = LinkDisplayMode.Base;
		UpdateStatus();
	}

	public Vector3 myContactPoint(Node node){
		// Any node other than node1 gets node2's point, so callers must pass an endpoint.
		if(node == node1) return node1ContactPoint;
		return node2ContactPoint;
	}

	public Node otherNode(Node me){
		if(node1 == me) return node2;
		else return node1;
	}

	public void UpdateStatus(){
		if(EffectMesh != null && IceMesh != null){
			LinkDisplayMode oldMode = displayMode;
			displayMode = LinkDisplayMode.Base;
			
			// Adjacency outranks firewall, so one node emitting adjacency and the other firewall
			// gives Hack.
			if(node1.emittingAdjacency || node2.emittingAdjacency) displayMode = LinkDisplayMode.Hack;
			else if(node1.emittingFirewall || node2.emittingFirewall) displayMode = LinkDisplayMode.Security;
			if(oldMode != displayMode){
				if(displayMode == LinkDisplayMode.Base){
					IceMesh.SetActive(false);
					CS.master.TransitionToMaterial(MainMesh, CS.master.mats.LinkBaseMat, 2f);
					CS.master.TransitionToClear(EffectMesh, 2f);
				} else if(displayMode == LinkDisplayMode.Hack){
					EffectMesh.SetActive(true);
					IceMesh.SetActive(false);
					CS.master.TransitionToMaterial(MainMesh, CS.master.mats.LinkHackMat, 2f);
					CS.master.TransitionToMaterial(EffectMesh, CS.master.mats.LinkHackEffectMat, 2f);
				} else if(displayMode == LinkDisplayMode.Security){
					EffectMesh.SetActive(true);
					IceMesh.SetActive(false);
					CS.master.TransitionToMaterial(MainMesh, CS.master.mats.LinkSecurityMat, 2f);
					CS.master.TransitionToMaterial(EffectMesh, CS.master.mats.LinkSecurityEffectMat, 2f);
				} else if(displayMode == LinkDisplayMode.Ice){
					IceMesh.SetActive(true);
				}
			}
		}
	}

	public void Suicide(){
		node1.neighbors.Remove(node2);
		node2.neighbors.Remove(node1);
		node1.links.Remove(this);
		node2.links.Remove(this);
		// Resync runs only after both neighbor and link lists are updated on both nodes.
		node1.SyncSurroundings();
		node2.SyncSurroundings();
		Destroy(gameObject);
	}
}
