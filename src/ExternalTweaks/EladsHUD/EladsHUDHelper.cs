/*
 * Holds scene-hierarchy paths into the in-game player HUD and assembly-qualified type names
 * belonging to other mods. It also provides a lookup that resolves a type by name and then a
 * method on it, returning null when the type can't be resolved.
 */
using HarmonyLib;
using System.Reflection;

namespace NicheTweaks.ExternalTweaks.EladsHUD
{
    internal static class EladsHUDHelper
    {
        /// <summary>
        /// Unity appends "(Clone)" to the names of instantiated prefabs, so the HUD object is
        /// matched under that name.
        /// </summary>
        internal const string PlayerInfoName = "PlayerInfo(Clone)";
        internal const string PlayerInfo = "Systems/UI/Canvas/IngamePlayerHUD/" + PlayerInfoName;
        internal const string StaminaInfo = PlayerInfo + "/Stamina/StaminaInfo";
        internal const string CarryInfo = PlayerInfo + "/Stamina/CarryInfo";
        internal const string OxygenInfo = PlayerInfo + "/OxygenMeter/StaminaInfo";
        internal const string OxygenDivider = PlayerInfo + "/OxygenMeter/StaminaDivider";
        internal const string OxygenDividerClone = PlayerInfo + "/OxygenMeter/StaminaDivider(Clone)";
        internal const string InsanityInfo = PlayerInfo + "/InsanityMeter/InsanityInfo";
        /// <summary>
        /// This path is relative to the PlayerInfo object, unlike the scene-root paths above.
        /// </summary>
        internal const string OxygenDividerChild = "OxygenMeter/StaminaDivider";
        /// <summary>
        /// These names take the "Type, Assembly" form that name-based type lookups accept. The
        /// unqualified form below carries no assembly.
        /// </summary>
        internal const string CustomHUDMono = "CustomHUD_Mono, EladsHUD";
        internal const string CustomHUDMonoUnqualified = "CustomHUD_Mono";
        internal const string CustomHUDPlugin = "CustomHUD.Plugin, EladsHUD";
        internal const string InsanityEladsCompatibility = "LC_InsanityDisplay.Plugin.ModCompatibility.EladsHUDCompatibility, InsanityDisplay";
        internal const string OxygenInit = "Oxygen.General.OxygenInit, Oxygen";

        internal static MethodBase? FindMethod(string typeName, string methodName)
        {
            var type = AccessTools.TypeByName(typeName);
            // A missing type short-circuits to null. If the type exists but has no method with
            // that name, AccessTools.Method also yields null.
            return type == null ? null : AccessTools.Method(type, methodName);
        }
    }
}
