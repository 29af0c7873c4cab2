/*
 * Wraps the generated InputActions Player map as a shared instance: it enables the map on Awake,
 * forwards Select press and release as OnSelect and OnSelectCancelled, and exposes look direction
 * and pointer position for polling. OnDestroy removes the subscriptions and disables the map.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;

[DefaultExecutionOrder(-1)]
public class InputManager : MonoBehaviour
{
    public static InputManager Instance { get; private set; }

    public event EventHandler OnSelect;
    public event EventHandler OnSelectCancelled;

    private InputActions inputActions;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        inputActions = new InputActions();
        inputActions.Player.Enable();
        inputActions.Player.Select.performed += Select_performed;
        inputActions.Player.Select.canceled += Select_canceled;
    }

    private void OnDestroy()
    {
        inputActions.Player.Select.performed -= Select_performed;
        inputActions.Player.Select.canceled -= Select_canceled;
        inputActions.Player.Disable();
    }

    private void Select_performed(InputAction.CallbackContext obj)
    {
        OnSelect?.Invoke(this, EventArgs.Empty);
    }


    private void Select_canceled(InputAction.CallbackContext obj)
    {
        OnSelectCancelled?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Normalizing gives unit length whatever the input magnitude; a zero input stays zero.
    /// </summary>
    public Vector2 GetLookVectorNormalized()
    {
        return inputActions.Player.Look.ReadValue<Vector2>().normalized;
    }

    public Vector3 GetPointerPosition()
    {
        // Returned as a Vector3 with z set to 0.
        Vector2 mousePos = inputActions.Player.Position.ReadValue<Vector2>();
        return new Vector3(mousePos.x, mousePos.y, 0);
    }
}
