// Stand-in for 2D Toolkit's text mesh: it holds its text and colour; Commit draws nothing here.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;

	public void Commit()
	{
	}
}
