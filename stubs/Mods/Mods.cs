// Stand-ins for the other mods that the plug-in supports (each found by its GUID in the plug-in
// table). Only the members that the plug-in names; each does plainly what its name says.
using System.Collections.Generic;
using GameNetcodeStuff;
using TMPro;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace LCBetterSaves
{
    public class Plugin
    {
        public static int newSaveFileNum;
        /// <summary>How many times the save slots' names were refreshed.</summary>
        public static int refreshCount;
        public static void RefreshNameFields() => refreshCount++;
    }
}

namespace GeneralImprovements.Utilities
{
    public static class MonitorsHelper
    {
        public static TextMeshProUGUI playersAliveText;
        public static void UpdatePlayersAliveMonitors()
        {
            if (playersAliveText != null) playersAliveText.text = "PLAYERS ALIVE:\n" + StartOfRound.Instance.livingPlayers;
        }
        /// <summary>
        /// Empty in this stub; in GeneralImprovements this call recalculates the ship's scrap value
        /// and redraws the monitors that show it.
        /// </summary>
        public static void UpdateCalculatedScrapMonitors(bool force = false) { }
    }
}

namespace GeneralImprovements.Enums
{
    public enum eMonitorNames { None, SHIP_SCRAP, PLAYERS_ALIVE }
}

namespace GeneralImprovements.API
{
    public class MonitorInfo
    {
        public GeneralImprovements.Enums.eMonitorNames Assignment;
        public TextMeshProUGUI TextCanvas;
        public void QueueRender(string text) { if (TextCanvas != null) TextCanvas.text = text; }
    }

    public static class MonitorsAPI
    {
        public static readonly List<MonitorInfo> Monitors = new List<MonitorInfo>();
        public static int NumMonitorsActive => Monitors.Count;
        public static MonitorInfo GetMonitorAtIndex(int index) => Monitors[index];
    }
}

namespace ShipInventoryUpdated.Objects
{
    public class ItemData
    {
        public Item item;
        public int SCRAP_VALUE;
        public Item GetItem() => item;
    }
}

namespace ShipInventoryUpdated.Scripts
{
    using ShipInventoryUpdated.Objects;

    public static class Inventory
    {
        private static readonly List<ItemData> items = new List<ItemData>();
        public static ItemData[] Items => items.ToArray();
        public static void Add(ItemData[] data) => items.AddRange(data);
        public static void Remove(ItemData data) => items.Remove(data);
        public static void Clear() => items.Clear();
    }
}

namespace ExtendDeadline.Misc
{
    public class ExtendDeadlineBehaviour : NetworkBehaviour
    {
        public static ExtendDeadlineBehaviour Instance;
        public int costPerDay = 100;
        private void Awake() => Instance = this;
        public int GetTotalCostPerDay(int days) => costPerDay * days;
    }
}

namespace Woecust.ImmersiveVisor
{
    public class Visor : MonoBehaviour
    {
        /// <summary>True while raindrops run on the visor.</summary>
        public bool raindropsActive;

        /// <summary>Raindrops run outside in rain or storms; the bool in local 3 gates them.</summary>
        public void RaindropUpdate()
        {
            PlayerControllerB player = GameNetworkManager.Instance.localPlayerController;
            TimeOfDay timeOfDay = TimeOfDay.Instance;
            LevelWeatherType weather = timeOfDay.currentLevelWeather;
            bool rainy = !timeOfDay.insideLighting && (weather == LevelWeatherType.Rainy || weather == LevelWeatherType.Stormy);
            if (rainy) goto Rain;
            raindropsActive = false;
            return;
        Rain:
            raindropsActive = !player.isInsideFactory;
        }
    }
}

namespace ShipWindows
{
    public class WindowManager
    {
        public readonly List<WindowDefinition.AbstractWindow> spawnedWindows = new List<WindowDefinition.AbstractWindow>();
    }

    public static class ShipWindows
    {
        public static WindowManager windowManager = new WindowManager();
    }
}

namespace ShipWindows.WindowDefinition
{
    public class AbstractWindow : MonoBehaviour
    {
        public bool closed, locked;
        public void ToggleWindowShutter(bool closed, bool locked = false) { this.closed = closed; this.locked = locked; }
    }
}

namespace ShipWindows.ShutterSwitch
{
    public class ShutterSwitchBehavior : NetworkBehaviour
    {
        public static ShutterSwitchBehavior Instance;
        public static readonly int EnabledAnimatorHash = Animator.StringToHash("enabled");
        public Animator animator;
        public InteractTrigger interactTrigger;
        private void Awake() => Instance = this;
    }
}

namespace ShipWindows.Api.events
{
    public static class EventAPI
    {
        public static void AfterWindowSpawn(GameObject windowObject) { }
    }
}

