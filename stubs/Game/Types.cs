// Stand-in for the game's own assembly (Assembly-CSharp): its global-namespace types and
// GameNetcodeStuff. Fields and methods that the plug-in touches; each method that a tweak skips
// or changes does one visible thing, so the change can be seen.
using System.Collections;
using System.Collections.Generic;
using Dissonance;
using GameNetcodeStuff;
using TMPro;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.UI;

/// <summary>The game's weathers, and one that weather mods add.</summary>
public enum LevelWeatherType { None = -1, DustClouds, Rainy, Stormy, Foggy, Flooded, Eclipsed, Hurricane = 100 }

public class SelectableLevel : ScriptableObject
{
    public string sceneName = "";
    public LevelWeatherType currentWeather = LevelWeatherType.None;
}

public class Item : ScriptableObject
{
    public string itemName = "";
    public bool isScrap, twoHanded, requiresBattery, canBeInspected = true, disallowUtilitySlot, canBeGrabbedBeforeGameStart;
    public int minValue;
    public float weight = 1f;
    public Sprite itemIcon;
    public GameObject spawnPrefab;
}

public class AllItemsList : ScriptableObject
{
    public List<Item> itemsList = new List<Item>();
}

public class Battery
{
    public bool empty;
    public float charge;
    public Battery(bool isEmpty, float newCharge) { empty = isEmpty; charge = newCharge; }
}

public class WeatherEffect
{
    public GameObject effectObject, effectPermanentObject;
}

public class TerminalNode : ScriptableObject
{
    public string displayText = "";
}

public class TerminalKeyword : ScriptableObject
{
    public string word = "";
    public TerminalNode specialKeywordResult;
}

public class TerminalNodesList : ScriptableObject
{
    public List<TerminalNode> specialNodes = new List<TerminalNode>();
    public TerminalKeyword[] allKeywords = new TerminalKeyword[0];
}

public class ScanNodeProperties : MonoBehaviour
{
    public int nodeType, minRange, maxRange;
    public string headerText = "", subText = "";
}

public class HUDElement
{
    public CanvasGroup canvasGroup;
}

public class PlayerListSlot
{
    public bool isConnected;
    public ulong playerSteamId;
    public Slider volumeSlider;
    public TextMeshProUGUI usernameHeader;
}

public class PlayerSettings
{
    public string micDevice = "";
    public bool micEnabled = true;
}

public class IngamePlayerSettings : MonoBehaviour
{
    public static IngamePlayerSettings Instance;
    public PlayerSettings settings = new PlayerSettings();
    private void Awake() => Instance = this;
    public void UpdateGameToMatchSettings() => Application.targetFrameRate = 60;
    public void SetFramerateCap(int value) => Application.targetFrameRate = 60;
}

public class GameNetworkManager : MonoBehaviour
{
    public static GameNetworkManager Instance;
    public PlayerControllerB localPlayerController;
    public string currentSaveFileName = "LCSaveFile1";
    private void Awake() => Instance = this;
    public void Start() { }
    public void SetInstanceValuesBackToDefault() { }
}

public class StartOfRound : NetworkBehaviour
{
    public static StartOfRound Instance { get; private set; }
    public PlayerControllerB localPlayerController;
    public PlayerControllerB[] allPlayerScripts = new PlayerControllerB[0];
    /// <summary>Network client id to player slot (index into allPlayerScripts), filled as clients connect.</summary>
    public Dictionary<ulong, int> ClientPlayerList = new Dictionary<ulong, int>();
    public int livingPlayers, connectedPlayersAmount;
    public bool inShipPhase = true, isChallengeFile, localPlayerUsingController, beganLoadingNewLevel, shipDoorsClosed;
    public Transform bloodObjectsContainer;
    public GameObject playerBloodPrefab, footprintDecal;
    public List<DecalProjector> snowFootprintsPooledObjects = new List<DecalProjector>();
    public int collidersAndRoomMaskAndDefault = 1;
    public AudioClip HUDSystemAlertSFX, shipIntroSpeechSFX;
    public AllItemsList allItemsList;
    public SelectableLevel currentLevel;
    public ManualCameraRenderer insideCameraScreen, securityCameraScreen, mapScreen;
    public DissonanceComms voiceChatModule;
    /// <summary>Value of the scrap in the ship; GetValueOfAllScrap returns it.</summary>
    public int shipScrapValue;
    public int voiceRefreshes;

