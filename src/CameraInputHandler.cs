/*
 * Drives a Cinemachine free-look camera from look input. Select and cancel events from
 * InputManager turn canLook on and off, but a select that hits UI is ignored. Update adds scaled
 * look input to both orbit axes each frame while canLook is set. canLook starts true, and
 * disabling the component unsubscribes and returns the orbit to its starting position.
 */
using System;
using System.Collections.Generic;
using Cinemachine;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CameraInputHandler : MonoBehaviour
{
    [SerializeField] private bool canLook = true;
    [SerializeField] private bool invertX;
    [SerializeField] private bool invertY;
    [SerializeField] private float Xsensitivity = 0.5f;
    [SerializeField] private float Ysensitivity = 0.5f;

    private float defaultXsensitivity = 6;
    private float defaultYsensitivity = 0.024f;
    private CinemachineFreeLook cinemachineFreeLook;
    [SerializeField] private GraphicRaycaster raycaster;
    PointerEventData clickData;
    List<RaycastResult> clickResults;



    private void Awake()
    {
        cinemachineFreeLook = GetComponent<CinemachineFreeLook>();

        // Inversion is folded into the base multipliers once here, so changing invertX or invertY
        // after Awake has no effect.
        defaultXsensitivity = invertX ? -defaultXsensitivity : defaultXsensitivity;
        defaultYsensitivity = invertY ? -defaultYsensitivity : defaultYsensitivity;
    }

    private void OnEnable()
    {
        InputManager.Instance.OnSelect += Instance_OnSelect;
        InputManager.Instance.OnSelectCancelled += Instance_OnSelectCancelled;

        // Rebuilt on every enable because OnDisable sets clickData to null.
        clickData = new PointerEventData(EventSystem.current);
        clickResults = new List<RaycastResult>();
    }

    private void OnDisable()
    {
        InputManager.Instance.OnSelect -= Instance_OnSelect;
        InputManager.Instance.OnSelectCancelled -= Instance_OnSelectCancelled;
        clickData = null;
        clickResults.Clear();

        Reset();
    }

    private bool IsClickedOnUI()
    {
        clickData.position = InputManager.Instance.GetPointerPosition();
        clickResults.Clear();
        raycaster.Raycast(clickData, clickResults);
        if (clickResults.Count > 0)
        {
            return true;

        }

        return false;
    }

    private void Instance_OnSelect(object sender, EventArgs e)
    {
        // A select that lands on this raycaster's UI leaves canLook unchanged, so pressing a
        // button does not start rotating the camera.
        if (IsClickedOnUI()) { return; }

        canLook = true;
    }

    private void Instance_OnSelectCancelled(object sender, EventArgs e)
    {
        canLook = false;
    }

    private void Update()
    {
        Vector2 inputXY = InputManager.Instance.GetLookVectorNormalized();

        if (canLook)
        {
            // With the defaults, a full right input of x = 1 adds 6 × 0.5 = 3 to the X axis every
            // frame, and y = 1 adds 0.024 × 0.5 = 0.012 to the Y axis; the step is per frame and
            // is not scaled by time.
            cinemachineFreeLook.m_XAxis.Value += inputXY.x * defaultXsensitivity * Xsensitivity;
            cinemachineFreeLook.m_YAxis.Value += inputXY.y * defaultYsensitivity * Ysensitivity;
        }
    }

    public void SetXsensitivity(float sensitivity)
    {
        Xsensitivity = sensitivity;
    }

    public void SetYsensitivity(float sensitivity)
    {
        Ysensitivity = sensitivity;
    }

    private void Reset()
    {
        cinemachineFreeLook.m_XAxis.Value = 0;
        cinemachineFreeLook.m_YAxis.Value = 0.5f;
    }

}
