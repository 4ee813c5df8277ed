using System.Linq;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Starts scene "base" the way the example does, with a fixed seed, and plays it with the
// example's typed commands.
static class Play
{
	public static void Start(params string[] flags)
	{
		CS.lockTime = 0f;
		Random.seed = 7;
		Input.SetAxis("Horizontal", 0f);
		Input.SetAxis("Mouse X", 0f);
		Input.SetAxis("Mouse Y", 0f);
		Input.SetKey(KeyCode.E, false);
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

	// The first node that fits and that nothing hides from the player.
	public static Node InSight(System.Func<Node, bool> fits)
	{
		Vector3 eye = CS.master.pointer.transform.position;
		return Nodes().First(n =>
		{
			RaycastHit hit;
			return fits(n) && Physics.Raycast(new Ray(eye, n.transform.position - eye), out hit) && hit.collider.gameObject == n.gameObject;
		});
	}

	// Unity's Vector3 equality, which allows for rounding.
	public static void Near(Vector3 expected, Vector3 actual)
	{
		Xunit.Assert.True(expected == actual, expected + " expected, " + actual + " found");
	}

	public static void Look(Node node)
	{
		Do("look node " + (System.Array.IndexOf(Nodes(), node) + 1), "wait 0.1");
	}

	public static void Enter(Node node)
	{
		Look(node);
		Do("press JoystickButton0", "wait 3.5");
	}

	public static void FireExploit()
	{
		Do("look Node3", "wait 0.1", "press JoystickButton0", "wait 1");
	}

	// Opens the store, chooses the kind, buys as often as asked and closes the store.
	public static void Buy(string kind, int times)
	{
		Do("press JoystickButton2", "wait 1.5", "look " + kind + "Collision", "wait 0.1", "press JoystickButton0", "wait 0.3", "look PurchaseCollision", "wait 0.1");
		for (int i = 0; i < times; i++)
		{
			Do("press JoystickButton0", "wait 0.3");
		}
		Do("press JoystickButton2", "wait 1");
	}
}
