/*
 * Keeps the attack and build buttons in step with GameManagerClient. While enabled, it copies
 * GetCanAttack and GetCanBuild into the buttons' interactable flags every frame; server SetCanMove
 * commands change those flags.
 */
using UnityEngine;
using UnityEngine.UI;

public class MovePanelScriptClient : MonoBehaviour
{                
    [SerializeField]
    private Button attackButton;
    [SerializeField]
    private Button buildButton;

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
            attackButton.interactable = GameManagerClient.Instance.GetCanAttack();
            buildButton.interactable = GameManagerClient.Instance.GetCanBuild();
        }
    }
}
