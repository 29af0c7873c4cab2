/*
 * Enables target choices against the opponent, at index 1 minus this player's, each time the
 * target panel appears.
 */
using UnityEngine;
using UnityEngine.UI;

public class TargetPanelScript : MonoBehaviour
{
    [SerializeField] private Button weaponButton;
    [SerializeField] private Button structureButton;

    private void OnEnable()
    {
        // Weapons can be targeted only if the opponent has at least one.
        if (
            GameManager.Instance.GetCurrentWeaponIndex(1-GetComponentInParent<RPSPanelScript>().GetPlayerIndex()) <= 0
            )
        {
            weaponButton.interactable = false;
        }
        else
        {
            weaponButton.interactable = true;
        }

        // Structures are off only when the opponent's flag count reads below zero.
        if (
            GameManager.Instance.GetCurrentFlagIndex(1-GetComponentInParent<RPSPanelScript>().GetPlayerIndex()) < 0
            )
        {
            structureButton.interactable = false;
        }
        else
        {
            structureButton.interactable = true;
        }
    }
}
