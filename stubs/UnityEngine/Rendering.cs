// Stand-in for UnityEngine's rendering types (Renderer, MeshRenderer, Material, MeshFilter, Mesh,
// ParticleSystem, RenderTexture, Graphics): they hold the values the game sets; nothing is drawn.
namespace UnityEngine
{
	public class Material : Object
	{
		public Color color = Color.white;
		public int renderQueue = 2000;

		public Material(string name)
		{
			this.name = name;
		}

		public Material(Material source)
		{
			name = source.name;
			color = source.color;
			renderQueue = source.renderQueue;
		}
	}

	public class Renderer : Component
	{
		public Material sharedMaterial;
		[System.NonSerialized] bool ownMaterial;

		// Reading the material gives this renderer its own copy, as Unity does.
		public Material material
		{
			get
			{
				if (!ownMaterial && sharedMaterial != null)
				{
					sharedMaterial = new Material(sharedMaterial);
					ownMaterial = true;
				}
				return sharedMaterial;
			}
			set
			{
				sharedMaterial = value;
				ownMaterial = false;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
		public Vector2[] uv = new Vector2[0];
		public Vector3[] normals = new Vector3[0];

		public void Clear()
		{
			vertices = new Vector3[0];
			triangles = new int[0];
			uv = new Vector2[0];
			normals = new Vector3[0];
		}

		internal Mesh Copy()
		{
			Mesh copy = new Mesh();
			copy.name = name;
			copy.vertices = (Vector3[])vertices.Clone();
			copy.triangles = (int[])triangles.Clone();
			copy.uv = (Vector2[])uv.Clone();
			copy.normals = (Vector3[])normals.Clone();
			return copy;
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		[System.NonSerialized] bool ownMesh;

		public Mesh mesh
		{
			get
			{
				if (!ownMesh && sharedMesh != null)
				{
					sharedMesh = sharedMesh.Copy();
					ownMesh = true;
				}
				return sharedMesh;
			}
		}
	}

	public class ParticleSystem : Component
	{
		public float emissionRate;
		public float startSpeed;
		public bool enableEmission = true;
	}

	public class RenderTexture : Object
	{
	}

	public static class Graphics
	{
		// Copies source into destination on the GPU in Unity; here there are no pixels to copy.
		public static void Blit(RenderTexture source, RenderTexture dest)
		{
		}
	}
}
