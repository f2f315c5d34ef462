/*
 * Runs the plugin's gameplay changes against simulated game classes, with one test or group of
 * tests per job number. Every test starts from World.Reset in the constructor and builds only the
 * objects it needs through World helpers, and Engine.Step advances frames. Tests that change a
 * shared setting or static list restore it in finally blocks, because tests in the Plugin
 * collection share those values. Logged captures what the plugin writes to the console while an
 * action runs.
 */
using System;
using System.IO;
using System.Linq;
using GameNetcodeStuff;
using ExtendDeadline.Misc;
using ReservedItemSlotCore.Data;
using ShipInventoryUpdated.Objects;
using ShipInventoryUpdated.Scripts;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

namespace NicheTweaks.Tests;

/// <summary>Gameplay jobs J07–J27.</summary>
[Collection("Plugin")]
public class GameplayTests
{
    public GameplayTests() => World.Reset();

    /// <summary>
    /// Console output goes to a StringWriter only while the action runs. The old writer is restored
    /// in finally even when the action throws, so later tests still print to the real console.
    /// </summary>
    private static string Logged(Action action)
    {
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { action(); }
        finally { Console.SetOut(console); }
        return log.ToString();
    }

    [Fact]
    public void J07_HoarderBugSkipsItemsNotGrabbableToEnemies()
    {
        var bug = new GameObject("Bug").AddComponent<HoarderBugAI>();
        var manEater = World.Grabbable<GrabbableObject>(World.Item("Maneater"));
        // With the Maneater marked not grabbable to enemies, the bug takes the bolt as its target
        // but leaves targetItem null for the Maneater.
        manEater.grabbableToEnemies = false;
        var bolt = World.Grabbable<GrabbableObject>(World.Item("Big bolt"));
        bug.SetGoTowardsTargetObject(bolt.gameObject);
        Assert.Same(bolt, bug.targetItem);
        bug.SetGoTowardsTargetObject(manEater.gameObject);
        Assert.Null(bug.targetItem);
    }

    [Fact]
    public void J08_HoarderBugSkipsBodiesHungUpBySpiders()
    {
        var bug = new GameObject("Bug").AddComponent<HoarderBugAI>();
        var body = World.Grabbable<RagdollGrabbableObject>(World.Item("Body"));
        // The body counts as hung when its ragdoll is attached to a child of an object carrying
        // SetLineRendererPoints. targetItem is set beforehand so the test sees it cleared, not
        // merely left unset.
        body.ragdoll = new GameObject("Ragdoll").AddComponent<DeadBodyInfo>();
        var web = new GameObject("Web", typeof(SetLineRendererPoints));
        body.ragdoll.attachedTo = World.Child(web.transform, "Point").transform;
        bug.targetItem = body;
        bug.SetGoTowardsTargetObject(body.gameObject);
        Assert.Null(bug.targetItem);
    }

    [Fact]
    public void J09_ListedItemsAreNotGrabbableToEnemies()
    {
        string saved = ConfigManager.GrabbableToEnemiesItemBlacklist.Value;
        try
        {
            // Matching ignores case: "big BOLT" is caught by the "Big bolt" entry.
            ConfigManager.GrabbableToEnemiesItemBlacklist.Value = "Big bolt,Mug";
            var bolt = World.Grabbable<GrabbableObject>(World.Item("big BOLT", true));
            var cog = World.Grabbable<GrabbableObject>(World.Item("Cog", true));
            // Both items are already in the bug's static list before Start, so Start itself has to
            // remove the listed one. The finally block empties that list as well as restoring the
            // setting.
            HoarderBugAI.grabbableObjectsInMap.AddRange([bolt.gameObject, cog.gameObject]);
            bolt.Start();
            cog.Start();
            Assert.False(bolt.grabbableToEnemies);
            Assert.True(cog.grabbableToEnemies);
            Assert.DoesNotContain(bolt.gameObject, HoarderBugAI.grabbableObjectsInMap);
            Assert.Contains(cog.gameObject, HoarderBugAI.grabbableObjectsInMap);
        }
        finally { ConfigManager.GrabbableToEnemiesItemBlacklist.Value = saved; HoarderBugAI.grabbableObjectsInMap.Clear(); }
    }

    [Fact]
    public void J10_RadmechGetsAHitCollider()
    {
        var radMech = new GameObject("RadMech").AddComponent<RadMechAI>();
        radMech.Start();
        Assert.Same(radMech, radMech.GetComponent<EnemyAICollisionDetect>().mainScript);
    }

