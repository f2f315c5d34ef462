/*
 * Drives the plug-in's HUD, chat, menu, terminal, tip and scan-node changes against a small game
 * world built by the World helpers. Each test resets that world, builds a round and a HUD, and
 * calls Start or another patched game method by hand. It then checks the active state, text,
 * colour or position left on the UI objects. Any UI object a patch looks up by path must exist
 * before the method that runs the patch is called. Tests that change a setting or a shared config
 * value put it back in a finally block.
 */
using System.Linq;
using TMPro;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace NicheTweaks.Tests;

/// <summary>UI jobs J28–J51.</summary>
[Collection("Plugin")]
public class UiTests
{
    /// <summary>
    /// xUnit creates a new instance for every test, so the world is reset before each one.
    /// </summary>
    public UiTests() => World.Reset();

    /// <summary>
    /// The round is built before the HUD, and Start is called explicitly because nothing runs the
    /// object's lifecycle here. Start is where most of the HUD changes checked below are applied.
    /// </summary>
    private static (HUDManager hud, StartOfRound round) StartHud()
    {
        StartOfRound round = World.Round();
        HUDManager hud = World.Hud();
        hud.Start();
        return (hud, round);
    }

    [Fact]
    public void J28_HudStartHidesTheClockAndLeavingEarlyIcon()
    {
        var (hud, _) = StartHud();
        Assert.False(hud.clockNumber.transform.parent.gameObject.activeSelf);
        Assert.False(hud.shipLeavingEarlyIcon.gameObject.activeSelf);
    }

    [Fact]
    public void J29_DeathScreenGetsAClockThatFollowsTheHudClockOnOneLine()
    {
        // The spectate object must exist before the HUD starts, because the clone is created under
        // it during Start.
        GameObject spectate = World.Path("Systems/UI/Canvas/DeathScreen/SpectateUI");
        var (hud, _) = StartHud();
        Transform clone = spectate.transform.Find("LordaVex.NicheTweaks.DeathScreenClock");
        Assert.NotNull(clone);
        Assert.True(clone.gameObject.activeSelf);
        hud.clockNumber.text = "9:30\nPM";
        hud.SetClock(0.5f, 18f);
        // The HUD text was "9:30\nPM", and the clone shows "9:30 PM": it takes the HUD clock's
        // text after SetClock, with the line break turned into a space.
        Assert.Equal("9:30 PM", clone.GetComponent<TextMeshProUGUI>().text);
    }

    [Fact]
    public void J30_HudStartHidesEveryPieceOfTheChat()
    {
        var (hud, _) = StartHud();
        Transform chat = hud.chatText.transform.parent;
        // Every child of the chat's parent is checked, not just the chat text, so a new chat piece
        // added by the game would also have to be hidden.
        Assert.All(Enumerable.Range(0, chat.childCount), i => Assert.False(chat.GetChild(i).gameObject.activeSelf));
    }

    [Fact]
    public void J31_ChatMessagesGetABlueColonAndBalancedColours()
    {
        var (hud, round) = StartHud();
        round.allPlayerScripts[2].playerUsername = "Bob";
        for (int i = 0; i < 5; i++) hud.AddChatMessage($"line {i}", "Ann", 1);
        hud.AddChatMessage("hi [playerNum2] <color=#00ff00>green", "Ann", 1);
        hud.AddChatMessage("hi [playerNum2] <color=#00ff00>green", "Ann", 1, dontRepeat: true);
        Assert.Equal(4, hud.ChatMessageHistory.Count);
        // "[playerNum2]" is replaced with the username in slot 2. The message's unclosed colour
        // tag gets a closing tag, so the wrapping tag still closes correctly.
        Assert.Equal("<color=#FF0000>Ann</color><color=#7069ff>: </color><color=#FFFF00>hi Bob <color=#00ff00>green</color></color>", hud.ChatMessageHistory[^1]);
        Assert.EndsWith("\n" + hud.ChatMessageHistory[^1], hud.chatText.text);
        Assert.StartsWith("\n<color=#FF0000>Ann</color><color=#7069ff>: </color><color=#FFFF00>line 2", hud.chatText.text);
    }

    [Fact]
    public void J32_J33_HudStartHidesCompassAndWeight()
    {
        var (hud, _) = StartHud();
        Assert.False(hud.compassImage.gameObject.activeSelf);
        Assert.False(hud.weightCounter.transform.parent.gameObject.activeSelf);
    }

