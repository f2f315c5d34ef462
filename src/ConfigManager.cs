/*
 * Declares every user setting of the mod as a static BepInEx ConfigEntry and binds each one to a
 * section and key of the given ConfigFile in CfgInit. CfgInit must run before anything reads these
 * properties, because until then each one is null and reading its Value throws a
 * NullReferenceException. Each Bind call returns the value already stored under that section and
 * key. When the key is absent, it stores the given default instead, so editing a default here
 * changes only freshly written files. Every boolean toggle defaults to false, and among the
 * numeric entries only the dropship item limit carries an accepted range. The enum at the end
 * supplies the choices for the hands-full text placement setting.
 */
using System.Collections.Generic;
using BepInEx.Configuration;
using NicheTweaks.Utils;
using UnityEngine;

namespace NicheTweaks;

/// <summary>
/// Holds the entries as properties with private setters, so CfgInit is the one place in this type
/// that assigns them, and other code only reads them. The grouping comments among the properties
/// follow the Bind sections, but declaration order and bind order differ in places. For example,
/// the GeneralImprovements entries are declared under Compat yet bound near the end of CfgInit.
/// Declaration order has no effect on what the saved file contains.
/// </summary>
internal static class ConfigManager
{
    // Audio
    internal static ConfigEntry<bool> SilenceRingingEarsAudio { get; private set; }
    /// <summary>
    /// The section and key strings passed to Bind identify the stored value, not the property name.
    /// Renaming this property keeps users' saved values, but changing its key text in CfgInit does
    /// not.
    /// </summary>
    internal static ConfigEntry<bool> SilenceLightningStatic { get; private set; }
    /// <summary>
    /// Like every toggle in this type it is a plain bool entry defaulting to false. Its stored
    /// value is only changed by a user editing the file or by code assigning Value.
    /// </summary>
    internal static ConfigEntry<bool> MuteFearAudio { get; private set; }

    // Decals
    internal static ConfigEntry<bool> EnableDecalDrawDistanceOverride { get; private set; }
    /// <summary>
    /// Paired with FootprintPoolSize by name and section only. The two are bound independently, so
    /// the size keeps whatever value the file holds whether this toggle is true or false.
    /// </summary>
    internal static ConfigEntry<bool> EnableFootprintPoolOverride { get; private set; }
    /// <summary>
    /// Bound with default 400 and no AcceptableValueRange, so any int in the file is accepted as it
    /// stands, including zero or a negative number.
    /// </summary>
    internal static ConfigEntry<int> FootprintPoolSize { get; private set; }
    internal static ConfigEntry<bool> EnablePlayerBlood { get; private set; }
    /// <summary>
    /// Default 120. Like the other decal counts it has no range, so a value such as 0 or -5 written
    /// in the file passes through unchanged.
    /// </summary>
    internal static ConfigEntry<int> PlayerBloodPoolSize { get; private set; }
    /// <summary>
    /// Default 5. Being an int entry, it holds whole numbers only, so a threshold between two
    /// integers cannot be expressed.
    /// </summary>
    internal static ConfigEntry<int> MinimumDamageForBlood { get; private set; }
    /// <summary>
    /// Default 3, an int count bound without limits, so nothing in this type stops a large value
    /// from being stored.
    /// </summary>
    internal static ConfigEntry<int> BloodAmount { get; private set; }
    /// <summary>
    /// Float entry with default 3.0f. BepInEx reads and writes floats with invariant culture, so
    /// the file uses a dot as the decimal separator, as in 3.0 rather than 3,0.
    /// </summary>
    internal static ConfigEntry<float> BloodDecalSize { get; private set; }

    // Gameplay
    internal static ConfigEntry<bool> FixHoarderBugManEaterTarget { get; private set; }
    /// <summary>
    /// The two hoarder bug entries are separate toggles under Gameplay, with no link between them
    /// in this type, so either can be true alone.
    /// </summary>
    internal static ConfigEntry<bool> FixHoarderBugSpiderBodyTarget { get; private set; }
    internal static ConfigEntry<bool> GrabbableToEnemiesItemBlacklistToggle { get; private set; }
    /// <summary>
    /// Stored as one raw string. Nothing in this type splits, trims or checks it, so the
    /// comma-separated format shown in its description is the only contract for the code that reads
    /// it.
    /// </summary>
    internal static ConfigEntry<string> GrabbableToEnemiesItemBlacklist { get; private set; }
    internal static ConfigEntry<bool> RadmechLargerHitCollider { get; private set; }
    /// <summary>
    /// The Butler and Jester height entries are separate keys, so each enemy's setting can be
    /// turned on without the other.
    /// </summary>
    internal static ConfigEntry<bool> ButlerTallerHitCollider { get; private set; }
    internal static ConfigEntry<bool> JesterTallerHitCollider { get; private set; }
    internal static ConfigEntry<bool> ButlerCollisionAdjustment { get; private set; }
    internal static ConfigEntry<bool> DisableUtilitySlot { get; private set; }
    internal static ConfigEntry<bool> PreventCheckDeadPlayersCheese { get; private set; }
    internal static ConfigEntry<bool> TriggerDeadlineEjectionAtZeroDays { get; private set; }
    internal static ConfigEntry<bool> DisableInspectItem { get; private set; }
    internal static ConfigEntry<bool> FixZeroScaleItems { get; private set; }
    internal static ConfigEntry<bool> RemoveDepositDeskCooldown { get; private set; }
    internal static ConfigEntry<bool> UnlockDoorsFromInventory { get; private set; }
    internal static ConfigEntry<bool> BetterFlashlightHandling { get; private set; }
    internal static ConfigEntry<bool> AllowPickupOfAllItemsPreStart { get; private set; }
    internal static ConfigEntry<bool> RemoveNonScrapValues { get; private set; }
    /// <summary>
    /// PickupInOrder, TwoHandedInSlotOne and RearrangeOnDrop are three independent bool entries. No
    /// dependency between them is expressed here, so any combination of values can be stored.
    /// </summary>
    internal static ConfigEntry<bool> PickupInOrder { get; private set; }
    internal static ConfigEntry<bool> TwoHandedInSlotOne { get; private set; }
    internal static ConfigEntry<bool> RearrangeOnDrop { get; private set; }
    internal static ConfigEntry<bool> HidePlayerNames { get; private set; }