    [Fact]
    public void J11_ButlerHitColliderIsTaller()
    {
        var butler = World.Butler();
        butler.Start();
        Assert.Equal(3.3f, butler.GetComponentInChildren<EnemyAICollisionDetect>().transform.localScale.y);
    }

    [Fact]
    public void J12_JesterHitColliderIsTallWhileItsColliderIsATrigger()
    {
        var jester = new GameObject("Jester").AddComponent<JesterAI>();
        // The collider child starts with centre y at 1 and height 2. Instantiating and starting a
        // copy must leave the original's box sizing intact.
        var box = World.Child(jester.transform, "Collision", typeof(BoxCollider), typeof(EnemyAICollisionDetect)).GetComponent<BoxCollider>();
        box.center = new Vector3(0, 1, 0);
        box.size = new Vector3(1, 2, 1);
        jester.mainCollider = jester.gameObject.AddComponent<BoxCollider>();
        jester.Start();
        UnityEngine.Object.Instantiate(jester.gameObject).GetComponent<JesterAI>().Start();
        // While mainCollider is a trigger, Update makes the box 5.95 tall with its centre at about
        // 3.05; once it is no longer a trigger, Update restores exactly 1 and 2.
        jester.mainCollider.isTrigger = true;
        jester.Update();
        Assert.Equal(3.052277f, box.center.y);
        Assert.Equal(5.95f, box.size.y);
        jester.mainCollider.isTrigger = false;
        jester.Update();
        Assert.Equal(1f, box.center.y);
        Assert.Equal(2f, box.size.y);
    }

    [Fact]
    public void J13_ButlerAvoidanceRadiusIsSmaller()
    {
        // The one-time changes checked here and in J14, J17 and J22 all appear after a call to
        // GameNetworkManager.Start.
        GameNetworkManager.Instance.Start();
        Assert.Equal(1.4f, World.ButlerPrefab.GetComponent<NavMeshAgent>().radius);
    }

    [Fact]
    public void J14_UtilitySlotIsDisabledForItemsInputAndHud()
    {
        var round = World.Round();
        Item flashlight = World.Item("Flashlight");
        GameNetworkManager.Instance.Start();
        Assert.True(flashlight.disallowUtilitySlot);
        // Using the utility slot leaves the player on slot 0.
        round.localPlayerController.UseUtilitySlot_performed(default);
        Assert.Equal(0, round.localPlayerController.currentItemSlot);
        var hud = World.Hud();
        hud.Start();
        // After HUD Start, the parent of the utility slot's key text is hidden.
        Assert.False(hud.utilitySlotKeyText.transform.parent.gameObject.activeSelf);
    }

    [Fact]
    public void J15_LastLivingPlayerSubmittingChatPingsTheCheck()
    {
        var round = World.Round();
        var hud = World.Hud();
        // One living player out of two connected makes the sender the last one alive, so
        // submitting chat fires the "ping" trigger on the check animator.
        round.livingPlayers = 1;
        round.connectedPlayersAmount = 2;
        hud.SubmitChat_performed(default);
        Assert.Contains(Animator.StringToHash("ping"), hud.playerCouldRecieveTextChatAnimator.triggers);
    }

    /// <summary>
    /// Sets up the last day of the quota with 500 seconds left. Each J16 test changes one thing on
    /// top of this base. The ship inventory is static, so it is cleared here so that items from an
    /// earlier test are not carried over.
    /// </summary>
    private static (StartOfRound round, TimeOfDay time) ZeroDaysLeft()
    {
        var round = World.Round();
        World.Hud();
        var time = TimeOfDay.Instance;
        time.daysUntilDeadline = 0;
        time.timeUntilDeadline = 500f;
        Inventory.Clear();
        return (round, time);
    }

    [Fact]
    public void J16_ZeroDaysWithoutShipLootEjectsAtOnce()
    {
        var (round, time) = ZeroDaysLeft();
        // With no ship scrap, no stored items and no buyable day, passing the day ejects at once.
        // Time drops to 0, the quota refreshes, and the days-left alert coroutine ends at its
        // first MoveNext. With two days left it still yields.
        round.PassTimeToNextDay();
        Assert.Equal(0f, time.timeUntilDeadline);
        Assert.Equal(1, time.quotaRefreshes);
        Assert.False(round.playDaysLeftAlertSFXDelayed().MoveNext());
        time.daysUntilDeadline = 2;
        Assert.True(round.playDaysLeftAlertSFXDelayed().MoveNext());
    }

