/*
 * Tests the plug-in's ship and quality-of-life jobs J62 to J81. Each test sets up the game objects
 * through World and the Engine stepper, triggers the game method the plug-in hooks, and checks
 * flags, hover tips, materials, audio played or saved files. Several tests step Engine to reach
 * work the plug-in delays by a frame or by a timer. Tests that change shared singletons, such as
 * NetworkManager.Singleton.LocalClientId, restore them in finally blocks.
 */
using System.IO;
using System.Linq;
using System.Text;
using Dissonance;
using GameNetcodeStuff;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.UI;
using Xunit;

namespace NicheTweaks.Tests;

/// <summary>Ship and QoL jobs J62–J81.</summary>
[Collection("Plugin")]
public class ShipQolTests
{
    /// <summary>
    /// Resets World before each test, because xUnit creates a new instance for every test.
    /// </summary>
    public ShipQolTests() => World.Reset();

    [Fact]
    public void J62_PullingTheLeverClosesTheShipDoors()
    {
        var round = World.Round();
        var door = new GameObject("HangarShipDoor").AddComponent<HangarShipDoor>();
        // Pulling the lever must set the round's doors-closed flag, start the door close animation
        // and disable the door buttons.
        new GameObject("Lever").AddComponent<StartMatchLever>().StartGame();
        Assert.True(round.shipDoorsClosed);
        Assert.True(door.doorsClosedAnimation);
        Assert.False(door.buttonsEnabled);
    }

    [Fact]
    public void J63_PlanetVideoReelStaysOff()
    {
        var round = World.Round();
        GameObject reel = World.Path("MapScreenUI/PlanetVideoReel");
        round.PlayerLoadedClientRpc(0);
        Assert.False(reel.activeSelf);
        // Re-activating the reel by hand must not stick, so the plug-in has to block activation
        // itself rather than hide the reel once.
        reel.SetActive(true);
        Assert.False(reel.activeSelf);
    }

    /// <summary>
    /// Builds a screen with a camera and a mesh whose two materials are named "frame" and "feed",
    /// so a test can see which slot was swapped.
    /// </summary>
    private static ManualCameraRenderer Screen(string name)
    {
        var screen = new GameObject(name).AddComponent<ManualCameraRenderer>();
        screen.cam = screen.gameObject.AddComponent<Camera>();
        screen.mesh = screen.gameObject.AddComponent<MeshRenderer>();
        screen.mesh.sharedMaterials = [new Material { name = "frame" }, new Material { name = "feed" }];
        return screen;
    }

    [Fact]
    public void J64_IndoorShipCameraIsOffAndShowsTheOffScreen()
    {
        var round = World.Round();
        round.mapScreen = Screen("MapScreen");
        // The off material is taken from the map screen, so mapScreen has to be set before the
        // inside camera starts. The feed slot must become "off" and the camera must stay disabled.
        round.mapScreen.offScreenMat = new Material { name = "off" };
        round.insideCameraScreen = Screen("InsideCamera");
        round.insideCameraScreen.Start();
        Assert.False(round.insideCameraScreen.cam.enabled);
        Assert.Equal(["frame", "off"], round.insideCameraScreen.mesh.sharedMaterials.Select(m => m.name));
    }

    [Fact]
    public void J65_OutdoorShipCameraStaysOffAndItsScreenIsHidden()
    {
        var round = World.Round();
        round.mapScreen = Screen("MapScreen");
        round.securityCameraScreen = Screen("SecurityCamera");
        GameObject single = World.Path("Environment/HangarShip/ShipModels2b/MonitorWall/SingleScreen");
        round.securityCameraScreen.Start();
        Assert.False(single.activeSelf);
        // Enabling the camera again and running Update must switch it back off, so the check
        // repeats every update.
        round.securityCameraScreen.cam.enabled = true;
        round.securityCameraScreen.Update();
        Assert.False(round.securityCameraScreen.cam.enabled);
    }

