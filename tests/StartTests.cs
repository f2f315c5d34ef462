/*
 * Checks the plug-in as the shared fixture started it: every setting is written to the config file
 * with its section, key and description; saved values are loaded; range-limited values are clamped
 * and saved; and the start log opens and closes with fixed lines. Tests that change a setting
 * restore it in a finally block, because every test here reads the same static entries.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx.Configuration;
using Xunit;

namespace NicheTweaks.Tests;

/// <summary>J00: the plug-in's start, its config file and its log.</summary>
[Collection("Plugin")]
public class StartTests(PluginFixture fixture)
{
    /// <summary>
    /// Reads each static non-public property of ConfigManager with a null target. OfType keeps only
    /// config entries, so null values and properties of other types are dropped.
    /// </summary>
    private static ConfigEntryBase[] Entries() => typeof(ConfigManager)
        .GetProperties(BindingFlags.Static | BindingFlags.NonPublic)
        .Select(p => p.GetValue(null)).OfType<ConfigEntryBase>().ToArray();

    [Fact]
    public void J00_ConfigFileHoldsEverySettingWithDefaultAndDescription()
    {
        string text = File.ReadAllText(fixture.ConfigPath);
        var entries = Entries();
        // Adding or removing a setting changes this count.
        Assert.Equal(138, entries.Length);
        foreach (ConfigEntryBase entry in entries)
        {
            Assert.Contains($"[{entry.Definition.Section}]", text);
            // The leading line break makes the key match only at the start of a line, not inside a
            // description.
            Assert.Contains($"\n{entry.Definition.Key} = ", text);
            Assert.Contains($"## {entry.Description.Description}", text);
        }
        // A range-limited setting is written with its default and its allowed range on the two
        // comment lines above its key.
        Assert.Contains("# Default value: 24\n# Acceptable value range: From 12 to 100\nDropship item limit = ", text);
    }

    [Fact]
    public void J00_SavedValuesWinAndBadOnesKeepTheirDefault()
    {
        Assert.True(ConfigManager.SilenceRingingEarsAudio.Value);
        // These values come from the file the fixture saved before start. Other tests put these
        // same values back after changing them, so this test passes in any order.
        Assert.Equal(HandsFullTextPreset.BelowChat, ConfigManager.HandsFullTextPresetSelection.Value);
        Assert.Equal(400, ConfigManager.FootprintPoolSize.Value);
        Assert.Contains("Hands full text preset = BelowChat", File.ReadAllText(fixture.ConfigPath));
    }

    [Fact]
    public void J00_DropshipItemLimitIsClampedToItsRange()
    {
        try
        {
            // 150 is above the 12–100 range and clamps to 100. 5 is below it and clamps to 12, and
            // that last value is what the file holds.
            ConfigManager.DropshipItemLimit.Value = 150;
            Assert.Equal(100, ConfigManager.DropshipItemLimit.Value);
            ConfigManager.DropshipItemLimit.Value = 5;
            Assert.Equal(12, ConfigManager.DropshipItemLimit.Value);
            Assert.Contains("Dropship item limit = 12", File.ReadAllText(fixture.ConfigPath));
        }
        finally { ConfigManager.DropshipItemLimit.Value = 24; }
    }

    [Fact]
    public void J00_LogOpensAndClosesAndNamesEachEnabledSwitch()
    {
        // Trim also removes a trailing carriage return, so the first and last lines compare
        // exactly.
        string[] lines = fixture.StartLog.Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(l => l.Trim()).ToArray();
        Assert.Equal("[Info:LordaVex.NicheTweaks] Niche begun tweaking...", lines.First());
        Assert.Equal("[Info:LordaVex.NicheTweaks] Niche finished Tweaking", lines.Last());
        Assert.Contains("[Info:LordaVex.NicheTweaks] Enabled Silence ear ringing audio.", lines);
        Assert.Contains("[Info:LordaVex.NicheTweaks] Enabled Hands full text preset.", lines);
        Assert.Contains("[Info:LordaVex.NicheTweaks] Enabled Remove lobby command.", lines);
        Assert.Contains("[Info:LordaVex.NicheTweaks] Enabled Autohide insanity bar.", lines);
    }
}
