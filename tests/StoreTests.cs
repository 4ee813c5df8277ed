/*
 * Checks buying by input commands: opening the store in front of the view, choosing a kind by
 * looking at its collision and pressing, purchasing, and the cost rules, including the demo's.
 */
using UnityEngine;
using Xunit;

// The store and the worm.
public class StoreTests
{
	[Fact]
	public void TheStoreOpensBeforeTheViewAndSellsTheChosenKind()
	{
		Play.Start();
		// The player turns first, so the store's facing is checked against a turned pointer rather
		// than the default forward.
		Play.Do("axis Horizontal 1", "wait 0.3", "axis Horizontal 0", "press JoystickButton2", "wait 1.5");
		StoreUI store = CS.master.storeUI;
		Assert.True(store.open);
		Play.Near(CS.master.pointer.transform.forward, store.transform.forward);

		Play.Do("look CrackCollision", "wait 0.1", "press JoystickButton0", "wait 0.3");
		Assert.Equal(ItemType.Crack, CS.player.equippedItem);
		Play.Do("look PurchaseCollision", "wait 0.1", "press JoystickButton0", "wait 0.3");
		Assert.Equal(8f, CS.player.money);
		Assert.Equal(1, CS.player.cracksOwned);
		Assert.Equal(4f, CS.player.crackCost);
		Assert.Single(CS.player.cracks);
		Assert.Equal("Owned: 1\nCost: $4.0k", store.CrackDetailText.text);

		Play.Do("press JoystickButton2", "wait 1");
		Assert.False(store.open);
	}

	[Fact]
	public void APurchaseIsRefusedWhenMoneyIsShort()
	{
		Play.Start();
		Play.Do("wait 1");

		// The second purchase is refused: the money and the worm count stay as after the first.
		Play.Buy("Worm", 2);

		Assert.Equal(2f, CS.player.money);
		Assert.Equal(1, CS.player.wormsOwned);
		Assert.Equal(16f, CS.player.wormCost);
	}

	[Fact]
	public void PricesDoubleUpToTheirCapsAndTheDemoDoublesExploitsPastTwoAndAHalfAgain()
	{
		Play.Start("--power-testing");
		Play.Do("wait 1");
		// Doubling 300 would give 600; the asserted 512 is the cap.
		CS.player.hackCost = 300f;
		Play.Buy("Hack", 1);
		Assert.Equal(512f, CS.player.hackCost);

		Play.Start("--demo");
		Play.Do("wait 3");
		CS.player.money = 100f;
		StoreUI store = CS.master.storeUI;
		// The demo store is driven through UpdateUI directly; after costing 2, the next purchase
		// makes it 8, four times rather than double.
		store.OpenStore();
		store.UpdateUI(store.HackCollision, true);
		store.UpdateUI(store.PurchaseCollision, true);
		Assert.Equal(2f, CS.player.hackCost);
		store.UpdateUI(store.PurchaseCollision, true);
		Assert.Equal(8f, CS.player.hackCost);
	}

	[Fact]
	public void AWormFliesToTheNodeAndResidesThere()
	{
		Play.Start();
		Play.Do("wait 10");
		Play.Buy("Worm", 1);
		Node node = Play.InSight(n => true);
		Play.Look(node);

		Play.Do("press JoystickButton3", "wait 1.5");

		// The worm fired with JoystickButton3 must settle at the node's centre and use up the one
		// bought.
		Assert.NotNull(node.residentWorm);
		Play.Near(node.transform.position, node.residentWorm.transform.position);
		Assert.Equal(0, CS.player.wormsOwned);
	}
}