    [Fact]
    public void J66_J68_J69_RoundStartClearsTheIntroHidesCabinetDoorsAndLabelsTheLightSwitch()
    {
        var round = World.Round();
        round.shipIntroSpeechSFX = new AudioClip();
        var closet = new GameObject("StorageCloset");
        // Only DoorL and DoorR under StorageCloset are hidden. The Shelf child must stay active.
        GameObject[] doors = [World.Child(closet.transform, "DoorL"), World.Child(closet.transform, "DoorR"), World.Child(closet.transform, "Shelf")];
        var lightSwitch = new GameObject("LightSwitch").AddComponent<InteractTrigger>();
        round.Start();
        Assert.Null(round.shipIntroSpeechSFX);
        Assert.Equal([false, false, true], doors.Select(d => d.activeSelf));
        // The light switch gains a scan node child with the header "Light Switch" on the ScanNode
        // layer.
        var node = lightSwitch.GetComponentInChildren<ScanNodeProperties>();
        Assert.Equal("Light Switch", node.headerText);
        Assert.Equal(LayerMask.NameToLayer("ScanNode"), node.gameObject.layer);
    }

    [Fact]
    public void J67_TeleporterGlassAndInverseButtonTipsFollowTheAnimator()
    {
        var teleporter = new GameObject("Teleporter").AddComponent<ShipTeleporter>();
        teleporter.isInverseTeleporter = true;
        teleporter.buttonTrigger = teleporter.gameObject.AddComponent<InteractTrigger>();
        teleporter.buttonAnimator = teleporter.gameObject.AddComponent<Animator>();
        var glass = World.Path("ButtonContainer/ButtonAnimContainer/ButtonGlass", typeof(InteractTrigger));
        // The glass chain is parented under the teleporter, and its trigger shares the button
        // animator, so Awake can find the glass and track its state.
        glass.transform.root.SetParent(teleporter.transform);
        var trigger = glass.AddComponent<AnimatedObjectTrigger>();
        trigger.triggerAnimator = teleporter.buttonAnimator;
        trigger.animationString = "GlassOpen";
        teleporter.Awake();
        Assert.Equal("Beam out : [E]", teleporter.buttonTrigger.hoverTip);
        Assert.Equal("Lift glass : [LMB]", glass.GetComponent<InteractTrigger>().hoverTip);
        // Running the "GlassOpen" trigger once must flip the hint from lifting to shutting.
        trigger.TriggerAnimation(null);
        Assert.Equal("Shut glass : [LMB]", glass.GetComponent<InteractTrigger>().hoverTip);
    }

    [Fact]
    public void J70_DropshipOrdersUseTheConfiguredLimit()
    {
        var terminal = new GameObject("Terminal").AddComponent<Terminal>();
        terminal.terminalNodes = ScriptableObject.CreateInstance<TerminalNodesList>();
        terminal.terminalNodes.specialNodes.AddRange(Enumerable.Range(0, 5).Select(_ => ScriptableObject.CreateInstance<TerminalNode>()));
        // Index 4 holds the dropship text, and Start rewrites its 12 to the configured 24.
        terminal.terminalNodes.specialNodes[4].displayText = "The dropship holds 12 items.";
        terminal.Start();
        Assert.Equal("The dropship holds 24 items.", terminal.terminalNodes.specialNodes[4].displayText);

        // An order of 20 parses to 20, is not refused, and syncs 20 items to the server.
        terminal.typedQuantity = "20";
        terminal.ParsePlayerSentence();
        Assert.Equal(20, terminal.playerDefinedAmount);
        terminal.LoadNewNodeIfAffordable(null);
        Assert.False(terminal.orderRefused);
        terminal.SyncBoughtItemsWithServer();
        Assert.Equal(20, terminal.itemsBoughtOnServer.Length);

        // An order of 30 is clamped to 24. With one item already in the dropship, 24 + 1 exceeds
        // 24, so the order is refused.
        terminal.typedQuantity = "30";
        terminal.ParsePlayerSentence();
        Assert.Equal(24, terminal.playerDefinedAmount);
        terminal.numberOfItemsInDropship = 1;
        terminal.LoadNewNodeIfAffordable(null);
        Assert.True(terminal.orderRefused);
    }

