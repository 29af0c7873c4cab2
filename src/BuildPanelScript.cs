/*
 * Sets which build options a player may pick each time the build panel appears, reading that
 * player's counts from GameManager via the RPSPanelScript above it.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildPanelScript : MonoBehaviour
{
    [SerializeField] private Button weaponButton;
    [SerializeField] private Button structureButton;

    private void OnEnable()
    {
        // The weapon button is off at two or more weapons or at one or fewer structures; e.g. 1
        // weapon and 3 structures leaves it on.
        if (
            GameManager.Instance
                .GetCurrentWeaponIndex(GetComponentInParent<RPSPanelScript>().GetPlayerIndex()) >= 2
            || GameManager.Instance
                .GetCurrentStructureIndex(GetComponentInParent<RPSPanelScript>().GetPlayerIndex()) <= 1)
        {
            weaponButton.interactable = false;
        }
        else
        {
            weaponButton.interactable = true;
        }

        // Five or more structures turns the structure button off.
        if (
            GameManager.Instance
                .GetCurrentStructureIndex(GetComponentInParent<RPSPanelScript>().GetPlayerIndex()) >= 5)
        {
            structureButton.interactable = false;
        }
        else
        {
            structureButton.interactable = true;
        }
    }
}
