/*
 * Places one spinning ring over a Node, a Security3 or a HackVertex and chooses its material:
 * fuzzy for nodes, segmented for the other two. Update turns it to face rightCam and then spins it
 * about that facing axis at 100 degrees per second. NoHighlight hides it by scaling it to zero.
 */
using UnityEngine;

public class Highlight : MonoBehaviour {
    
    private float zrot;
    
    public Material segmentedHighlight;
    public Material fuzzyHighlight;
    
    private bool fuzzyVersion = false;
    
    
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	    // LookAt resets the orientation each frame, so the spin angle builds up in zrot and is
	    // reapplied after it.
	    zrot -= Time.deltaTime * 100f;
        transform.LookAt(CS.master.rightCam.transform.position);
        transform.Rotate(new Vector3(0f, 0f, zrot));
	}
	
	public void ApplyHighlight (Node node) {
	    // A null target keeps the last position and scale, but the material is still chosen.
	    if (node != null) {
	        gameObject.transform.position = node.transform.position;
	        // A node of radius 1 gets a ring of scale 3.5.
	        gameObject.transform.localScale = Vector3.one * (node.radius * 3f + 0.5f);
	    }
        
       // fuzzyVersion records which material is on, so the node overload only reassigns it when
       // switching.
       if (!fuzzyVersion){
            renderer.material = fuzzyHighlight;
            fuzzyVersion = true;
       }
	}
	
	public void ApplyHighlight (Security3 sec3) {
	    if (sec3 != null) {
	        gameObject.transform.position = sec3.transform.position;
	        gameObject.transform.localScale = Vector3.one * CS.master.puzzle.elementScale * 6f;
	    }
        
       // This overload and the HackVertex one assign the segmented material on every call; the
       // flag is only updated.
       renderer.material = segmentedHighlight;
       if (fuzzyVersion){
            renderer.material = segmentedHighlight;
            fuzzyVersion = false;
        
       }
	}
    
    public void ApplyHighlight (HackVertex hackv) {
        if (hackv != null) {
            gameObject.transform.position = hackv.transform.position;
            gameObject.transform.localScale = Vector3.one * 0.08f;
        }
        
        renderer.material = segmentedHighlight;
        if (fuzzyVersion){
            renderer.material = segmentedHighlight;
            fuzzyVersion = false;
        }
    }
	
	public void NoHighlight () {
	   gameObject.transform.localScale = Vector3.zero;
	}
}