    [Fact]
    public void J71_OrbitRechargesOwnedBatteriesAndZapsOnce()
    {
        var round = World.Round();
        Item lamp = World.Item("Lamp");
        lamp.requiresBattery = true;
        var flat = World.Grabbable<GrabbableObject>(lamp);
        flat.insertedBattery = new Battery(true, 0f);
        var other = World.Grabbable<GrabbableObject>(lamp);
        // One battery is empty with charge 0 and one is half charged with 0.5. Leaving orbit must
        // fill both to 1 and mark neither empty.
        other.insertedBattery = new Battery(false, 0.5f);
        var charger = new GameObject("Charger").AddComponent<ItemCharger>();
        charger.zapAudio = charger.gameObject.AddComponent<AudioSource>();
        charger.zapAudio.clip = new AudioClip { name = "zap" };
        round.ShipHasLeft();
        Assert.All([flat, other], g => { Assert.False(g.insertedBattery.empty); Assert.Equal(1f, g.insertedBattery.charge); });
        // Two items recharge, but the zap clip must play exactly once on the local player's item
        // audio.
        Assert.Equal([charger.zapAudio.clip], round.localPlayerController.itemAudio.played);
    }

    [Fact]
    public void J72_GlobalVoiceSliderSetsEveryPlayerAndLateJoinersNextFrame()
    {
        var menu = World.Round().localPlayerController.quickMenuManager;
        menu.Start();
        // The global slider is found by its exact name, and setting it to 0.4 must copy that value
        // into every slot.
        Slider global = menu.playerListPanel.GetComponentsInChildren<Slider>().Single(s => s.name == "LordaVex.NicheTweaks.GlobalVoiceVolume");
        global.value = 0.4f;
        Assert.All(menu.playerListSlots, slot => Assert.Equal(0.4f, slot.volumeSlider.value));
        menu.playerListSlots[3].volumeSlider.value = 1f;
        // Adding a player must not reset slot 3 at once. The global value is applied one engine
        // step later.
        menu.AddUserToPlayerList(7, "Late", 3);
        Assert.Equal(1f, menu.playerListSlots[3].volumeSlider.value);
        Engine.Step();
        Assert.Equal(0.4f, menu.playerListSlots[3].volumeSlider.value);
    }

    [Fact]
    public void J73_VoiceVolumesAreSavedAndRestoredInTheShip()
    {
        string file = Path.Combine(Application.persistentDataPath, "NicheTweaksPlayerVolumes.txt");
        // The volumes file must already exist when the test starts.
        Assert.True(File.Exists(file));
        var menu = World.Round().localPlayerController.quickMenuManager;
        new GameObject("RoundManager").AddComponent<RoundManager>().Start();
        menu.Start();
        // A name line stores the Base64 of the UTF-8 username. A slot with a Steam id is stored by
        // that id instead.
        menu.playerListSlots[0].usernameHeader.text = "Ünïcode Ann";
        menu.playerListSlots[1].playerSteamId = 76561;
        menu.playerListSlots[0].volumeSlider.SetValueWithoutNotify(0.5f);
        menu.playerListSlots[1].volumeSlider.SetValueWithoutNotify(0.7f);
        menu.CloseQuickMenu();
        string name = System.Convert.ToBase64String(Encoding.UTF8.GetBytes("Ünïcode Ann"));
        Assert.Contains($"name;{name};0.5", File.ReadAllLines(file));
        Assert.Contains("steam;76561;0.7", File.ReadAllLines(file));

        // Malformed lines are appended: a non-numeric id, a name that is not Base64, and a line
        // with no separators. Loading must skip them and still restore the valid entries.
        File.AppendAllLines(file, ["steam;oops;0.3", "name;!!notbase64;0.2", "garbage"]);
        World.Reset();
        menu = World.Round().localPlayerController.quickMenuManager;
        menu.playerListSlots[0].usernameHeader.text = "Ünïcode Ann";
        menu.playerListSlots[1].playerSteamId = 76561;
        new GameObject("RoundManager").AddComponent<RoundManager>().Start();
        menu.Start();
        // The sliders are zeroed, and the saved values only come back after two 0.2 s steps, so
        // the restore is delayed rather than done in Start.
        menu.playerListSlots[0].volumeSlider.SetValueWithoutNotify(0f);
        menu.playerListSlots[1].volumeSlider.SetValueWithoutNotify(0f);
        Engine.Step(0.2f);
        Engine.Step(0.2f);
        Assert.Equal(0.5f, menu.playerListSlots[0].volumeSlider.value);
        Assert.Equal(0.7f, menu.playerListSlots[1].volumeSlider.value);
    }

