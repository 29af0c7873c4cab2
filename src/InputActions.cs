// The class that Unity's Input System generates from the game's input actions: map "Player" with
// Select (pointer press), Look (pointer delta) and Position (pointer position).
using UnityEngine.InputSystem;

public class @InputActions
{
    private readonly InputActionMap m_Player;
    private readonly InputAction m_Player_Select;
    private readonly InputAction m_Player_Look;
    private readonly InputAction m_Player_Position;

    public @InputActions()
    {
        m_Player = new InputActionMap("Player");
        m_Player_Select = m_Player.AddAction("Select", InputActionType.Button, "<Pointer>/press");
        m_Player_Look = m_Player.AddAction("Look", InputActionType.Value, "<Pointer>/delta");
        m_Player_Position = m_Player.AddAction("Position", InputActionType.Value, "<Pointer>/position");
    }

    public PlayerActions @Player => new PlayerActions(this);

    public struct PlayerActions
    {
        private readonly @InputActions m_Wrapper;
        public PlayerActions(@InputActions wrapper) { m_Wrapper = wrapper; }
        public InputAction @Select => m_Wrapper.m_Player_Select;
        public InputAction @Look => m_Wrapper.m_Player_Look;
        public InputAction @Position => m_Wrapper.m_Player_Position;
        public void Enable() => m_Wrapper.m_Player.Enable();
        public void Disable() => m_Wrapper.m_Player.Disable();
    }
}
