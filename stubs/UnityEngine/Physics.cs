// Stand-in for UnityEngine's physics: sphere colliders only, whose world radius follows the
// object's scale. Inactive, destroyed and prefab objects are never hit.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;

		internal float WorldRadius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
			}
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
		public float distance;
	}

	public static class Physics
	{
		static IEnumerable<SphereCollider> Live()
		{
			foreach (Collider c in Engine.colliders)
			{
				SphereCollider sphere = c as SphereCollider;
				if (sphere != null && !sphere.destroyed && sphere.gameObject.activeInHierarchy)
				{
					yield return sphere;
				}
			}
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			List<Collider> found = new List<Collider>();
			foreach (SphereCollider c in Live())
			{
				if (Vector3.Distance(c.transform.position, position) <= radius + c.WorldRadius)
				{
					found.Add(c);
				}
			}
			return found.ToArray();
		}

		public static bool CheckSphere(Vector3 position, float radius)
		{
			return OverlapSphere(position, radius).Length > 0;
		}

		// The nearest sphere in front of the ray; a ray that starts inside a sphere does not hit it.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			bool hit = false;
			foreach (SphereCollider c in Live())
			{
				float r = c.WorldRadius;
				Vector3 toCentre = c.transform.position - ray.origin;
				float along = Vector3.Dot(toCentre, ray.direction);
				float offSquared = toCentre.sqrMagnitude - along * along;
				if (r <= 0f || toCentre.sqrMagnitude <= r * r || along < 0f || offSquared > r * r)
				{
					continue;
				}
				float distance = along - Mathf.Sqrt(r * r - offSquared);
				if (!hit || distance < hitInfo.distance)
				{
					hit = true;
					hitInfo.collider = c;
					hitInfo.distance = distance;
				}
			}
			return hit;
		}
	}
}