    [Fact]
    public void J74_LandingRefreshesVoiceOnceAndTheHostRestartsVoiceChat()
    {
        var round = World.Round();
        var settings = new GameObject("Settings").AddComponent<IngamePlayerSettings>();
        settings.settings.micDevice = "USB mic";
        settings.settings.micEnabled = false;
        round.voiceChatModule = round.gameObject.AddComponent<DissonanceComms>();
        // Once the doors open, the voice module is disabled at first. Two steps later it is
        // re-enabled exactly once with the stored mic name. Because micEnabled is false, it is
        // also muted.
        round.SetShipReadyToLand();
        round.StartCoroutine(round.openingDoorsSequence());
        Assert.False(round.voiceChatModule.enabled);
        Engine.Step();
        Engine.Step();
        Assert.Equal(1, round.voiceRefreshes);
        Assert.True(round.voiceChatModule.enabled);
        Assert.Equal("USB mic", round.voiceChatModule.MicrophoneName);
        Assert.True(round.voiceChatModule.IsMuted);
    }

    [Fact]
    public void J75_DropshipInteractionBlocksInteractingForASecond()
    {
        PlayerControllerB player = World.Round().localPlayerController;
        var dropship = new GameObject("Dropship").AddComponent<ItemDropship>();
        // Interacting with a dropship item blocks interaction for about a second. At 0.5 s presses
        // still count 0. After 1.1 s in total, one press counts.
        World.Child(dropship.transform, "Item", typeof(InteractTrigger)).GetComponent<InteractTrigger>().Interact(player.transform);
        player.Interact_performed(default);
        Engine.Step(0.5f);
        player.Interact_performed(default);
        Assert.Equal(0, player.interactPresses);
        Engine.Step(0.6f);
        player.Interact_performed(default);
        Assert.Equal(1, player.interactPresses);
    }

    [Fact]
    public void J76_InteractingIsBlockedWhileBeingTeleported()
    {
        PlayerControllerB player = World.Round().localPlayerController;
        // Time is advanced past a second first, so only the teleport id set next can explain the
        // blocked press.
        Engine.Step(1.1f);
        player.shipTeleporterId = 1;
        player.Interact_performed(default);
        Assert.Equal(0, player.interactPresses);
    }

    [Fact]
    public void J77_J78_SoundManagerWarmsEachClipOnceSilentlyAndRestoresTheSource()
    {
        var sound = new GameObject("Sound").AddComponent<SoundManager>();
        var jester = new GameObject("Jester").AddComponent<JesterAI>();
        AudioClip Clip(string name) => new AudioClip { name = name };
        jester.popGoesTheWeaselTheme = Clip("weasel");
        jester.popUpSFX = Clip("pop");
        // The scream shares the pop clip, so warming must play each distinct clip only once:
        // weasel, then pop.
        jester.screamingSFX = jester.popUpSFX;
        sound.tempAudio1 = sound.gameObject.AddComponent<AudioSource>();
        sound.musicSource = new GameObject("Music").AddComponent<AudioSource>();
        AudioClip current = Clip("current"), streamed = Clip("streamed");
        streamed.loadType = AudioClipLoadType.Streaming;
        sound.musicSource.clip = current;
        sound.musicSource.volume = 0.8f;
        sound.musicSource.Play();
        // The null and the streamed clip are skipped. The music source plays current, then day and
        // evening, then current again. Its clip, volume 0.8 and playing state are restored, and
        // the temp source is left stopped.
        sound.DaytimeMusic = [Clip("day"), null, streamed];
        sound.EveningMusic = [Clip("evening")];
        sound.Start();
        Assert.Equal(["weasel", "pop"], sound.tempAudio1.played.Select(c => c.name));
        Assert.Equal(["current", "day", "evening", "current"], sound.musicSource.played.Select(c => c.name));
        Assert.Same(current, sound.musicSource.clip);
        Assert.Equal(0.8f, sound.musicSource.volume);
        Assert.True(sound.musicSource.isPlaying);
        Assert.False(sound.tempAudio1.isPlaying);
    }

