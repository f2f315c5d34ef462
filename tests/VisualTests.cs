/*
 * Checks the plug-in's audio silencing, decal distance and pool sizes, player blood splatter,
 * custom moon VFX blocking, self-shadow handling and render overrides in a simulated Unity world.
 * Each test resets the world, sets up the objects a patch reads, calls the patched game method by
 * hand and checks the resulting component state. The self-shadow tests use WithMods to choose
 * which optional shadow mods count as installed, because Keys reads the plug-in list when it is
 * initialised. Settings changed in a test are restored in finally blocks, since the config entries
 * are static and shared by the whole collection.
 */
using System;
using System.Linq;
using BepInEx.Bootstrap;
using FirstPersonView;
using GameNetcodeStuff;
using ModelReplacement;
using NicheTweaks.Utils;
using TooManyEmotes.Patches;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.SceneManagement;
using Xunit;

namespace NicheTweaks.Tests;

/// <summary>Audio, decal and visual jobs J01–J06 and J52–J61.</summary>
[Collection("Plugin")]
public class VisualTests
{
    /// <summary>
    /// xUnit creates a new instance for every test, so the world is reset before each one.
    /// </summary>
    public VisualTests() => World.Reset();

    private static AudioSource Playing(string name)
    {
        // The source is already playing, so a test can show that the patch stopped it.
        var source = new GameObject(name).AddComponent<AudioSource>();
        source.Play();
        return source;
    }

    [Fact]
    public void J01_EarsNoLongerRing()
    {
        var sound = new GameObject("Sound").AddComponent<SoundManager>();
        sound.ringingEarAudio = new GameObject("Ringing").AddComponent<AudioSource>();
        // The ringing source was never played here, so this checks that SetEarsRinging does not
        // start it.
        sound.SetEarsRinging(2f);
        Assert.False(sound.ringingEarAudio.isPlaying);
    }

    [Fact]
    public void J02_TeleportingStopsTheLightningStatic()
    {
        var storm = new GameObject("Storm").AddComponent<StormyWeather>();
        storm.staticElectricityParticle = new GameObject("Static").AddComponent<ParticleSystem>();
        // The hum sits on the static particle's object, so it is stopped through the storm, which
        // must exist before the teleport.
        AudioSource hum = storm.staticElectricityParticle.gameObject.AddComponent<AudioSource>();
        hum.Play();
        new GameObject("Entrance").AddComponent<EntranceTeleport>().TeleportPlayer();
        Assert.False(hum.isPlaying);
    }

    [Fact]
    public void J03_FearAudioIsSilencedAndMissingSourcesSkipped()
    {
        var sound = new GameObject("Sound").AddComponent<SoundManager>();
        sound.highAction1 = Playing("High1");
        sound.heartbeatSFX = Playing("Heartbeat");
        sound.lowAction = Playing("Low");
        // Only three of the manager's sources are assigned. The others stay null and must be
        // skipped without throwing.
        sound.SetFearAudio();
        Assert.All([sound.highAction1, sound.heartbeatSFX, sound.lowAction], s => { Assert.Equal(0f, s.volume); Assert.False(s.isPlaying); });
    }

    [Fact]
    public void J04_DecalsAreDrawnFarAway()
    {
        // The distance is set as soon as the component is added, with no further call.
        Assert.Equal(1001f, new GameObject("Decal").AddComponent<DecalProjector>().drawDistance);
    }

