// Stand-in for Unity's Input System (UnityEngine.InputSystem): actions that a host presses by key
// for one frame, and the callback context that the game's input handlers receive.
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public enum InputActionType { Value, Button, PassThrough }

    public class InputAction
    {
        private int pressedFrame = -1;
        public string name { get; }
        public InputActionType type { get; }
        public string bindingPath { get; }

        public InputAction(string name = null, InputActionType type = InputActionType.Value, string binding = null)
        {
            this.name = name; this.type = type; bindingPath = binding;
            All.Add(this);
        }

        internal static readonly List<InputAction> All = new List<InputAction>();

        /// <summary>Presses every action bound to the key ("&lt;Keyboard&gt;/f") for the current frame.</summary>
        public static void PressKey(string bindingPath)
        {
            foreach (InputAction action in All)
                if (string.Equals(action.bindingPath, bindingPath, System.StringComparison.OrdinalIgnoreCase)) action.pressedFrame = Time.frameCount;
        }

        public bool WasPressedThisFrame() => pressedFrame == Time.frameCount;

        public struct CallbackContext { }


    }
}

namespace UnityEngine.InputSystem
{
    public class InputActionAsset : ScriptableObject
    {
        internal readonly Dictionary<string, InputAction> actions = new Dictionary<string, InputAction>();
        public InputAction this[string actionNameOrId] => actions[actionNameOrId];
        public void Add(string id, InputAction action) => actions[id] = action;
    }
}
