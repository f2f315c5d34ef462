// The start: does BepInEx's part of loading the plug-in and no more. It sets the config folder
// and the data folder, lists the mods named on the command line (by GUID) in the plug-in table and
// loads their stand-ins, adds the plug-in to a new GameObject (its Awake runs) and steps one frame.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx;
using BepInEx.Bootstrap;
using UnityEngine;

namespace NicheTweaks.Example
{
    public static class Host
    {
        /// <summary>Starts the plug-in with BepInEx's folders under root and the given mods installed; returns its GameObject.</summary>
        public static GameObject Start(string root, params string[] modGuids)
        {
            Paths.ConfigPath = Path.Combine(root, "BepInEx", "config");
            Application.persistentDataPath = Path.Combine(root, "BepInEx", "data");
            Directory.CreateDirectory(Application.persistentDataPath);
            var host = new GameObject("BepInEx_Manager");
            foreach (string guid in modGuids)
            {
                Chainloader.PluginInfos[guid] = new PluginInfo();
                // The mods this plug-in depends on start before it, as BepInEx orders them.
                foreach (Type modPlugin in LoadStandIn(guid)?.GetTypes().Where(t => t.GetCustomAttribute<BepInPlugin>()?.GUID == guid) ?? [])
                    host.AddComponent(modPlugin);
            }
            host.AddComponent(typeof(ConfigManager).Assembly.GetTypes().Single(t => t.GetCustomAttribute<BepInPlugin>() != null));
            Engine.Step();
            return host;
        }

        /// <summary>Loads the stand-in assembly of a mod that the plug-in finds by name only, where there is one.</summary>
        private static Assembly LoadStandIn(string guid)
        {
            string file = Path.Combine(AppContext.BaseDirectory, StandInAssembly(guid) + ".dll");
            return File.Exists(file) ? Assembly.LoadFrom(file) : null;
        }

        private static string StandInAssembly(string guid) => guid switch
        {
            "me.eladnlg.customhud" => "EladsHUD",
            "InsanityDisplay.Confusified.com.GitHub" => "InsanityDisplay",
            "consequential.Oxygen" => "Oxygen",
            "ainavt.lc.lethalconfig" => "LethalConfig",
            "solidlib" => "SolidLib",
            _ => "Mods"
        };
    }

    internal static class Program
    {
        private static void Main(string[] args) => Host.Start(Directory.GetCurrentDirectory(), args);
    }
}