    [Fact]
    public void J16_ShipLootStoredItemsOrABuyableDayHoldTheEjection()
    {
        var (round, time) = ZeroDaysLeft();
        // Any one of these keeps the 500 seconds: ship scrap worth 40, a stored item, or an
        // ExtendDeadline behaviour with 100 credits available. The last case also leaves
        // quotaRefreshes at 0 and the alert running.
        round.shipScrapValue = 40;
        round.PassTimeToNextDay();
        Assert.Equal(500f, time.timeUntilDeadline);
        Assert.True(round.playDaysLeftAlertSFXDelayed().MoveNext());

        round.shipScrapValue = 0;
        Inventory.Add([new ItemData { item = World.Item("Bolt", true) }]);
        round.PassTimeToNextDay();
        Assert.Equal(500f, time.timeUntilDeadline);

        // The stored item is cleared first so that it cannot be what holds the ejection in the
        // buyable-day case.
        Inventory.Clear();
        new GameObject("ExtendDeadline").AddComponent<ExtendDeadlineBehaviour>();
        new GameObject("Terminal").AddComponent<Terminal>().groupCredits = 100;
        round.PassTimeToNextDay();
        Assert.Equal(500f, time.timeUntilDeadline);
        Assert.Equal(0, time.quotaRefreshes);
        Assert.True(round.playDaysLeftAlertSFXDelayed().MoveNext());
    }

    [Fact]
    public void J16_StoredItemsAreClearedWhenTheDeadlineHasPassed()
    {
        var (round, time) = ZeroDaysLeft();
        // With the deadline already at 0, passing the day empties the stored items instead of
        // being held back by them.
        time.timeUntilDeadline = 0f;
        Inventory.Add([new ItemData { item = World.Item("Bolt", true) }]);
        round.PassTimeToNextDay();
        Assert.Empty(Inventory.Items);
    }

    [Fact]
    public void J17_ItemInspectionIsDisabledAndCounted()
    {
        Item[] items = [World.Item("A"), World.Item("B")];
        // The pattern accepts any positive count without a leading zero, so it does not depend on
        // how many items the world holds.
        string log = Logged(() => GameNetworkManager.Instance.Start());
        Assert.All(items, item => Assert.False(item.canBeInspected));
        Assert.Matches(@"Item inspection disabled for [1-9]\d* item resources\.", log);
    }

    [Fact]
    public void J18_ZeroScaleItemsTakeTheirPrefabsScale()
    {
        Item item = World.Item("Cube");
        item.spawnPrefab = new GameObject("CubePrefab");
        item.spawnPrefab.transform.localScale = new Vector3(2, 2, 2);
        var cube = World.Grabbable<GrabbableObject>(item);
        // Both the object's scale and originalScale start at zero. Start must repair them from the
        // prefab's 2, 2, 2, and after the step the Rigidbody must be gone.
        cube.originalScale = Vector3.zero;
        cube.transform.localScale = Vector3.zero;
        var body = cube.gameObject.AddComponent<Rigidbody>();
        body.inertiaTensor = Vector3.zero;
        string log = Logged(() => cube.Start());
        Engine.Step();
        Assert.Equal(new Vector3(2, 2, 2), cube.transform.localScale);
        Assert.Equal(new Vector3(2, 2, 2), cube.originalScale);
        // The overloaded == is used because a destroyed Unity object compares equal to null while
        // the C# reference is still held, so Assert.Null would fail.
        Assert.True(body == null);
        Assert.Contains("[Warning:LordaVex.NicheTweaks] Item scale repaired for Cube because original scale was zero and removed 1 rigidbodies.", log);

        // A NaN in the prefab's scale makes the repair skip: originalScale stays zero and a skip
        // message is logged.
        item.spawnPrefab.transform.localScale = new Vector3(float.NaN, 1, 1);
        var broken = World.Grabbable<GrabbableObject>(item);
        broken.originalScale = Vector3.zero;
        log = Logged(() => broken.Start());
        Assert.Equal(Vector3.zero, broken.originalScale);
        Assert.Contains("skipped for Cube because item prefab scale was invalid", log);
    }

    [Fact]
    public void J19_DepositDeskHasNoCooldown()
    {
        var desk = new GameObject("Desk").AddComponent<DepositItemsDesk>();
        desk.triggerScript = desk.gameObject.AddComponent<InteractTrigger>();
        // One engine step cuts the desk's 4-second cooldown to 0.1.
        desk.triggerScript.cooldownTime = 4f;
        Engine.Step();
        Assert.Equal(0.1f, desk.triggerScript.cooldownTime);
    }

