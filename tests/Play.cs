using System.Linq;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Starts scene "base" the way the example does, with a fixed seed, and types the example's
// commands.
static class Play
{
	public static void Start(params string[] flags)
	{
		CS.lockTime = 0f;
		Random.seed = 7;
		Host.Start(flags);
	}

	public static void Do(params string[] commands)
	{
		foreach (string command in commands)
		{
			Host.Run(command);
		}
	}

	public static Node[] Nodes()
	{
		return GameObject.FindGameObjectsWithTag("node").Select(go => go.GetComponent<Node>()).ToArray();
	}
}
