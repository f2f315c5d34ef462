/*
 * Lets Immersive Visor show raindrops under additional weathers listed in the config. The
 * transpiler finds the first place RaindropUpdate loads local 3 and branches if it is true. Before
 * that load it inserts a call to IsRaindropWeather and a branch to the same target, so a listed
 * weather takes the raindrop path even when the local is false.
 */
using HarmonyLib;
using NicheTweaks.Utils;
using System.Collections.Generic;
using System.Reflection.Emit;
using Woecust.ImmersiveVisor;

namespace NicheTweaks.ExternalTweaks.ImmersiveVisor
{
    internal static class ImmersiveVisorWeatherRaindropTweak
    {
        /// <summary>
        /// The config string is split once, when the type initialises; later changes to the config
        /// value don't update the set.
        /// </summary>
        private static readonly HashSet<string> RaindropWeathers = new(
            ConfigStringUtils.SplitCommaSeparated(ConfigManager.ImmersiveVisorRaindropWeathers.Value),
            System.StringComparer.OrdinalIgnoreCase);

        private static bool IsRaindropWeather()
        {
            // Compares the enum name of the current weather, ignoring case. For example, a config
            // entry "rainy" matches a weather whose ToString() is "Rainy".
            return RaindropWeathers.Contains(TimeOfDay.Instance.currentLevelWeather.ToString());
        }

        [HarmonyPatch(typeof(Visor), nameof(Visor.RaindropUpdate))]
        [HarmonyTranspiler]
        private static IEnumerable<CodeInstruction> RaindropUpdateTranspiler(IEnumerable<CodeInstruction> instructions)
        {
            var matcher = new CodeMatcher(instructions)
                .MatchForward(
                    false,
                    new CodeMatch(OpCodes.Ldloc_3),
                    new CodeMatch(instruction => instruction.opcode == OpCodes.Brtrue || instruction.opcode == OpCodes.Brtrue_S));

            // If the pattern isn't found, the instructions are returned unchanged and
            // RaindropUpdate keeps its own behaviour.
            if (!matcher.IsValid)
            {
                Log.Error("Immersive Visor raindrop weather patch failed.");
                return matcher.InstructionEnumeration();
            }

            // The branch instruction is the second element of the match, one past the matcher's
            // current position.
            var branchTarget = matcher.InstructionAt(1).operand is Label label ? label : default;

            if (!(matcher.InstructionAt(1).operand is Label))
            {
                Log.Error("Immersive Visor raindrop weather patch found no branch.");
                return matcher.InstructionEnumeration();
            }

            // The new instructions are inserted at the matched load. When the weather matches,
            // they jump to the original target; otherwise control falls through to the original
            // test on local 3.
            matcher.Insert(
                CodeInstruction.Call(typeof(ImmersiveVisorWeatherRaindropTweak), nameof(IsRaindropWeather)),
                new CodeInstruction(OpCodes.Brtrue, branchTarget));

            return matcher.InstructionEnumeration();
        }
    }
}
