/*
 * Records which other BepInEx plugins are loaded by checking their GUIDs in the chainloader's
 * plugin table. Other code reads these flags to pick compatibility paths. For example, the shadow
 * patches check the local-flashlight state only when HasLocalFlashlight is true.
 */
using BepInEx.Bootstrap;


namespace NicheTweaks.Utils;


/// <summary>
/// Every flag stays false until Init runs. Only Init writes them, so they change only when Init is
/// called.
/// </summary>
internal static class Keys {
  internal static bool HasLCBetterSaves { get; private set; }
  internal static bool HasLethalNuke { get; private set; }
  internal static bool HasImmersiveVisor { get; private set; }
  internal static bool HasLobbyImprovements { get; private set; }
  internal static bool HasInsanityDisplay { get; private set; }
  internal static bool HasEladsHUD { get; private set; }
  internal static bool HasOxygen { get; private set; }
  internal static bool HasOopsAllFloodedFixed { get; private set; }
  internal static bool HasHotbarPlus { get; private set; }
  internal static bool HasGeneralImprovements { get; private set; }
  internal static bool HasExtendDeadline { get; private set; }
  internal static bool HasDawnLib { get; private set; }
  internal static bool HasLethalConfig { get; private set; }
  internal static bool HasMoreBlood { get; private set; }
  internal static bool HasMoreCompany { get; private set; }
  internal static bool HasMZCoMagicShipping { get; private set; }
  internal static bool HasDiversity { get; private set; }
  internal static bool HasInputUtils { get; private set; }
  /// <summary>
  /// The self-shadow patch checks this before treating a LOD1 model on layer 5 as the emote
  /// plugin's reflection.
  /// </summary>
  internal static bool HasTooManyEmotes { get; private set; }
  /// <summary>
  /// When true, the shadow patches also count that plugin's light being on as a reason to hide
  /// shadows.
  /// </summary>
  internal static bool HasLocalFlashlight { get; private set; }
  internal static bool HasShipWindows { get; private set; }
  internal static bool HasMisideItems { get; private set; }
  internal static bool HasMirrorDecor { get; private set; }
  internal static bool HasKeepUnlocks { get; private set; }
  internal static bool HasEnhancedMonsters { get; private set; }
  internal static bool HasLobbyControl { get; private set; }
  internal static bool HasSolidLib { get; private set; }
  internal static bool HasShipInventory { get; private set; }
  internal static bool HasLethalCasino { get; private set; }
  internal static bool HasLateGameUpgrades { get; private set; }
  internal static bool HasReservedItemSlotCore { get; private set; }
  /// <summary>
  /// Its GUID is the same ID that the self-shadow LateUpdate postfix names in HarmonyAfter.
  /// </summary>
  internal static bool HasFirstPersonView { get; private set; }
  internal static bool HasModelReplacementAPI { get; private set; }
  internal static bool HasOpenBodyCams { get; private set; }


  /// <summary>
  /// Each flag is a plain dictionary key test, so the result reflects PluginInfos as it stands when
  /// this runs.
  /// </summary>
  internal static void Init() {
    // Keys are plugin GUIDs and must match exactly, case included, because ContainsKey uses the
    // dictionary's default string comparer.
    HasLCBetterSaves = Chainloader.PluginInfos.ContainsKey("LCBetterSaves");
    HasLethalNuke = Chainloader.PluginInfos.ContainsKey("Lethal_Nuke");
    HasImmersiveVisor = Chainloader.PluginInfos.ContainsKey("ImmersiveVisor");
    // Some GUIDs are short names and others use reverse-domain style. Each line must copy the
    // exact GUID its target declares, or that flag stays false with no error.
    HasLobbyImprovements = Chainloader.PluginInfos.ContainsKey("uk.1a3.lobbyimprovements");
    HasInsanityDisplay = Chainloader.PluginInfos.ContainsKey("InsanityDisplay.Confusified.com.GitHub");
    HasEladsHUD = Chainloader.PluginInfos.ContainsKey("me.eladnlg.customhud");
    HasOxygen = Chainloader.PluginInfos.ContainsKey("consequential.Oxygen");
    HasOopsAllFloodedFixed = Chainloader.PluginInfos.ContainsKey("NoteBoxz.OopsAllFloodedFixed");
    HasHotbarPlus = Chainloader.PluginInfos.ContainsKey("FlipMods.HotbarPlus");
    HasGeneralImprovements = Chainloader.PluginInfos.ContainsKey("ShaosilGaming.GeneralImprovements");
    HasExtendDeadline = Chainloader.PluginInfos.ContainsKey("com.github.WhiteSpike.ExtendDeadline");
    HasDawnLib = Chainloader.PluginInfos.ContainsKey("com.github.teamxiaolan.dawnlib");
    HasLethalConfig = Chainloader.PluginInfos.ContainsKey("ainavt.lc.lethalconfig");
    HasMoreBlood = Chainloader.PluginInfos.ContainsKey("FlipMods.MoreBlood");
    HasMoreCompany = Chainloader.PluginInfos.ContainsKey("me.swipez.melonloader.morecompany");
    HasMZCoMagicShipping = Chainloader.PluginInfos.ContainsKey("com.github.xuuxiaolan.mzcomagicshipping");
    HasDiversity = Chainloader.PluginInfos.ContainsKey("Chaos.Diversity");
    HasInputUtils = Chainloader.PluginInfos.ContainsKey("com.rune580.LethalCompanyInputUtils");
    HasTooManyEmotes = Chainloader.PluginInfos.ContainsKey("FlipMods.TooManyEmotes");
    HasLocalFlashlight = Chainloader.PluginInfos.ContainsKey("command.localFlashlight");
    HasShipWindows = Chainloader.PluginInfos.ContainsKey("TestAccount666.ShipWindows");
    HasMisideItems = Chainloader.PluginInfos.ContainsKey("LordaVex.MisideItems.Internals");
    HasMirrorDecor = Chainloader.PluginInfos.ContainsKey("quackandcheese.mirrordecor");
    HasKeepUnlocks = Chainloader.PluginInfos.ContainsKey("butterystancakes.lethalcompany.keepunlocks");
    HasEnhancedMonsters = Chainloader.PluginInfos.ContainsKey("com.velddev.enhancedmonsters");
    HasLobbyControl = Chainloader.PluginInfos.ContainsKey("mattymatty.LobbyControl");
    HasSolidLib = Chainloader.PluginInfos.ContainsKey("solidlib");
    HasShipInventory = Chainloader.PluginInfos.ContainsKey("org.lethalcompanymodding.shipinventoryupdated");
    HasLethalCasino = Chainloader.PluginInfos.ContainsKey("mrgrm7.LethalCasino");
    HasLateGameUpgrades = Chainloader.PluginInfos.ContainsKey("com.malco.lethalcompany.moreshipupgrades");
    HasReservedItemSlotCore = Chainloader.PluginInfos.ContainsKey("FlipMods.ReservedItemSlotCore");
    HasFirstPersonView = Chainloader.PluginInfos.ContainsKey("com.seeya.firstpersonview");
    HasModelReplacementAPI = Chainloader.PluginInfos.ContainsKey("meow.ModelReplacementAPI");
    // Nothing is logged for a missing plugin; a false flag just turns off the matching
    // compatibility path.
    HasOpenBodyCams = Chainloader.PluginInfos.ContainsKey("Zaggy1024.OpenBodyCams");
  }
}
