/*
 * Shows a node's bounty as a label like "$4.0k" that grows in over one second and then shrinks to
 * nothing after a three-second delay. DeployInternal puts it at a fixed spot at a small fixed
 * scale. DeployExternal raises it by node level and sizes it inversely to the node's radius.
 */
using UnityEngine;

public class BountyPanel : MonoBehaviour {

    public GameObject Background;
    public tk2dTextMesh BountyText;
    
    // Use this for initialization
	void Start () {
	   // Drawing the text one render-queue slot after the background keeps the label on top of its
	   // backing.
	   BountyText.renderer.material.renderQueue = Background.renderer.sharedMaterial.renderQueue + 1;
	}
	
	public void DeployInternal (Node node) {
	    // Stopping pending tweens first lets a new deploy restart the grow-then-shrink cycle, so
	    // an earlier delayed shrink cannot cut it short.
	    iTween.Stop(gameObject);
	   transform.localPosition = new Vector3(0f, 0f, -0.75f);
	    // The format "F1" keeps one decimal, so a bounty of 4 reads "$4.0k".
	    BountyText.text = "$" + node.bounty.ToString("F1") + "k";
	    BountyText.Commit();
	    
	    iTween.ScaleTo(gameObject, Vector3.one * 0.15f, 1f);
	    iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f, "delay", 3));
	}
	
	public void DeployExternal (Node node) {
	    iTween.Stop(gameObject);
	   // Lower levels sit higher: level 4 gives 1.25, level 2 gives 1.75, and any level not 2 to 4
	   // falls to 2.5.
	   if (node.level == 4) {
	        transform.localPosition = new Vector3(0, 1.25f, 0);
	   } else if (node.level == 3) {
	        transform.localPosition = new Vector3(0, 1.5f, 0);
	   } else if (node.level == 2) {
	        transform.localPosition = new Vector3(0, 1.75f, 0);
	   } else {
	        transform.localPosition = new Vector3(0, 2.5f, 0);
	   }
	    BountyText.text = "$" + node.bounty.ToString("F1") + "k";
	    BountyText.Commit();
	   // The target scale is 2 divided by the radius, so radius 4 grows the label to 0.5 and
	   // radius 1 grows it to 2.
	   iTween.ScaleTo(gameObject, Vector3.one * 2f / node.radius, 1f);
	    iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f, "delay", 3));
	}    
}
