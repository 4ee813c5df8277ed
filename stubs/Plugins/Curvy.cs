// Stand-in for the Curvy spline package: a spline keeps its control points as child objects; the
// path mesh builder holds its settings and makes no geometry.
using System.Collections.Generic;
using UnityEngine;

public enum CurvyInterpolation
{
	Bezier
}

public class CurvySplineSegment : MonoBehaviour
{
}

public class CurvySpline : MonoBehaviour
{
	public CurvyInterpolation Interpolation;
	public int Granularity;
	public bool AutoRefresh = true;
	public List<CurvySplineSegment> ControlPoints = new List<CurvySplineSegment>();

	public static CurvySpline Create()
	{
		return new GameObject("Curvy Spline").AddComponent<CurvySpline>();
	}

	public void Add(params Vector3[] positions)
	{
		foreach (Vector3 position in positions)
		{
			CurvySplineSegment point = new GameObject("CP" + ControlPoints.Count).AddComponent<CurvySplineSegment>();
			point.transform.parent = transform;
			point.transform.position = position;
			ControlPoints.Add(point);
		}
	}

	public void RefreshImmediately()
	{
	}
}

public class SplinePathMeshBuilder : MonoBehaviour
{
	public enum MeshCapShape
	{
		NGon
	}

	public CurvySpline Spline;
	public MeshCapShape CapShape;
	public int CapSegments;
	public float CapWidth;
	public float ExtrusionParameter;
	public bool AutoRefresh = true;

	public static SplinePathMeshBuilder Create()
	{
		GameObject go = new GameObject("Spline Path Mesh");
		go.AddComponent<MeshFilter>();
		go.AddComponent<MeshRenderer>();
		return go.AddComponent<SplinePathMeshBuilder>();
	}

	/// <summary>
	/// Builds no mesh in this stub, unlike Curvy's path mesh builder, which extrudes geometry along
	/// the spline when refreshed.
	/// </summary>
	public void Refresh()
	{
	}
}