    [Fact]
    public void J05_FootprintPoolIsReplacedOnceWithTheConfiguredSize()
    {
        var round = World.Round();
        round.footprintDecal = new GameObject("FootprintDecal", typeof(DecalProjector));
        // An old footprint clone and a blood decal are placed in the container before the pool is
        // built.
        World.Child(round.bloodObjectsContainer, "FootprintDecal(Clone)");
        World.Child(round.bloodObjectsContainer, "BloodDecal");
        try
        {
            ConfigManager.FootprintPoolSize.Value = 3;
            round.InstantiateFootprintsPooledObjects();
            round.InstantiateFootprintsPooledObjects();
            // The second call does not build a second pool, so there are still exactly three
            // footprints.
            Assert.Equal(3, round.snowFootprintsPooledObjects.Count);
            // 4 = the blood decal plus the three new footprints. The old clone is removed, and the
            // blood decal is left in place.
            Assert.Equal(4, round.bloodObjectsContainer.childCount);
            Assert.Equal("BloodDecal", round.bloodObjectsContainer.GetChild(0).name);

            ConfigManager.FootprintPoolSize.Value = -5;
            var other = World.Round();
            other.footprintDecal = round.footprintDecal;
            // A new round is needed because the pool is built only once per round. A negative size
            // gives an empty pool rather than an error.
            other.InstantiateFootprintsPooledObjects();
            Assert.Empty(other.snowFootprintsPooledObjects);
        }
        finally { ConfigManager.FootprintPoolSize.Value = 400; }
    }

    [Fact]
    public void J06_DamageAboveTheMinimumSplattersPooledBloodOnTheFloor()
    {
        var round = World.Round();
        round.playerBloodPrefab = new GameObject("Blood", typeof(DecalProjector));
        var floor = new GameObject("Floor", typeof(BoxCollider));
        floor.GetComponent<BoxCollider>().size = new Vector3(20, 1, 20);
        // The floor's box is one unit tall and centred at -0.5, so its top face is at 0.
        floor.transform.position = new Vector3(0, -0.5f, 0);
        round.Start();
        PlayerControllerB player = round.localPlayerController;
        player.InstantiateBloodPooledObjects();
        Assert.Equal(ConfigManager.PlayerBloodPoolSize.Value, player.playerBloodPooledObjects.Count);
        Assert.All(player.playerBloodPooledObjects, b => Assert.False(b.activeSelf));

        // Damage one below the configured minimum gives no splatter. The later damage of 20 must
        // be at or above that minimum.
        player.DamagePlayer(ConfigManager.MinimumDamageForBlood.Value - 1);
        Assert.DoesNotContain(player.playerBloodPooledObjects, b => b.activeSelf);

        player.DamagePlayer(20);
        var splats = player.playerBloodPooledObjects.Where(b => b.activeSelf).ToArray();
        Assert.Equal(ConfigManager.BloodAmount.Value, splats.Length);
        Assert.All(splats, b =>
        {
            Assert.Same(round.bloodObjectsContainer, b.transform.parent);
            // Each splat is placed 0.01 below the floor's top face, which is at 0.
            Assert.Equal(-0.01f, b.transform.position.y, 3);
            Assert.Equal(Vector3.one * ConfigManager.BloodDecalSize.Value, b.GetComponent<DecalProjector>().size);
            b.SetActive(false);
        });

        // After players leave and rejoin, client 5 sits in slot 0.
        round.ClientPlayerList[5] = 0;
        player.NetworkObject.OwnerClientId = 5;
        NetworkManager.Singleton.LocalClientId = 5;
        try
        {
            player.DamagePlayer(20);
            Assert.Equal(ConfigManager.BloodAmount.Value, player.playerBloodPooledObjects.Count(b => b.activeSelf));
        }
        finally { NetworkManager.Singleton.LocalClientId = 0; }
        player.playerBloodPooledObjects.ForEach(b => b.SetActive(false));

        // After the network manager's instance values are reset to their defaults, damage no
        // longer splatters.
        GameNetworkManager.Instance.SetInstanceValuesBackToDefault();
        player.DamagePlayer(20);
        Assert.DoesNotContain(player.playerBloodPooledObjects, b => b.activeSelf);
    }

    [Fact]
    public void J52_FilmGrainIsNeverActive()
    {
        // IsActive stays false even on a newly created instance.
        Assert.False(ScriptableObject.CreateInstance<FilmGrain>().IsActive());
    }

