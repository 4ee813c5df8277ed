/*
 * Checks one visit to a node: looking at it, entering, firing an exploit at the target inside and
 * flying back out. Target starts the scene and picks a first-level node in sight without an
 * internal firewall; Node3 finds the spawned target by its clone name and gives null once it is
 * gone. The last test instead starts an alert on the network and checks how it spreads past a
 * captured neighbour.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Entering a node, firing an exploit at its target, leaving it.
public class NodeTests
{
	static Node Target()
	{
		Play.Start();
		Play.Do("wait 10");
		return Play.InSight(n => n.level == 1 && !n.internalFirewall);
	}

	static GameObject Node3()
	{
		return Engine.Objects.Find(go => go.name == "Node3(Clone)");
	}

	[Fact]
	public void EnteringANodeFliesInFlashesAndPutsTheTargetUnderTheCrosshair()
	{
		Node node = Target();
		// The first normal is read from the shared mesh before entering, because reading mesh
		// later gives the filter its own copy, whose normal is expected to be flipped.
		Vector3 normal = node.InsideMesh.GetComponent<MeshFilter>().sharedMesh.normals[0];
		Play.Look(node);
		Play.Near(node.transform.position, CS.player.highlight.transform.position);

		Play.Do("press JoystickButton0", "wait 3.5");

		Assert.Equal(CSLayer.Node, CS.player.layer);
		Play.Near(node.transform.position, CS.player.transform.position);
		Assert.True(node.InsideMesh.activeSelf && !node.MainMesh.activeSelf);
		Play.Near(-normal, node.InsideMesh.GetComponent<MeshFilter>().mesh.normals[0]);
		Assert.True(CS.player.audio.lowPassFilter.enabled && CS.player.audio.reverbFilter.enabled);
		// Only the RGB of the flash is compared, so its alpha may be anything.
		Color flash = CS.master.fullScreenQuad.renderer.material.color;
		Assert.Equal(CS.Golden, new Color(flash.r, flash.g, flash.b));
		Transform pointer = CS.master.pointer.transform;
		// The target must lie 0.9 of the node radius ahead of the pointer, at the same depth as
		// the crosshair.
		Play.Near(pointer.position + pointer.forward * node.radius * 0.9f, Node3().transform.position);
		Assert.Equal(node.radius * 0.9f, CS.player.crosshair.transform.localPosition.z, 4);
		Assert.Equal(CrosshairTargetType.Node3s, CS.player.crosshair.target);
	}

	[Fact]
	public void AnExploitCapturesTheNodeAndPaysItsBountyOnce()
	{
		Node node = Target();
		Play.Enter(node);
		float money = CS.player.money;
		float bounty = node.bounty;

		Play.FireExploit();

		Assert.True(node.captured);
		Assert.Equal(money + bounty, CS.player.money, 3);
		// The panel shows the bounty with one decimal, so a bounty of 2 reads $2.0k.
		Assert.Equal("$" + bounty.ToString("F1") + "k", node.bountyPanel.BountyText.text);
		Assert.All(node.neighbors, n => Assert.False(n.fortified));
		Assert.All(node.links, l => Assert.Equal("LinkHackMat", l.MainMesh.renderer.sharedMaterial.name));
		// A second capture must not pay the bounty again.
		node.Capture();
		Assert.Equal(money + bounty, CS.player.money, 3);
	}

	[Fact]
	public void LeavingANodeFliesBackClearsTheInsideAndRaisesTheAlert()
	{
		Node node = Target();
		Play.Enter(node);
		Play.FireExploit();

		Play.Do("press JoystickButton1", "wait 4");

		Assert.Equal(CSLayer.Network, CS.player.layer);
		Assert.Null(CS.player.currentNode);
		Play.Near(Vector3.zero, CS.player.transform.position);
		Assert.True(!node.InsideMesh.activeSelf && node.MainMesh.activeSelf);
		Assert.Null(Node3());
		Assert.Equal(ItemType.None, CS.player.equippedItem);
		Assert.False(CS.player.audio.lowPassFilter.enabled);
		Assert.Equal(CrosshairTargetType.Nodes, CS.player.crosshair.target);
		Assert.NotEmpty(node.loggedIDs);
		// Leaving logs an alert ID at the node and alerts every uncaptured neighbour.
		Assert.All(node.neighbors.Where(n => !n.captured), n => Assert.True(n.alerted));
	}

	[Fact]
	public void AnAlertRaisesTheSecurityOfUnalertedNodesAndPassesCapturedOnesBy()
	{
		Play.Start();
		Play.Do("wait 1");
		// The first neighbour will be captured and the second has an emitting neighbour, so one
		// run shows both the alert passing a captured node by and security rising.
		Node origin = Play.Nodes().First(n => n.neighbors.Count >= 2 && n.neighbors[1].neighbors.Any(m => m.emittingFirewall));
		Node captured = origin.neighbors[0];
		Node other = origin.neighbors[1];
		captured.alerted = true;
		captured.Capture();
		// The next ID is read before StartAlert, which is expected to use it; the captured
		// neighbour must never log it.
		int id = CS.idCount;

		origin.StartAlert();
		Play.Do("wait 6");

		Assert.True(origin.alerted && other.alerted);
		Assert.DoesNotContain(id, captured.loggedIDs);
		// Security is the base plus one for each uncaptured emitting neighbour, and the chosen
		// neighbour has at least one.
		Assert.Equal(other.baseSecurity + other.neighbors.Count(n => n.emittingFirewall && !n.captured), other.security);
		Assert.True(other.security > other.baseSecurity);
	}
}