    private void Awake() => Instance = this;
    public void Start() { }
    public void OnDestroy() { }
    public void InstantiateFootprintsPooledObjects()
    {
        for (int i = 0; i < 250; i++) snowFootprintsPooledObjects.Add(Instantiate(footprintDecal, bloodObjectsContainer).GetComponent<DecalProjector>());
    }
    public int GetValueOfAllScrap(bool collectItemsInShip = true, bool onlyProfit = false) => shipScrapValue;
    public void PassTimeToNextDay(int connectedPlayersOnServer = 0) => TimeOfDay.Instance.daysUntilDeadline = System.Math.Max(0, TimeOfDay.Instance.daysUntilDeadline - 1);
    public IEnumerator playDaysLeftAlertSFXDelayed()
    {
        yield return new WaitForSeconds(3f);
        HUDManager.Instance.UIAudio.PlayOneShot(HUDSystemAlertSFX);
    }
    public void ShipHasLeft() => inShipPhase = true;
    public void EndOfGameClientRpc() { }
    public void SetShipReadyToLand() => inShipPhase = true;
    public void ResetPlayersLoadedValueClientRpc(bool landingShip = false) { }
    public void PlayerLoadedServerRpc(ulong clientId) { }
    public void PlayerLoadedClientRpc(ulong clientId) { }
    public void SyncShipUnlockablesClientRpc() { }
    public IEnumerator openingDoorsSequence()
    {
        inShipPhase = false;
        yield return null;
        yield return null;
    }
    public void RefreshPlayerVoicePlaybackObjects() => voiceRefreshes++;
    public void UpdatePlayerVoiceEffects() { }
    public void SetShipDoorsClosed(bool closed) => shipDoorsClosed = closed;
    public void SendChangedWeightEvent() { }
}

public class TimeOfDay : NetworkBehaviour
{
    public static TimeOfDay Instance;
    public LevelWeatherType currentLevelWeather = LevelWeatherType.None;
    public int profitQuota = 130, quotaFulfilled, daysUntilDeadline = 3;
    public float timeUntilDeadline = 1080f;
    public bool insideLighting;
    public WeatherEffect[] effects = new WeatherEffect[0];
    /// <summary>How many times the quota's time was refreshed.</summary>
    public int quotaRefreshes;
    private void Awake() => Instance = this;
    public void Start() { }
    public void UpdateProfitQuotaCurrentTime() => quotaRefreshes++;
}

public class RoundManager : NetworkBehaviour
{
    public static RoundManager Instance;
    public SelectableLevel currentLevel;
    private void Awake() => Instance = this;
    public void Start() { }
    public void GenerateNewLevelClientRpc(int randomSeed, int levelID) { }
}

public class HUDManager : NetworkBehaviour
{
    public static HUDManager Instance { get; private set; }
    public AudioSource UIAudio;
    public TextMeshProUGUI chatText, clockNumber, weightCounter, utilitySlotKeyText, holdingTwoHandedItem;
    public TMP_InputField chatTextField;
    public TextMeshProUGUI[] controlTipLines = new TextMeshProUGUI[0];
    public Image shipLeavingEarlyIcon, compassImage, itemOnlySlotIcon, itemOnlySlotIconFrame;
    public Image[] itemSlotIcons = new Image[0], itemSlotIconFrames = new Image[0];
    public HUDElement Inventory = new HUDElement(), Chat = new HUDElement();
    public Animator playerCouldRecieveTextChatAnimator;
    public Dictionary<RectTransform, ScanNodeProperties> scanNodes = new Dictionary<RectTransform, ScanNodeProperties>();
    public List<string> ChatMessageHistory = new List<string>();
    public string lastChatMessage = "";
    public bool increaseHelmetCondensation;
    public TextMeshProUGUI statusEffectText, tipsPanelHeader;

