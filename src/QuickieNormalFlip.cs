/*
 * Turns a mesh inside out once at start. It swaps the first and third index of each triangle to
 * reverse its winding, mirrors each U coordinate with 1 - u, and negates each normal.
 */
using UnityEngine;

public class QuickieNormalFlip : MonoBehaviour {
    // Use this for initialization
    void Start () {
	var mf = (transform.GetComponent("MeshFilter") as MeshFilter);
	var mesh = mf.mesh;
	
	// Flip orientation of faces
	var tris = mesh.triangles;
	var numTris = tris.Length / 3;
	for (var i = 0; i < numTris; ++i) {
	    var tmp = tris[i * 3];
	    tris[i * 3] = tris[i * 3 + 2];
	    tris[i * 3 + 2] = tmp;
	}
	
	// flip UVs
	var uv = mesh.uv;
	for (var i = 0; i < uv.Length; ++i) {
	    uv[i] = new Vector2(1 - uv[i].x, uv[i].y);
	}
	
	var normals = mesh.normals;
	for (var i = 0; i < normals.Length; ++i) {
	    normals[i] = -normals[i];
	}
	
	// The arrays read from the mesh only change it once they are assigned back.
	mesh.uv = uv;
	mesh.triangles = tris;
	mesh.normals = normals;
    }
}
