/*
 * Runs once when BepInEx loads the plugin. It sets up logging, a Harmony instance, the
 * configuration and the mod-presence flags, then applies each tweak's Harmony patch class only
 * when its config entry is on and any other mods it targets are loaded. Everything flows from
 * Awake through two helpers: Patch applies patch classes with the shared static Harmony instance,
 * and PatchIf gates that on a condition plus a boolean config entry and logs what it enabled. The
 * order of setup matters: the Harmony instance, ConfigManager and Keys must all be ready before
 * the first patch call reads them. A few tweaks also need a setup call, such as input actions or a
 * save file, placed next to their patch.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using HarmonyLib;
using BepInEx;
using BepInEx.Logging;
using NicheTweaks.Utils;
using NicheTweaks.Patches;
using NicheTweaks.Tweaks.Ship;
using NicheTweaks.Tweaks.Gameplay;
using NicheTweaks.Tweaks.HUD;
using NicheTweaks.Tweaks.QoL;
using NicheTweaks.Tweaks.Audio;
using NicheTweaks.Tweaks.Decals;
using NicheTweaks.Tweaks.Visuals;
using NicheTweaks.Tweaks.Visuals.PlayerSelfShadow;
using NicheTweaks.ExternalTweaks.MagicShippingCrate;
using NicheTweaks.ExternalTweaks.ImmersiveVisor;
using NicheTweaks.ExternalTweaks.LobbyImprovements;
using NicheTweaks.ExternalTweaks.BetterSaves;
using NicheTweaks.ExternalTweaks.ShipWindows;
using NicheTweaks.ExternalTweaks.LethalNuke;
using NicheTweaks.ExternalTweaks.DawnLib;
using NicheTweaks.ExternalTweaks.EladsHUD;
using NicheTweaks.ExternalTweaks.EladsHUD.Misc;
using NicheTweaks.ExternalTweaks.EladsHUD.HUDReorder;
using NicheTweaks.ExternalTweaks.InputUtils;
using NicheTweaks.ExternalTweaks.LethalConfig;
using NicheTweaks.ExternalTweaks.MirrorDecor;
using NicheTweaks.ExternalTweaks.EnhancedMonsters;
using NicheTweaks.ExternalTweaks.LobbyControl;
using NicheTweaks.ExternalTweaks.GeneralImprovements;
using NicheTweaks.ExternalTweaks.ShipInventory;
using NicheTweaks.ExternalTweaks.LethalCasino;
using NicheTweaks.ExternalTweaks.LateGameUpgrades;
using NicheTweaks.ExternalTweaks.Oxygen;
using NicheTweaks.ExternalTweaks.SolidLib;
using NicheTweaks.ExternalTweaks.MoreBlood;
using NicheTweaks.ExternalTweaks.MoreCompany;
using static BepInEx.BepInDependency;

namespace NicheTweaks
{
    // Registers the plugin with BepInEx using the constants below. Each soft dependency asks
    // BepInEx to load that mod first when it is installed, but the plugin still loads when the mod
    // is absent. That is why every tweak aimed at another mod is also gated on a Keys flag.
    [BepInPlugin(modGUID, modName, modVersion)]

    // Soft
    [BepInDependency("ShaosilGaming.GeneralImprovements", DependencyFlags.SoftDependency)]
    [BepInDependency("TestAccount666.ShipWindows", DependencyFlags.SoftDependency)]
    [BepInDependency("ImmersiveVisor", DependencyFlags.SoftDependency)]
    [BepInDependency("LCBetterSaves", DependencyFlags.SoftDependency)]
    [BepInDependency("uk.1a3.lobbyimprovements", DependencyFlags.SoftDependency)]
    [BepInDependency("InsanityDisplay.Confusified.com.GitHub", DependencyFlags.SoftDependency)]
    [BepInDependency("me.eladnlg.customhud", DependencyFlags.SoftDependency)]
    [BepInDependency("consequential.Oxygen", DependencyFlags.SoftDependency)]
    [BepInDependency("NoteBoxz.OopsAllFloodedFixed", DependencyFlags.SoftDependency)]
    [BepInDependency("FlipMods.HotbarPlus", DependencyFlags.SoftDependency)]
    [BepInDependency("com.github.teamxiaolan.dawnlib", DependencyFlags.SoftDependency)]
    [BepInDependency("com.github.WhiteSpike.ExtendDeadline", DependencyFlags.SoftDependency)]
    [BepInDependency("ainavt.lc.lethalconfig", DependencyFlags.SoftDependency)]
    [BepInDependency("FlipMods.MoreBlood", DependencyFlags.SoftDependency)]
    [BepInDependency("me.swipez.melonloader.morecompany", DependencyFlags.SoftDependency)]
    [BepInDependency("evaisa.lethalthings", DependencyFlags.SoftDependency)]
    [BepInDependency("com.github.xuuxiaolan.mzcomagicshipping", DependencyFlags.SoftDependency)]
    [BepInDependency("Chaos.Diversity", DependencyFlags.SoftDependency)]
    [BepInDependency("com.rune580.LethalCompanyInputUtils", DependencyFlags.SoftDependency)]
    [BepInDependency("FlipMods.TooManyEmotes", DependencyFlags.SoftDependency)]
    [BepInDependency("command.localFlashlight", DependencyFlags.SoftDependency)]
    [BepInDependency("taffyko.NiceChat", DependencyFlags.SoftDependency)]
    [BepInDependency("LordaVex.MisideItems.Internals", DependencyFlags.SoftDependency)]
    [BepInDependency("quackandcheese.mirrordecor", DependencyFlags.SoftDependency)]
    [BepInDependency("butterystancakes.lethalcompany.keepunlocks", DependencyFlags.SoftDependency)]
    [BepInDependency("com.velddev.enhancedmonsters", DependencyFlags.SoftDependency)]
    [BepInDependency("mattymatty.LobbyControl", DependencyFlags.SoftDependency)]
    [BepInDependency("solidlib", DependencyFlags.SoftDependency)]
    [BepInDependency("org.lethalcompanymodding.shipinventoryupdated", DependencyFlags.SoftDependency)]
    [BepInDependency("mrgrm7.LethalCasino", DependencyFlags.SoftDependency)]
    [BepInDependency("com.malco.lethalcompany.moreshipupgrades", DependencyFlags.SoftDependency)]
    [BepInDependency("FlipMods.ReservedItemSlotCore", DependencyFlags.SoftDependency)]
    [BepInDependency("com.seeya.firstpersonview", DependencyFlags.SoftDependency)]
    [BepInDependency("Zaggy1024.OpenBodyCams", DependencyFlags.SoftDependency)]

    internal class Plugin : BaseUnityPlugin
    {
        // Primary Variables
        internal const string modGUID = "LordaVex.NicheTweaks";
        // Display name passed to BepInPlugin.
        internal const string modName = "NicheTweaks";
        // Version passed to BepInPlugin.
        internal const string modVersion = "0.5.2";
        // Shared Harmony instance used by Patch. It stays null until Awake assigns it, so Patch
        // must not run earlier.
        internal static Harmony _harmony;
        // Log source named after modGUID, created in Awake.
        internal static ManualLogSource mls;
        // Static handle to the loaded plugin, set as the first step of Awake.
        internal static Plugin Instance;

        // Entry point that BepInEx calls on load. It performs every setup step and applies every
        // patch in one pass, so tweaks only change at startup.
        private void Awake()
        {
            // Assigned first so the plugin can be reached through Instance during the rest of
            // initialisation.
            Instance = this;
            // Creates the log source under the mod's GUID before any logging below.
            mls = BepInEx.Logging.Logger.CreateLogSource(modGUID);

            // The Harmony id is the mod GUID. This must come before the first Patch call, which
            // dereferences _harmony.
            _harmony = new Harmony(modGUID);

            // Binds the config entries to BepInEx's config file. Every PatchIf and Value read
            // below depends on these entries, so this runs before any of them.
            ConfigManager.CfgInit(Config);

            // Fills the Keys presence flags. Every Keys.Has* check below reads them, so this must
            // run before the patching starts.
            Keys.Init();

            Utils.Log.Info("Niche begun tweaking...");
            
            // Applied unconditionally, with no config entry or mod check.
            Patch(typeof(StartOfRoundPatches));

            // Audio Tweaks
            PatchIf(true, ConfigManager.SilenceRingingEarsAudio, typeof(RingingEarsAudioSilencerTweak));
            // With true as the condition, the config entry is the only gate, because these tweaks
            // target only the base game.
            PatchIf(true, ConfigManager.SilenceLightningStatic, typeof(LightningStaticAudioTweak));
            PatchIf(true, ConfigManager.MuteFearAudio, typeof(FearAudioMuteTweak));

            // Decal Tweaks
            PatchIf(true, ConfigManager.EnableDecalDrawDistanceOverride, typeof(DecalDrawDistanceTweak));
            PatchIf(true, ConfigManager.EnableFootprintPoolOverride, typeof(FootprintPoolOverrideTweak));
            PatchIf(true, ConfigManager.EnablePlayerBlood, typeof(PlayerBloodTweak));

            // Gameplay Tweaks
            PatchIf(true, ConfigManager.FixHoarderBugManEaterTarget, typeof(HoarderBugManEaterTargetFixTweak));
            PatchIf(true, ConfigManager.FixHoarderBugSpiderBodyTarget, typeof(HoarderBugSpiderBodyTargetFixTweak));
            PatchIf(true, ConfigManager.GrabbableToEnemiesItemBlacklistToggle, typeof(GrabbableToEnemiesBlacklistTweak));
            PatchIf(true, ConfigManager.RadmechLargerHitCollider, typeof(RadmechHitColliderTweak));
            PatchIf(true, ConfigManager.ButlerTallerHitCollider, typeof(ButlerTallerDamageCollider));
            PatchIf(true, ConfigManager.JesterTallerHitCollider, typeof(JesterTallerDamageCollider));
            PatchIf(true, ConfigManager.ButlerCollisionAdjustment, typeof(ButlerCollisionAdjustmentTweak));
            // Both patch classes share one toggle, so they are applied together or not at all.
            PatchIf(true, ConfigManager.DisableUtilitySlot, typeof(UtilitySlotDisableTweak), typeof(UtilitySlotHUDHideTweak));
            PatchIf(true, ConfigManager.PreventCheckDeadPlayersCheese, typeof(DeadPlayerCheckCheesePreventionTweak));
            PatchIf(true, ConfigManager.TriggerDeadlineEjectionAtZeroDays, typeof(DeadlineEjectionTweak));
            PatchIf(true, ConfigManager.DisableInspectItem, typeof(ItemInspectionDisableTweak));
            PatchIf(true, ConfigManager.FixZeroScaleItems, typeof(ZeroScaleItemFixTweak));
            PatchIf(true, ConfigManager.RemoveDepositDeskCooldown, typeof(DepositDeskCooldownTweak));
            PatchIf(true, ConfigManager.UnlockDoorsFromInventory, typeof(DoorUnlockFromInventoryTweak));
            PatchIf(true, ConfigManager.BetterFlashlightHandling, typeof(BetterFlashlightHandlingTweak));
            PatchIf(true, ConfigManager.AllowPickupOfAllItemsPreStart, typeof(PreStartItemPickupTweak));
            PatchIf(true, ConfigManager.RemoveNonScrapValues, typeof(NonScrapValueRemovalTweak));
            PatchIf(true, ConfigManager.PickupInOrder, typeof(PickupInOrderTweak));
            PatchIf(true, ConfigManager.TwoHandedInSlotOne, typeof(TwoHandedSlotOneTweak));
            PatchIf(true, ConfigManager.RearrangeOnDrop, typeof(RearrangeInventoryOnDropTweak));
            PatchIf(true, ConfigManager.HidePlayerNames, typeof(PlayerNameHideTweak));

            // HUD Tweaks
            PatchIf(true, ConfigManager.DisableClock, typeof(ClockHUDHideTweak));
            // The setup class and the tweak class are patched together under one entry.
            PatchIf(true, ConfigManager.AddClockToDeathScreen, typeof(DeathScreenClockSetupTweak), typeof(DeathScreenClockTweak));
            PatchIf(true, ConfigManager.DisableChat, typeof(ChatHUDHideTweak));
            PatchIf(true, ConfigManager.FixChatColon, typeof(ChatColonColorTweak));
            PatchIf(true, ConfigManager.DisableCompass, typeof(CompassHUDHideTweak));
            PatchIf(true, ConfigManager.DisableWeight, typeof(WeightHUDHideTweak));
            // This setting is an enum preset, not a bool, so PatchIf cannot take it. Any preset
            // other than DefaultNoChange enables the patch, and the log line copies PatchIf's format.
            if (ConfigManager.HandsFullTextPresetSelection.Value != HandsFullTextPreset.DefaultNoChange)
            {
                // Logs in the same format as PatchIf, then applies the patch. For example, any
                // preset other than DefaultNoChange reaches here.
                Utils.Log.Info($"Enabled {ConfigManager.HandsFullTextPresetSelection.Definition.Key}.");
                Patch(typeof(HandsFullTextPositionTweak));
            }
            // Setup and tweak classes are paired under one toggle, like the pair at the clock
            // entry above.
            PatchIf(true  , ConfigManager.ItemLightningBorder, typeof(ItemLightningBorderSetup), typeof(ItemLightningBorderTweak));
            PatchIf(true, ConfigManager.RemoveItemSlotFade, typeof(RemoveItemSlotFadeTweak));
            // The hide and restore patches are enabled together under the same entry.
            PatchIf(true, ConfigManager.HideHUDAtTerminal, typeof(TerminalHUDHideTweak), typeof(TerminalHUDRestoreTweak));
            PatchIf(true, ConfigManager.EnableFloodedCondensation, typeof(FloodedCondensationTweak));
            PatchIf(true, ConfigManager.FixQuitGameMenuHighlightColours, typeof(QuitGameHighlightColourTweak));
            PatchIf(true, ConfigManager.QuitGameColourConsistency, typeof(QuitGameTextColourTweak));
            PatchIf(true, ConfigManager.HideJoinButton, typeof(JoinButtonHideTweak));
            PatchIf(true, ConfigManager.HideInviteFriendsButton, typeof(InviteFriendsButtonHideTweak));
            PatchIf(true, ConfigManager.HideCreditsButton, typeof(CreditsButtonHideTweak));
            PatchIf(true, ConfigManager.ChangeFriendsOnlyTextToPrivate, typeof(FriendsOnlyTextToPrivateTweak));
            PatchIf(true, ConfigManager.DisableControlTips, typeof(ControlTipsHideTweak));
            PatchIf(true, ConfigManager.FixUtilitySlotItemIconSize, typeof(UtilitySlotIconSizeTweak));
            PatchIf(true, ConfigManager.EnableTooltipRename, typeof(ControlTipItemNameTweak));
            PatchIf(true, ConfigManager.ScanNodeOverridesToggle, typeof(ScanNodeOverrideTweak));
            PatchIf(true, ConfigManager.HideWarningDisplayTipToggle, typeof(HideWarningDisplayTip));
            PatchIf(true, ConfigManager.HideLowOxygenWarning, typeof(LowOxygenWarningHideTweak));
            PatchIf(true, ConfigManager.HideEmptyScanNodeSubtext, typeof(EmptyScanNodeSubtextTweak));

            // Shader/Visual Graphical Tweaks
            PatchIf(true, ConfigManager.DisableFilmGrain, typeof(FilmGrainDisableTweak));
            PatchIf(true, ConfigManager.BlockCustomMoonVFX, typeof(MoonVFXBlock));

            // The player shadow and held-item shadow patches are applied as a pair.
            PatchIf(true, ConfigManager.DisableLocalPlayerSelfShadow, typeof(PlayerShadowDisableTweak), typeof(HeldItemShadowDisableTweak));
            // Each compat patch needs two conditions: the self-shadow option is on and the
            // matching mod was detected by Keys. With the option off, none of the four compat
            // patches are applied, whatever mods are present.
            if (ConfigManager.DisableLocalPlayerSelfShadow.Value && Keys.HasFirstPersonView) Patch(typeof(FirstPersonViewShadowCompat));
            if (ConfigManager.DisableLocalPlayerSelfShadow.Value && Keys.HasModelReplacementAPI) Patch(typeof(ModelReplacementAPIShadowCompat));
            if (ConfigManager.DisableLocalPlayerSelfShadow.Value && Keys.HasTooManyEmotes) Patch(typeof(TooManyEmotesShadowCompat));
            if (ConfigManager.DisableLocalPlayerSelfShadow.Value && Keys.HasLocalFlashlight) Patch(typeof(LocalFlashlightShadowCompat));

            PatchIf(true, ConfigManager.HidePlayerArms, typeof(PlayerArmsHideTweak));
            PatchIf(true, ConfigManager.ToyCubeTextureFix, typeof(ToyCubeTextureFixTweak));
            PatchIf(true, ConfigManager.EnableLODOverride, typeof(LODBiasOverrideSetupTweak));

            // Ship Tweaks
            PatchIf(true, ConfigManager.CloseShipDoorOnLeverPull, typeof(ShipDoorCloseTweak));
            PatchIf(true, ConfigManager.PlanetVideoReelDisable, typeof(PlanetVideoReelDisableTweak));
            PatchIf(true, ConfigManager.DisableIndoorShipCamera, typeof(IndoorShipCameraDisableTweak));
            PatchIf(true, ConfigManager.DisableOutdoorShipCamera, typeof(OutdoorShipCameraDisableTweak));
            PatchIf(true, ConfigManager.DisableSpeakerIntroVoice, typeof(SpeakerIntroVoiceDisableTweak));
            PatchIf(true, ConfigManager.FixTeleporterGlassText, typeof(TeleporterGlassTextTweak));
            PatchIf(true, ConfigManager.HideShipCabinetDoors, typeof(ShipCabinetDoorHideTweak));
            PatchIf(true, ConfigManager.LightSwitchScanNode, typeof(LightSwitchScanNodeTweak));
            PatchIf(true, ConfigManager.EnableDropshipItemLimit, typeof(DropshipItemLimitTweak));
            PatchIf(true, ConfigManager.AutoChargeOnOrbit, typeof(AutoChargeOnOrbitTweak));

            // QoL Tweaks
            PatchIf(true, ConfigManager.EnableGlobalVolumeMeter, typeof(GlobalVoiceVolumeSliderTweak));
            PatchIf(true, ConfigManager.SavePlayerVolume, typeof(PlayerVolumeSavingTweak));
            // The save file setup is a direct call, not a patch, so it sits outside PatchIf. It
            // runs after the patch is registered, and only when the same entry is on.
            if (ConfigManager.SavePlayerVolume.Value) NicheTweaks.Tweaks.QoL.SavePlayerVolume.SaveFileSetup();
            PatchIf(true, ConfigManager.RestartVoiceChatAfterLanding, typeof(VoiceChatLandingRestartTweak));
            PatchIf(true, ConfigManager.EnableDropshipPickupDelay, typeof(DropshipPickupDelayTweak));
            PatchIf(true, ConfigManager.EnableShipTeleporterBlock, typeof(ShipTeleporterInteractBlock));
            PatchIf(true, ConfigManager.JesterWarmup, typeof(JesterWarmupTweak));
            PatchIf(true, ConfigManager.AmbientMusicWarmup, typeof(AmbientMusicPrewarmTweak));
            PatchIf(true, ConfigManager.NormaliseHelmetLightBrightness, typeof(HelmetLightBrightnessTweak));
            PatchIf(true, ConfigManager.UncapFPS, typeof(FpsUncapTweak));
            // Applied on every load, with no config check.
            Patch(typeof(DeadPlayersSeeGhostGirlTweak));

            // External Tweaks

            // Both External + Core, but require mod to be present
            if (Keys.HasDawnLib && ConfigManager.ReplaceDawnLibHotloadingPlayerImages.Value) DawnLibHotloadingPlayerImageTweak.Load();
            // The Load call above uses the same DawnLib-and-option gate as the hotloading patch on
            // the next line. So when that patch is applied, Load has already run.
            PatchIf(Keys.HasDawnLib, ConfigManager.DisableAchievementPopups, typeof(DawnLibAchievementPopupTweak));
            PatchIf(Keys.HasDawnLib, ConfigManager.ReplaceDawnLibHotloadingPlayerImages, typeof(DawnLibHotloadingPlayerImageTweak));
            // Tweaks aimed at other mods pass the Keys flag as the condition. When the mod is
            // absent, PatchIf returns before it reads the config value.
            PatchIf(Keys.HasMoreBlood, ConfigManager.FixMoreBloodFootprints, typeof(MoreBloodFootprintFixTweak));

            // The menu patch is applied whenever MoreCompany is present, regardless of the three
            // options below.
            if (Keys.HasMoreCompany) Patch(typeof(MoreCompanyMenuTweak));
            // No patch types are passed, so PatchIf only logs the key when the option is on. Patch
            // loops zero times over the empty array.
            PatchIf(Keys.HasMoreCompany, ConfigManager.HideMoreCompanyMenuButton);
            PatchIf(Keys.HasMoreCompany, ConfigManager.HideMoreCompanyCrewCount);
            PatchIf(Keys.HasMoreCompany, ConfigManager.MoreCompanyOrangeCosmeticButton);

            // Same pattern as above: the mod must be detected, then the option must be enabled.
            PatchIf(Keys.HasLobbyImprovements, ConfigManager.LobbyImprovementsTextEdit, typeof(LobbyImprovementsTextTweak));
            // The three BetterSaves options are independent. Each is gated only on LCBetterSaves
            // being present and its own entry.
            PatchIf(Keys.HasLCBetterSaves, ConfigManager.BetterSavesTextEdit, typeof(BetterSavesTextTweak));
            PatchIf(Keys.HasLCBetterSaves, ConfigManager.BetterSavesAutoRename, typeof(BetterSavesAutoRename));
            PatchIf(Keys.HasLCBetterSaves, ConfigManager.BetterSavesStartCreditsFix, typeof(BetterSavesStartCreditsFix));

            // Written out by hand because the input actions must be initialised before the hotkey
            // patch is applied, and PatchIf has no place for that step. It logs in the same format
            // as PatchIf.
            if (Keys.HasInputUtils && ConfigManager.FlashlightToggleHotkey.Value)
            {
                FlashlightToggleHotkeyInputActions.Initialise();
                Utils.Log.Info($"Enabled {ConfigManager.FlashlightToggleHotkey.Definition.Key}.");
                Patch(typeof(FlashlightToggleHotkeyTweak));
            }
            // This entry is separate from the hotkey block above, so it can be on while the hotkey
            // is off.
            PatchIf(Keys.HasInputUtils, ConfigManager.HideKeybindsLegacyButton, typeof(InputUtilsLegacyButtonHideTweak));

            PatchIf(Keys.HasLethalConfig, ConfigManager.HideLethalConfigMenu, typeof(LethalConfigMenuButtonTweak));
            PatchIf(Keys.HasLethalConfig, ConfigManager.AddSpaceToLethalConfig, typeof(LethalConfigSpacingTweak));
            // Gated on the magic shipping crate mod and its own entry.
            PatchIf(Keys.HasMZCoMagicShipping, ConfigManager.MZCoMagicShippingNeverRespawns, typeof(MagicShippingCrateRespawnTweak));

            PatchIf(Keys.HasImmersiveVisor, ConfigManager.ImmersiveVisorAdditionalWeatherRaindrops, typeof(ImmersiveVisorWeatherRaindropTweak));
            PatchIf(Keys.HasShipWindows, ConfigManager.ShipWindowsOpenClose, typeof(ShipWindowsOpenCloseTweak));
            // Gated on LethalNuke being detected.
            PatchIf(Keys.HasLethalNuke, ConfigManager.LethalNukeFix, typeof(LethalNukeFixTweak));

            PatchIf(Keys.HasMirrorDecor, ConfigManager.MirrorDecorFPSCapToggle, typeof(MirrorDecorFpsCapTweak));
            PatchIf(Keys.HasEnhancedMonsters, ConfigManager.RemoveEnhancedMonstersVersionNumber, typeof(EnhancedMonstersVersionNumberRemovalTweak));
            PatchIf(Keys.HasLobbyControl, ConfigManager.RemoveLobbyCommand, typeof(LobbyControlCommandRemovalTweak));
            PatchIf(Keys.HasGeneralImprovements, ConfigManager.PlayerScanNodeRed, typeof(GeneralImprovementsPlayerScanNodeTweak));
            // Shares TriggerDeadlineEjectionAtZeroDays with the base-game deadline tweak. One
            // setting drives both, and this compat patch is added only when ShipInventory is
            // present.
            PatchIf(Keys.HasShipInventory, ConfigManager.TriggerDeadlineEjectionAtZeroDays, typeof(ShipInventoryDeadlineEjectionCompat));
            // Needs both GeneralImprovements and ShipInventory. For example, if only ShipInventory
            // is installed, the condition is false and nothing is patched or logged.
            PatchIf(Keys.HasGeneralImprovements && Keys.HasShipInventory, ConfigManager.GeneralImprovementsShipInventoryMonitorCompatibility, typeof(GeneralImprovementsShipInventoryCompat));
            PatchIf(Keys.HasGeneralImprovements, ConfigManager.ChangeGeneralImprovementsPlayersAliveToCrewAlive, typeof(GeneralImprovementsCrewAliveTweak));
            PatchIf(Keys.HasLethalCasino, ConfigManager.RemoveLethalCasinoATM, typeof(LethalCasinoATMTweak));
            PatchIf(Keys.HasLateGameUpgrades, ConfigManager.FixLateGameUpgradesSampleColliders, typeof(MonsterSampleColliderTweak));
            // Requires both the Oxygen mod and OopsAllFloodedFixed to be detected.
            PatchIf(Keys.HasOxygen && Keys.HasOopsAllFloodedFixed, ConfigManager.OopsAllFloodedOxygenCompatibility, typeof(OopsAllFloodedOxygenCompatibilityTweak));
            // Gated on SolidLib being detected.
            PatchIf(Keys.HasSolidLib, ConfigManager.FixSolidLibOutsideMusic, typeof(SolidLibSoundTweak));

            // Elad's HUD Tweaks
            if (Keys.HasEladsHUD)
            {
                // Passing true is enough here, because the enclosing block already requires Elad's
                // HUD.
                PatchIf(true, ConfigManager.V80Compat, typeof(ExternalTweaks.EladsHUD.EladsHUDV80Compat));
                PatchIf(true, ConfigManager.FixStaminaTenPercent, typeof(EladsHUDStaminaTenPercentTweak));
                PatchIf(true, ConfigManager.EladsHUDTriggerHealthShowOnHeal, typeof(EladsHUDHealthPopupTweak));
                // The reorder needs InsanityDisplay and Oxygen in addition to Elad's HUD. All four
                // reorder patches are applied together or not at all.
                PatchIf(Keys.HasInsanityDisplay && Keys.HasOxygen, ConfigManager.EnableEladsHUDReorder, 
                    typeof(EladsHUDStaminaReorderTweak), typeof(EladsHUDInsanityReorderTweak),
                    typeof(EladsHUDInsanityPercentageReorderTweak), typeof(EladsHUDOxygenReorderTweak)
                );
                // Applied whenever Elad's HUD is present, independent of every option in this
                // block.
                Patch(typeof(EladsHUDTweak));
                // These four calls pass no types, so they only log enabled options. Patch does
                // nothing with an empty array.
                PatchIf(true, ConfigManager.DisableEladsHUDStaminaNotch);
                PatchIf(true, ConfigManager.HideEladsHUDWeight);
                PatchIf(true, ConfigManager.EladsHUDAutoHideStamina);
                PatchIf(true, ConfigManager.EladsHUDWeightTriggersStamina);
            }
            // These calls sit outside the block, so each repeats the Elad's HUD check in its own
            // condition. Like those above, they pass no types and only log.
            PatchIf(Keys.HasEladsHUD, ConfigManager.EladsHUDHideStaminaPercentage);
            PatchIf(Keys.HasEladsHUD && Keys.HasOxygen, ConfigManager.EladsHUDHideOxygenPercentage);
            PatchIf(Keys.HasEladsHUD && Keys.HasOxygen, ConfigManager.EladsHUDAutoHideOxygen);
            PatchIf(Keys.HasEladsHUD && Keys.HasOxygen, ConfigManager.EladsHUDHidePercentDividers);
            PatchIf(Keys.HasEladsHUD && Keys.HasInsanityDisplay, ConfigManager.EladsHUDHideInsanityPercentage);
            PatchIf(Keys.HasEladsHUD && Keys.HasInsanityDisplay, ConfigManager.EladsHUDAutoHideInsanity);
            // The runner object is created only when at least one runner component will be added.
            // For example, with stamina hiding off and insanity hiding on but InsanityDisplay
            // absent, the condition is false and no object is made.
            if (Keys.HasEladsHUD && (ConfigManager.EladsHUDHideStaminaPercentage.Value || (Keys.HasInsanityDisplay && ConfigManager.EladsHUDHideInsanityPercentage.Value)))
            {
                // Creates a GameObject whose only purpose here is to carry the percentage-hiding
                // components.
                var runnerGo = new GameObject("LordaVex.NicheTweaks.PercentageHideRunner");
                // Keeps the runner alive across scene loads, so its components are not destroyed
                // when the scene changes.
                UnityEngine.Object.DontDestroyOnLoad(runnerGo);
                // HideAndDontSave keeps the object out of the hierarchy and out of saved scenes.
                runnerGo.hideFlags = HideFlags.HideAndDontSave;
                // Each component is added under the same condition that helped admit this block.
                // At least one of the two is therefore always added.
                if (ConfigManager.EladsHUDHideStaminaPercentage.Value) runnerGo.AddComponent<HideStaminaPercentageRunner>();
                // Uses the same InsanityDisplay-and-option check as the outer condition, so this
                // component appears only when that half of the condition held.
                if (Keys.HasInsanityDisplay && ConfigManager.EladsHUDHideInsanityPercentage.Value) runnerGo.AddComponent<HideInsanityPercentageRunner>();
            }

            // Logged after every patch and setup step above has run.
            Utils.Log.Info("Niche finished Tweaking");
        }

        // Calls PatchAll for each given type in order, using the shared _harmony instance. An
        // empty array does nothing. If Awake has not set _harmony yet, this would dereference
        // null.
        private static void Patch(params Type[] patchTypes) 
        {
            for (int i = 0; i < patchTypes.Length; i++) _harmony.PatchAll(patchTypes[i]);
        }

        // Applies the given patch types only when both the condition and the config entry are
        // true. It logs the entry's key before patching. With no types passed, it just logs the
        // enabled option.
        private static void PatchIf(bool condition, BepInEx.Configuration.ConfigEntry<bool> configEntry, params Type[] patchTypes)
        {
            // The || short-circuits, so when the condition is false, such as a missing mod,
            // configEntry.Value is never read and nothing is logged.
            if (!condition || !configEntry.Value) return;
            Utils.Log.Info($"Enabled {configEntry.Definition.Key}.");
            Patch(patchTypes);
        }
    }
}
