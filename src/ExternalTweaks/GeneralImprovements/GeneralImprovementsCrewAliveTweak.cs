/*
 * Rewrites the label on GeneralImprovements' players-alive monitor so it reads "CREW ALIVE:".
 */
using global::GeneralImprovements.Utilities;
using HarmonyLib;
using System.Collections.Generic;
using System.Reflection.Emit;

namespace NicheTweaks.ExternalTweaks.GeneralImprovements
{
    internal static class GeneralImprovementsCrewAliveTweak
    {
        [HarmonyPatch(typeof(MonitorsHelper), nameof(MonitorsHelper.UpdatePlayersAliveMonitors))]
        [HarmonyTranspiler]
        private static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions)
        {
            foreach (var instruction in instructions)
            {
                // Only an exact literal load is rewritten. Every instruction, changed or not, is
                // yielded in order, so if the literal differs the method is left untouched.
                if (instruction.opcode == OpCodes.Ldstr && instruction.operand as string == "PLAYERS ALIVE:\n")
                    instruction.operand = "CREW ALIVE:\n";

                yield return instruction;
            }
        }
    }
}
