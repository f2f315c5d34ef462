using HarmonyLib;

namespace NicheTweaks.ExternalTweaks.BetterSaves
{
    /// <summary>
    /// When hosting starts on a new BetterSaves slot, that save starts with 60 credits rather than
    /// BetterSaves' 30.
    /// </summary>
    [HarmonyPatch(typeof(MenuManager))]
    internal static class BetterSavesStartCreditsFix
    {
        private const int StartingCredits = 60;

        [HarmonyPatch(nameof(MenuManager.StartHosting))]
        [HarmonyPrefix]
        private static void Prefix(out bool __state)
        {
            __state = BetterSavesAutoRename.IsNewSlot();
        }

        [HarmonyPatch(nameof(MenuManager.StartHosting))]
        [HarmonyPostfix]
        private static void Postfix(bool __state)
        {
            if (!__state) return;
            ES3.Save<int>("GroupCredits", StartingCredits, GameNetworkManager.Instance.currentSaveFileName);
        }
    }
}
