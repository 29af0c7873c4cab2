/*
 * Keeps the weapon and structure target buttons in step with GameManagerClient by re-reading,
 * every frame while the panel is enabled, whether each kind of attack is allowed.
 */
using UnityEngine;
using UnityEngine.UI;

public class TargetPanelScriptClient : MonoBehaviour
{
    [SerializeField] private Button weaponButton;
    [SerializeField] private Button structureButton;
    [SerializeField] private bool shouldUpdate;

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
        if (shouldUpdate)
        {
            weaponButton.interactable = GameManagerClient.Instance.GetCanAttackWeapon();
            structureButton.interactable = GameManagerClient.Instance.GetCanAttackStructure();
        }

    }
}
