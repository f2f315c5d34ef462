// Stand-in for BepInEx 5 (the mod loader that loads this plug-in): plug-in attributes, the base
// plug-in class, config files, the plug-in table and log sources. Written from the calls in src/.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx.Configuration;
using HarmonyLib;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public string GUID { get; }
        public string Name { get; }
        public string Version { get; }
        public BepInPlugin(string GUID, string Name, string Version) { this.GUID = GUID; this.Name = Name; this.Version = Version; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class BepInDependency : Attribute
    {
        public enum DependencyFlags { HardDependency = 1, SoftDependency = 2 }
        /// <summary>
        /// Drops the GUID and flags, so no dependency orders or blocks loading; BepInEx stores them
        /// and its chainloader acts on them.
        /// </summary>
        public BepInDependency(string DependencyGUID, DependencyFlags Flags = DependencyFlags.HardDependency) { }
    }

    /// <summary>Folders of the BepInEx install; the host sets ConfigPath.</summary>
    public static class Paths
    {
        /// <summary>
        /// Settable and relative here; in BepInEx the loader fills it with a full path under the
        /// game folder.
        /// </summary>
        public static string ConfigPath { get; set; } = Path.Combine("BepInEx", "config");
    }

    public class PluginInfo { }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        protected BaseUnityPlugin()
        {
            // Without a BepInPlugin attribute, info is null and the next line throws
            // NullReferenceException; BepInEx throws InvalidOperationException instead, and also
            // sets the Logger and Info properties, which this stub lacks.
            var info = GetType().GetCustomAttribute<BepInPlugin>();
            Config = new ConfigFile(Path.Combine(Paths.ConfigPath, info.GUID + ".cfg"));
        }

        public ConfigFile Config { get; }
    }
}

namespace BepInEx.Bootstrap
{
    public static class Chainloader
    {
        /// <summary>
        /// Never filled here, so a lookup by GUID finds nothing; the BepInEx chainloader adds each
        /// loaded plug-in under its GUID.
        /// </summary>
        public static Dictionary<string, PluginInfo> PluginInfos { get; } = new Dictionary<string, PluginInfo>();
    }
}

namespace BepInEx.Logging
{
    [Flags]
    public enum LogLevel { None = 0, Fatal = 1, Error = 2, Warning = 4, Message = 8, Info = 16, Debug = 32, All = 63 }

    public class ManualLogSource
    {
        public string SourceName { get; }
        public ManualLogSource(string sourceName) { SourceName = sourceName; }
        /// <summary>
        /// Writes straight to the console; BepInEx hands the message to its registered log
        /// listeners instead.
        /// </summary>
        public void Log(LogLevel level, object data) => Console.WriteLine($"[{level}:{SourceName}] {data}");
    }

    public static class Logger
    {
        public static ManualLogSource CreateLogSource(string sourceName) => new ManualLogSource(sourceName);
    }
}

namespace BepInEx.Configuration
{
    public sealed class ConfigDefinition
    {
        public string Section { get; }
        public string Key { get; }
        public ConfigDefinition(string section, string key) { Section = section; Key = key; }
    }

    public abstract class AcceptableValueBase
    {
        public abstract object Clamp(object value);
    }

    public class AcceptableValueRange<T> : AcceptableValueBase where T : IComparable
    {
        public T MinValue { get; }
        public T MaxValue { get; }
        /// <summary>
        /// No check that MinValue is below MaxValue; BepInEx throws ArgumentException for such a
        /// range.
        /// </summary>
        public AcceptableValueRange(T minValue, T maxValue) { MinValue = minValue; MaxValue = maxValue; }

        public override object Clamp(object value)
        {
            if (MinValue.CompareTo(value) > 0) return MinValue;
            if (MaxValue.CompareTo(value) < 0) return MaxValue;
            return value;
        }
    }

    public class ConfigDescription
    {
        public string Description { get; }
        public AcceptableValueBase AcceptableValues { get; }
        public ConfigDescription(string description, AcceptableValueBase acceptableValues = null) { Description = description; AcceptableValues = acceptableValues; }
    }

    public abstract class ConfigEntryBase
    {
        public ConfigFile ConfigFile { get; }
        public ConfigDefinition Definition { get; }
        public ConfigDescription Description { get; }
        public Type SettingType { get; }
        public object DefaultValue { get; }
        public abstract object BoxedValue { get; set; }

        protected ConfigEntryBase(ConfigFile configFile, ConfigDefinition definition, Type settingType, object defaultValue, ConfigDescription description)
        {
            ConfigFile = configFile; Definition = definition; SettingType = settingType; DefaultValue = defaultValue; Description = description;
        }

        public string GetSerializedValue() => ConfigFile.Write(BoxedValue);
    }

    public sealed class ConfigEntry<T> : ConfigEntryBase
    {
        private T value;

        internal ConfigEntry(ConfigFile configFile, ConfigDefinition definition, T defaultValue, ConfigDescription description)
            : base(configFile, definition, typeof(T), defaultValue, description) { value = Clamp(defaultValue); }

        public T Value
        {
            get => value;
            // Saves on every set, even of an equal value, and raises no SettingChanged event;
            // BepInEx skips equal values and raises that event.
            set { this.value = Clamp(value); ConfigFile.Save(); }
        }

        public override object BoxedValue { get => Value; set => Value = (T)value; }

        internal void Load(T saved) => value = Clamp(saved);

        private T Clamp(T raw) => Description.AcceptableValues == null ? raw : (T)Description.AcceptableValues.Clamp(raw);
    }