    private void Awake() => Instance = this;
    public void Start() { }
    public void Update() { }
    public void SetClock(float timeNormalized, float numberOfHours, bool createNewLine = true) { }
    public void DisplayStatusEffect(string statusEffect) { if (statusEffectText != null) statusEffectText.text = statusEffect; }
    public void DisplayTip(string headerText, string bodyText, bool isWarning = false, bool useSave = false, string prefsKey = "LC_Tip1")
    {
        if (tipsPanelHeader != null) tipsPanelHeader.text = headerText;
    }
    public void ChangeControlTipMultiple(string[] allLines, bool holdingItem = false, Item itemProperties = null)
    {
        for (int i = 0; i < controlTipLines.Length; i++) controlTipLines[i].text = i < allLines.Length ? allLines[i] : "";
    }
    public void AddChatMessage(string chatMessage, string nameOfUserWhoTyped = "", int playerWhoSent = -1, bool dontRepeat = false)
    {
        ChatMessageHistory.Add(nameOfUserWhoTyped + ": " + chatMessage);
        chatText.text = string.Join("\n", ChatMessageHistory);
    }
    public void PingHUDElement(HUDElement element, float delay = 2f, float startAlpha = 1f, float endAlpha = 0.2f) { }
    public void SubmitChat_performed(UnityEngine.InputSystem.InputAction.CallbackContext context) { }
    public void AssignNodeToUIElement(ScanNodeProperties node) { }
    public void UpdateScanNodes(PlayerControllerB playerScript) { }
    public void HelmetCondensationDrops() { }
}

public class QuickMenuManager : MonoBehaviour
{
    public bool isMenuOpen;
    public GameObject leaveGameConfirmPanel, playerListPanel;
    public TextMeshProUGUI leaveGameClarificationText, inviteFriendsTextAlpha;
    public PlayerListSlot[] playerListSlots = new PlayerListSlot[0];
    public void Start() { }
    public void CloseQuickMenu() => isMenuOpen = false;
    public void AddUserToPlayerList(ulong steamId, string playerName, int playerObjectId) { }
}

public class MenuManager : MonoBehaviour
{
    public TextMeshProUGUI versionNumberText;
    public bool hostingStarted;
    public void Start() { }
    public void ClickHostButton() { }
    public void StartHosting() => hostingStarted = true;
    private void LAN_HostSetLocal() { }
}

public class SaveFileUISlot : MonoBehaviour
{
    public void OnEnable() { }
}

public class KepRemapPanel : MonoBehaviour
{
    private void OnEnable() { }
}

public class Terminal : NetworkBehaviour
{
    public TerminalNodesList terminalNodes;
    public int groupCredits = 60, playerDefinedAmount, numberOfItemsInDropship;
    /// <summary>The quantity the player typed after an item's name.</summary>
    public string typedQuantity = "1";
    public List<int> orderedItemsFromTerminal = new List<int>();
    public bool orderRefused;
    /// <summary>The items the server took for the dropship.</summary>
    public int[] itemsBoughtOnServer = new int[0];
    public void Start() { }
    public void BeginUsingTerminal() { }
    public void QuitTerminal(bool syncTerminalInUse = true) { }

    public TerminalNode ParsePlayerSentence()
    {
        playerDefinedAmount = Mathf.Clamp(int.Parse(typedQuantity), 0, 10);
        return null;
    }

    /// <summary>Refuses an order that would put more than the dropship holds, else adds it to the order.</summary>
    public void LoadNewNodeIfAffordable(TerminalNode node)
    {
        int total = numberOfItemsInDropship + playerDefinedAmount;
        float fill = total / 12f;
        orderRefused = total > 12 || fill > 1f;
        for (int i = 0; !orderRefused && i < playerDefinedAmount; i++) orderedItemsFromTerminal.Add(0);
    }

    public void SyncBoughtItemsWithServer()
    {
        int[] items = orderedItemsFromTerminal.ToArray();
        if (items.Length > 12) return;
        BuyItemsServerRpc(items, groupCredits, numberOfItemsInDropship);
    }

    public void BuyItemsServerRpc(int[] boughtItems, int newGroupCredits, int numItemsInShip)
    {
        if (boughtItems.Length > 12) return;
        itemsBoughtOnServer = boughtItems;
    }
}

public class ManualCameraRenderer : NetworkBehaviour
{
    public Camera cam;
    public MeshRenderer mesh, mesh2;
    public Material offScreenMat;
    public bool currentCameraDisabled;
    public void Start() { }
    public void Update() { }
}

public class AnimatedObjectTrigger : NetworkBehaviour
{
    public Animator triggerAnimator;
    public string animationString = "";
    public bool boolValue;
    public void TriggerAnimation(PlayerControllerB playerWhoTriggered) => SetBoolOnClientOnly(!boolValue);
    public void TriggerAnimationNonPlayer(bool playSecondaryAudios = false, bool overrideBool = false, bool setBoolFalse = false) => SetBoolOnClientOnly(!boolValue);
    public void UpdateAnimClientRpc(bool setBool, bool playSecondaryAudios = false, int playerWhoTriggered = -1) => SetBoolOnClientOnly(setBool);
    public void SetBoolOnClientOnly(bool setTo) { boolValue = setTo; triggerAnimator?.SetBool(animationString, setTo); }
    public void SetBoolOnClientOnlyInverted() => SetBoolOnClientOnly(!boolValue);
}

