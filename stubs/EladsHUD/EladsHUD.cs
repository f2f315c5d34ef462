// Stand-in for the EladsHUD mod (assembly EladsHUD): its HUD behaviour, which shows the local
// player's stamina and health, and its plug-in's detailed stamina setting.
using GameNetcodeStuff;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CustomHUD_Mono : MonoBehaviour
{
    public static CustomHUD_Mono instance;
    public TextMeshProUGUI staminaText;
    public Image staminaBar, staminaBarChangeFG;
    private int lastHealth = 100;
    private float lastHealthChange;

    /// <summary>Seconds since the health last changed; the health bar pops up while it is small.</summary>
    public float LastHealthChange => lastHealthChange;

    private void Start() => instance = this;

    public void UpdateFromPlayer(PlayerControllerB player)
    {
        int percent = Mathf.RoundToInt(player.sprintMeter * 100f);
        if (staminaText != null) staminaText.text = percent + "<size=75%><voffset=1>%</voffset></size>";
        if (staminaBar != null) staminaBar.fillAmount = player.sprintMeter;
        if (player.health < lastHealth) lastHealthChange = 0f;
        else lastHealthChange += Time.deltaTime;
        lastHealth = player.health;
    }
}

namespace CustomHUD
{
    public class Setting<T>
    {
        public T Value { get; set; }
    }

    public static class Plugin
    {
        public static Setting<bool> detailedStamina = new Setting<bool>();
    }
}
