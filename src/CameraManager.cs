/*
 * Switches the scene cameras for a match: a free-look camera and a fixed camera toggled by a
 * button, plus one team camera for red or blue. Enabling the manager starts on the free camera
 * with the toggle button hidden. EnableRed or EnableBlue is called from
 * GameManagerClient.SetPlayer. Either one switches to the fixed view, shows the button, turns on
 * the team camera and sets the free-look X axis. isFixedCam records which of the two views is
 * active, and ToggleCameraMode uses it to pick the other one.
 */
using UnityEngine;
using Cinemachine;
using TMPro;

public class CameraManager : MonoBehaviour
{   
    // Manage The Cameras
    [SerializeField] 
    private GameObject fixedCamera;
    [SerializeField] 
    private GameObject freeCamera;
    [SerializeField]
    private GameObject redCamera;
    [SerializeField]
    private GameObject blueCamera;
    [SerializeField]
    private CinemachineFreeLook cinemachineFreeLook;

    [SerializeField]
    private bool isFixedCam;

    // Manage The Buttons
    [SerializeField]
    private TextMeshProUGUI cameraButtonText;
    [SerializeField]
    private GameObject cameraButton;

    void OnEnable()
    {
        ChangeToFreeCam();

        // The toggle stays hidden until a side is assigned through EnableRed or EnableBlue.
        cameraButton.SetActive(false);
    }

    void OnDisable()
    {
        // Neither Enable method turns off the other team's camera; both are cleared only here.
        DisableRedNBlue();

        cinemachineFreeLook.m_XAxis.Value = 0f;
        // Puts the free-look orbit back to X 0 and the middle of its 0 to 1 Y range, the same
        // heading EnableBlue uses.
        cinemachineFreeLook.m_YAxis.Value = 0.5f;
    } 

    // Button
    public void ToggleCameraMode()
    {
        if(isFixedCam)
        {
            ChangeToFreeCam();
        }
        else
        {
            ChangeToFixedCam();
        }
    }

    private void ChangeToFreeCam()
    {
        fixedCamera.SetActive(false);
        freeCamera.SetActive(true);
        cameraButtonText.text = "Free Cam";
        isFixedCam = false;
    }

    private void ChangeToFixedCam()
    {
        freeCamera.SetActive(false);
        fixedCamera.SetActive(true);
        cameraButtonText.text = "Fixed Cam";
        isFixedCam = true;
    }

    private void DisableRedNBlue()
    {
        redCamera.SetActive(false);
        blueCamera.SetActive(false);
    }

    // Start Game, Set Defualt Camera
    public void EnableRed()
    {
        ChangeToFixedCam();

        cameraButton.SetActive(true);

        redCamera.SetActive(true);

        // Red faces the opposite way from blue: X is 180 here and 0 in EnableBlue.
        cinemachineFreeLook.m_XAxis.Value = 180f;
    }

    public void EnableBlue()
    {
        ChangeToFixedCam();

        cameraButton.SetActive(true);
        
        blueCamera.SetActive(true);

        cinemachineFreeLook.m_XAxis.Value = 0f;
    }
}