    /// <summary>
    /// A config file of "[Section]" headers and "Key = value" lines, each entry preceded by its
    /// description and default as comments. Sections are written sorted by name; a saved value
    /// wins over the default, and one that does not parse keeps the default.
    /// </summary>
    public class ConfigFile
    {
        private readonly Dictionary<(string, string), string> saved = new Dictionary<(string, string), string>();
        private readonly List<ConfigEntryBase> entries = new List<ConfigEntryBase>();

        public string ConfigFilePath { get; }

        public ConfigFile(string configPath)
        {
            ConfigFilePath = configPath;
            if (!File.Exists(configPath)) return;
            string section = "";
            foreach (string rawLine in File.ReadAllLines(configPath))
            {
                string line = rawLine.Trim();
                if (line.StartsWith("[") && line.EndsWith("]")) section = line.Substring(1, line.Length - 2);
                else if (line.Length > 0 && !line.StartsWith("#") && line.Contains('='))
                {
                    int split = line.IndexOf('=');
                    saved[(section, line.Substring(0, split).Trim())] = line.Substring(split + 1).Trim();
                }
            }
        }

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description) =>
            Bind(section, key, defaultValue, new ConfigDescription(description));

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, ConfigDescription configDescription)
        {
            // Binding the same section and key again adds a second entry, and the key is written
            // twice; BepInEx returns the existing entry.
            var entry = new ConfigEntry<T>(this, new ConfigDefinition(section, key), defaultValue, configDescription ?? new ConfigDescription(""));
            if (saved.TryGetValue((section, key), out string text) && TryRead(text, typeof(T), out object value)) entry.Load((T)value);
            entries.Add(entry);
            Save();
            return entry;
        }

        /// <summary>
        /// Keys read from the file but never bound are lost on save; BepInEx writes such orphaned
        /// entries back.
        /// </summary>
        public void Save()
        {
            var lines = new List<string>();
            foreach (var group in entries.GroupBy(e => e.Definition.Section).OrderBy(g => g.Key, StringComparer.Ordinal))
            {
                lines.Add($"[{group.Key}]");
                lines.Add("");
                foreach (var entry in group)
                {
                    lines.Add($"## {entry.Description.Description}");
                    lines.Add($"# Setting type: {entry.SettingType.Name}");
                    lines.Add($"# Default value: {Write(entry.DefaultValue)}");
                    if (entry.SettingType.IsEnum) lines.Add($"# Acceptable values: {string.Join(", ", Enum.GetNames(entry.SettingType))}");
                    if (entry.Description.AcceptableValues != null) lines.Add("# Acceptable value range: " + RangeText(entry.Description.AcceptableValues));
                    lines.Add($"{entry.Definition.Key} = {entry.GetSerializedValue()}");
                    lines.Add("");
                }
            }
            string folder = Path.GetDirectoryName(ConfigFilePath);
            if (!string.IsNullOrEmpty(folder)) Directory.CreateDirectory(folder);
            File.WriteAllLines(ConfigFilePath, lines);
        }

        private static string RangeText(AcceptableValueBase range)
        {
            Type type = range.GetType();
            return $"From {Write(type.GetProperty("MinValue").GetValue(range))} to {Write(type.GetProperty("MaxValue").GetValue(range))}";
        }

        internal static string Write(object value) => value switch
        {
            bool b => b ? "true" : "false",
            IFormattable f when !(value is Enum) => f.ToString(null, CultureInfo.InvariantCulture),
            _ => value?.ToString() ?? ""
        };

        private static bool TryRead(string text, Type type, out object value)
        {
            try
            {
                value = type == typeof(string) ? text
                    : type.IsEnum ? Enum.Parse(type, text, true)
                    : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException || e is InvalidCastException)
            {
                value = null;
                return false;
            }
        }
    }
}

namespace HarmonyLib
{
    public static class HarmonyXExtensions
    {
        /// <summary>
        /// HarmonyX's PatchAll(Type): applies one patch class. HarmonyX takes each [HarmonyPatch]
        /// on a patch method that names a method as a target of its own (a type-only one sets the
        /// type for those after it); Lib.Harmony merges them into one, the last. So the class
        /// processor patches that one and the targets before it are patched here.
        /// </summary>
        public static void PatchAll(this Harmony harmony, Type type)
        {
            harmony.CreateClassProcessor(type).Patch();
            Type classTarget = type.GetCustomAttributes<HarmonyPatch>().Select(a => a.info.declaringType).LastOrDefault(t => t != null);
            foreach (MethodInfo patch in AccessTools.GetDeclaredMethods(type))
            {
                var targets = new List<MethodBase>();
                Type current = classTarget;
                foreach (HarmonyPatch attribute in patch.GetCustomAttributes<HarmonyPatch>())
                {
                    current = attribute.info.declaringType ?? current;
                    if (attribute.info.methodName != null) targets.Add(AccessTools.Method(current, attribute.info.methodName, attribute.info.argumentTypes));
                }
                var hook = new HarmonyMethod(patch);
                foreach (MethodBase target in targets.Take(targets.Count - 1))
                {
                    bool Is<T>(string name) where T : Attribute => patch.IsDefined(typeof(T)) || patch.Name == name;
                    harmony.Patch(target, Is<HarmonyPrefix>("Prefix") ? hook : null, Is<HarmonyPostfix>("Postfix") ? hook : null,
                        Is<HarmonyTranspiler>("Transpiler") ? hook : null, Is<HarmonyFinalizer>("Finalizer") ? hook : null);
                }
            }
        }

        /// <summary>HarmonyX's MatchForward: the start (or, with useEnd, the end) of the next match.</summary>
        public static CodeMatcher MatchForward(this CodeMatcher matcher, bool useEnd, params CodeMatch[] matches) =>
            useEnd ? matcher.MatchEndForward(matches) : matcher.MatchStartForward(matches);
    }
}
