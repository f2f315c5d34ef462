/*
 * Builds, in code, a game world for the tests. Reset loads the scene and creates the
 * NetworkManager, a disabled butler prefab and the GameNetworkManager. The other builders create
 * players, the round, the HUD, the quick menu, items and flashlights, and fill in the references
 * between them. Round needs Reset to have run first, because it writes to
 * GameNetworkManager.Instance; FlashlightOwner calls Round and then Hud. Child, Path, Text and
 * Image handle the object hierarchy. The state they share is the static ButlerPrefab and the scene
 * itself, since Path can reuse objects that earlier calls left behind.
 */
using System.Linq;
using GameNetcodeStuff;
using TMPro;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace NicheTweaks.Tests;

/// <summary>
/// Builds the objects the game would have, on the engine stand-in. Each test starts from a fresh
/// scene (objects kept with DontDestroyOnLoad stay, as in the game) with the network host running.
/// </summary>
internal static class World
{
    /// <summary>The butler among the enemy prefabs, which GameNetworkManager.Start's tweaks expect.</summary>
    internal static ButlerEnemyAI ButlerPrefab;

    internal static void Reset()
    {
        SceneManager.LoadScene("SampleScene");
        // The NetworkManager is created before anything else, so the host and its networking exist
        // before the prefab and the GameNetworkManager are added.
        new GameObject("NetworkManager").AddComponent<NetworkManager>();
        ButlerPrefab = Butler();
        // Kept inactive so that the prefab does not run as a live enemy in the scene.
        ButlerPrefab.gameObject.SetActive(false);
        // Added last, once ButlerPrefab is assigned, so the butler already exists when
        // GameNetworkManager's Start runs.
        new GameObject("GameNetworkManager").AddComponent<GameNetworkManager>();
    }