public class ShipTeleporter : NetworkBehaviour
{
    public bool isInverseTeleporter;
    public InteractTrigger buttonTrigger;
    public Animator buttonAnimator;
    public void Awake() { }
    public void PressButtonEffects() { }
}

public class StormyWeather : MonoBehaviour
{
    public ParticleSystem staticElectricityParticle;
    public void SetStaticElectricityWarning(NetworkObject warningObject, float particleTime) => staticElectricityParticle?.Play();
    public void LightningStrike(Vector3 strikePosition, bool useTargetedObject) { }
    private void Update() { }
}

public class InteractTrigger : NetworkBehaviour
{
    public string hoverTip = "", disabledHoverTip = "";
    public bool interactable = true;
    public float cooldownTime;
    public int interactions;
    public void Interact(Transform playerTransform) => interactions++;
}

public class EntranceTeleport : NetworkBehaviour
{
    public void TeleportPlayer() { }
}

public class DoorLock : NetworkBehaviour
{
    public bool isLocked, isPickingLock;
    public InteractTrigger doorTrigger, doorTriggerB;
    private void Update() { }
    public void UnlockDoorSyncWithServer() => isLocked = false;
}

public class TriggerPointToDoor : MonoBehaviour
{
    public DoorLock pointToDoor;
}

public class DepositItemsDesk : NetworkBehaviour
{
    public InteractTrigger triggerScript;
    private void Start() { }
}

public class StartMatchLever : NetworkBehaviour
{
    public void StartGame() { }
}

public class HangarShipDoor : NetworkBehaviour
{
    public bool doorsClosedAnimation, buttonsEnabled = true;
    public void PlayDoorAnimation(bool closed) => doorsClosedAnimation = closed;
    public void SetDoorButtonsEnabled(bool doorButtonsEnabled) => buttonsEnabled = doorButtonsEnabled;
}

public class ItemDropship : NetworkBehaviour { }

public class ItemCharger : NetworkBehaviour
{
    public AudioSource zapAudio;
}

public class SoundManager : NetworkBehaviour
{
    public AudioSource highAction1, highAction2, heartbeatSFX, lowAction, musicSource, tempAudio1, ringingEarAudio;
    public AudioClip[] DaytimeMusic = new AudioClip[0], EveningMusic = new AudioClip[0];
    public void Start() { }
    public void SetEarsRinging(float ringingEarsTime) => ringingEarAudio?.Play();
    public void SetFearAudio() { highAction1.volume = highAction2.volume = heartbeatSFX.volume = lowAction.volume = 1f; }
    public void PlayRandomOutsideMusic(bool eveningMusic = false) => musicSource?.Play();
}

public class DeadBodyInfo : MonoBehaviour
{
    public Transform attachedTo;
}

public class SetLineRendererPoints : MonoBehaviour { }

public class GrabbableObject : NetworkBehaviour
{
    public Item itemProperties;
    public bool grabbableToEnemies = true, isHeld, isPocketed, hasHitGround, isInShipRoom, isInElevator, isBeingUsed;
    public int scrapValue;
    public Vector3 originalScale = Vector3.one;
    public PlayerControllerB playerHeldBy;
    public PlayerControllerB previousPlayerHeldBy;
    public Battery insertedBattery = new Battery(false, 1f);
    public float useCooldown, currentUseCooldown;
    public virtual void Start() { }
    public virtual void Update() { }
    public void SetScrapValue(int setValueTo)
    {
        scrapValue = setValueTo;
        ScanNodeProperties node = GetComponentInChildren<ScanNodeProperties>();
        if (node != null) node.subText = $"Value: ${setValueTo}";
    }
    public virtual void DiscardItem() { isHeld = false; previousPlayerHeldBy = playerHeldBy; playerHeldBy = null; }
    public virtual void EquipItem() { isPocketed = false; }
    public virtual void PocketItem() { isPocketed = true; }
    public virtual void GrabItem() { isHeld = true; }
    public void OnHitGround() => hasHitGround = true;
    public void UseItemOnClient(bool buttonDown = true) => ItemActivate(!isBeingUsed, buttonDown);
    public virtual void ItemActivate(bool used, bool buttonDown = true) => isBeingUsed = used;
    public void SyncBatteryServerRpc(int charge) { }
}