    [Fact]
    public void J34_HandsFullTextFollowsThePresetAndDefaultLeavesItAlone()
    {
        var (hud, _) = StartHud();
        // The fixture's saved preset is BelowChat, which sets this alpha (checked to three
        // decimals) and position.
        Assert.Equal(0.366f, hud.holdingTwoHandedItem.color.a, 3);
        Assert.Equal(new Vector3(-343.9384f, -248.2916f, 24.8253f), hud.holdingTwoHandedItem.transform.localPosition);
        try
        {
            ConfigManager.HandsFullTextPresetSelection.Value = HandsFullTextPreset.DefaultNoChange;
            // A second HUD is needed because the preset is read when Start runs. With
            // DefaultNoChange, the alpha and position built by the World helpers are left
            // unchanged.
            HUDManager other = World.Hud();
            other.Start();
            Assert.Equal(1f, other.holdingTwoHandedItem.color.a);
            Assert.Equal(Vector3.zero, other.holdingTwoHandedItem.transform.localPosition);
        }
        finally { ConfigManager.HandsFullTextPresetSelection.Value = HandsFullTextPreset.BelowChat; }
    }

    [Fact]
    public void J35_LightningWarningBordersTheSlotOfTheTargetedItemAndFollowsIt()
    {
        var (hud, round) = StartHud();
        var player = round.localPlayerController;
        var item = World.Grabbable<GrabbableObject>(World.Item("Metal sheet", true));
        player.ItemSlots[2] = item;
        var storm = new GameObject("Storm").AddComponent<StormyWeather>();
        storm.staticElectricityParticle = new GameObject("Static").AddComponent<ParticleSystem>();

        storm.SetStaticElectricityWarning(item.GetComponent<NetworkObject>(), 1f);
        // Find returns null if no border was cloned into that slot's frame, and reading gameObject
        // on null throws. So slot 1 passing shows that every slot gets a border and that unused
        // ones stay inactive.
        GameObject Border(int slot) => hud.itemSlotIconFrames[slot].transform.Find("LightningBorder(Clone)").gameObject;
        Assert.True(Border(2).activeSelf);
        // While the border is shown, the slot's own frame image is disabled.
        Assert.False(hud.itemSlotIconFrames[2].enabled);
        Assert.False(Border(1).activeSelf);

        player.ItemSlots[2] = null;
        player.ItemSlots[0] = item;
        // Switching slots is what makes the border move to the item's new slot and turns the old
        // slot's frame back on.
        player.SwitchToItemSlot(0);
        Assert.True(hud.itemSlotIconFrames[2].enabled);
        Assert.False(Border(2).activeSelf);
        Assert.True(Border(0).activeSelf);

        // A strike ends the warning: the border is hidden and the frame image is shown again.
        storm.LightningStrike(Vector3.zero, true);
        Assert.False(Border(0).activeSelf);
        Assert.True(hud.itemSlotIconFrames[0].enabled);
    }

    [Fact]
    public void J36_HudStartHidesTheItemSlotFades()
    {
        var (hud, _) = StartHud();
        // The true argument includes inactive objects; without it, the hidden fades would not be
        // found at all.
        var fades = hud.Inventory.canvasGroup.GetComponentsInChildren<Transform>(true).Where(t => t.name == "fadeIcon").ToArray();
        Assert.Equal(4, fades.Length);
        Assert.All(fades, t => Assert.False(t.gameObject.activeSelf));
    }

    [Fact]
    public void J37_TerminalHidesTheHudAndShowsOnlyWhatItHid()
    {
        var (hud, _) = StartHud();
        GameObject playerInfo = World.Path("Systems/UI/Canvas/IngamePlayerHUD/PlayerInfo(Clone)");
        // The text field is hidden before the terminal opens, so it checks that quitting restores
        // only what the terminal itself hid.
        hud.chatTextField.gameObject.SetActive(false);
        hud.chatText.gameObject.SetActive(true);
        var terminal = new GameObject("Terminal").AddComponent<Terminal>();
        terminal.BeginUsingTerminal();
        Assert.False(playerInfo.activeSelf);
        Assert.False(hud.chatText.gameObject.activeSelf);
        Assert.False(hud.Inventory.canvasGroup.gameObject.activeSelf);
        terminal.QuitTerminal();
        Assert.True(playerInfo.activeSelf);
        Assert.True(hud.Inventory.canvasGroup.gameObject.activeSelf);
        Assert.False(hud.chatTextField.gameObject.activeSelf);
    }

    [Fact]
    public void J38_LookingUpOutsideInFloodedWeatherFogsTheVisor()
    {
        var (hud, round) = StartHud();
        round.currentLevel.currentWeather = LevelWeatherType.Flooded;
        Transform camera = round.localPlayerController.gameplayCamera.transform;
        // A pitch of 0 looks straight ahead. In Unity a negative rotation around X tilts the view
        // up, so -80 looks almost straight up.
        camera.rotation = Quaternion.Euler(0f, 0f, 0f);
        hud.HelmetCondensationDrops();
        Assert.False(hud.increaseHelmetCondensation);
        camera.rotation = Quaternion.Euler(-80f, 0f, 0f);
        hud.HelmetCondensationDrops();
        Assert.True(hud.increaseHelmetCondensation);
    }

