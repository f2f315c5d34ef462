// Stand-in for the LethalConfig mod (assembly LethalConfig): the patch that adds its button to the
// main menu, and the menu helper that writes the button's label.
using TMPro;
using UnityEngine;

namespace LethalConfig.Patches
{
    internal static class MenuManagerPatches
    {
        private static void InjectToMainMenu()
        {
            GameObject mainButtons = GameObject.Find("Canvas/MenuContainer/MainButtons");
            if (mainButtons != null) Utils.MenusUtils.InjectMenu(mainButtons.transform);
        }
    }
}

namespace LethalConfig.Utils
{
    internal static class MenusUtils
    {
        internal static void InjectMenu(Transform mainButtonsTransform)
        {
            var button = new GameObject("LethalConfigButton", typeof(RectTransform), typeof(TextMeshProUGUI));
            button.transform.SetParent(mainButtonsTransform, false);
            button.GetComponent<TextMeshProUGUI>().text = "> LethalConfig";
        }
    }
}
