/*
 * Checks the network generated after Play.Start with a fixed seed: nodes growing to their radius,
 * packets moving along links and returning to a pool, node states derived from neighbours, and
 * what cracks, viruses and the destructo virus do to nodes. Several tests spawn packets or change
 * node state directly through level and node methods, then advance time with waits. Nodes are
 * chosen by predicates over the generated graph, so each test relies on the seeded layout
 * containing a node that fits.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The network's life, cracks and viruses.
public class NetworkTests
{
	/// <summary>
	/// Packets are searched among all engine objects and only active ones count, since a pooled
	/// packet stays in the list but inactive.
	/// </summary>
	static Packet[] ActivePackets()
	{
		return Engine.Objects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<Packet>()).Where(p => p != null).ToArray();
	}

	[Fact]
	public void NodesGrowInAndSendPacketsAlongTheirLinks()
	{
		Play.Start();
		Play.Do("wait 14");

		// After 14 seconds each node's local scale must equal its radius on all three axes.
		Assert.All(Play.Nodes(), n => Play.Near(Vector3.one * n.radius, n.transform.localScale));
		Packet[] packets = ActivePackets();
		Assert.Contains(packets, p => p.payload == PacketPayload.None);
		Assert.Contains(packets, p => p.payload == PacketPayload.SecIndicator);
		// Every packet's target point must be the contact point its link gives for its target
		// node.
		Assert.All(packets, p => Play.Near(p.link.myContactPoint(p.target), p.targetPoint));
	}

	[Fact]
	public void APacketDeliversOnlyOnArrivalThenWaitsInThePool()
	{
		Play.Start();
		Play.Do("wait 1");
		Node from = Play.Nodes().First(n => n.neighbors.Count > 1 && n.neighbors[0].internalFirewall);
		Node to = from.neighbors[0];
		// Takes the next ID from the shared counter and advances it, so that delivery can be
		// traced in the target's logged IDs.
		int id = CS.idCount++;
		Packet packet = CS.master.level.SpawnPacketFromPool(from.links[0].myContactPoint(from), Quaternion.identity, PacketPayload.Virus, id, to, from.links[0].myContactPoint(to), from.links[0]);

		Play.Do("wait 0.1");
		// At 0.1 s the packet is still travelling; after five more seconds it has been logged, the
		// target, which has an internal firewall, is still not captured, and the packet is back in
		// the pool inactive.
		Assert.DoesNotContain(id, to.loggedIDs);
		Play.Do("wait 5");
		Assert.Contains(id, to.loggedIDs);
		Assert.False(to.captured);
		Assert.False(packet.gameObject.activeSelf);

		Node gone = from.neighbors[1];
		Packet reused = CS.master.level.SpawnPacketFromPool(from.links[1].myContactPoint(from), Quaternion.identity, PacketPayload.Virus, id + 1, gone, from.links[1].myContactPoint(gone), from.links[1]);
		// The next spawn must reuse that inactive packet; its target is then destroyed mid-flight
		// and must never log the ID.
		Assert.Same(packet, reused);
		Object.Destroy(gone.gameObject);
		Play.Do("wait 5");
		Assert.DoesNotContain(id + 1, gone.loggedIDs);
		Assert.False(gone.captured);
	}

	[Fact]
	public void StatesFollowTheNeighboursFirewallsCapturesAndAlerts()
	{
		Play.Start();
		Play.Do("wait 1");
		// Needs a node without an internal firewall and with exactly one emitting neighbour, so
		// the expected security rise is exactly one.
		Node node = Play.Nodes().First(n => !n.internalFirewall && n.neighbors.Count(m => m.emittingFirewall) == 1);
		Node emitter = node.neighbors.First(m => m.emittingFirewall);
		Assert.True(!node.firewalled && node.security == node.baseSecurity);

		// Both the emitter and the node are alerted before SyncSurroundings recomputes the node's
		// state and the material of the link to the emitter.
		emitter.alerted = true;
		node.alerted = true;
		node.SyncSurroundings();
		Assert.True(node.firewalled && node.fortified);
		Assert.Equal(node.baseSecurity + 1, node.security);
		Assert.Equal("LinkSecurityMat", node.links[node.neighbors.IndexOf(emitter)].MainMesh.renderer.sharedMaterial.name);

		// Capturing the emitter must undo the firewall, fortification and security rise without
		// another SyncSurroundings call.
		emitter.Capture();
		Assert.True(!node.firewalled && !node.fortified && !emitter.firewalled);
		Assert.Equal(node.baseSecurity, node.security);
		Assert.Equal("LinkHackMat", node.links[node.neighbors.IndexOf(emitter)].MainMesh.renderer.sharedMaterial.name);
	}

	[Fact]
	public void CracksBreakIceThenTheEmittingThenTheInternalFirewallThenTheNode()
	{
		Play.Start("--power-testing");
		Play.Do("wait 10");
		Node node = Play.InSight(n => n.emittingFirewall && n.internalFirewall);
		// Ice is set by hand; each of the four cracks fired removes one layer in turn: ice,
		// emitting firewall, internal firewall, then the node itself.
		node.iced = true;
		Node[] neighbours = node.neighbors.ToArray();
		Play.Buy("Crack", 4);
		Play.Look(node);

		Play.Do("press JoystickButton3", "wait 1.5");
		Assert.True(!node.iced && node.emittingFirewall);
		Play.Do("press JoystickButton3", "wait 1.5");
		Assert.True(!node.emittingFirewall && node.internalFirewall);
		Play.Do("press JoystickButton3", "wait 1.5");
		Assert.False(node.internalFirewall);
		Play.Do("press JoystickButton3", "wait 3");
		Assert.True(node == null);
		// The destroyed node must be gone from every former neighbour's neighbour list and links.
		Assert.All(neighbours, n => Assert.True(!n.neighbors.Contains(node) && n.links.All(l => l.otherNode(n) != node)));
		Assert.Equal(0, CS.player.cracksOwned);
	}

	[Fact]
	public void AVirusSpreadsCapturingNodesWithoutFirewallOrIceAndStops()
	{
		Play.Start("--power-testing");
		Play.Do("wait 10");
		// The start node must have a neighbour the virus can take: not iced, no internal firewall
		// and no emitting neighbour of its own.
		Node node = Play.InSight(n => n.level == 1 && !n.iced && n.neighbors.Any(m => !m.iced && !m.internalFirewall && !m.neighbors.Any(k => k.emittingFirewall)));
		Play.Enter(node);
		Play.FireExploit();
		Play.Do("press JoystickButton1", "wait 4");
		Play.Buy("Virus", 1);
		// Money, the open bounties and the next ID are recorded before firing, so afterwards the
		// money gained can be checked against the bounties of the nodes captured meanwhile.
		float money = CS.player.money;
		float bounties = Play.Nodes().Where(n => !n.captured).Sum(n => n.bounty);
		int id = CS.idCount;

		Play.Look(node);
		Play.Do("press JoystickButton3", "wait 20");

		Node[] reached = Play.Nodes().Where(n => n.loggedIDs.Contains(id)).ToArray();
		Assert.Contains(reached, n => n != node && n.captured);
		Assert.Contains(reached, n => !n.captured);
		// The spread must stop only at firewalled or iced nodes and leave no virus packet active.
		Assert.All(reached.Where(n => !n.captured), n => Assert.True(n.firewalled || n.iced));
		Assert.DoesNotContain(ActivePackets(), p => p.payload == PacketPayload.Virus);
		Assert.Equal(money + bounties - Play.Nodes().Where(n => !n.captured).Sum(n => n.bounty), CS.player.money, 2);
	}

	[Fact]
	public void ADestructoVirusDestroysTheNodesItReaches()
	{
		Play.Start();
		Play.Do("wait 1");
		Node node = Play.Nodes().First(n => n.neighbors.Count > 1);
		Node[] near = node.neighbors.ToArray();

		// The destructo virus is installed directly; within ten seconds the node and each of its
		// neighbours must be destroyed.
		node.InstallDestructoVirus();
		Play.Do("wait 10");

		Assert.True(node == null);
		Assert.All(near, n => Assert.True(n == null));
	}
}