    [Fact]
    public void J39_J40_QuitConfirmationIsRecoloured()
    {
        var menu = World.Round().localPlayerController.quickMenuManager;
        menu.Start();
        // The confirm panel and its Quit highlight take the same colour. The clarification text
        // takes a separate, fully opaque one.
        var highlight = new Color(1f, 0.431f, 0f, 0.49f);
        Assert.Equal(highlight, menu.leaveGameConfirmPanel.GetComponent<Image>().color);
        Assert.Equal(highlight, menu.leaveGameConfirmPanel.transform.Find("Quit (2)/SelectionHighlight").GetComponent<Image>().color);
        Assert.Equal(new Color(1f, 0.5647f, 0f, 1f), menu.leaveGameClarificationText.color);
    }

    [Fact]
    public void J41_J43_MainMenuHidesJoinAndCreditsAndRestacksTheRest()
    {
        string[] names = ["HostButton", "JoinACrew", "StartLAN", "SettingsButton", "Credits", "QuitButton"];
        // The y values are set by hand so that the new layout of the remaining buttons can be
        // checked.
        float[] ys = [100f, 80f, 70f, 60f, 40f, 20f];
        for (int i = 0; i < names.Length; i++)
            ((RectTransform)World.Path("Canvas/MenuContainer/MainButtons/" + names[i], typeof(RectTransform)).transform).anchoredPosition = new Vector2(5f, ys[i]);
        new GameObject("MenuManager").AddComponent<MenuManager>().Start();
        Transform buttons = GameObject.Find("Canvas/MenuContainer/MainButtons").transform;
        float Y(string name) => ((RectTransform)buttons.Find(name)).anchoredPosition.y;
        Assert.False(buttons.Find("JoinACrew").gameObject.activeSelf);
        Assert.False(buttons.Find("StartLAN").gameObject.activeSelf);
        Assert.False(buttons.Find("Credits").gameObject.activeSelf);
        // After three buttons are hidden, the other three take the three lowest of the original y
        // values (60, 40, 20) and keep their order from top to bottom.
        Assert.Equal([60f, 40f, 20f], new[] { Y("HostButton"), Y("SettingsButton"), Y("QuitButton") });
    }

    [Fact]
    public void J42_QuickMenuHidesEveryInviteButton()
    {
        var menu = World.Round().localPlayerController.quickMenuManager;
        // One invite button sits under the quick menu and the other at a fixed scene path. Both
        // must exist before Start, which hides them.
        GameObject invite = World.Child(menu.transform, "InvitePlayers", typeof(RectTransform));
        GameObject other = World.Path("Systems/UI/InvitePlayers");
        menu.Start();
        Assert.False(invite.activeSelf);
        Assert.False(other.activeSelf);
    }

    [Fact]
    public void J44_HostScreenCallsFriendsOnlyPrivate()
    {
        var label = World.Path("Canvas/MenuContainer/LobbyHostSettings/HostSettingsContainer/LobbyHostOptions/OptionsNormal/Private/Text (TMP)", typeof(RectTransform), typeof(TextMeshProUGUI));
        // The label starts as "Friends only", and opening the host screen changes it to "Private".
        // The full label path must already exist.
        label.GetComponent<TextMeshProUGUI>().text = "Friends only";
        new GameObject("MenuManager").AddComponent<MenuManager>().ClickHostButton();
        Assert.Equal("Private", label.GetComponent<TextMeshProUGUI>().text);
    }

    [Fact]
    public void J45_ControlTipsAreFadedOut()
    {
        var (hud, _) = StartHud();
        // The tips are faded with each line's canvas group alpha rather than deactivated.
        Assert.All(hud.controlTipLines, tip => Assert.Equal(0f, tip.GetComponent<CanvasGroup>().alpha));
    }

    [Fact]
    public void J46_UtilityIconTakesItsFramesSize()
    {
        var (hud, _) = StartHud();
        // The utility slot icon is resized to a 40 by 40 size.
        Assert.Equal(new Vector2(40, 40), hud.itemOnlySlotIcon.rectTransform.sizeDelta);
    }

