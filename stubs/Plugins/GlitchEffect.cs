// Stand-in for the GlitchEffect image effect: it holds its intensity and renders nothing.
using UnityEngine;

public class GlitchEffect : MonoBehaviour
{
	public float intensity;
}
