// Stand-in for the Glow11 image effect: it takes the frames handed to it and renders nothing.
using UnityEngine;

namespace Glow11
{
	public class Glow11 : MonoBehaviour
	{
		public void RenderGlow(RenderTexture source)
		{
		}
	}
}
