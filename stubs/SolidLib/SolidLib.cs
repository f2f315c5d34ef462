// Stand-in for the SolidLib mod (assembly SolidLib, GUID "solidlib"): its plug-in puts a prefix on
// SoundManager.PlayRandomOutsideMusic under the Harmony id "solidlib", and the prefix keeps the
// outside music from playing.
using BepInEx;
using HarmonyLib;

namespace SolidLib
{
    [BepInPlugin("solidlib", "SolidLib", "1.0.0")]
    public class Plugin : BaseUnityPlugin
    {
        private void Awake() =>
            new Harmony("solidlib").Patch(AccessTools.Method(typeof(SoundManager), nameof(SoundManager.PlayRandomOutsideMusic)),
                prefix: new HarmonyMethod(typeof(Plugin), nameof(OutsideMusicPrefix)));

        private static bool OutsideMusicPrefix() => false;
    }
}
