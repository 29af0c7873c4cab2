/*
 * Enables attack and build choices each time the move panel appears, from GameManager counts for
 * this player and for the opponent at index 1 minus theirs.
 */
using UnityEngine;
using UnityEngine.UI;

public class MovePanelScript : MonoBehaviour
{
    [SerializeField] private Button attackButton;
    [SerializeField] private Button buildButton;

    private void OnEnable()
    {
        // Attack is off with no own weapons, or when the opponent's flag count reads below zero
        // and they have no weapons.
        if (
            GameManager.Instance.GetCurrentWeaponIndex(GetComponentInParent<RPSPanelScript>().GetPlayerIndex()) <= 0
            ||
            ((GameManager.Instance.GetCurrentFlagIndex(1-GetComponentInParent<RPSPanelScript>().GetPlayerIndex()) < 0)
            &&
            (GameManager.Instance.GetCurrentWeaponIndex(1-GetComponentInParent<RPSPanelScript>().GetPlayerIndex()) <= 0))
            )
        {
            attackButton.interactable = false;
        }
        else
        {
            attackButton.interactable = true;
        }

        // Build stays on unless both BuildPanelScript limits are reached, 2 weapons and 5
        // structures, when both its options would be off.
        if (
            GameManager.Instance.GetCurrentWeaponIndex(GetComponentInParent<RPSPanelScript>().GetPlayerIndex()) >= 2
            &&
            GameManager.Instance.GetCurrentStructureIndex(GetComponentInParent<RPSPanelScript>().GetPlayerIndex()) >= 5
            )
        {
            buildButton.interactable = false;
        }
        else
        {
            buildButton.interactable = true;
        }
    }
}