    // UI
    internal static ConfigEntry<bool> DisableClock { get; private set; }
    /// <summary>
    /// Independent of DisableClock. Both can be true at the same time, because each entry is bound
    /// and stored under its own key.
    /// </summary>
    internal static ConfigEntry<bool> AddClockToDeathScreen { get; private set; }
    internal static ConfigEntry<bool> DisableChat { get; private set; }
    /// <summary>
    /// Separate from DisableChat. Turning one on does not change the other's stored value.
    /// </summary>
    internal static ConfigEntry<bool> FixChatColon { get; private set; }
    internal static ConfigEntry<bool> DisableCompass { get; private set; }
    internal static ConfigEntry<bool> DisableWeight { get; private set; }
    /// <summary>
    /// Typed as the HandsFullTextPreset enum. BepInEx saves enum values by member name, so the file
    /// holds text such as BelowChat, and a user edits the setting by typing a member name.
    /// </summary>
    internal static ConfigEntry<HandsFullTextPreset> HandsFullTextPresetSelection { get; private set; }
    internal static ConfigEntry<bool> ItemLightningBorder { get; private set; }
    internal static ConfigEntry<bool> RemoveItemSlotFade { get; private set; }
    internal static ConfigEntry<bool> HideHUDAtTerminal { get; private set; }
    internal static ConfigEntry<bool> EnableFloodedCondensation { get; private set; }
    internal static ConfigEntry<bool> FixQuitGameMenuHighlightColours { get; private set; }
    /// <summary>
    /// The two quit-menu colour entries sit under the same UI section but are bound as distinct
    /// keys. Either may be enabled alone.
    /// </summary>
    internal static ConfigEntry<bool> QuitGameColourConsistency { get; private set; }
    internal static ConfigEntry<bool> HideJoinButton { get; private set; }
    internal static ConfigEntry<bool> HideInviteFriendsButton { get; private set; }
    internal static ConfigEntry<bool> HideCreditsButton { get; private set; }
    internal static ConfigEntry<bool> ChangeFriendsOnlyTextToPrivate { get; private set; }
    internal static ConfigEntry<bool> DisableControlTips { get; private set; }
    internal static ConfigEntry<bool> FixUtilitySlotItemIconSize { get; private set; }
    /// <summary>
    /// Shares the UI section with TooltipItemsToRename and AllItemNamesList. This toggle is a bool,
    /// while the other two are free-form strings that this type never parses.
    /// </summary>
    internal static ConfigEntry<bool> EnableTooltipRename { get; private set; }
    /// <summary>
    /// Holds pairs in the form 'Name = Text' joined by commas. Its default is assembled in CfgInit
    /// from a chain of concatenated string literals.
    /// </summary>
    internal static ConfigEntry<string> TooltipItemsToRename { get; private set; }
    /// <summary>
    /// A string entry whose default is a sentence rather than name data. Until a different value is
    /// stored, reading it returns that sentence.
    /// </summary>
    internal static ConfigEntry<string> AllItemNamesList { get; private set; }
    internal static ConfigEntry<bool> ScanNodeOverridesToggle { get; private set; }
    /// <summary>
    /// Holds 'Name:Number' pairs separated by commas. Its default uses a comma followed by a space
    /// between pairs.
    /// </summary>
    internal static ConfigEntry<string> ScanNodeOverrides { get; private set; }
    internal static ConfigEntry<bool> HideWarningDisplayTipToggle { get; private set; }
    /// <summary>
    /// Bound as its own key next to HideWarningDisplayTipToggle. Nothing in this type makes one
    /// entry imply the other.
    /// </summary>
    internal static ConfigEntry<bool> HideLowOxygenWarning { get; private set; }
    internal static ConfigEntry<bool> HideEmptyScanNodeSubtext { get; private set; }

    // Visuals
    internal static ConfigEntry<bool> DisableFilmGrain { get; private set; }
    internal static ConfigEntry<bool> BlockCustomMoonVFX { get; private set; }
    /// <summary>
    /// Comma-separated moon names kept as a single string, with an empty default. Splitting and
    /// matching are left to the code that reads it.
    /// </summary>
    internal static ConfigEntry<string> BlockCustomMoonVFXMoonFilter { get; private set; }
    internal static ConfigEntry<bool> DisableLocalPlayerSelfShadow { get; private set; }
    internal static ConfigEntry<bool> HidePlayerArms { get; private set; }
    internal static ConfigEntry<bool> ToyCubeTextureFix { get; private set; }
    internal static ConfigEntry<bool> EnableLODOverride { get; private set; }
    /// <summary>
    /// Float with default 1.0f and no range attached, so the stored value is whatever the file
    /// holds.
    /// </summary>
    internal static ConfigEntry<float> LODBias { get; private set; }

    // Ship
    internal static ConfigEntry<bool> CloseShipDoorOnLeverPull { get; private set; }
    internal static ConfigEntry<bool> PlanetVideoReelDisable { get; private set; }
    /// <summary>
    /// The indoor and outdoor ship camera entries are separate keys, so each camera setting is
    /// stored and read on its own.
    /// </summary>
    internal static ConfigEntry<bool> DisableIndoorShipCamera { get; private set; }
    internal static ConfigEntry<bool> DisableOutdoorShipCamera { get; private set; }
    internal static ConfigEntry<bool> DisableSpeakerIntroVoice { get; private set; }
    internal static ConfigEntry<bool> FixTeleporterGlassText { get; private set; }
    internal static ConfigEntry<bool> HideShipCabinetDoors { get; private set; }
    internal static ConfigEntry<bool> LightSwitchScanNode { get; private set; }
    internal static ConfigEntry<bool> EnableDropshipItemLimit { get; private set; }
    /// <summary>
    /// The only entry in this type bound with an AcceptableValueRange, which holds it between 12
    /// and 100 inclusive.
    /// </summary>
    internal static ConfigEntry<int> DropshipItemLimit { get; private set; }
    internal static ConfigEntry<bool> AutoChargeOnOrbit { get; private set; }

    // QoL
    internal static ConfigEntry<bool> EnableGlobalVolumeMeter { get; private set; }
    /// <summary>
    /// Separate from EnableGlobalVolumeMeter. Both can be true together, since each is its own
    /// entry.
    /// </summary>
    internal static ConfigEntry<bool> SavePlayerVolume { get; private set; }
    internal static ConfigEntry<bool> RestartVoiceChatAfterLanding { get; private set; }
    internal static ConfigEntry<bool> EnableDropshipPickupDelay { get; private set; }
    internal static ConfigEntry<bool> EnableShipTeleporterBlock { get; private set; }
    internal static ConfigEntry<bool> JesterWarmup { get; private set; }
    internal static ConfigEntry<bool> AmbientMusicWarmup { get; private set; }
    internal static ConfigEntry<bool> NormaliseHelmetLightBrightness { get; private set; }
    internal static ConfigEntry<bool> UncapFPS { get; private set; }
    internal static ConfigEntry<bool> DeadPlayersSeeGhostGirl { get; private set; }

    // Compat
    // General Improvement
    internal static ConfigEntry<bool> PlayerScanNodeRed { get; private set; }
    /// <summary>
    /// Declared here under the Compat grouping but bound near the end of CfgInit. Each property is
    /// assigned exactly once, so bind order does not affect its value.
    /// </summary>
    internal static ConfigEntry<bool> GeneralImprovementsShipInventoryMonitorCompatibility { get; private set; }
    internal static ConfigEntry<bool> ChangeGeneralImprovementsPlayersAliveToCrewAlive { get; private set; }

    // DawnLib
    internal static ConfigEntry<bool> DisableAchievementPopups { get; private set; }
    internal static ConfigEntry<bool> ReplaceDawnLibHotloadingPlayerImages { get; private set; }