    [Fact]
    public void J20_KeyInAnotherSlotUnlocksTheDoorInSight()
    {
        var round = World.Round();
        var hud = World.Hud();
        PlayerControllerB player = round.localPlayerController;
        // The door has a collider and sits 2 units along z. The test expects the player's look to
        // find the door there.
        var door = new GameObject("Door", typeof(BoxCollider)).AddComponent<DoorLock>();
        door.gameObject.layer = 9;
        door.transform.position = new Vector3(0, 0, 2);
        door.isLocked = true;
        door.doorTrigger = door.gameObject.AddComponent<InteractTrigger>();
        Item keyItem = World.Item("Key");
        // The key sits in slot 1, not the held slot 0. Using it takes its weight off as 1.5 - (1.2
        // - 1) = 1.3, matching the assert below.
        keyItem.weight = 1.2f;
        var key = World.Grabbable<KeyItem>(keyItem);
        key.playerHeldBy = player;
        player.ItemSlots[1] = key;
        player.carryWeight = 1.5f;
        hud.itemSlotIcons[1].enabled = true;

        Engine.Step();
        // Before the key is used, the locked door's disabled hover tip is replaced by a prompt to
        // use the key.
        Assert.Equal("Use key: [ LMB ]", door.doorTrigger.disabledHoverTip);

        player.ActivateItem_performed(default);
        Engine.Step();
        Assert.False(door.isLocked);
        Assert.Null(player.ItemSlots[1]);
        Assert.False(hud.itemSlotIcons[1].enabled);
        Assert.Equal(1.3f, player.carryWeight, 4);
        // The key object must be destroyed after use, and the overloaded == sees that.
        Assert.True(key == null);
    }

    [Fact]
    public void J21_OneLitLightAtATimeAndAPocketedOneDrivesTheHelmet()
    {
        PlayerControllerB player = World.FlashlightOwner();
        FlashlightItem held = World.Flashlight(player, 0, 0), pocketed = World.Flashlight(player, 1, 1);
        player.SwitchToItemSlot(0);
        // Slot 0 is held and the slot 1 light is pocketed. Turning on the pocketed one must turn
        // the held one off, with its bulb material back to "dark". It must also keep the pocketed
        // bulb unlit and light the helmet from allHelmetLights[1].
        pocketed.isPocketed = true;
        held.SwitchFlashlight(true);
        Assert.Equal("lit", held.flashlightMesh.sharedMaterials[1].name);

        pocketed.SwitchFlashlight(true);
        Assert.False(held.isBeingUsed);
        Assert.Equal("dark", held.flashlightMesh.sharedMaterials[1].name);
        Assert.True(pocketed.isBeingUsed);
        Assert.False(pocketed.flashlightBulb.enabled);
        Assert.Same(player.allHelmetLights[1], player.helmetLight);
        Assert.True(player.helmetLight.enabled);
        Assert.Same(pocketed, player.pocketedFlashlight);
    }

    [Fact]
    public void J21_LightPassesOnWhenSwitchingSlotsAndWhenDroppedAndTertiaryUseIsSkipped()
    {
        PlayerControllerB player = World.FlashlightOwner();
        FlashlightItem first = World.Flashlight(player, 0, 0), second = World.Flashlight(player, 1, 0);
        player.SwitchToItemSlot(0);
        first.SwitchFlashlight(true);
        // Switching to slot 1 moves the lit state from the first light to the second; dropping the
        // second later hands it back to the first.
        player.SwitchToItemSlot(1);
        Assert.True(second.isBeingUsed);
        Assert.False(first.isBeingUsed);

        // Tertiary use is skipped, so the player's tertiaryUses count stays at 0.
        player.ItemTertiaryUse_performed(default);
        Assert.Equal(0, player.tertiaryUses);

        second.DiscardItem();
        Assert.True(first.isBeingUsed);
    }

    [Fact]
    public void J22_EveryNetworkPrefabItemCanBePickedUpBeforeTheGameStarts()
    {
        Item shovel = World.Item("Shovel");
        var prefab = World.Grabbable<GrabbableObject>(shovel).gameObject;
        // The item is reached through its prefab in NetworkManager's prefab list when Start runs.
        NetworkManager.Singleton.NetworkConfig.Prefabs.Prefabs.Add(new NetworkPrefab { Prefab = prefab });
        GameNetworkManager.Instance.Start();
        Assert.True(shovel.canBeGrabbedBeforeGameStart);
    }

