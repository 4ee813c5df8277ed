using UnityEngine;

public class TestSCGlow : MonoBehaviour {
	private Glow11.Glow11 glow11;
	
	void Start () {
		glow11 = gameObject.GetComponent<Glow11.Glow11>();
	}
	
	/// <summary>
	/// Hands the source frame to the glow renderer, then writes the result to destination.
	/// </summary>
	void OnRenderImage (RenderTexture source, RenderTexture destination) {
		glow11.RenderGlow(source);
		Graphics.Blit(source, destination);
	}
}