    internal static GameObject Child(Transform parent, string name, params System.Type[] components)
    {
        // The GameObject constructor adds the given components at creation; with no types given,
        // the object holds only its Transform.
        var go = new GameObject(name, components);
        // Passing false keeps the local position and scale instead of the world ones. A null
        // parent leaves the object at the scene root, which Path relies on for its first segment.
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>Builds a path of objects ("A/B/C") from the scene root and returns the last.</summary>
    internal static GameObject Path(string path, params System.Type[] components)
    {
        Transform parent = null;
        string[] parts = path.Split('/');
        for (int i = 0; i < parts.Length; i++)
        {
            // Only the first segment is searched across the whole scene with GameObject.Find; each
            // later segment is looked up among the direct children of the previous one. For
            // example, a second call with "Systems/UI/Canvas/X" finds Systems, UI and Canvas again
            // and creates only X.
            Transform existing = parent == null ? GameObject.Find(parts[0])?.transform : parent.Find(parts[i]);
            // Intermediate objects get only a RectTransform, and the requested components go on
            // the last one. If the last object already exists, it is returned as it is, and the
            // components are not added.
            parent = existing ?? Child(parent, parts[i], i == parts.Length - 1 ? components : [typeof(RectTransform)]).transform;
        }
        return parent.gameObject;
    }

    internal static T Text<T>(Transform parent, string name, string text = "") where T : TMP_Text
    {
        // The RectTransform is listed before the text type so the object is a UI element from the
        // moment it is created.
        var t = Child(parent, name, typeof(RectTransform), typeof(T)).GetComponent<T>();
        t.text = text;
        return t;
    }

    internal static Image Image(Transform parent, string name) => Child(parent, name, typeof(RectTransform), typeof(Image)).GetComponent<Image>();

    internal static PlayerControllerB Player(ulong clientId = 0)
    {
        var go = new GameObject("Player" + clientId);
        // The owner matches the client id, so client 0's player counts as owned by the host.
        go.AddComponent<NetworkObject>().OwnerClientId = clientId;
        var player = go.AddComponent<PlayerControllerB>();
        player.playerClientId = clientId;
        player.playerUsername = "Player" + clientId;
        player.gameplayCamera = Child(go.transform, "Camera", typeof(Camera)).GetComponent<Camera>();
        // Each renderer gets its own child object, because a GameObject can hold only one Renderer
        // component.
        player.thisPlayerModel = Child(go.transform, "Model", typeof(SkinnedMeshRenderer)).GetComponent<SkinnedMeshRenderer>();
        player.thisPlayerModelLOD1 = Child(go.transform, "LOD1", typeof(SkinnedMeshRenderer)).GetComponent<SkinnedMeshRenderer>();
        player.thisPlayerModelArms = Child(go.transform, "Arms", typeof(SkinnedMeshRenderer)).GetComponent<SkinnedMeshRenderer>();
        player.itemAudio = go.AddComponent<AudioSource>();
        return player;
    }

    /// <summary>The round: StartOfRound with four players (the first is local), TimeOfDay and a level.</summary>
    internal static StartOfRound Round()
    {
        var round = new GameObject("StartOfRound").AddComponent<StartOfRound>();
        round.allPlayerScripts = [Player(0), Player(1), Player(2), Player(3)];
        // ClientPlayerList maps each client id to a player slot. The mapping here is one-to-one,
        // so client 2 is slot 2 and allPlayerScripts[2].
        for (int slot = 0; slot < 4; slot++) round.ClientPlayerList[(ulong)slot] = slot;
        round.localPlayerController = round.allPlayerScripts[0];
        QuickMenuManager quickMenu = QuickMenu();
        foreach (PlayerControllerB player in round.allPlayerScripts) player.quickMenuManager = quickMenu;
        // Relies on Reset having created the GameNetworkManager that Instance points to.
        GameNetworkManager.Instance.localPlayerController = round.localPlayerController;
        round.bloodObjectsContainer = new GameObject("Blood").transform;
        // ScriptableObjects are made with CreateInstance rather than new. The level and the item
        // list start out empty.
        round.currentLevel = ScriptableObject.CreateInstance<SelectableLevel>();
        round.allItemsList = ScriptableObject.CreateInstance<AllItemsList>();
        round.HUDSystemAlertSFX = new AudioClip { name = "Alert" };
        new GameObject("TimeOfDay").AddComponent<TimeOfDay>();
        return round;
    }

    /// <summary>The HUD as the game lays it out under Systems/UI/Canvas, with every piece the HUD tweaks touch.</summary>
    internal static HUDManager Hud()
    {
        // On a second call, the Systems/UI/Canvas chain is reused and only new children are added
        // to IngamePlayerHUD.
        Transform hudRoot = Path("Systems/UI/Canvas/IngamePlayerHUD").transform;
        // Built inactive so that the serialised fields are set before Awake runs, as in the game.
        var hudObject = new GameObject("HUDManager");
        hudObject.SetActive(false);
        var hud = hudObject.AddComponent<HUDManager>();
        hud.UIAudio = hud.gameObject.AddComponent<AudioSource>();
        Transform chat = Child(hudRoot, "Chat", typeof(RectTransform)).transform;
        hud.chatText = Text<TextMeshProUGUI>(chat, "ChatText");
        hud.chatTextField = Child(chat, "ChatTextField", typeof(RectTransform), typeof(TMP_InputField)).GetComponent<TMP_InputField>();
        hud.clockNumber = Text<TextMeshProUGUI>(Child(hudRoot, "ProfitQuota", typeof(RectTransform)).transform, "Clock", "7:00\nAM");
        hud.shipLeavingEarlyIcon = Image(hudRoot, "ShipLeavingEarlyIcon");
        hud.compassImage = Image(hudRoot, "CompassImage (1)");
        hud.weightCounter = Text<TextMeshProUGUI>(Child(hudRoot, "BottomLeftCorner", typeof(RectTransform)).transform, "Weight", "0 lb");
        hud.holdingTwoHandedItem = Text<TextMeshProUGUI>(hudRoot, "HandsFull", "[Hands full]");
        hud.statusEffectText = Text<TextMeshProUGUI>(hudRoot, "StatusEffects");
        hud.tipsPanelHeader = Text<TextMeshProUGUI>(hudRoot, "TipsHeader");
        hud.controlTipLines = [Text<TextMeshProUGUI>(hudRoot, "Tip1"), Text<TextMeshProUGUI>(hudRoot, "Tip2"), Text<TextMeshProUGUI>(hudRoot, "Tip3")];
        Transform inventory = Child(hudRoot, "Inventory", typeof(RectTransform), typeof(CanvasGroup)).transform;
        hud.Inventory.canvasGroup = inventory.GetComponent<CanvasGroup>();
        hud.itemSlotIconFrames = new Image[4];
        hud.itemSlotIcons = new Image[4];
        // Four item slots. Each frame holds an Icon, which is stored in itemSlotIcons, and a
        // fadeIcon, which no field keeps, so it can only be reached as a named child of its frame.
        for (int i = 0; i < 4; i++)
        {
            hud.itemSlotIconFrames[i] = Image(inventory, "Slot" + i);
            hud.itemSlotIcons[i] = Image(hud.itemSlotIconFrames[i].transform, "Icon");
            Image(hud.itemSlotIconFrames[i].transform, "fadeIcon");
        }
        Transform utility = Child(inventory, "UtilitySlot", typeof(RectTransform)).transform;
        hud.utilitySlotKeyText = Text<TextMeshProUGUI>(utility, "KeyText", "[Q]");
        hud.itemOnlySlotIconFrame = Image(utility, "Frame");
        // Gives the utility frame a fixed 40 by 40 size.
        hud.itemOnlySlotIconFrame.rectTransform.sizeDelta = new Vector2(40, 40);
        hud.itemOnlySlotIcon = Image(hud.itemOnlySlotIconFrame.transform, "Icon");
        hud.playerCouldRecieveTextChatAnimator = hud.gameObject.AddComponent<Animator>();
        // Turning the object on runs HUDManager's Awake, now that every field is set.
        hudObject.SetActive(true);
        return hud;
    }

    /// <summary>The quick menu with its player list (one slot per player) and quit confirmation.</summary>
    internal static QuickMenuManager QuickMenu()
    {
        var menu = new GameObject("QuickMenu").AddComponent<QuickMenuManager>();
        menu.playerListPanel = Child(menu.transform, "PlayerList", typeof(RectTransform));
        Transform list = Child(menu.playerListPanel.transform, "Image", typeof(RectTransform)).transform;
        menu.playerListSlots = new PlayerListSlot[4];
        for (int i = 0; i < 4; i++)
        {
            Transform slot = Child(list, "PlayerListSlot" + i, typeof(RectTransform)).transform;
            var slider = Child(slot, "VoiceVolumeSlider", typeof(RectTransform), typeof(Slider)).GetComponent<Slider>();
            Image(slider.transform, "Fill");
            // Only slots 0 and 1 are marked connected, so slots 2 and 3 show as disconnected even
            // though Round builds four players.
            menu.playerListSlots[i] = new PlayerListSlot { isConnected = i < 2, volumeSlider = slider, usernameHeader = Text<TextMeshProUGUI>(slot, "Name", "Player" + i) };
        }
        menu.leaveGameConfirmPanel = Child(menu.transform, "LeaveGameConfirm", typeof(RectTransform), typeof(Image));
        // Both quit buttons have a child called SelectionHighlight, so a lookup by that name alone
        // could match either one; the button has to be found first.
        Image(Child(menu.leaveGameConfirmPanel.transform, "Quit (1)", typeof(RectTransform)).transform, "SelectionHighlight");
        Image(Child(menu.leaveGameConfirmPanel.transform, "Quit (2)", typeof(RectTransform)).transform, "SelectionHighlight");
        menu.leaveGameClarificationText = Text<TextMeshProUGUI>(menu.leaveGameConfirmPanel.transform, "Clarification");
        return menu;
    }

    internal static ButlerEnemyAI Butler()
    {
        var go = new GameObject("ButlerEnemy");
        go.AddComponent<NavMeshAgent>();
        // The collider and the collision detector sit on a child, apart from the root that holds
        // the NavMeshAgent.
        Child(go.transform, "Collision", typeof(BoxCollider), typeof(EnemyAICollisionDetect));
        // The AI component is added last, so the agent and the collision child already exist when
        // it is attached.
        return go.AddComponent<ButlerEnemyAI>();
    }

    internal static Item Item(string name, bool scrap = false)
    {
        var item = ScriptableObject.CreateInstance<Item>();
        item.itemName = name;
        item.isScrap = scrap;
        // The asset's object name is set to match itemName.
        item.name = name;
        return item;
    }

    /// <summary>An item in the world, with its scan node child.</summary>
    internal static T Grabbable<T>(Item item, string subText = "") where T : GrabbableObject
    {
        var go = new GameObject(item.itemName);
        // Spawn needs the host that Reset starts; the object is spawned before the other
        // components are added.
        go.AddComponent<NetworkObject>().Spawn();
        var scan = Child(go.transform, "ScanNode", typeof(ScanNodeProperties)).GetComponent<ScanNodeProperties>();
        scan.headerText = item.itemName;
        scan.subText = subText;
        var grabbable = go.AddComponent<T>();
        grabbable.itemProperties = item;
        return grabbable;
    }

    internal static FlashlightItem Flashlight(PlayerControllerB player, int slot, int type)
    {
        // The item is named after the slot, so flashlights in different slots can be told apart.
        var light = Grabbable<FlashlightItem>(Item("Flashlight" + slot));
        light.flashlightTypeID = type;
        light.playerHeldBy = player;
        light.isHeld = true;
        light.flashlightBulb = Child(light.transform, "Bulb", typeof(Light)).GetComponent<Light>();
        light.flashlightBulbGlow = Child(light.transform, "Glow", typeof(Light)).GetComponent<Light>();
        light.flashlightMesh = Child(light.transform, "Mesh", typeof(MeshRenderer)).GetComponent<MeshRenderer>();
        // Two shared materials are set, and the lit and dark bulb materials get names that tests
        // can check against.
        light.flashlightMesh.sharedMaterials = [new Material(), new Material()];
        light.bulbLight = new Material { name = "lit" };
        light.bulbDark = new Material { name = "dark" };
        // The slot must be a valid index into the player's ItemSlots.
        player.ItemSlots[slot] = light;
        return light;
    }

    internal static PlayerControllerB FlashlightOwner()
    {
        PlayerControllerB player = Round().localPlayerController;
        // Round runs first and sets up the local player that this method returns; the HUD is built
        // next.
        Hud();
        // Three Light children under the player fill allHelmetLights, at indices 0 to 2.
        player.allHelmetLights = Enumerable.Range(0, 3).Select(i => Child(player.transform, "Helmet" + i, typeof(Light)).GetComponent<Light>()).ToArray();
        return player;
    }
}
