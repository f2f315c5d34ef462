// Stand-in for the Oxygen mod (assembly Oxygen): its EladsHUD set-up, which adds the oxygen meter
// (a copy of the stamina meter) to the player info HUD.
using UnityEngine;

namespace Oxygen.General
{
    public static class OxygenInit
    {
        public static void Init_EladsHUD()
        {
            GameObject playerInfo = GameObject.Find("PlayerInfo(Clone)");
            Transform stamina = playerInfo == null ? null : playerInfo.transform.Find("Stamina");
            if (stamina == null || playerInfo.transform.Find("OxygenMeter") != null) return;
            Object.Instantiate(stamina.gameObject, playerInfo.transform).name = "OxygenMeter";
        }
    }
}
