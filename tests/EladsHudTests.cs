/*
 * Drives EladsHUD's player-info panel through the plugin's changes in a simulated world. xUnit
 * makes a new instance for each test, so every test starts from the constructor's fresh world.
 * That world has the local player and a panel at PlayerInfo with stamina and insanity objects and
 * their texts. A CustomHUD_Mono is wired to those objects, Oxygen adds its meter through its
 * EladsHUD init, and one engine step runs before any test body. At looks up paths under the panel,
 * and Run advances time in 0.1-second steps so that fade timers move as they would over frames.
 */
using System.Reflection;
using GameNetcodeStuff;
using HarmonyLib;
using LC_InsanityDisplay.Plugin.ModCompatibility;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace NicheTweaks.Tests;

/// <summary>EladsHUD jobs J108–J117, with EladsHUD, InsanityDisplay and Oxygen installed.</summary>
[Collection("Plugin")]
public class EladsHudTests
{
    private const string PlayerInfo = "Systems/UI/Canvas/IngamePlayerHUD/PlayerInfo(Clone)";
    private readonly CustomHUD_Mono mono;
    private readonly PlayerControllerB player;

    /// <summary>The round and EladsHUD's player info (stamina, insanity; Oxygen adds its meter), its behaviour started.</summary>
    public EladsHudTests()
    {
        // Reset comes first so that nothing built by an earlier test in the Plugin collection is
        // found again; xUnit runs that collection's tests one at a time.
        World.Reset();
        player = World.Round().localPlayerController;
        Transform info = World.Path(PlayerInfo).transform;
        Transform stamina = World.Child(info, "Stamina", typeof(RectTransform)).transform;
        World.Child(stamina, "Stamina BG", typeof(RectTransform));
        World.Child(stamina, "StaminaDivider", typeof(RectTransform));
        World.Text<TextMeshProUGUI>(stamina, "CarryInfo", "0 lb");
        Image bar = World.Image(stamina, "Bar");
        // The behaviour's fields are set after AddComponent but before the engine step at the end,
        // so they already point at the built objects when that step runs.
        mono = info.gameObject.AddComponent<CustomHUD_Mono>();
        mono.staminaText = World.Text<TextMeshProUGUI>(stamina, "StaminaInfo", "100%");
        mono.staminaBar = bar;
        mono.staminaBarChangeFG = World.Image(bar.transform, "ChangeFG");
        World.Text<TextMeshProUGUI>(World.Child(info, "InsanityMeter", typeof(RectTransform)).transform, "InsanityInfo", "0%");
        // Oxygen's init runs against the built panel. The tests later find an OxygenMeter under
        // it, with its own StaminaInfo and StaminaDivider children.
        Oxygen.General.OxygenInit.Init_EladsHUD();
        Engine.Step();
    }

    private static GameObject At(string path) => World.Path(PlayerInfo + "/" + path);

    [Fact]
    public void J108_UtilitySlotMovesUnderTheVisibleHud()
    {
        HUDManager hud = World.Hud();
        Transform slot = hud.utilitySlotKeyText.transform.parent;
        // Before HUD Start the slot already shares the panel's parent. Start must then move it to
        // a fixed local position under that parent.
        Assert.Same(mono.transform.parent, slot.parent);
        hud.Start();
        Assert.Equal(new Vector3(270.5923f, -150.4603f, 0), slot.localPosition);
    }

    [Fact]
    public void J109_StaminaBarSpansTenToHundredPercentAndTheNotchFollowsItsSetting()
    {
        // The bar spans 10% to 100% of the sprint meter, so 0.55 shows (0.55 - 0.1) / 0.9 = 50%,
        // and 0.1, the bottom, shows 0.
        player.sprintMeter = 0.55f;
        mono.UpdateFromPlayer(player);
        Assert.Equal("50<size=75%><voffset=1>%</voffset></size>", mono.staminaText.text);
        Assert.False(mono.staminaBarChangeFG.gameObject.activeSelf);
        try
        {
            // The notch stays hidden while DisableEladsHUDStaminaNotch is true, which is its value
            // when each test starts; the finally block puts it back for the tests that follow.
            ConfigManager.DisableEladsHUDStaminaNotch.Value = false;
            player.sprintMeter = 0.1f;
            mono.UpdateFromPlayer(player);
            Assert.StartsWith("0<size", mono.staminaText.text);
            Assert.True(mono.staminaBarChangeFG.gameObject.activeSelf);
        }
        finally { ConfigManager.DisableEladsHUDStaminaNotch.Value = true; }
    }

    [Fact]
    public void J110_HealingPopsTheHealthBarUp()
    {
        player.health = 50;
        mono.UpdateFromPlayer(player);
        // After five unchanged seconds the value is above 4. After healing from 50 to 80, it reads
        // 0.1, the step just taken, and not the running total.
        Engine.Step(5f);
        mono.UpdateFromPlayer(player);
        Assert.True(mono.LastHealthChange > 4f);
        Engine.Step(0.1f);
        player.health = 80;
        mono.UpdateFromPlayer(player);
        Assert.Equal(0.1f, mono.LastHealthChange, 3);
    }

