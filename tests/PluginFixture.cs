using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using BepInEx.Configuration;
using NicheTweaks.Example;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NicheTweaks.Tests;

/// <summary>
/// Starts the plug-in once for the whole run, as the example does: every switch on in its config
/// file, the values the tests need saved, and every mod's GUID in the plug-in table.
/// </summary>
public sealed class PluginFixture
{
    public static readonly string[] ModGuids = File.ReadAllLines(Path.Combine(SourceRoot, "src", "Utils", "Keys.cs"))
        .Select(line => Regex.Match(line, "ContainsKey\\(\"([^\"]+)\"\\)")).Where(m => m.Success).Select(m => m.Groups[1].Value).ToArray();

    public string Root { get; } = Path.Combine(Path.GetTempPath(), "NicheTweaksTests-" + Guid.NewGuid().ToString("N"));
    public string ConfigPath => Path.Combine(Root, "BepInEx", "config", "LordaVex.NicheTweaks.cfg");
    /// <summary>What the plug-in logged while it started.</summary>
    public string StartLog { get; }

    public PluginFixture()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(ConfigPath));
        // The defaults file the plug-in would write, then every switch turned on and a few values saved.
        ConfigManager.CfgInit(new ConfigFile(ConfigPath));
        string text = File.ReadAllText(ConfigPath).Replace(" = false", " = true")
            .Replace("Hands full text preset = DefaultNoChange", "Hands full text preset = BelowChat")
            .Replace("Footprint pool size = 400", "Footprint pool size = lots");
        File.WriteAllText(ConfigPath, text);

        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { Host.Start(Root, ModGuids); }
        finally { Console.SetOut(console); }
        StartLog = log.ToString();
    }

    private static string SourceRoot
    {
        get
        {
            string dir = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "src", "Utils"))) dir = Path.GetDirectoryName(dir);
            return dir;
        }
    }
}

[CollectionDefinition("Plugin")]
public sealed class PluginCollection : ICollectionFixture<PluginFixture> { }