    private static (Volume volume, LocalVolumetricFog fog, Volume weatherVolume) Moon(string level, string scene)
    {
        // Builds a level with a scene that holds an environment root. The root has a fog Volume
        // and a local fog, and a weather effect object with its own Volume. Each Volume's profile
        // holds Fog and ColorAdjustments.
        var round = new GameObject("RoundManager").AddComponent<RoundManager>();
        round.currentLevel = ScriptableObject.CreateInstance<SelectableLevel>();
        round.currentLevel.name = level;
        round.currentLevel.sceneName = scene;
        Scene moon = SceneManager.CreateScene(scene);
        var root = new GameObject("Environment");
        SceneManager.MoveGameObjectToScene(root, moon);
        Volume MakeVolume(Transform parent)
        {
            var volume = World.Child(parent, "Volume", typeof(Volume)).GetComponent<Volume>();
            volume.profile = ScriptableObject.CreateInstance<VolumeProfile>();
            volume.profile.components.AddRange([ScriptableObject.CreateInstance<Fog>(), ScriptableObject.CreateInstance<ColorAdjustments>()]);
            return volume;
        }
        var weather = World.Child(root.transform, "Rain");
        // The weather object is registered as an effect on TimeOfDay, which is how its Volume is
        // told apart from the moon's own.
        new GameObject("TimeOfDay").AddComponent<TimeOfDay>().effects = [new WeatherEffect { effectObject = weather }];
        var fog = World.Child(root.transform, "LocalFog", typeof(LocalVolumetricFog)).GetComponent<LocalVolumetricFog>();
        return (MakeVolume(root.transform), fog, MakeVolume(weather.transform));
    }

    [Fact]
    public void J53_MoonFogAndColourAdjustmentsAreOffForListedMoonsOutsideWeather()
    {
        // The blocking prefab must be registered with the network manager.
        Assert.Contains(NetworkManager.Singleton.NetworkConfig.Prefabs.Prefabs, p => p.Prefab.name == "LordaVex.NicheTweaks.MoonVFXBlock");
        try
        {
            // Going by the checks below, this filter value blocks level "Foo" and leaves "Bar"
            // alone.
            ConfigManager.BlockCustomMoonVFXMoonFilter.Value = "FooLevel";
            var (volume, fog, weatherVolume) = Moon("Foo", "FooScene");
            RoundManager.Instance.GenerateNewLevelClientRpc(1, 1);
            Assert.False(fog.enabled);
            Assert.All(volume.profile.components, c => Assert.False(c.active));
            // The Volume under the weather effect keeps its components active.
            Assert.All(weatherVolume.profile.components, c => Assert.True(c.active));

            var (unlisted, unlistedFog, _) = Moon("Bar", "BarScene");
            RoundManager.Instance.GenerateNewLevelClientRpc(1, 2);
            Assert.True(unlistedFog.enabled);
            Assert.All(unlisted.profile.components, c => Assert.True(c.active));
        }
        finally { ConfigManager.BlockCustomMoonVFXMoonFilter.Value = ""; }
    }

    /// <summary>Runs with the given shadow mods installed (and the others not), as Keys reads them.</summary>
    private static void WithMods(string[] installed, Action test)
    {
        // After the test, all four mods are added back with empty plug-in info, so in every other
        // test they count as installed.
        string[] shadowMods = ["com.seeya.firstpersonview", "meow.ModelReplacementAPI", "FlipMods.TooManyEmotes", "command.localFlashlight"];
        foreach (string guid in shadowMods.Except(installed)) Chainloader.PluginInfos.Remove(guid);
        Keys.Init();
        try { test(); }
        finally
        {
            foreach (string guid in shadowMods) Chainloader.PluginInfos[guid] = new BepInEx.PluginInfo();
            // Keys must be initialised again so that it reads the restored list.
            Keys.Init();
        }
    }