    [Fact]
    public void J79_PocketedLightsSettingsGoToTheHelmetLight()
    {
        PlayerControllerB player = World.Round().localPlayerController;
        player.helmetLight = World.Child(player.transform, "Helmet", typeof(Light), typeof(HDAdditionalLightData)).GetComponent<Light>();
        var flashlight = World.Grabbable<FlashlightItem>(World.Item("Flashlight"));
        flashlight.playerHeldBy = player;
        flashlight.flashlightBulb = World.Child(flashlight.transform, "Bulb", typeof(Light), typeof(HDAdditionalLightData)).GetComponent<Light>();
        flashlight.flashlightBulb.range = 55f;
        flashlight.flashlightBulb.color = Color.red;
        flashlight.flashlightBulb.GetComponent<HDAdditionalLightData>().luxAtDistance = 7f;
        // Pocketing the flashlight copies the bulb's range, colour and lux onto the helmet light.
        // Intensity is copied again on each Update, so later changes follow.
        flashlight.PocketFlashlightClientRpc(true);
        Assert.Equal(55f, player.helmetLight.range);
        Assert.Equal(Color.red, player.helmetLight.color);
        Assert.Equal(7f, player.helmetLight.GetComponent<HDAdditionalLightData>().luxAtDistance);
        flashlight.flashlightBulb.intensity = 0.25f;
        flashlight.Update();
        Assert.Equal(0.25f, player.helmetLight.intensity);
    }

    [Fact]
    public void J80_FramerateIsUncapped()
    {
        var settings = new GameObject("Settings").AddComponent<IngamePlayerSettings>();
        settings.UpdateGameToMatchSettings();
        Assert.Equal(-1, Application.targetFrameRate);
        // Both applying settings and choosing a cap must leave targetFrameRate at -1.
        settings.SetFramerateCap(2);
        Assert.Equal(-1, Application.targetFrameRate);
    }

    [Fact]
    public void J81_DeadPlayersSeeTheGhostGirlWhileHerTargetDoes()
    {
        var round = World.Round();
        round.Start();
        var girl = new GameObject("DressGirl");
        girl.AddComponent<NetworkObject>().Spawn();
        var ghost = girl.AddComponent<DressGirlAI>();
        ghost.hauntingLocalPlayer = true;
        ghost.meshEnabled = false;
        try
        {
            // Client 0 is the haunted player. Enabling the mesh there, then switching to dead
            // client 1, must make client 1's Update show the ghost. Disabling it on client 0 must
            // hide it for client 1 as well.
            ghost.EnableEnemyMesh(true);
            ghost.meshEnabled = false;
            NetworkManager.Singleton.LocalClientId = 1;
            GameNetworkManager.Instance.localPlayerController = round.allPlayerScripts[1];
            round.allPlayerScripts[1].isPlayerDead = true;
            ghost.Update();
            Assert.True(ghost.meshEnabled);

            NetworkManager.Singleton.LocalClientId = 0;
            ghost.EnableEnemyMesh(false);
            NetworkManager.Singleton.LocalClientId = 1;
            ghost.Update();
            Assert.False(ghost.meshEnabled);
        }
        finally { NetworkManager.Singleton.LocalClientId = 0; }
    }
}