    //MoreBlood
    internal static ConfigEntry<bool> FixMoreBloodFootprints { get; private set; }

    // MoreCompany
    internal static ConfigEntry<bool> HideMoreCompanyMenuButton { get; private set; }
    internal static ConfigEntry<bool> HideMoreCompanyCrewCount { get; private set; }
    internal static ConfigEntry<bool> MoreCompanyOrangeCosmeticButton { get; private set; }

    // Lobby Improvements
    internal static ConfigEntry<bool> LobbyImprovementsTextEdit { get; private set; }

    // BetterSaves
    internal static ConfigEntry<bool> BetterSavesTextEdit { get; private set; }
    internal static ConfigEntry<bool> BetterSavesAutoRename { get; private set; }
    /// <summary>
    /// Each of the three BetterSaves entries is an independent bool under zLCBetterSaves. Their
    /// keys only need to differ from each other within that section.
    /// </summary>
    internal static ConfigEntry<bool> BetterSavesStartCreditsFix { get; private set; } 

    // Input Util
    internal static ConfigEntry<bool> FlashlightToggleHotkey { get; private set; }
    internal static ConfigEntry<bool> HideKeybindsLegacyButton { get; private set; }

    // Lethal Config
    internal static ConfigEntry<bool> HideLethalConfigMenu { get; private set; }
    internal static ConfigEntry<bool> AddSpaceToLethalConfig { get; private set; }

    // MZCoMagicShipping
    internal static ConfigEntry<bool> MZCoMagicShippingNeverRespawns { get; private set; }

    // Immersive Visor
    internal static ConfigEntry<bool> ImmersiveVisorAdditionalWeatherRaindrops { get; private set; }
    /// <summary>
    /// Holds the weather names as one string. It is bound separately from the raindrop toggle above
    /// it, and neither entry checks the other.
    /// </summary>
    internal static ConfigEntry<string> ImmersiveVisorRaindropWeathers { get; private set; }

    // Ship Windows
    internal static ConfigEntry<bool> ShipWindowsOpenClose { get; private set; }

    // Lethal Nuke
    internal static ConfigEntry<bool> LethalNukeFix { get; private set; }

    // MirrorDecor
    internal static ConfigEntry<bool> MirrorDecorFPSCapToggle { get; private set; }
    /// <summary>
    /// Int with default 30 and no range. It shares the zMirrorDecor section with
    /// MirrorDecorFPSCapToggle, but no bound ties the two.
    /// </summary>
    internal static ConfigEntry<int> MirrorDecorFPSCap { get; private set; }

    // Enhanced Monsters / Lobby Control
    internal static ConfigEntry<bool> RemoveEnhancedMonstersVersionNumber { get; private set; }
    internal static ConfigEntry<bool> RemoveLobbyCommand { get; private set; }

    // Solid Lib
    internal static ConfigEntry<bool> FixSolidLibOutsideMusic { get; private set; }

    // LethalCasino
    internal static ConfigEntry<bool> RemoveLethalCasinoATM { get; private set; }

    // Late Game Upgrades
    internal static ConfigEntry<bool> FixLateGameUpgradesSampleColliders { get; private set; }

    // OopsAllFlooded/Oxygen
    internal static ConfigEntry<bool> OopsAllFloodedOxygenCompatibility { get; private set; }

    // EladsHUD/InsanityDisplay/Oxygen Harmony Patches
    internal static ConfigEntry<bool> V80Compat { get; private set; }
    internal static ConfigEntry<bool> EnableEladsHUDReorder { get; private set; }
    internal static ConfigEntry<bool> FixStaminaTenPercent { get; private set; }
    internal static ConfigEntry<bool> DisableEladsHUDStaminaNotch { get; private set; }
    internal static ConfigEntry<bool> HideEladsHUDWeight { get; private set; }
    internal static ConfigEntry<bool> EladsHUDTriggerHealthShowOnHeal { get; private set; }
    internal static ConfigEntry<bool> EladsHUDHideStaminaPercentage { get; private set; }
    /// <summary>
    /// The stamina auto-hide toggle. Its delay and start percent are separate float entries bound
    /// straight after it in CfgInit.
    /// </summary>
    internal static ConfigEntry<bool> EladsHUDAutoHideStamina { get; private set; }
    /// <summary>
    /// Seconds as a float, default 3f, with no accepted range attached.
    /// </summary>
    internal static ConfigEntry<float> EladsHUDStaminaAutoHideDelay { get; private set; }
    /// <summary>
    /// A fraction on a 0.0 to 1.0 scale according to its description, with default 1f. Nothing here
    /// rejects a value outside that scale, such as 75 typed as a percentage.
    /// </summary>
    internal static ConfigEntry<float> EladsHUDStaminaAutoHideStartPercent { get; private set; }
    internal static ConfigEntry<bool> EladsHUDWeightTriggersStamina { get; private set; }

    internal static ConfigEntry<bool> EladsHUDHideOxygenPercentage { get; private set; }
    /// <summary>
    /// The oxygen auto-hide toggle, followed by its own delay and threshold entries. All three are
    /// bound separately under zzEladsHUD.
    /// </summary>
    internal static ConfigEntry<bool> EladsHUDAutoHideOxygen { get; private set; }
    internal static ConfigEntry<float> EladsHUDAutoHideOxygenDelay { get; private set; }
    /// <summary>
    /// Float default 0.75f, a fraction like the stamina start percent. Nothing in this type keeps
    /// it within 0 to 1.
    /// </summary>
    internal static ConfigEntry<float> EladsHUDAutoHideOxygenValue { get; private set; }
    internal static ConfigEntry<bool> EladsHUDHidePercentDividers { get; private set; }

    internal static ConfigEntry<bool> EladsHUDHideInsanityPercentage { get; private set; }
    /// <summary>
    /// Insanity has a toggle and a delay but no threshold entry, unlike stamina and oxygen, which
    /// each have a float value alongside their delay.
    /// </summary>
    internal static ConfigEntry<bool> EladsHUDAutoHideInsanity { get; private set; }
    /// <summary>
    /// The third of the three auto-hide delays for stamina, oxygen and insanity. Each is a float
    /// defaulting to 3 and bound as its own key.
    /// </summary>
    internal static ConfigEntry<float> EladsHUDAutoHideInsanityDelay { get; private set; }
    