namespace ReservedItemSlotCore.Data
{
    public class ReservedPlayerData
    {
        public static Dictionary<PlayerControllerB, ReservedPlayerData> allPlayerData = new Dictionary<PlayerControllerB, ReservedPlayerData>();
        public int reservedHotbarStartIndex;
        public int numReservedItemSlots;
        public bool IsReservedItemSlot(int index) => index >= reservedHotbarStartIndex && index < reservedHotbarStartIndex + numReservedItemSlots;
    }
}

namespace MoreShipUpgrades
{
    public class Plugin : BepInEx.BaseUnityPlugin { }
}

namespace MoreShipUpgrades.UpgradeComponents.Items
{
    public class MonsterSample : GrabbableObject { }
}

namespace MZCoMagicShipping.Content
{
    public class MagicShippingCrate : NetworkBehaviour
    {
        public bool everythingEnabled = true;
        public void DisableOrEnableEverythingAnimEvent(int enable) => everythingEnabled = enable != 0;
    }
}

namespace Lethal_Nuke
{
    public class NuclearBomb : GrabbableObject
    {
        public ParticleSystem nuclearParticles;
        public System.Collections.IEnumerator boomasync()
        {
            nuclearParticles.Play();
            yield break;
        }
    }
}

namespace LethalCompanyInputUtils.BindingPathEnums
{
    public enum KeyboardControl { F }
}

namespace LethalCompanyInputUtils.Api
{
    using LethalCompanyInputUtils.BindingPathEnums;

    public class InputActionMapBuilder
    {
        internal readonly InputActionAsset asset;
        internal InputActionMapBuilder(InputActionAsset asset) { this.asset = asset; }
        public InputActionBindingBuilder NewActionBinding() => new InputActionBindingBuilder(this);
    }

    public class InputActionBindingBuilder
    {
        private readonly InputActionMapBuilder map;
        private string id, name;
        private InputActionType type;
        private string path;
        internal InputActionBindingBuilder(InputActionMapBuilder map) { this.map = map; }
        public InputActionBindingBuilder WithActionId(string actionId) { id = actionId; return this; }
        public InputActionBindingBuilder WithActionType(InputActionType actionType) { type = actionType; return this; }
        public InputActionBindingBuilder WithKeyboardControl(KeyboardControl control) { path = "<Keyboard>/" + control.ToString().ToLowerInvariant(); return this; }
        public InputActionBindingBuilder WithBindingName(string bindingName) { name = bindingName; return this; }
        public void Finish() => map.asset.Add(id, new InputAction(name, type, path));
    }

    public abstract class LcInputActions
    {
        public InputActionAsset Asset { get; } = ScriptableObject.CreateInstance<InputActionAsset>();
        protected LcInputActions() => CreateInputActions(new InputActionMapBuilder(Asset));
        public virtual void CreateInputActions(in InputActionMapBuilder builder) { }
    }
}

namespace ModelReplacement
{
    public class BodyReplacementBase : MonoBehaviour
    {
        public PlayerControllerB controller;
        public GameObject replacementModelShadow;
        /// <summary>
        /// Empty in this stub, so nothing follows the player; in ModelReplacementAPI this per-frame
        /// call keeps the replacement model posed on the player's body.
        /// </summary>
        public void LateUpdate() { }
    }
}

namespace TooManyEmotes.Patches
{
    public static class ThirdPersonEmoteController
    {
        public static bool isEmoting;
        public static void OnStartCustomEmoteLocal() => isEmoting = true;
        public static void OnStopCustomEmoteLocal() => isEmoting = false;
    }
}

namespace LocalFlashlight
{
    public class LightScript : MonoBehaviour
    {
        public static bool publicFlashState;
        public void Toggle() => publicFlashState = !publicFlashState;
    }
}

namespace FirstPersonView
{
    public class LocalBodyState
    {
        public Renderer ShadowProxy;
    }

    public static class LocalBodyViewController
    {
        public static bool LocalBodyShown;
        public static Dictionary<int, LocalBodyState> States = new Dictionary<int, LocalBodyState>();
    }
}

namespace Dawn.Internal
{
    public class PlayerNameplateUI : MonoBehaviour
    {
        public TMP_Text _usernameText;
        public RawImage _image;
        public void Setup(PlayerControllerB player)
        {
            if (_usernameText != null) _usernameText.text = player.playerUsername;
        }
    }
}

namespace MoreBlood.Patches
{
    public static class MoreBloodPatcher
    {
        /// <summary>How many blood marks were left, footprints among them.</summary>
        public static int marks;
        public static void MoreBlood(Vector3 position, bool leaveFootprint) => marks++;
    }
}

namespace Dusk
{
    public class AchievementUIGetCanvas : MonoBehaviour
    {
        public GameObject popupPrefab;
        public void QueuePopup()
        {
            if (popupPrefab != null) Instantiate(popupPrefab, transform).SetActive(true);
        }
    }
}