public class FlashlightItem : GrabbableObject
{
    public int flashlightTypeID;
    public bool usingPlayerHelmetLight, changeMaterial = true;
    public Light flashlightBulb, flashlightBulbGlow;
    public MeshRenderer flashlightMesh;
    public Material bulbLight, bulbDark;
    public override void Start() { }
    public override void Update() { }
    public override void ItemActivate(bool used, bool buttonDown = true) => SwitchFlashlight(used);
    public void SwitchFlashlight(bool on) { isBeingUsed = on; if (flashlightBulb != null) flashlightBulb.enabled = on; }
    public override void EquipItem() { base.EquipItem(); usingPlayerHelmetLight = false; }
    public override void PocketItem() { base.PocketItem(); usingPlayerHelmetLight = isBeingUsed; }
    public override void DiscardItem() => base.DiscardItem();
    public void PocketFlashlightClientRpc(bool stillUsingFlashlight) => usingPlayerHelmetLight = stillUsingFlashlight;
}

public class KeyItem : GrabbableObject
{
    public override void ItemActivate(bool used, bool buttonDown = true) { }
}

public class TetraChemicalItem : GrabbableObject
{
    public bool emittingGas;
    public override void Update() { }
}

public class RagdollGrabbableObject : GrabbableObject
{
    public DeadBodyInfo ragdoll;
}

public class StunGrenadeItem : GrabbableObject
{
    public bool hasExploded, DestroyGrenade;
}

public class EnemyAI : NetworkBehaviour
{
    public Collider mainCollider;
    public bool meshEnabled = true;
    public virtual void Start() { }
    public virtual void Update() { }
    public void EnableEnemyMesh(bool enable, bool overrideDoNotSet = false) => meshEnabled = enable;
    public virtual void OnDestroy() { }
}

public class EnemyAICollisionDetect : MonoBehaviour
{
    public EnemyAI mainScript;
}

public class JesterAI : EnemyAI
{
    public AudioClip popGoesTheWeaselTheme, popUpSFX, screamingSFX, killPlayerSFX;
    public override void Start() { }
    public override void Update() { }
}

public class HoarderBugAI : EnemyAI
{
    public static List<GameObject> grabbableObjectsInMap = new List<GameObject>();
    public GrabbableObject targetItem;
    public void SetGoTowardsTargetObject(GameObject foundObject) => targetItem = foundObject.GetComponent<GrabbableObject>();
}

public class RadMechAI : EnemyAI
{
    public override void Start() { }
}

public class ButlerEnemyAI : EnemyAI
{
    public override void Start() { }
}

public class DressGirlAI : EnemyAI
{
    public bool hauntingLocalPlayer;
    public override void Update() { }
}

namespace GameNetcodeStuff
{
    public class PlayerControllerB : NetworkBehaviour
    {
        public string playerUsername = "Player";
        public ulong playerClientId;
        public GrabbableObject[] ItemSlots = new GrabbableObject[4];
        public GrabbableObject ItemOnlySlot, currentlyHeldObjectServer;
        public int currentItemSlot, shipTeleporterId, currentBloodIndex;
        public bool isPlayerDead, isPlayerControlled = true, inTerminalMenu, isTypingChat, isInsideFactory, isInHangarShipRoom,
            isUnderwater, isExhausted, isSprinting, isHostPlayerObject = true, isTestingPlayer, isGrabbingObjectAnimation, inSpecialInteractAnimation,
            inShockingMinigame, isHoldingObject, twoHanded, twoHandedAnimation;
        public float sprintMeter = 1f, carryWeight = 1f;
        public int health = 100;
        public Camera gameplayCamera;
        public Light helmetLight;
        public Light[] allHelmetLights = new Light[0];
        public FlashlightItem pocketedFlashlight;
        public SkinnedMeshRenderer thisPlayerModel, thisPlayerModelLOD1, thisPlayerModelArms;
        public QuickMenuManager quickMenuManager;
        public AudioSource itemAudio;
        public List<GameObject> playerBloodPooledObjects = new List<GameObject>();
        public bool nameBillboardShown;
        public int interactPresses;
        public int tertiaryUses;

