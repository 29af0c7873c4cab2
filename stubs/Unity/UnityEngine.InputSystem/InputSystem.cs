// Stand-in for Unity's Input System: actions and maps as the generated InputActions class calls
// them, bound to one pointer device that the host presses, moves and releases.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public enum InputActionType { Value, Button, PassThrough }

    public class InputAction
    {
        readonly string binding;

        public InputAction(string name, InputActionType type, string binding)
        {
            this.binding = binding;
        }

        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        public void Enable() => Pointer.current.bound.Add(this);
        public void Disable() => Pointer.current.bound.Remove(this);

        public TValue ReadValue<TValue>() where TValue : struct => (TValue)Pointer.current.Read(binding);

        internal void Press(bool down)
        {
            // Only an action bound to the pointer press ever raises performed or canceled in this
            // stub; in Unity a value action, such as one bound to the pointer delta, also raises
            // performed when its value changes.
            if (binding != "<Pointer>/press") return;
            (down ? performed : canceled)?.Invoke(new CallbackContext());
        }

        public struct CallbackContext { }
    }

    public class InputActionMap
    {
        readonly List<InputAction> actions = new List<InputAction>();

        public InputActionMap(string name) { }

        public InputAction AddAction(string name, InputActionType type = InputActionType.Value, string binding = null)
        {
            InputAction action = new InputAction(name, type, binding);
            actions.Add(action);
            return action;
        }

        public void Enable() { foreach (InputAction action in actions) action.Enable(); }
        public void Disable() { foreach (InputAction action in actions) action.Disable(); }
    }

    /// <summary>The pointer: its press, position and delta. The delta holds for one frame.</summary>
    public class Pointer
    {
        internal readonly List<InputAction> bound = new List<InputAction>();

        public static Pointer current { get; internal set; } = new Pointer();
        public Vector2 position { get; private set; }
        public Vector2 delta { get; internal set; }

        public void Press(Vector2 at)
        {
            position = at;
            foreach (InputAction action in bound.ToArray()) action.Press(true);
        }

        public void Move(Vector2 by)
        {
            position += by;
            delta = by;
        }

        public void Release()
        {
            foreach (InputAction action in bound.ToArray()) action.Press(false);
        }

        internal object Read(string binding) => binding == "<Pointer>/delta" ? delta : position;
    }
}