    [Fact]
    public void J23_NonScrapItemsAreWorthNothingAndKeepTheirScanText()
    {
        // Items made without the true flag, like this battery and the key below, lose their value.
        // The battery's plain scan text stays as it was, while the bolt keeps 30.
        var battery = World.Grabbable<GrabbableObject>(World.Item("Battery"), "Powered");
        battery.scrapValue = 20;
        var bolt = World.Grabbable<GrabbableObject>(World.Item("Bolt", true), "Value: $30");
        bolt.scrapValue = 30;
        battery.Start();
        bolt.Start();
        Assert.Equal(0, battery.scrapValue);
        Assert.Equal("Powered", battery.GetComponentInChildren<ScanNodeProperties>().subText);
        Assert.Equal(30, bolt.scrapValue);

        // A scan text in the "Value: $" form is rewritten to show the new value of 0.
        var valued = World.Grabbable<GrabbableObject>(World.Item("Key"), "Value: $5");
        valued.Start();
        Assert.Equal("Value: $0", valued.GetComponentInChildren<ScanNodeProperties>().subText);
    }

    [Fact]
    public void J24_PickupGoesToTheLowestEmptySlotSkippingReservedOnes()
    {
        PlayerControllerB player = World.Round().localPlayerController;
        player.ItemSlots = new GrabbableObject[6];
        player.ItemSlots[1] = World.Grabbable<GrabbableObject>(World.Item("A"));
        // Only slot 1 is filled and the selection is at 4, so the first empty slot is 0 and not
        // the current one.
        player.currentItemSlot = 4;
        Assert.Equal(0, player.FirstEmptyItemSlot());
        // Reserving one slot from index 0 makes slot 0 unusable, and slot 1 is full, so slot 2 is
        // next. The finally block clears this static data.
        ReservedPlayerData.allPlayerData[player] = new ReservedPlayerData { reservedHotbarStartIndex = 0, numReservedItemSlots = 1 };
        try { Assert.Equal(2, player.FirstEmptyItemSlot()); }
        finally { ReservedPlayerData.allPlayerData.Clear(); }
    }

    [Fact]
    public void J25_TwoHandedItemIsTakenIntoSlotOne()
    {
        var round = World.Round();
        var hud = World.Hud();
        PlayerControllerB player = round.localPlayerController;
        var a = World.Grabbable<GrabbableObject>(World.Item("A"));
        var b = World.Grabbable<GrabbableObject>(World.Item("B"));
        a.itemProperties.itemIcon = new Sprite();
        b.itemProperties.itemIcon = new Sprite();
        // The selection is on the empty slot 2 when the two-handed item is grabbed.
        player.ItemSlots = [a, b, null, null];
        player.currentItemSlot = 2;
        Item big = World.Item("Apparatus");
        big.twoHanded = true;
        var apparatus = World.Grabbable<GrabbableObject>(big);
        // The grab shifts the row right to free slot 0, so [a, b, null, null] becomes [null, a, b,
        // null] and the selection moves to 0. Icons follow their items: slot 2 shows b's sprite
        // and slot 0 shows none.
        player.GrabObjectClientRpc(true, apparatus.GetComponent<NetworkObject>());
        Assert.Equal([null, a, b, null], player.ItemSlots);
        Assert.Equal(0, player.currentItemSlot);
        Assert.Same(b.itemProperties.itemIcon, hud.itemSlotIcons[2].sprite);
        Assert.True(hud.itemSlotIcons[2].enabled);
        Assert.False(hud.itemSlotIcons[0].enabled);
    }

    [Fact]
    public void J26_DroppingPacksTheInventoryAndTheSelectionFollows()
    {
        var round = World.Round();
        var hud = World.Hud();
        PlayerControllerB player = round.localPlayerController;
        var a = World.Grabbable<GrabbableObject>(World.Item("A"));
        var b = World.Grabbable<GrabbableObject>(World.Item("B"));
        player.ItemSlots = [a, null, b, null];
        player.SwitchToItemSlot(2);
        hud.itemSlotIcons[2].enabled = true;
        // After the call the gap at slot 1 is closed. b moves from slot 2 to slot 1, the selection
        // follows with b still held, and the enabled icon moves with it.
        player.ThrowObjectClientRpc(false, false, Vector3.zero, default, 0);
        Assert.Equal([a, b, null, null], player.ItemSlots);
        Assert.Equal(1, player.currentItemSlot);
        Assert.Same(b, player.currentlyHeldObjectServer);
        Assert.True(hud.itemSlotIcons[1].enabled);
        Assert.False(hud.itemSlotIcons[2].enabled);
    }

    [Fact]
    public void J27_NamesShowOnlyInTheShipPhase()
    {
        var round = World.Round();
        PlayerControllerB other = round.allPlayerScripts[1];
        // The other player's name billboard is refused outside the ship phase and shown during it.
        round.inShipPhase = false;
        other.ShowNameBillboard();
        Assert.False(other.nameBillboardShown);
        round.inShipPhase = true;
        other.ShowNameBillboard();
        Assert.True(other.nameBillboardShown);
    }
}
