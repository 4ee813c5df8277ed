/*
 * Drives the demo tutorial through the Play helpers and reads the phase from the master's tutorial
 * sequence after each step. The long test walks every phase in order, so each assertion depends on
 * the timings and purchases before it. The other tests check that out-of-order events and presses
 * during an input lock are ignored, and where a virus object is placed inside a node.
 */
using UnityEngine;
using Xunit;

// The demo tutorial, played from its start to the reload of the scene.
public class DemoTests
{
	static DemoTutPhase Phase()
	{
		return CS.master.tutorialSeq.currentDemoPhase;
	}

	/// <summary>
	/// Enters the node, fires an exploit at its target and presses JoystickButton1 to leave; the
	/// waits give the tutorial time to move on before the caller checks the phase.
	/// </summary>
	static void Capture(Node node)
	{
		Play.Enter(node);
		Play.Do("wait 2.5");
		Play.FireExploit();
		Play.Do("wait 3", "press JoystickButton1", "wait 9");
	}

	[Fact]
	public void TheTutorialPlaysThroughEveryPhaseToTheReload()
	{
		Play.Start("--demo");
		Play.Do("wait 7");
		Assert.Equal(DemoTutPhase.Welcome, Phase());
		Play.Do("press JoystickButton0", "wait 5.5");
		Assert.Equal(DemoTutPhase.EnterFirstNode, Phase());
		Node first = Play.InSight(n => n.level == 1 && n.NodeHighlight.activeSelf);

		Capture(first);
		Assert.True(first.captured);
		Assert.Equal(3.25f, CS.player.money, 3);
		Assert.Equal(DemoTutPhase.PurchaseExploits, Phase());
		Assert.True(CS.master.storeUI.open);

		// Chooses HackCollision in the store the capture opened, then presses the purchase button
		// twice, which leads to the three owned exploits asserted below.
		Play.Do("look HackCollision", "wait 0.1", "press JoystickButton0", "wait 0.3", "look PurchaseCollision", "wait 0.1", "press JoystickButton0", "wait 0.3", "press JoystickButton0", "wait 4");
		Assert.Equal(3, CS.player.hacksOwned);
		Assert.Equal(DemoTutPhase.EnterSecondNode, Phase());
		Node second = Play.InSight(n => n.level >= 2 && n.NodeHighlight.activeSelf);

		Capture(second);
		Assert.True(second.captured);
		Assert.Equal(4.25f, CS.player.money, 3);
		Assert.Equal(DemoTutPhase.PurchaseVirus, Phase());

		Play.Do("look VirusCollision", "wait 0.1", "press JoystickButton0", "wait 0.3", "look PurchaseCollision", "wait 0.1", "press JoystickButton0", "wait 4");
		Assert.Equal(DemoTutPhase.FireVirus, Phase());
		Play.Look(second);
		Play.Do("press JoystickButton3", "wait 7");
		Assert.Equal(DemoTutPhase.FireLogicBomb, Phase());
		Assert.Equal(1, CS.player.virusesOwned);

		Play.Look(second);
		Play.Do("press JoystickButton3", "wait 9");
		Assert.Equal(DemoTutPhase.DestructoSequence, Phase());
		Assert.True(CS.player.SystemFailureMessage.activeSelf);
		// Comparing with null uses Unity's overloaded equality, so it holds once the node's object
		// is destroyed even though the reference is still held.
		Assert.True(second == null);

		// The old master is kept so that the reload can be seen as a new instance, with the
		// tutorial back at Welcome.
		Master before = CS.master;
		Play.Do("wait 11");
		Assert.NotSame(before, CS.master);
		Assert.Equal(DemoTutPhase.Welcome, Phase());
	}

	[Fact]
	public void AnEventOutOfOrderOrAPressDuringTheLockChangesNothing()
	{
		Play.Start("--demo");
		Play.Do("wait 3");

		// EnterFirstNode is out of order while the phase is Welcome, and the press falls inside
		// the 0.1 s lock, so neither may advance the phase.
		CS.master.tutorialSeq.RegisterDemoTutorialEvent(DemoTutPhase.EnterFirstNode);
		CS.LockInput(0.1f);
		Play.Do("press JoystickButton0");

		Assert.Equal(DemoTutPhase.Welcome, Phase());
	}

	[Fact]
	public void TheVirusMovesInFrontOfThePlayerInsideANode()
	{
		Play.Start();
		Play.Do("wait 10");
		Play.Enter(Play.InSight(n => n.level == 1));

		// A bare object stands for the virus; within two seconds it should sit 0.6 below and 0.5
		// ahead of the player in the player's rotated frame.
		GameObject virus = new GameObject("virus");
		CS.master.tutorialSeq.AdjustVirusPosition(virus);
		Play.Do("wait 2");

		Transform player = CS.player.transform;
		Play.Near(player.position + player.rotation * new Vector3(0f, -0.6f, 0.5f), virus.transform.position);
	}
}