    /// <summary>
    /// Binds every property in turn against the given file, and must run before any entry is read.
    /// Binding a section and key that already exist in this ConfigFile returns the existing entry
    /// rather than a second one. Keys therefore only need to be unique within a section, as with
    /// 'Change text' under both zLobbyImprovements and zLCBetterSaves. Changing a section or key
    /// string here makes it a new setting: the user's earlier value is not carried over, and the
    /// new key starts at its default.
    /// </summary>
    internal static void CfgInit(ConfigFile config)
    {
        // Audio
        SilenceRingingEarsAudio = config.Bind(
            "Audio",
            "Silence ear ringing audio",
            false,
            "If true, silences the ear ringing audio from shotgun blasts.");

        // A description is only text written beside the key in the file. Rewording it changes no
        // stored value, unlike rewording the key.
        SilenceLightningStatic = config.Bind(
            "Audio",
            "Silence lightning static audio",
            false,
            "If true, silences live lightning static that plays from a conductive item being targeted when entering the facility.");

        MuteFearAudio = config.Bind(
            "Audio",
            "Mute fear audio",
            false,
            "If true, stops the fear ambience and heartbeat audio driven by the local player's fear level.");

        // Decals
        EnableDecalDrawDistanceOverride = config.Bind(
            "Decals",
            "Enable decal draw distance override",
            false,
            "If true, breaks the decal draw distance and causes decals to always be rendered. LethalSponge is recommended to install.");

        EnableFootprintPoolOverride = config.Bind(
            "Decals",
            "Enable footprint pool override",
            false,
            "If true, overrides the number of footprint decals allowed to exist.");

        // The default 400 takes effect only when this key is missing from the file. Users who
        // already have a saved value keep it even if this number is changed.
        FootprintPoolSize = config.Bind(
            "Decals",
            "Footprint pool size",
            400,
            "Number of footprints that are allowed to be present before the oldest footprints start culling visually, vanilla is 250.");

        EnablePlayerBlood = config.Bind(
            "Decals",
            "Enable player blood effects",
            false,
            "Enable blood effects when players take damage.");

        // The blood pool size, minimum damage, amount and decal size are bound as independent
        // entries. With the blood toggle false they still load and keep whatever the file holds.
        PlayerBloodPoolSize = config.Bind(
            "Decals",
            "Player blood pool size",
            120,
            "Number of blood splatters that are allowed to be present before the oldest blood splatters start culling visually, vanilla is 50");

        // Default 5. The comparison against it happens wherever the value is read, not here.
        MinimumDamageForBlood = config.Bind(
            "Decals",
            "Minimum damage for blood",
            5,
            "Minimum damage before blood splatter appears.");

        BloodAmount = config.Bind(
            "Decals",
            "Blood amount",
            3,
            "Number of blood splatters a player takes damage.");

        // The key is the literal 'BloodDecalSize', which is the name a user sees and edits in the
        // file, unlike the sentence-style keys around it.
        BloodDecalSize = config.Bind(
            "Decals",
            "BloodDecalSize",
            3.0f,
            "Size of blood splats created by players taking damage.");
        
        // Gameplay
        FixHoarderBugManEaterTarget = config.Bind(
            "Gameplay",
            "Fix hoarder bug trying to grab man eater",
            false,
            "If true, prevents hoarder bugs from trying to pick up man eaters");

        FixHoarderBugSpiderBodyTarget = config.Bind(
            "Gameplay",
            "Fix hoarder bug trying to grab spider body",
            false,
            "If true, prevents hoarder bugs from trying to pick up player corpses hung up by sand spiders");
        
        // The toggle and the blacklist string share the Gameplay section under distinct keys, so
        // they are stored and read separately.
        GrabbableToEnemiesItemBlacklistToggle = config.Bind(
            "Gameplay",
            "Enable grabbable to enemies item blacklist",
            false,
            "If true, enables grabbable to enemies item blacklist");
        
        GrabbableToEnemiesItemBlacklist = config.Bind(
            "Gameplay",
            "Grabbable to enemies item blacklist",
            "",
            "Uses itemProperties name, separated by commas. E.g. 'Big bolt,Large axle,Bowl of Apples'");

        RadmechLargerHitCollider = config.Bind(
            "Gameplay",
            "Give Radmechs a larger hit collider",
            false,
            "If true, gives the Radmech/Old Bird enemies a larger hitbox, mainly for use with mods where they are no longer immortal. However, as an unavoidable consequence, they can now grab you far easier, making them more difficult. Can be used to increase their lethality as well.");
        
        // The Butler and Jester descriptions match word for word. The keys differ by the enemy
        // name, which keeps them distinct within the Gameplay section.
        ButlerTallerHitCollider = config.Bind(
            "Gameplay",
            "Give Butlers a taller player hit collider",
            false,
            "If true, increases the height of Butlers player hit collider to allow them to have more vertical reach. This is to stop players sitting on the Mansion doorframe to avoid danger, amongst other high areas.");
        
        JesterTallerHitCollider = config.Bind(
            "Gameplay",
            "Give Jesters a taller player hit collider",
            false,
            "If true, increases the height of Jesters player hit collider to allow them to have more vertical reach. This is to stop players sitting on the Mansion doorframe to avoid danger, amongst other high areas.");
        
        ButlerCollisionAdjustment = config.Bind(
            "Gameplay",
            "Lower size of Butler obstacle avoidance",
            false,
            "If true, resizes Butler's NavMeshAgent obstacle avoidance radius from 1.6 to 1.4 to help them fit through tighter spaces and open doors properly.");

        DisableUtilitySlot = config.Bind(
            "Gameplay",
            "Disable utility slot",
            false,
            "If true, disables the utility slot on the HUD and prevents items from using the utility slot.");

        PreventCheckDeadPlayersCheese = config.Bind(
            "Gameplay",
            "Prevent check dead players cheese",
            false,
            "If true, displays the 'No one can hear you' popup when sending a chat message when everyone is dead.");

        TriggerDeadlineEjectionAtZeroDays = config.Bind(
            "Gameplay",
            "Eject at zero days without ship loot",
            false,
            "If true, triggers the deadline firing sequence as soon as the crew reaches 0 days left when no ship scrap value is found. Compatible with 'Extend Deadline' and 'ShipInventoryUpdated'");

        DisableInspectItem = config.Bind(
            "Gameplay",
            "Disable item inspection",
            false,
            "If true, disables the ability to inspect items.");

        FixZeroScaleItems = config.Bind(
            "Gameplay",
            "Fix zero scale items",
            false,
            "If true, fixes NaN errors (player falling through the map randomly). Patch originally created by Quillwren, thank them wholesomely for it");

        RemoveDepositDeskCooldown = config.Bind(
            "Gameplay",
            "Remove deposit desk cooldown",
            false,
            "If true, removes the cooldown when placing items on the company desk.");
        
        UnlockDoorsFromInventory = config.Bind(
            "Gameplay",
            "Unlock doors from inventory",
            false,
            "If true, keys can unlock doors from any inventory slot.");
        
        BetterFlashlightHandling = config.Bind(
            "Gameplay",
            "Better Flashlight Handling",
            false,
            "If true, improves flashlight behaviour when carrying multiple flashlights. Also fixes bulb remaining active when freshly spawned.");

        AllowPickupOfAllItemsPreStart = config.Bind(
            "Gameplay",
            "Allow pickup of items before game start",
            false,
            "If true, allows all items to be picked up before the game starts.");
        
        RemoveNonScrapValues = config.Bind(
            "Gameplay",
            "Remove nonscrap item values",
            false,
            "If true, removes scrap value from nonscrap item's scan node subtext.");

        PickupInOrder = config.Bind(
            "Gameplay",
            "Pick up items in order",
            false,
            "If true, fills inventory slots from left to right.");

        TwoHandedInSlotOne = config.Bind(
            "Gameplay",
            "Put two handed items in slot one",
            false,
            "If true, places two handed items in the first inventory slot.");

        RearrangeOnDrop = config.Bind(
            "Gameplay",
            "Rearrange inventory after dropping",
            false,
            "If true, moves inventory items left after dropping an item.");
        
        HidePlayerNames = config.Bind(
            "Gameplay",
            "Hide player names",
            false,
            "If true, hides names above players.");

        // UI
        DisableClock = config.Bind(
            "UI",
            "Hide clock from HUD",
            false,
            "If true, hides the clock from the HUD.");

        AddClockToDeathScreen = config.Bind(
            "UI",
            "Add clock to death screen",
            false,
            "If true, adds clock to death screen.");

        DisableChat = config.Bind(
            "UI",
            "Hide chat from HUD",
            false,
            "If true, hides the chat from the HUD. Warning: It remains hidden even if you type in it.");

        FixChatColon = config.Bind(
            "UI",
            "Set chat colon colour to blue",
            false,
            "If true, sets the colon in the chat to blue and prevents the colon from changing colours when using <color> html attributes in chat messages.");

        DisableCompass = config.Bind(
            "UI",
            "Hide compass from HUD",
            false,
            "If true, hides the compass from the HUD.");

        DisableWeight = config.Bind(
            "UI",
            "Hide weight from HUD",
            false,
            "If true, hides the weight from the HUD.");

        // Default is DefaultNoChange, the enum's first member, so a new file records that name.
        // BepInEx also writes the member names into the file as its acceptable values.
        HandsFullTextPresetSelection = config.Bind(
            "UI",
            "Hands full text preset",
            HandsFullTextPreset.DefaultNoChange,
            "Preset for HandsFullText position/rotation/scale/opacity. DefaultNoChange does not modify the HUD.");
        
        // The key 'Item Lightning Warning' does not match the property name ItemLightningBorder.
        // The file uses only the key string.
        ItemLightningBorder = config.Bind(
            "UI",
            "Item Lightning Warning",
            false,
            "If true, warns the player which item is about to be struck by lightning with a visual indicator.");

        RemoveItemSlotFade = config.Bind(
            "UI",
            "Remove Item Slot Fade",
            false,
            "If true, removes the fade popout of the item slot frame when swapping item slots.");
        
        HideHUDAtTerminal = config.Bind(
            "UI",
            "Hide HUD at terminal",
            false,
            "If true, hides the HUD whilst at the terminal.");
        
        EnableFloodedCondensation = config.Bind(
            "UI",
            "Enable condensation on visor during flooded",
            false,
            "If true, shows helmet condensation during Flooded weather.");
        
        FixQuitGameMenuHighlightColours = config.Bind(
            "UI",
            "Fix quit game highlight colours",
            false,
            "If true, changes the green highlights and corners of the in-game quit menu to be highlighted orange like the rest of the game.");

        QuitGameColourConsistency = config.Bind(
            "UI",
            "Change quit game confirmation text to orange",
            false,
            "If true, changes the light blue 'Would you like to leave the game?' text to be orange.");

        HideJoinButton = config.Bind(
            "UI",
            "Hide join button",
            false,
            "If true, hides the join crew button in the main menu.");
        
        HideInviteFriendsButton = config.Bind(
            "UI",
            "Hide invite friends button",
            false,
            "If true, hides the invite friends button in the quick menu.");
        
        HideCreditsButton = config.Bind(
            "UI",
            "Hide credits button",
            false,
            "If true, hides the Credits button in the main menu.");
        
        ChangeFriendsOnlyTextToPrivate = config.Bind(
            "UI",
            "Change friends only text to private",
            false,
            "If true, changes the 'Friends only' lobby option in lobby creation menu to say 'Private'.");

        DisableControlTips = config.Bind(
            "UI",
            "Hide control tips from HUD",
            false,
            "If true, hides the control tip labels (top right of HUD).");
        
        FixUtilitySlotItemIconSize = config.Bind(
            "UI",
            "Fix utility slot item icon size",
            false,
            "If true, fits the item icon to the utility slot.");
        
        EnableTooltipRename = config.Bind(
            "UI",
            "Customise control tip item name",
            false,
            "If true, enables the replacement of item control tip texts with their scan node text.");

        // The default is built from adjacent literals joined with +, each piece ending in a comma
        // except the last. The stored text therefore reads 'Brush = Hair brush,clipboard =
        // Training manual,...,Cookie pan = Cookie mold pan', with no comma after the final pair
        // and spaces only around each equals sign. Left and right sides keep their case exactly as
        // typed.
        TooltipItemsToRename = config.Bind(
            "UI",
            "Items to change the control tip text of",
            "Brush = Hair brush," +
            "clipboard = Training manual," +
            "Bell = Brass bell," +
            "Gift = Gift box," +
            "Gold bar = Gold Bar," +
            "Hive = Bee hive," +
            "Ring = Wedding ring," +
            "Toy robot = Robot Toy," +
            "Metal sheet = Tattered metal sheet," +
            "Mug = Coffee mug," +
            "Rubber Ducky = Rubber ducky," +
            "Tea kettle = Tea Kettle," +
            "Ammo = Shotgun shell," +
            "Cookie pan = Cookie mold pan",
            "Items that will have their control tip text altered. E.g. 'ExampleItem1 = <desired control tip string>'");

        // Its default is the plain sentence 'Generates after loading a lobby', not pairs of names
        // and text. Code reading this value may get that sentence until different data is stored.
        AllItemNamesList = config.Bind(
            "UI",
            "Autogenerated item and scan node default text list",
            "Generates after loading a lobby",
            "Auto generated list of all item names and their respective default scan node text. Needs control tip renaming to be set to true");

        ScanNodeOverridesToggle = config.Bind(
            "UI",
            "Scan node overrides toggle",
            false,
            "If true, enables the ability to override the type of any scan node");

        // The default separates pairs with a comma and a space, while the description's example
        // uses commas alone, so values may arrive in either form. Each pair puts the name before
        // the colon and the number after it.
        ScanNodeOverrides = config.Bind(
            "UI",
            "Scan node overrides",
            "SnailCatRe:1, Fake SnailCatRe:1, Bandages:0, Defibrillator:0, Handlamp:0, MedicalKit:0, ProductivityAutoinjector:0, ShiftController:0, Toolbox:0, SeedCarrot:0, SeedGrape1:0, SeedGrape0:0, SeedPotato:0, SeedWheat:0, Fertilizer0:0",
            "Uses a GameObject/Item's name and ScanNodeType, separated by colons and commas. E.g. 'SnailCatRe:1,Fake SnailCatRe:1,Bandages:0,BigBolt:1'. Searches the target GameObject or item prefab hierarchy for ScanNodeProperties. 0 = Blue, 1 = Red, 2 = Green. A GameObject's name may not be the same as an item or enemy name!");
        
        HideWarningDisplayTipToggle = config.Bind(
            "UI",
            "Hide warning display tips",
            false,
            "If true, hides all warning display tips (yellow display tips)");

        HideLowOxygenWarning = config.Bind(
            "UI",
            "Hide low oxygen warning", 
            false,
            "If true, hides the low oxygen warning.");
        
        HideEmptyScanNodeSubtext = config.Bind(
            "UI",
            "Hide empty scan node subtext",
            false,
            "If true, hides scan node subtext when it is blank or has no value.");
        
        // Visuals
        DisableFilmGrain = config.Bind(
            "Visuals",
            "Disable film grain effect globally",
            false,
            "If true, globally disables film grain where it may be present.");

        BlockCustomMoonVFX = config.Bind(
            "Visuals",
            "Disable custom moon fog and colour adjustments",
            false,
            "If true, disables fog and colour adjustments on local volumes in matching moon level scenes.");

        // The moon names are stored as one string. Separators and spacing are whatever the user
        // types, since this entry applies no validation.
        BlockCustomMoonVFXMoonFilter = config.Bind(
            "Visuals",
            "Custom moon fog and colour adjustment filter",
            "",
            "Moons to disable local fog and colour adjustments on. Separate each moon with a comma. Example: Experimentation,Abaddon,Embrion. Leave empty to affect all moons.");

        DisableLocalPlayerSelfShadow = config.Bind(
            "Visuals",
            "Disable local player shadow",
            false,
            "If true, disables shadow casting for the local player only. Very useful for modded flashlights with very high intensities.");

        HidePlayerArms = config.Bind(
            "Visuals",
            "Hide player arms",
            false,
            "If true, hides the player arms.");

        ToyCubeTextureFix = config.Bind(
            "Visuals",
            "Enable texture fix for Toy cube",
            false,
            "If true, changes the texture of Toy cube (rubix cube) scrap to a texture of a rubix cube that is actually solvable.");
        
        EnableLODOverride = config.Bind(
            "Visuals",
            "Enable LOD bias override",
            false,
            "If true, enables custom LOD distance.");
        
        // Float default 1.0f with no accepted range, so any float in the file, including 0 or a
        // negative value, is stored unchanged.
        LODBias = config.Bind(
            "Visuals",
            "LOD bias",
            1.0f,
            "LOD bias value. Increasing this will impact performance.");
        
        // Ship
        CloseShipDoorOnLeverPull = config.Bind(
            "Ship",
            "Close ship doors when lever is pulled",
            false,
            "If true, closes the ship doors when the lever is pulled.");
        
        PlanetVideoReelDisable = config.Bind(
            "Ship",
            "Disable planet reel video on ship monitors",
            false,
            "If true, disables the planet reel video on the ship monitor.");
        
        DisableIndoorShipCamera = config.Bind(
            "Ship",
            "Disable indoor ship camera",
            false,
            "If true, disables the indoor ship camera.");
        
        DisableOutdoorShipCamera = config.Bind(
            "Ship",
            "Disable outdoor ship camera",
            false,
            "If true, disables the outdoor ship camera.");
        
        DisableSpeakerIntroVoice = config.Bind(
            "Ship",
            "Disable speaker intro voice",
            false,
            "If true, disables the ship speaker intro voice.");
        
        FixTeleporterGlassText = config.Bind(
            "Ship",
            "Fix teleporter glass text",
            false,
            "If true, fixes the teleporter button and glass interaction text.");
        
        HideShipCabinetDoors = config.Bind(
            "Ship",
            "Hide ship cabinet doors",
            false,
            "If true, hides both ship cabinet doors.");

        LightSwitchScanNode = config.Bind(
            "Ship",
            "Add light switch scan node",
            false,
            "If true, adds a scan node to the ship light switch.");

        // A separate toggle for the limit below. The limit's range applies even while this toggle
        // is false, because clamping belongs to the limit entry itself.
        EnableDropshipItemLimit = config.Bind(
            "Ship",
            "Enable dropship item limit override",
            false,
            "If true, overrides the dropship item limit.");

        // Bound with a ConfigDescription instead of a plain string so that an
        // AcceptableValueRange<int>(12, 100) can be attached. BepInEx clamps loaded and assigned
        // values into that range: 5 in the file becomes 12, 150 becomes 100, and the default 24
        // stays 24.
        DropshipItemLimit = config.Bind(
            "Ship",
            "Dropship item limit",
            24,
            new ConfigDescription(
                "Maximum number of items that can be ordered at once.",
                new AcceptableValueRange<int>(12, 100)
            ));

        AutoChargeOnOrbit = config.Bind(
            "Ship",
            "Auto recharge batteries in orbit",
            false,
            "If true, charges battery powered items when entering orbit.");
        
        // QoL
        EnableGlobalVolumeMeter = config.Bind(
            "QoL",
            "Enable global voice volume slider",
            false,
            "If true, enables the global voice volume slider in the player list.");

        SavePlayerVolume = config.Bind(
            "QoL",
            "Enable player volume saving",
            false,
            "If true, enables player volume saving. Works with global volume slider.");

        // The 'EXPERIMENTAL |' prefix is only description text. The entry is an ordinary bool like
        // the rest.
        RestartVoiceChatAfterLanding = config.Bind(
            "QoL",
            "Restart voice chat after landing",
            false,
            "EXPERIMENTAL | If true, restarts voice chat once after loading a moon, this may help with large voice chat desyncs");

        EnableDropshipPickupDelay = config.Bind(
            "QoL",
            "Enable dropship item pickup delay",
            false,
            "If true, adds a short delay to items dropped by the dropship before they can be grabbed.");
        
        EnableShipTeleporterBlock = config.Bind(
            "QoL",
            "Enable teleporter item pickup block",
            false,
            "If true, block item pickup whilst you are being teleported.");
        
        JesterWarmup = config.Bind(
            "QoL",
            "Jester Warmup",
            false,
            "If true, silently plays and stops the Jester's audio clips so they are decompressed before first real playback to prevent an in-game lag spike");
        
        AmbientMusicWarmup = config.Bind(
            "QoL",
            "Ambient music warmup",
            false,
            "If true, silently plays and stops ambient music audio so they are decompressed before first real playback to prevent an in-game lag spike");

        NormaliseHelmetLightBrightness = config.Bind(
            "QoL",
            "Normalise helmet light brightness",
            false,
            "If true, matches the helmet light brightness and beam to the flashlight when pocketed.");
        
        UncapFPS = config.Bind(
            "QoL",
            "Uncap FPS",
            false,
            "If true, removes the 250 fps cap.");
        
        DeadPlayersSeeGhostGirl = config.Bind(
            "QoL",
            "Dead players see ghost girl",
            false,
            "If true, dead players/spectators can see ghost girls haunting other players.");
        
        // DawnLib
        DisableAchievementPopups = config.Bind(
            "zDawnlib",
            "Hide and mute achievement popups", 
            false,
            "If true, hides DawnLib's achievement popup and sound.");
        
        // Both DawnLib entries use the exact section string 'zDawnlib'. A section is identified by
        // that string, so a different spelling would create a separate section.
        ReplaceDawnLibHotloadingPlayerImages = config.Bind(
            "zDawnlib",
            "Replace hotloadUI player images",
            false,
            "If true, replaces DawnLib hotload UI player Steam images with a vanilla image.");
        
        // Compatibility sections carry a z prefix and the EladsHUD section a zz prefix. BepInEx
        // writes sections ordered by name, so these follow the plain sections such as Audio and
        // Visuals, and zzEladsHUD comes after every z section.
        FixMoreBloodFootprints = config.Bind(
            "zMoreBlood",
            "Fix footprint smearing",
            false,
            "If true, enable fix for MoreBlood footprint smearing.");

        // More Company
        HideMoreCompanyMenuButton = config.Bind(
            "zMoreCompany",
            "Hide main menu button",
            false,
            "If true, hides the MoreCompany cosmetics button in the main menu. Requires MoreCompany to be installed.");

        HideMoreCompanyCrewCount = config.Bind(
            "zMoreCompany",
            "Hide crew count in create lobby menu",
            false,
            "If true, hides the MoreCompany crew count in the create lobby menu. Requires MoreCompany to be installed.");

        MoreCompanyOrangeCosmeticButton = config.Bind(
            "zMoreCompany",
            "Change cosmetic button icon to orange",
            false,
            "If true, changes the cosmetic button in the main menu and the pause menu from green to orange. Requires MoreCompany to be installed.");

        // Lobby Improvements
        LobbyImprovementsTextEdit = config.Bind(
            "zLobbyImprovements",
            "Change text",
            false,
            "If true, changes text on the create a lobby screen from 'ImprovedLobby' -> 'Lobby'. Requires LobbyImprovements to be installed.");

        // BetterSaves
        BetterSavesTextEdit = config.Bind(
            "zLCBetterSaves",
            "Change text",
            false,
            "If true, changes text on the create a lobby screen from 'BetterSaves' -> 'Save Files'. Requires LCBetterSaves to be installed.");

        BetterSavesAutoRename = config.Bind(
            "zLCBetterSaves",
            "Auto rename",
            false,
            "If true, automatically renames new saves to the lobby name. Requires LCBetterSaves to be installed.");

        BetterSavesStartCreditsFix = config.Bind(
            "zLCBetterSaves",
            "Start credits fix",
            false,
            "If true, sets BetterSaves starting credits to 60 rather than 30. Requires LCBetterSaves to be installed.");

        // InputUtils
        FlashlightToggleHotkey = config.Bind(
            "zInputUtils",
            "Flashlight toggle hotkey",
            false,
            "If true, adds a keybind to toggle flashlights. Requires LethalCompany InputUtils to be installed.");

        HideKeybindsLegacyButton = config.Bind(
            "zInputUtils",
            "Hide legacy control button inside control settings",
            false,
            "If true, hide legacy control button inside control settings. Requires LethalCompany InputUtils to be installed.");

        // Lethal Config
        HideLethalConfigMenu = config.Bind(
            "zLethalConfig",
            "Hide main menu button",
            false,
            "If true, hides LethalConfig button in the main menu.");

        AddSpaceToLethalConfig = config.Bind(
            "zLethalConfig",
            "Add space",
            false,
            "If true, renames 'LethalConfig' to 'Lethal Config' in the main menu and in the pause menu in-game.");

        // Magic Crate
        MZCoMagicShippingNeverRespawns = config.Bind(
            "zMZCoMagicShipping",
            "Crate never respawns",
            false,
            "If true, removes restored magic crates when the lobby loads and destroys newly delivered crates after one use. Requires MZCoMagicShipping to be installed.");
        // Immersive Visor
        ImmersiveVisorAdditionalWeatherRaindrops = config.Bind(
            "zImmersiveVisor",
            "Additional weather raindrops",
            false,
            "If true, Immersive Visor shows raindrops during the configured additional weathers. Requires ImmersiveVisor to be installed.");

        // The default has a space after the comma, so code splitting only on commas gets '
        // Downpour' with a leading space unless it trims each name.
        ImmersiveVisorRaindropWeathers = config.Bind(
            "zImmersiveVisor",
            "Additional raindrop weathers",
            "Hurricane, Downpour",
            "List of additional weather names that activate Immersive Visor raindrops.");

        // Ship Windows
        ShipWindowsOpenClose = config.Bind(
            "zShipWindows",
            "Window shutters close on departure",
            false,
            "If true, ship window shutters close when the ship doors close on departure. Requires ShipWindows to be installed.");

        // Lethal Nuke
        LethalNukeFix = config.Bind(
            "zLethalNuke",
            "Lethal nuke fix",
            false,
            "If true, prevents lethal nuke's particle effect from looping. Requires Lethal Nuke to be installed.");

        // MirrorDecor
        MirrorDecorFPSCapToggle = config.Bind(
            "zMirrorDecor",
            "Enable FPS cap",
            false,
            "If true, enables FPS cap for MirrorDecor and prevents camera from rendering when not on the ship. Requires MirrorDecor to be installed.");

        // Int with default 30 and no range, so this entry does not clamp a zero or negative cap
        // written in the file.
        MirrorDecorFPSCap = config.Bind(
            "zMirrorDecor",
            "FPS cap",
            30,
            "Sets the FPS for MirrorDecor.");

        // Enhanced Monsters
        RemoveEnhancedMonstersVersionNumber = config.Bind(
            "zEnhancedMonsters",
            "Remove version number",
            false,
            "If true, removes EnhancesMonsters' version number from Lethal Company's version number text in the main menu. Requires EnhancedMonsters to be installed.");

        // Good Lobby Control
        RemoveLobbyCommand = config.Bind(
            "zLobbyControl", 
            "Remove lobby command", 
            false,
            "If true, removes the lobby command from help/other screen on the terminal. Does not disable the lobby command, only hides. Requires LobbyControl to be installed.");
        
        // General Improvements
        PlayerScanNodeRed = config.Bind(
            "zGeneralImprovements",
            "Player scan node red",
            false,
            "If true, sets the player scan node to be red for GI's 'Scan players'. Requires GeneralImprovements to be installed.");

        // SolidLib
        FixSolidLibOutsideMusic = config.Bind(
            "zSolidLib",
            "Fix outside music error",
            false,
            "If true, removes SolidLib's broken outside music patch and restores vanilla outside music. Requires SolidLib to be installed.");

        // Bound in the same zGeneralImprovements section as PlayerScanNodeRed, although the
        // SolidLib entry is bound between them. The saved file groups entries by section, not by
        // bind order.
        GeneralImprovementsShipInventoryMonitorCompatibility = config.Bind(
            "zGeneralImprovements",
            "Add ShipInventory items to monitors",
            false,
            "If true, includes scrap stored in ShipInventory on GeneralImprovements' Ship Scrap monitor. Requires ShipInventory and GeneralImprovements to be installed.");

        ChangeGeneralImprovementsPlayersAliveToCrewAlive = config.Bind(
            "zGeneralImprovements",
            "Change Players Alive to Crew Alive",
            false,
            "If true, changes GeneralImprovements' 'Players Alive' monitor to 'Crew Alive'. Requires GeneralImprovements to be installed.");

        // Lethal Casino
        RemoveLethalCasinoATM = config.Bind(
            "zLethalCasino",
            "Remove ATM",
            false,
            "If true, disables LethalCasino's ATM at the Company. Requires LethalCasino to be installed.");

        // Late Game Upgrades
        FixLateGameUpgradesSampleColliders = config.Bind(
            "zLateGameUpgrades",
            "Fix sample colliders",
            false,
            "If true, aligns enemy sample colliders with their meshes. Requires LateGameUpgrades to be installed.");

        // Oops All Flooded/Oxygen
        OopsAllFloodedOxygenCompatibility = config.Bind(
            "zOxygen",
            "Oops All Flooded Fixed compatibility",
            false,
            "If true, gives Oxygen's OxyBoost underwater stamina recovery. Requires Oops All Flooded Fixed and Oxygen to be installed.");
        
        // EladsHUD/InsanityDisplay/Oxygen Harmony Patches
        V80Compat = config.Bind(
            "zzEladsHUD",
            "v80 utility slot compatibility",
            false,
            "If true, allows the utility slot to be seen when using EladsHUD in Lethal Company V80. Requires EladsHUD to be installed.");
        
        EnableEladsHUDReorder = config.Bind(
            "zzEladsHUD",
            "Reorganise EladsHUD",
            false,
            "If true, moves InsanityDisplay's percentage down to be in line with Stamina and Oxygen. Requires InsanityDisplay and Oxygen to be installed and configured accordingly.");

        FixStaminaTenPercent = config.Bind(
            "zzEladsHUD",
            "Fix stamina bar 10% cap",
            false,
            "If true, fixes stamina bar being unable to deplete to 0% properly.");

        DisableEladsHUDStaminaNotch = config.Bind(
            "zzEladsHUD",
            "Hide stamina notch",
            false,
            "If true, hides the notch on the stamina bar that's present during stamina drain.");

        HideEladsHUDWeight = config.Bind(
            "zzEladsHUD",
            "Hide weight",
            false, 
            "If true, hides weight UI.");

        EladsHUDTriggerHealthShowOnHeal = config.Bind(
            "zzEladsHUD",
            "Trigger health bar popup on heal",
            false,
            "If true, will show health bar when health increases as well rather than when only decreasing.");

        EladsHUDHideStaminaPercentage = config.Bind(
            "zzEladsHUD",
            "Hide stamina number and percentage",
            false,
            "If true, hides number and percentage for stamina.");

        // The stamina auto-hide toggle. Its delay and start percent are bound just after it as
        // separate float entries.
        EladsHUDAutoHideStamina = config.Bind(
            "zzEladsHUD",
            "Autohide stamina bar",
            false,
            "If true, automatically hides stamina bar when at configured value for a period of time.");

        EladsHUDStaminaAutoHideDelay = config.Bind(
            "zzEladsHUD",
            "Stamina bar auto hide delay time",
            3f,
            "Seconds to wait before hiding the stamina bar.");

        // Default 1f places the start at the top of the 0.0 to 1.0 scale. A value of 0.75 would
        // place it at 75%, and nothing here rejects numbers outside that scale.
        EladsHUDStaminaAutoHideStartPercent = config.Bind(
            "zzEladsHUD",
            "Autohide stamina start percent",
            1f,
            "Percentage (0.0–1.0) at which stamina autohide begins. Example: 0.75 = 75%.");

        EladsHUDWeightTriggersStamina = config.Bind(
            "zzEladsHUD",
            "Weight affects stamina bar fading",
            false,
            "If true, stamina bar and percentage will reappear when weight updates.");
        
        EladsHUDHideOxygenPercentage = config.Bind(
            "zzEladsHUD",
            "Hide oxygen number and percentage",
            false,
            "If true, hides number and percentage for oxygen. Requires Oxygen to be installed.");

        EladsHUDAutoHideOxygen = config.Bind(
            "zzEladsHUD",
            "Autohide oxygen bar",
            false,
            "If true, automatically hides oxygen bar when at 100% for a period of time. Requires Oxygen to be installed.");

        EladsHUDAutoHideOxygenDelay = config.Bind(
            "zzEladsHUD",
            "Oxygen bar auto hide delay time",
            3f,
            "Seconds to wait at 100% stamina before hiding the stamina bar. Requires Oxygen to be installed.");
        
        // The key is the literal 'AutoHideOxygenValue'. Its default is 0.75f with no bounds, so a
        // value of 1 or more in the file is stored as given.
        EladsHUDAutoHideOxygenValue = config.Bind(
            "zzEladsHUD",
            "AutoHideOxygenValue",
            0.75f,
            "Oxygen HUD disappears if oxygen value > this setting.");

        EladsHUDHidePercentDividers = config.Bind(
            "zzEladsHUD",
            "Hide percentage dividers",
            false,
            "If true, hides the percentage divider UI elements. These are the small dots between each percent number. Requires Oxygen to be installed.");

        EladsHUDHideInsanityPercentage = config.Bind(
            "zzEladsHUD",
            "Hide insanity number and percentage",
            false,
            "If true, hides number and percentage for insanity. Requires InsanityDisplay to be installed.");

        // The insanity auto-hide toggle has only a delay entry after it. There is no separate
        // threshold setting as there is for stamina and oxygen.
        EladsHUDAutoHideInsanity = config.Bind(
            "zzEladsHUD",
            "Autohide insanity bar",
            false,
            "If true, automatically hides insanity bar when at 100% for a period of time. Requires InsanityDisplay to be installed.");

        EladsHUDAutoHideInsanityDelay = config.Bind(
            "zzEladsHUD",
            "Insanity bar auto hide delay time",
            3f,
            "Seconds to wait at 100% insanity before hiding the stamina bar. Requires InsanityDisplay to be installed.");
    }
}

/// <summary>
/// Placements for the hands full text. DefaultNoChange leaves the HUD as the game set it.
/// </summary>
internal enum HandsFullTextPreset
{
    /// <summary>
    /// As the first member it is the enum's zero value and default(HandsFullTextPreset). It is also
    /// the default passed to Bind in CfgInit.
    /// </summary>
    DefaultNoChange,
    /// <summary>
    /// BepInEx stores the chosen member by name. Renaming a member leaves saved files holding a
    /// name that no longer matches, while reordering members changes their numbers but not what the
    /// files contain.
    /// </summary>
    BelowInventory,
    AboveInventory,
    TopOfScreen,
    AboveVanillaStaminaHealthUI,
    BelowChat,
    /// <summary>
    /// The last of seven members. A member added to this enum shows up among the file's acceptable
    /// values with no change to the Bind call.
    /// </summary>
    AboveTooltips
}