        public void Start() { }
        public void Update() { }
        public void LateUpdate() { }
        public void InstantiateBloodPooledObjects() { }
        public void DamagePlayer(int damageNumber, bool hasDamageSFX = true, bool callRPC = true, CauseOfDeath causeOfDeath = CauseOfDeath.Unknown, int deathAnimation = 0, bool fallDamage = false, Vector3 force = default)
        {
            health -= damageNumber;
        }
        public int FirstEmptyItemSlot()
        {
            if (ItemSlots[currentItemSlot] == null) return currentItemSlot;
            for (int i = 0; i < ItemSlots.Length; i++) if (ItemSlots[i] == null) return i;
            return -1;
        }
        public void SwitchToItemSlot(int slot, GrabbableObject fillSlotWithItem = null)
        {
            currentItemSlot = slot;
            currentlyHeldObjectServer = slot == 50 ? ItemOnlySlot : ItemSlots[slot];
        }
        public void ChangeHelmetLight(int lightNumber, bool enable = true)
        {
            helmetLight = allHelmetLights[lightNumber];
            helmetLight.enabled = enable;
        }
        public void DespawnHeldObject() { }
        public void DestroyItemInSlotAndSync(int itemSlot) => DestroyItemInSlot(itemSlot);
        public void DestroyItemInSlot(int itemSlot)
        {
            if (itemSlot == 50) ItemOnlySlot = null; else ItemSlots[itemSlot] = null;
        }
        public void DiscardHeldObject(bool placeObject = false, NetworkObject parentObjectTo = null, Vector3 placePosition = default, bool matchRotationOfParent = true) { }
        public void GrabObjectClientRpc(bool grabValidated, NetworkObjectReference grabbedObject) { }
        public void PlaceObjectClientRpc(NetworkObjectReference parentObjectReference, Vector3 placePositionOffset, bool matchRotationOfParent, NetworkObjectReference grabbedObject) { }
        public void ThrowObjectClientRpc(bool droppedInElevator, bool droppedInShipRoom, Vector3 targetFloorPosition, NetworkObjectReference grabbedObject, int floorYRot) { }
        public void DespawnHeldObjectClientRpc() { }
        public void Interact_performed(UnityEngine.InputSystem.InputAction.CallbackContext context) => interactPresses++;
        public void ActivateItem_performed(UnityEngine.InputSystem.InputAction.CallbackContext context) { }
        public void ItemTertiaryUse_performed(UnityEngine.InputSystem.InputAction.CallbackContext context) => tertiaryUses++;
        public void UseUtilitySlot_performed(UnityEngine.InputSystem.InputAction.CallbackContext context) => SwitchToItemSlot(50);
        public void ShowNameBillboard() => nameBillboardShown = true;
        public void SetFaceUnderwaterFilters()
        {
            HUDManager.Instance.UIAudio.PlayOneShot(StartOfRound.Instance.HUDSystemAlertSFX);
            HUDManager.Instance.DisplayStatusEffect("Oxygen critically low!");
        }
    }
}

public enum CauseOfDeath { Unknown }

/// <summary>Easy Save 3: save files of "key=value" lines under persistentDataPath.</summary>
public static class ES3
{
    private static string PathOf(string filePath) => System.IO.Path.Combine(Application.persistentDataPath, filePath);
    public static bool FileExists(string filePath) => System.IO.File.Exists(PathOf(filePath));
    /// <summary>
    /// Writes key=value text formatted with the invariant culture; Easy Save 3 stores values in its
    /// own JSON-based format, so its files look different.
    /// </summary>
    public static void Save<T>(string key, T value, string filePath)
    {
        var lines = new List<string>();
        if (FileExists(filePath)) lines.AddRange(System.IO.File.ReadAllLines(PathOf(filePath)));
        lines.RemoveAll(line => line.StartsWith(key + "="));
        lines.Add(key + "=" + System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
        System.IO.File.WriteAllLines(PathOf(filePath), lines);
    }
}

namespace Dissonance
{
    public class DissonanceComms : MonoBehaviour
    {
        /// <summary>
        /// Plain fields here; in Dissonance these are properties whose setters switch the capture
        /// microphone and stop or resume sending voice.
        /// </summary>
        public string MicrophoneName;
        public bool IsMuted;
        /// <summary>
        /// Does nothing here; in Dissonance this restarts microphone capture so that the current
        /// MicrophoneName takes effect.
        /// </summary>
        public void ResetMicrophoneCapture() { }
    }
}