    [Fact]
    public void J47_RoundStartListsItemNamesAndTipsUseTheRenames()
    {
        var (hud, round) = StartHud();
        Item mug = World.Item("Mug", true);
        // The prefab's scan node header is the text that round start records next to the item
        // name.
        mug.spawnPrefab = World.Grabbable<GrabbableObject>(World.Item("Mug"), "").gameObject;
        mug.spawnPrefab.GetComponentInChildren<ScanNodeProperties>().headerText = "Mug of coffee";
        round.allItemsList.itemsList.Add(mug);
        round.Start();
        // Round start builds the "name = scan header" list from allItemsList and writes it to the
        // config file as well.
        Assert.Equal("Mug = Mug of coffee", ConfigManager.AllItemNamesList.Value);
        Assert.Contains("Autogenerated item and scan node default text list = Mug = Mug of coffee", System.IO.File.ReadAllText(((BepInEx.Configuration.ConfigEntryBase)ConfigManager.AllItemNamesList).ConfigFile.ConfigFilePath));

        hud.ChangeControlTipMultiple(["Drop Mug : [G]", "Use : [LMB]"], true, mug);
        // "Mug" inside the tip is replaced with a configured rename, so the rename list can differ
        // from the scan header recorded above.
        Assert.Equal("Drop Coffee mug : [G]", hud.controlTipLines[0].text);
        hud.ChangeControlTipMultiple(["Drop Stun grenade : [G]", "Pull pin : [LMB]"], true, World.Item("Stun grenade"));
        // For the grenade, the second tip line is rewritten as "Use <item name>" instead of the
        // game's own action text.
        Assert.Equal("Use Stun grenade : [LMB]", hud.controlTipLines[1].text);
    }

    [Fact]
    public void J48_ScanNodeOverridesSetTypesAndIgnoreBadEntries()
    {
        var snail = World.Grabbable<GrabbableObject>(World.Item("SnailCatRe"));
        Item bolt = World.Item("Big bolt");
        bolt.spawnPrefab = World.Grabbable<GrabbableObject>(World.Item("BoltPrefab")).gameObject;
        var odd = World.Grabbable<GrabbableObject>(World.Item("Odd"));
        odd.GetComponentInChildren<ScanNodeProperties>().nodeType = 1;
        string saved = ConfigManager.ScanNodeOverrides.Value;
        try
        {
            // The list holds two valid entries and three bad ones: an out-of-range type, a type
            // that is not a number, and an empty name. The overrides are applied when
            // GameNetworkManager starts.
            ConfigManager.ScanNodeOverrides.Value = "SnailCatRe:1, Big bolt:2, Odd:5, Odd:x, :0";
            GameNetworkManager.Instance.Start();
        }
        finally { ConfigManager.ScanNodeOverrides.Value = saved; }
        Assert.Equal(1, snail.GetComponentInChildren<ScanNodeProperties>().nodeType);
        // The entry names the Item, so it is the spawn prefab's scan node that changes.
        Assert.Equal(2, bolt.spawnPrefab.GetComponentInChildren<ScanNodeProperties>().nodeType);
        // Both bad "Odd" entries are ignored, so the node keeps the type set on it earlier.
        Assert.Equal(1, odd.GetComponentInChildren<ScanNodeProperties>().nodeType);
    }

    [Fact]
    public void J49_OnlyWarningTipsAreShown()
    {
        var (hud, _) = StartHud();
        hud.DisplayTip("Tip", "body");
        // A tip that is not a warning is suppressed and leaves the header empty.
        Assert.Equal("", hud.tipsPanelHeader.text);
        hud.DisplayTip("Warning", "body", isWarning: true);
        Assert.Equal("Warning", hud.tipsPanelHeader.text);
    }

    [Fact]
    public void J50_LowOxygenPlaysNoAlertAndShowsNoStatus()
    {
        var (hud, round) = StartHud();
        round.localPlayerController.SetFaceUnderwaterFilters();
        // UIAudio here records each clip it is asked to play, so an empty list means no alert was
        // played.
        Assert.Empty(hud.UIAudio.played);
        Assert.Equal("", hud.statusEffectText.text);
    }

    [Fact]
    public void J51_EmptyScanSubtextIsBlankedAndItsBoxHiddenUntilItHasContent()
    {
        var (hud, _) = StartHud();
        var element = (RectTransform)World.Child(null, "ScanElement", typeof(RectTransform)).transform;
        World.Text<TextMeshProUGUI>(element, "Header", "Bolt");
        var subText = World.Text<TextMeshProUGUI>(element, "SubText", "Value: $0");
        GameObject box = World.Child(element, "SubTextBox", typeof(RectTransform));
        // The node's subtext is "Value: $0". The first update blanks the element's subtext and
        // hides its box.
        var node = World.Grabbable<GrabbableObject>(World.Item("Bolt"), "Value: $0").GetComponentInChildren<ScanNodeProperties>();
        hud.scanNodes[element] = node;
        hud.UpdateScanNodes(null);
        Assert.Equal("", subText.text);
        Assert.False(box.activeSelf);
        // After the node gets a non-zero value, the next update shows the box again.
        node.subText = "Value: $12";
        hud.UpdateScanNodes(null);
        Assert.True(box.activeSelf);
    }
}
