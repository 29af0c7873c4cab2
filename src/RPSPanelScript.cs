/*
 * Drives one player's turn UI. The player picks with SelectRPS and sends the pick with SubmitRPS
 * to GameManager, which reports the round through OnRPSResult. Both panels then hide their
 * currentPanel; only the winner's panel opens nextPanel, while a draw reopens currentPanel for
 * another pick. OnEndTurn reopens currentPanel for both players, and child panels call
 * GetPlayerIndex to find whose counts to check.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RPSPanelScript : MonoBehaviour
{
    [SerializeField] private Button[] RPSButtons;
    [SerializeField] private Button submitButton;
    [SerializeField] private GameManager.RPS rps = GameManager.RPS.Null;
    public enum Player
    {
        Red,
        Blue
    }

    [SerializeField] private Player player;

    [SerializeField] private GameObject currentPanel, nextPanel;

    private void OnEnable()
    {
        GameManager.Instance.OnRPSResult += Instance_OnRPSResult;
        GameManager.Instance.OnEndTurn += Instance_OnEndTurn;
    }

    private void OnDisable()
    {
        GameManager.Instance.OnRPSResult -= Instance_OnRPSResult;
        GameManager.Instance.OnEndTurn -= Instance_OnEndTurn;
    }

    private void Instance_OnEndTurn(object sender, System.EventArgs e)
    {
        currentPanel.SetActive(true);
    }

    /// <summary>
    /// E.g. on RedWin the red panel shows nextPanel while the blue one is left with both hidden;
    /// ResetButton then makes the next round start with no pick.
    /// </summary>
    private void Instance_OnRPSResult(object sender, GameManager.OnRPSResultEventArgs e)
    {
        currentPanel.SetActive(false);
        switch (e.rpsState)
        {
            case GameManager.RPSState.RedWin:
                if (player == Player.Red)
                {
                    nextPanel.SetActive(true);
                }
                break;
            case GameManager.RPSState.BlueWin:
                if (player == Player.Blue)
                {
                    nextPanel.SetActive(true);
                }
                break;
            case GameManager.RPSState.Draw:
                currentPanel.SetActive(true);
                break;
        }
        ResetButton();
    }

    /// <summary>
    /// Index 0 is rock, 1 paper, 2 scissors; any other index keeps the earlier pick but still
    /// enables submit.
    /// </summary>
    public void SelectRPS(int rpsIndex)
    {
        switch (rpsIndex)
        {
            case 0:
                rps = GameManager.RPS.Rock;
                break;
            case 1:
                rps = GameManager.RPS.Paper;
                break;
            case 2:
                rps = GameManager.RPS.Scissors;
                break;
        }

        submitButton.interactable = true;
    }

    public void SubmitRPS()
    {
        switch (player)
        {
            case Player.Red:
                GameManager.Instance.SetRPS(0, rps);
                break;
            case Player.Blue:
                GameManager.Instance.SetRPS(1, rps);
                break;
        }
    }

    /// <summary>
    /// Re-enables all choice buttons, disables submit until a new pick, and clears the pick to
    /// Null.
    /// </summary>
    public void ResetButton(){
        foreach (var button in RPSButtons)
        {
            button.interactable = true;
        }
        submitButton.interactable = false;

        rps = GameManager.RPS.Null;
    }

    /// <summary>
    /// Red is 0 and Blue 1, matching GameManager's player index.
    /// </summary>
    public int GetPlayerIndex()
    {
        switch (player)
        {
            case Player.Red:
                return 0;
            case Player.Blue:
                return 1;
            default:
                return -1;
        }
    }
}