    [Fact]
    public void J111_HudIsReorganised()
    {
        Assert.Equal(new Vector3(44.7863f, -15.4f, 0f), At("Stamina/StaminaInfo").transform.localPosition);
        Assert.Equal(new Vector3(86.4336f, -7.2726f, 2.7698f), At("OxygenMeter/StaminaInfo").transform.localPosition);
        Assert.Equal(new Vector3(82.1844f, -6.4f, 2.8f), At("OxygenMeter/StaminaDivider(Clone)").transform.localPosition);
        // Start is called with the insanity text active, and the expected position is the one that
        // Start gives it.
        At("InsanityMeter/InsanityInfo").SetActive(true);
        EladsHUDCompatibility.Start();
        Assert.Equal(new Vector3(-234.9753f, -23.3653f, 0f), At("InsanityMeter/InsanityInfo").transform.localPosition);
        // An insanity of 0.42 shows 42, with the percent sign in the same smaller, raised markup
        // as the stamina text.
        EladsHUDCompatibility.Insanity = 0.42f;
        EladsHUDCompatibility.UpdatePercentageText();
        Assert.Equal("42<size=75%><voffset=1>%</voffset></size>", EladsHUDCompatibility.InsanityPercentageText.text);
    }

    [Fact]
    public void J112_HudStartHidesDividersOxygenNumberAndWeight()
    {
        // Creating the HUD and stepping 0.1 seconds is enough to hide both dividers, the oxygen
        // number and the carry weight.
        World.Hud();
        Engine.Step(0.1f);
        Assert.False(At("OxygenMeter/StaminaDivider").activeSelf);
        Assert.False(At("OxygenMeter/StaminaDivider(Clone)").activeSelf);
        Assert.False(At("OxygenMeter/StaminaInfo").activeSelf);
        Assert.False(At("Stamina/CarryInfo").activeSelf);
    }

    private static float Alpha(string path) => At(path).GetComponent<CanvasGroup>().alpha;

    /// <summary>
    /// Steps while t is below seconds. Float rounding can leave t just under the bound, which adds
    /// one more step than seconds / 0.1, so the fade asserts compare to three decimals.
    /// </summary>
    private static void Run(float seconds)
    {
        for (float t = 0; t < seconds; t += 0.1f) Engine.Step(0.1f);
    }

    [Fact]
    public void J113_StaminaBarFadesWhenFullAndComesBackWhenDrainingOrWeightChanges()
    {
        World.Hud();
        Engine.Step(0.1f);
        // The asserted alphas fit a delay of about 3 seconds and a fade of 3 per second: 1 - 0.2 ×
        // 3 = 0.4 fading out, then 0.2 × 3 = 0.6 and 0.1 × 3 = 0.3 fading back in after draining
        // or a weight change.
        player.sprintMeter = 1f;
        Run(3f);
        Assert.Equal(1f, Alpha("Stamina/Bar"));
        Run(0.2f);
        Assert.Equal(0.4f, Alpha("Stamina/Bar"), 3);
        Run(0.5f);
        Assert.Equal(0f, Alpha("Stamina/Stamina BG"));
        player.sprintMeter = 0.9f;
        Run(0.2f);
        Assert.Equal(0.6f, Alpha("Stamina/CarryInfo"), 3);
        player.sprintMeter = 1f;
        Run(4f);
        player.carryWeight = 1.3f;
        Run(0.1f);
        Assert.Equal(0.3f, Alpha("Stamina/StaminaInfo"), 3);
    }

    [Fact]
    public void J114_OxygenBarFadesAboveItsValueAfterTheDelay()
    {
        World.Hud();
        Engine.Step(0.1f);
        var oxygen = At("OxygenMeter/StaminaInfo").GetComponent<TextMeshProUGUI>();
        // The oxygen text carries markup, and 90 counts as above the level at which the meter
        // fades, so after 3.5 seconds it is hidden. A value of 50% brings it back to 0.2 × 3 =
        // 0.6.
        oxygen.text = "90<size=75%>%</size>";
        Run(3.5f);
        Assert.Equal(0f, Alpha("OxygenMeter"));
        oxygen.text = "50%";
        Run(0.2f);
        Assert.Equal(0.6f, Alpha("OxygenMeter"), 3);
    }

    [Fact]
    public void J115_InsanityBarFadesWhileUnchangedAndShowsOnChange()
    {
        World.Hud();
        Engine.Step(0.1f);
        Run(3.5f);
        Assert.Equal(0f, Alpha("InsanityMeter"));
        // A change in the insanity text shows the meter at full alpha within one step, with no
        // fade-in.
        At("InsanityMeter/InsanityInfo").GetComponent<TextMeshProUGUI>().text = "5%";
        Engine.Step(0.1f);
        Assert.Equal(1f, Alpha("InsanityMeter"));
    }

    [Fact]
    public void J116_J117_StaminaAndInsanityNumbersStayHidden()
    {
        GameObject stamina = At("Stamina/StaminaInfo"), insanity = At("InsanityMeter/InsanityInfo");
        Run(0.3f);
        Assert.False(stamina.activeSelf);
        Assert.False(insanity.activeSelf);
        // Turning the numbers back on does not last: within 0.3 seconds both are hidden again.
        stamina.SetActive(true);
        insanity.SetActive(true);
        Run(0.3f);
        Assert.False(stamina.activeSelf);
        Assert.False(insanity.activeSelf);
    }
}