    private static (PlayerControllerB player, MeshRenderer itemMesh) LitPlayer()
    {
        // The helmet light starts off. The player holds a bolt with a mesh in slot 0 and a
        // pro-flashlight in slot 1, but neither is in use yet.
        var round = World.Round();
        PlayerControllerB player = round.localPlayerController;
        player.helmetLight = World.Child(player.transform, "Helmet", typeof(Light)).GetComponent<Light>();
        player.helmetLight.enabled = false;
        var item = World.Grabbable<GrabbableObject>(World.Item("Bolt"));
        item.playerHeldBy = player;
        item.isHeld = true;
        player.ItemSlots[0] = item;
        var mesh = World.Child(item.transform, "Mesh", typeof(MeshRenderer)).GetComponent<MeshRenderer>();
        var flashlight = World.Grabbable<FlashlightItem>(World.Item("Pro-flashlight"));
        flashlight.playerHeldBy = player;
        flashlight.isHeld = true;
        player.ItemSlots[1] = flashlight;
        return (player, mesh);
    }

    [Fact]
    public void J54_LitLightHidesTheOwnBodyAndHeldItemShadows()
    {
        WithMods([], () =>
        {
            var (player, mesh) = LitPlayer();
            player.helmetLight.enabled = true;
            // The player's own body shadow changes on Update, while a held item's shadow changes
            // when it is equipped.
            player.Update();
            Assert.False(player.thisPlayerModel.enabled);
            Assert.Equal(ShadowCastingMode.Off, player.thisPlayerModelLOD1.shadowCastingMode);
            player.ItemSlots[0].EquipItem();
            Assert.Equal(ShadowCastingMode.Off, mesh.shadowCastingMode);
            player.helmetLight.enabled = false;
            player.Update();
            player.ItemSlots[0].EquipItem();
            Assert.Equal(ShadowCastingMode.On, mesh.shadowCastingMode);
            Assert.True(player.thisPlayerModel.enabled);
            Assert.Equal(ShadowCastingMode.On, player.thisPlayerModelLOD1.shadowCastingMode);

            var flashlight = (FlashlightItem)player.ItemSlots[1];
            player.SwitchToItemSlot(1);
            // A flashlight in use counts as a light, just as the helmet light does.
            flashlight.isBeingUsed = true;
            player.ItemSlots[0].EquipItem();
            Assert.Equal(ShadowCastingMode.Off, mesh.shadowCastingMode);
            player.ItemSlots[0].hasHitGround = true;
            player.ItemSlots[0].DiscardItem();
            // Dropping the item turns its shadow back on, even while the light is still on.
            Assert.Equal(ShadowCastingMode.On, mesh.shadowCastingMode);

            player.ItemSlots[0].isHeld = true;
            player.ItemSlots[0].playerHeldBy = player;
            player.ItemSlots[0].EquipItem();
            Assert.NotEmpty(NicheTweaks.Tweaks.Visuals.PlayerSelfShadow.HeldItemShadowDisableTweak.Items);
            StartOfRound.Instance.OnDestroy();
            // Destroying the round clears the list of tracked items, so no entries are carried
            // into the next round.
            Assert.Empty(NicheTweaks.Tweaks.Visuals.PlayerSelfShadow.HeldItemShadowDisableTweak.Items);
        });
    }

    [Fact]
    public void J55_FirstPersonViewKeepsAShadowOnlyBody()
    {
        WithMods(["com.seeya.firstpersonview"], () =>
        {
            var (player, _) = LitPlayer();
            var proxy = World.Child(player.transform, "Proxy", typeof(SkinnedMeshRenderer)).GetComponent<SkinnedMeshRenderer>();
            LocalBodyViewController.LocalBodyShown = true;
            // The local-body state for this player points to a shadow proxy.
            LocalBodyViewController.States[player.GetInstanceID()] = new LocalBodyState { ShadowProxy = proxy };
            try
            {
                player.helmetLight.enabled = true;
                player.LateUpdate();
                Assert.True(player.thisPlayerModel.enabled);
                Assert.Equal(ShadowCastingMode.Off, player.thisPlayerModel.shadowCastingMode);
                // With first-person view installed, the body model stays visible but casts no
                // shadow, and the shadow proxy is turned off.
                Assert.False(proxy.enabled);
            }
            finally { LocalBodyViewController.LocalBodyShown = false; LocalBodyViewController.States.Clear(); }
        });
    }

