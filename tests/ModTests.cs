/*
 * Tests how the plug-in changes other mods' behaviour, one test per job from J82 to J107. Each
 * test builds a small scene with the World helpers and calls either the other mod's method or a
 * game method the plug-in hooks. It then asserts the visible result: hidden or muted objects,
 * rewritten text, save-file lines, counters, render counts or the remaining Harmony patches. The
 * constructor resets World before every test. The "Plugin" xUnit collection keeps these tests from
 * running in parallel with other classes in that collection, which matters because they share
 * static state such as GameNetworkManager.Instance, static lists and Harmony patches.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using Dawn.Internal;
using Dusk;
using GameNetcodeStuff;
using GeneralImprovements.API;
using GeneralImprovements.Enums;
using GeneralImprovements.Utilities;
using HarmonyLib;
using Lethal_Nuke;
using MZCoMagicShipping.Content;
using ShipInventoryUpdated.Objects;
using ShipInventoryUpdated.Scripts;
using ShipWindows.ShutterSwitch;
using ShipWindows.WindowDefinition;
using TMPro;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Woecust.ImmersiveVisor;
using Xunit;

namespace NicheTweaks.Tests;

/// <summary>The other mods' jobs J82–J107, each mod installed in the plug-in table.</summary>
[Collection("Plugin")]
public class ModTests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so every test starts from World's reset state.
    /// </summary>
    public ModTests() => World.Reset();

    /// <summary>
    /// Builds the named hierarchy with a RectTransform and TextMeshProUGUI on the last object and
    /// sets its starting text. The path has to match where the plug-in looks up the label, so the
    /// test can read the text back after it is rewritten.
    /// </summary>
    private static TextMeshProUGUI Label(string path, string text)
    {
        var label = World.Path(path, typeof(RectTransform), typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    [Fact]
    public void J82_DawnLibAchievementPopupsAreHiddenAndMuted()
    {
        var canvas = new GameObject("AchievementCanvas").AddComponent<AchievementUIGetCanvas>();
        canvas.popupPrefab = new GameObject("AchievementPopup", typeof(RectTransform), typeof(AudioSource));
        // QueuePopup instantiates the prefab under the canvas. Find relies on the "(Clone)" suffix
        // Unity adds to instantiated names. The popup must still exist, only inactive and muted,
        // or popup.gameObject throws.
        canvas.QueuePopup();
        Transform popup = canvas.transform.Find("AchievementPopup(Clone)");
        Assert.False(popup.gameObject.activeSelf);
        Assert.True(popup.GetComponent<AudioSource>().mute);
    }

    [Fact]
    public void J83_DawnLibNameplatesShowTheReplacementImage()
    {
        var nameplate = new GameObject("Nameplate").AddComponent<PlayerNameplateUI>();
        nameplate._usernameText = World.Text<TextMeshProUGUI>(nameplate.transform, "Name");
        nameplate._image = World.Image(nameplate.transform, "Image").gameObject.AddComponent<RawImage>();
        // Setup still writes the player's name, but the image must end up with a texture named
        // "PlayerStaringAtScreen".
        nameplate.Setup(World.Player(1));
        Assert.Equal("Player1", nameplate._usernameText.text);
        Assert.Equal("PlayerStaringAtScreen", nameplate._image.texture.name);
    }

    [Fact]
    public void J84_MoreBloodLeavesNoFootprints()
    {
        // The static counter is read first and compared against, so the test holds whatever
        // earlier calls left in it. The call with true must add no mark and the call with false
        // exactly one.
        int marks = MoreBlood.Patches.MoreBloodPatcher.marks;
        MoreBlood.Patches.MoreBloodPatcher.MoreBlood(Vector3.zero, true);
        Assert.Equal(marks, MoreBlood.Patches.MoreBloodPatcher.marks);
        MoreBlood.Patches.MoreBloodPatcher.MoreBlood(Vector3.zero, false);
        Assert.Equal(marks + 1, MoreBlood.Patches.MoreBloodPatcher.marks);
    }

    [Fact]
    public void J85_MoreCompanyButtonsAreOrangeOrHiddenAndCrewCountHidden()
    {
        var orange = new Color(1f, 0.5647f, 0f);
        // The HUD button is created before the round and HUD start, so the hook on HUD start finds
        // it and recolours it.
        var hudButton = World.Path("Systems/UI/Canvas/GlobalScale/ActivateButton", typeof(RectTransform), typeof(Image));
        World.Round();
        World.Hud().Start();
        Assert.Equal(orange, hudButton.GetComponent<Image>().color);

        // The menu button sits under "TestOverlay(Clone)". MenuManager.Start must both recolour it
        // and deactivate it. The "MC_CrewCount" object must already exist when the host button is
        // clicked, because that click is what hides it.
        var menuButton = World.Path("TestOverlay(Clone)/Canvas/GlobalScale/ActivateButton", typeof(RectTransform), typeof(Image));
        var crewCount = new GameObject("MC_CrewCount");
        var menu = new GameObject("MenuManager").AddComponent<MenuManager>();
        menu.Start();
        Assert.Equal(orange, menuButton.GetComponent<Image>().color);
        Assert.False(menuButton.activeSelf);
        menu.ClickHostButton();
        Assert.False(crewCount.activeSelf);
    }

    [Fact]
    public void J86_J87_LobbyScreenLabelsAreRenamed()
    {
        var lobby = Label("Canvas/MenuContainer/LobbyHostSettings/LIPanel_Host/EnterAName", "Enter a name");
        var saves = Label("Canvas/MenuContainer/LobbyHostSettings/FilesPanel/Header", "BetterSaves");
        // Adding the SaveFileUISlot is the only step between creating the labels and checking
        // them, so that component's creation triggers both renames.
        new GameObject("SaveSlot").AddComponent<SaveFileUISlot>();
        Assert.Equal("Lobby", lobby.text);
        Assert.Equal("Save Files", saves.text);
    }

    [Fact]
    public void J88_J89_ANewBetterSavesSlotTakesTheLobbyNameAndStartsWith60Credits()
    {
        // The new-slot number and the current save name both point at slot 7, so hosting treats it
        // as a fresh BetterSaves slot. The file is deleted first so the first StartHosting finds
        // nothing on disk.
        LCBetterSaves.Plugin.newSaveFileNum = 7;
        GameNetworkManager.Instance.currentSaveFileName = "LCSaveFile7";
        string file = Path.Combine(Application.persistentDataPath, "LCSaveFile7");
        File.Delete(file);
        // The padded name "  Night shift " must be written trimmed as "Alias_BetterSaves=Night
        // shift", followed by the starting credits.
        var serverName = Label("Canvas/MenuContainer/LobbyHostSettings/HostSettingsContainer/LobbyHostOptions/OptionsNormal/ServerNameField/Text Area/Text", "  Night shift ");
        // Each newly written file must bump the refresh counter exactly once.
        int refreshes = LCBetterSaves.Plugin.refreshCount;
        new GameObject("MenuManager").AddComponent<MenuManager>().StartHosting();
        Assert.Equal(["Alias_BetterSaves=Night shift", "GroupCredits=60"], File.ReadAllLines(file));
        Assert.Equal(refreshes + 1, LCBetterSaves.Plugin.refreshCount);

        // A file that already exists is left as it is, even when it lacks the alias and has
        // different credits.
        File.WriteAllLines(file, ["GroupCredits=400"]);
        new GameObject("MenuManager").AddComponent<MenuManager>().StartHosting();
        Assert.Equal(["GroupCredits=400"], File.ReadAllLines(file));

        File.Delete(file);
        // A name made only of a zero-width space yields no alias line, only "GroupCredits=60".
        serverName.text = "\u200B";
        new GameObject("MenuManager").AddComponent<MenuManager>().StartHosting();
        Assert.Equal(["GroupCredits=60"], File.ReadAllLines(file));
    }

    [Fact]
    public void J90_HotkeyTogglesTheBestFlashlight()
    {
        PlayerControllerB player = World.FlashlightOwner();
        // Four flashlights fill slots 0 to 3. The one in slot 3 gets an empty battery with zero
        // charge and must never be switched on.
        FlashlightItem laser = World.Flashlight(player, 0, 2), pro = World.Flashlight(player, 1, 1), basic = World.Flashlight(player, 2, 0), dead = World.Flashlight(player, 3, 0);
        dead.insertedBattery = new Battery(true, 0f);
        // With nothing lit, one F press followed by one engine step must light only basic.
        InputAction.PressKey("<Keyboard>/f");
        Engine.Step();
        Assert.True(basic.isBeingUsed);
        Assert.False(pro.isBeingUsed || laser.isBeingUsed || dead.isBeingUsed);

        basic.SwitchFlashlight(false);
        // With basic switched off and slot 1 held, the press needs two engine steps before pro is
        // lit.
        player.SwitchToItemSlot(1);
        InputAction.PressKey("<Keyboard>/f");
        Engine.Step();
        Engine.Step();
        Assert.True(pro.isBeingUsed);
    }

    [Fact]
    public void J91_KeybindsPanelHidesTheLegacyBackButton()
    {
        GameObject back = World.Path("KeybindsPanel/Back(Clone)");
        // Adding the remap panel must deactivate the "Back(Clone)" object under KeybindsPanel.
        new GameObject("RemapPanel").AddComponent<KepRemapPanel>();
        Assert.False(back.activeSelf);
    }

    [Fact]
    public void J92_J93_LethalConfigAddsNoMenuButtonAndItsLabelGetsASpace()
    {
        GameObject buttons = World.Path("Canvas/MenuContainer/MainButtons");
        // LethalConfig is reached by reflection. AccessTools.Method finds the methods even if they
        // are non-public, and null is passed as the target because both are invoked without an
        // instance. InjectToMainMenu must add no child to MainButtons. A direct InjectMenu call
        // must produce the spaced label "> Lethal Config".
        Assembly lethalConfig = Assembly.Load("LethalConfig");
        AccessTools.Method(lethalConfig.GetType("LethalConfig.Patches.MenuManagerPatches"), "InjectToMainMenu").Invoke(null, null);
        Assert.Equal(0, buttons.transform.childCount);
        AccessTools.Method(lethalConfig.GetType("LethalConfig.Utils.MenusUtils"), "InjectMenu").Invoke(null, [buttons.transform]);
        Assert.Equal("> Lethal Config", buttons.GetComponentInChildren<TextMeshProUGUI>().text);
    }

    [Fact]
    public void J94_MagicShippingCrateIsDespawnedAndNeverRespawns()
    {
        var round = World.Round();
        // A crate already spawned under the name "MithzanCrate(Clone)" before round.Start must be
        // removed by the start.
        var old = new GameObject("MithzanCrate(Clone)");
        old.AddComponent<NetworkObject>().Spawn();
        round.Start();
        var crate = new GameObject("Crate");
        crate.AddComponent<NetworkObject>().Spawn();
        // A crate spawned later must go away as soon as its animation event fires.
        crate.AddComponent<MagicShippingCrate>().DisableOrEnableEverythingAnimEvent(0);
        // The step lets the destruction happen. The == null checks use Unity's overloaded
        // equality, under which destroyed objects compare equal to null.
        Engine.Step();
        Assert.True(old == null);
        Assert.True(crate == null);
    }

    [Fact]
    public void J95_ImmersiveVisorRainsInListedWeathers()
    {
        World.Round();
        var visor = new GameObject("Visor").AddComponent<Visor>();
        // Hurricane must turn raindrops on and Foggy must turn them off, so only listed weathers
        // rain.
        TimeOfDay.Instance.currentLevelWeather = LevelWeatherType.Hurricane;
        visor.RaindropUpdate();
        Assert.True(visor.raindropsActive);
        TimeOfDay.Instance.currentLevelWeather = LevelWeatherType.Foggy;
        visor.RaindropUpdate();
        Assert.False(visor.raindropsActive);
    }

    [Fact]
    public void J96_ShipWindowShuttersFollowDepartureAndNewWindowsCopyTheSwitch()
    {
        var round = World.Round();
        var window = new GameObject("Window").AddComponent<AbstractWindow>();
        // The window manager's list is static. The finally block empties it so later tests never
        // see this window.
        ShipWindows.ShipWindows.windowManager.spawnedWindows.Add(window);
        try
        {
            // Leaving orbit closes the shutters and the end-of-game RPC opens them again.
            round.ShipHasLeft();
            Assert.True(window.closed);
            round.EndOfGameClientRpc();
            Assert.False(window.closed);

            var shutterSwitch = new GameObject("ShutterSwitch").AddComponent<ShutterSwitchBehavior>();
            shutterSwitch.animator = shutterSwitch.gameObject.AddComponent<Animator>();
            // The switch is set to the closed, locked state: the animator bool is true and the
            // trigger is not interactable. A window spawned afterwards must copy both states. The
            // window component sits on a child named "Shutter", so AfterWindowSpawn has to search
            // beneath the spawned object.
            shutterSwitch.animator.SetBool(ShutterSwitchBehavior.EnabledAnimatorHash, true);
            shutterSwitch.interactTrigger = shutterSwitch.gameObject.AddComponent<InteractTrigger>();
            shutterSwitch.interactTrigger.interactable = false;
            var spawned = new GameObject("NewWindow");
            var newWindow = World.Child(spawned.transform, "Shutter").AddComponent<AbstractWindow>();
            ShipWindows.Api.events.EventAPI.AfterWindowSpawn(spawned);
            Assert.True(newWindow.closed);
            Assert.True(newWindow.locked);
        }
        finally { ShipWindows.ShipWindows.windowManager.spawnedWindows.Clear(); }
    }

    [Fact]
    public void J97_NukeParticlesStopLooping()
    {
        var bomb = new GameObject("Nuke").AddComponent<NuclearBomb>();
        bomb.nuclearParticles = bomb.gameObject.AddComponent<ParticleSystem>();
        // main is a module accessor, so writing stopAction through this local changes the particle
        // system itself. Destroy is set first so the later reset to None is visible. boomasync
        // must also turn off looping and zero the emission rate.
        var main = bomb.nuclearParticles.main;
        main.stopAction = ParticleSystemStopAction.Destroy;
        bomb.boomasync();
        Assert.False(bomb.nuclearParticles.main.loop);
        Assert.Equal(ParticleSystemStopAction.None, bomb.nuclearParticles.main.stopAction);
        Assert.Equal(0f, (float)bomb.nuclearParticles.emission.rateOverTime);
    }

    [Fact]
    public void J98_MirrorCameraIsRenderedAtMostAtTheCapInTheShip()
    {
        PlayerControllerB player = World.Round().localPlayerController;
        var mirror = new GameObject("Mirror");
        // The camera chain is parented under "Mirror", so the plug-in finds it through the mirror
        // object.
        var camera = World.Path("MirrorFrame/MirrorMesh/Camera", typeof(Camera));
        camera.transform.root.SetParent(mirror.transform);
        // Five one-second steps outside the ship must leave the camera disabled.
        for (int i = 0; i < 5; i++) Engine.Step(1f);
        var mirrorCamera = camera.GetComponent<Camera>();
        Assert.False(mirrorCamera.enabled);
        player.isInHangarShipRoom = true;
        // One hundred steps of 0.01 s make one second inside the ship. The render count must be at
        // least 10 and at most the configured FPS cap.
        for (int i = 0; i < 100; i++) Engine.Step(0.01f);
        Assert.InRange(mirrorCamera.renderCount, 10, ConfigManager.MirrorDecorFPSCap.Value);
        player.isInHangarShipRoom = false;
        // After leaving the ship, at most one more render may happen in the following second.
        int rendered = mirrorCamera.renderCount;
        for (int i = 0; i < 100; i++) Engine.Step(0.01f);
        Assert.InRange(mirrorCamera.renderCount, rendered, rendered + 1);
    }

    [Fact]
    public void J99_EnhancedMonstersVersionLineIsRemoved()
    {
        var menu = new GameObject("MenuManager").AddComponent<MenuManager>();
        // The appended size-tagged line must be removed, leaving only "v72".
        menu.versionNumberText = World.Text<TextMeshProUGUI>(menu.transform, "Version", "v72\n<size=75%>Enhanced Monsters v1.3.2</size>");
        menu.Start();
        Assert.Equal("v72", menu.versionNumberText.text);
    }

    [Fact]
    public void J100_LobbyControlCommandIsRemovedFromOther()
    {
        var terminal = new GameObject("Terminal").AddComponent<Terminal>();
        terminal.terminalNodes = ScriptableObject.CreateInstance<TerminalNodesList>();
        var other = ScriptableObject.CreateInstance<TerminalKeyword>();
        other.word = "other";
        other.specialKeywordResult = ScriptableObject.CreateInstance<TerminalNode>();
        // The LOBBY entry and its trailing blank line are removed, so the text ends right after
        // the SCAN block's "\n\n".
        other.specialKeywordResult.displayText = ">SCAN\nTo scan.\n\n>LOBBY [command] (lobby name)\ntype lobby help for more info.\n\n";
        terminal.terminalNodes.allKeywords = [other];
        terminal.Start();
        Assert.Equal(">SCAN\nTo scan.\n\n", other.specialKeywordResult.displayText);
    }

    [Fact]
    public void J101_OtherPlayersScanNodesAreRed()
    {
        var round = World.Round();
        var hud = World.Hud();
        // Attaches a scan node under the given player's transform. The local player's node must
        // get type 0 and player 2's node type 1.
        ScanNodeProperties Node(PlayerControllerB player) => World.Child(player.transform, "ScanNode", typeof(ScanNodeProperties)).GetComponent<ScanNodeProperties>();
        ScanNodeProperties own = Node(round.localPlayerController), other = Node(round.allPlayerScripts[2]);
        hud.AssignNodeToUIElement(own);
        hud.AssignNodeToUIElement(other);
        Assert.Equal(0, own.nodeType);
        Assert.Equal(1, other.nodeType);
    }

    [Fact]
    public void J102_ShipScrapMonitorsCountStoredScrap()
    {
        // The monitor is added to a static list, and the finally block clears that list and the
        // inventory for later tests.
        var monitor = new MonitorInfo { Assignment = eMonitorNames.SHIP_SCRAP, TextCanvas = World.Text<TextMeshProUGUI>(null, "Monitor", "SHIP SCRAP:\n$0") };
        MonitorsAPI.Monitors.Add(monitor);
        try
        {
            Item bolt = World.Item("Bolt", true);
            bolt.minValue = 10;
            var inShip = World.Grabbable<GrabbableObject>(bolt);
            inShip.scrapValue = 30;
            inShip.isInShipRoom = inShip.isInElevator = true;
            Inventory.Clear();
            // The expected $42 is the in-ship object's scrap value of 30 plus the stored bolt's
            // SCRAP_VALUE of 12.
            Inventory.Add([new ItemData { item = bolt, SCRAP_VALUE = 12 }, new ItemData { item = World.Item("Shovel") }]);
            Assert.Equal("SHIP SCRAP:\n$42\n(2 ITEMS)", monitor.TextCanvas.text);
        }
        finally { MonitorsAPI.Monitors.Clear(); Inventory.Clear(); }
    }

    [Fact]
    public void J103_PlayersAliveMonitorSaysCrewAlive()
    {
        // With three living players the monitor must read "CREW ALIVE:\n3".
        World.Round().livingPlayers = 3;
        MonitorsHelper.playersAliveText = World.Text<TextMeshProUGUI>(null, "Monitor");
        MonitorsHelper.UpdatePlayersAliveMonitors();
        Assert.Equal("CREW ALIVE:\n3", MonitorsHelper.playersAliveText.text);
    }

    [Fact]
    public void J104_LethalCasinoAtmIsHidden()
    {
        // Spawning an instantiated object whose name starts with "ATM" must leave it inactive.
        var atm = Object.Instantiate(new GameObject("ATM", typeof(NetworkObject)));
        atm.GetComponent<NetworkObject>().Spawn();
        Assert.False(atm.activeSelf);
    }

    [Fact]
    public void J105_MonsterSampleCollidersAreMoved()
    {
        var sample = new GameObject("Sample", typeof(BoxCollider));
        sample.AddComponent<MoreShipUpgrades.UpgradeComponents.Items.MonsterSample>();
        // The sample is deactivated before GameNetworkManager.Start, so the collider move has to
        // reach inactive samples too.
        sample.SetActive(false);
        GameNetworkManager.Instance.Start();
        Assert.Equal(new Vector3(0.0042f, 0.0673f, 0.0133f), sample.GetComponent<BoxCollider>().center);
    }

    [Fact]
    public void J106_OxyBoostGasRefillsStaminaUnderwater()
    {
        PlayerControllerB player = World.Round().localPlayerController;
        player.isUnderwater = true;
        player.isExhausted = true;
        player.sprintMeter = 0.2f;
        var oxy = World.Grabbable<TetraChemicalItem>(World.Item("OxyBoost"));
        oxy.previousPlayerHeldBy = player;
        oxy.emittingGas = true;
        // Half a second of gas underwater must raise the sprint meter from 0.2 to 0.25 within
        // three decimals, which equals 0.1 per second, and must clear exhaustion.
        Engine.Step(0.5f);
        Assert.Equal(0.25f, player.sprintMeter, 3);
        Assert.False(player.isExhausted);
    }

    [Fact]
    public void J107_SolidLibOutsideMusicPrefixIsRemoved()
    {
        var sound = new GameObject("Sound").AddComponent<SoundManager>();
        sound.musicSource = sound.gameObject.AddComponent<AudioSource>();
        sound.Start();
        // GetPatchInfo returns null for a method with no patches, hence the ?. and the empty
        // fallback. After Start, no prefix owned by "solidlib" may remain, and outside music must
        // actually play.
        HarmonyLib.Patches patches = Harmony.GetPatchInfo(AccessTools.Method(typeof(SoundManager), nameof(SoundManager.PlayRandomOutsideMusic)));
        Assert.DoesNotContain(patches?.Prefixes ?? [], p => p.owner == "solidlib");
        sound.PlayRandomOutsideMusic();
        Assert.True(sound.musicSource.isPlaying);
    }
}
