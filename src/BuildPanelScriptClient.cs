/*
 * Keeps the weapon and structure build buttons in step with GameManagerClient. While this panel is
 * enabled, it copies GetCanBuildWeapon and GetCanBuildStructure into the buttons' interactable
 * flags every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildPanelScriptClient : MonoBehaviour
{                
    [SerializeField]
    private Button weaponButton;
    [SerializeField]
    private Button structureButton;

    [SerializeField]
    private bool shouldUpdate;

    private void OnEnable()
    {
        shouldUpdate = true;
    }

    private void OnDisable()
    {
        shouldUpdate = false;
    }

    private void Update()
    {
        if(shouldUpdate)
        {
            weaponButton.interactable = GameManagerClient.Instance.GetCanBuildWeapon();
            structureButton.interactable = GameManagerClient.Instance.GetCanBuildStructure();
        }
    }
}