    [Fact]
    public void J56_ModelReplacementShadowHidesWhileALightIsOn()
    {
        WithMods(["meow.ModelReplacementAPI"], () =>
        {
            var (player, _) = LitPlayer();
            var body = player.gameObject.AddComponent<BodyReplacementBase>();
            body.controller = player;
            body.replacementModelShadow = World.Child(player.transform, "Shadow");
            player.helmetLight.enabled = true;
            // The replacement's shadow object is hidden in its LateUpdate while the helmet light
            // is on, and shown again once the light is off.
            body.LateUpdate();
            Assert.False(body.replacementModelShadow.activeSelf);
            player.helmetLight.enabled = false;
            body.LateUpdate();
            Assert.True(body.replacementModelShadow.activeSelf);
        });
    }

    [Fact]
    public void J57_EmotingKeepsHeldItemShadowsAndTheEmoteBodyCastsShadowsOnly()
    {
        WithMods(["FlipMods.TooManyEmotes"], () =>
        {
            var (player, mesh) = LitPlayer();
            player.SwitchToItemSlot(1);
            ((FlashlightItem)player.ItemSlots[1]).isBeingUsed = true;
            ThirdPersonEmoteController.OnStartCustomEmoteLocal();
            // While a custom emote plays, held items cast shadows even though the flashlight is in
            // use. When the emote stops, their shadows are turned off again.
            Assert.Equal(ShadowCastingMode.On, mesh.shadowCastingMode);
            ThirdPersonEmoteController.OnStopCustomEmoteLocal();
            Assert.Equal(ShadowCastingMode.Off, mesh.shadowCastingMode);

            player.thisPlayerModelLOD1.gameObject.layer = 5;
            player.Update();
            // With its layer set to 5, the body mesh is switched to cast shadows only.
            Assert.Equal(ShadowCastingMode.ShadowsOnly, player.thisPlayerModelLOD1.shadowCastingMode);
        });
    }

    [Fact]
    public void J58_LocalFlashlightToggleRefreshesHeldItemShadows()
    {
        WithMods(["command.localFlashlight"], () =>
        {
            var (_, mesh) = LitPlayer();
            var light = new GameObject("LocalFlashlight").AddComponent<LocalFlashlight.LightScript>();
            try
            {
                // Toggling the local flashlight refreshes the held items' shadows at once.
                light.Toggle();
                Assert.Equal(ShadowCastingMode.Off, mesh.shadowCastingMode);
            }
            finally { LocalFlashlight.LightScript.publicFlashState = false; }
        });
    }

    [Fact]
    public void J59_PlayerArmsAreHidden()
    {
        PlayerControllerB player = World.Round().localPlayerController;
        // The arms are hidden on Update.
        player.Update();
        Assert.False(player.thisPlayerModelArms.enabled);
    }

    [Fact]
    public void J60_ToyCubeGetsTheFixedMaterial()
    {
        var cube = World.Grabbable<GrabbableObject>(World.Item("Toy cube"));
        var mesh = World.Child(cube.transform, "Mesh", typeof(MeshRenderer)).GetComponent<MeshRenderer>();
        // The material is swapped when GameNetworkManager starts.
        GameNetworkManager.Instance.Start();
        Assert.Equal("ToyCubeFixed", mesh.sharedMaterial.name);
    }

    [Fact]
    public void J61_PlayerCameraOverridesTheLodBias()
    {
        PlayerControllerB player = World.Round().localPlayerController;
        // The camera data must be added before Start, which writes the LOD bias override into it.
        var data = player.gameplayCamera.gameObject.AddComponent<HDAdditionalCameraData>();
        player.Start();
        Assert.True(data.customRenderingSettings);
        // All three settings are needed for the override to take effect: custom rendering on, the
        // LOD bias bit set in the override mask, and the mode set to override the quality
        // settings.
        Assert.True(data.renderingPathCustomFrameSettingsOverrideMask.mask[(uint)FrameSettingsField.LODBias]);
        Assert.Equal(LODBiasMode.OverrideQualitySettings, data.renderingPathCustomFrameSettings.lodBiasMode);
        Assert.Equal(ConfigManager.LODBias.Value, data.renderingPathCustomFrameSettings.lodBias);
    }
}
