/*
 * Runs the rock-paper-scissors choice panel. Choice buttons call SelectRPS to record a pick and
 * unlock submit, and SubmitRPS sends that pick to GameManagerClient. The result and end-turn
 * events from the manager then swap which panel is shown. Enabling, results and end of turn all
 * pass through ResetButton, so a pick never carries over to the next round.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RPSPanelScripClient : MonoBehaviour
{
    [SerializeField] private GameManagerClient.RPS rps = GameManagerClient.RPS.Null;
    [SerializeField] private Button[] RPSButtons;
    [SerializeField] private Button submitButton;
    [SerializeField] private GameObject currentPanel;
    [SerializeField] private GameObject nextPanel;
    [SerializeField] private GameObject waitPanel;

    private void OnEnable()
    {
        GameManagerClient.Instance.OnRPSResult += Instance_OnRPSResult;
        GameManagerClient.Instance.OnEndTurn += Instance_OnEndTurn;

        currentPanel.SetActive(true);
        ResetButton();
    }

    private void OnDisable()
    {
        GameManagerClient.Instance.OnRPSResult -= Instance_OnRPSResult;
        GameManagerClient.Instance.OnEndTurn -= Instance_OnEndTurn;
    }

    private void Instance_OnEndTurn(object sender, EventArgs e)
    {
        currentPanel.SetActive(true);
        waitPanel.SetActive(false);

        ResetButton();
    }

    private void Instance_OnRPSResult(object sender, GameManagerClient.OnRPSResultEventArgs e)
    {
        currentPanel.SetActive(false);

        // Win moves on to nextPanel, Lose shows waitPanel until OnEndTurn, and Draw reshows this
        // panel for another pick. Any other string leaves this panel hidden.
        switch (e.rpsState)
        {
            case "Win":
                nextPanel.SetActive(true);
                break;
            case "Lose":
                waitPanel.SetActive(true);
                break;
            case "Draw":
                currentPanel.SetActive(true);
                break;
        }

        ResetButton();
    }

    public void SelectRPS(int rpsIndex)
    {
        // Indices follow button order: 0 Rock, 1 Paper, 2 Scissors. Any other index keeps the
        // previous pick but still enables submit.
        switch (rpsIndex)
        {
            case 0:
                rps = GameManagerClient.RPS.Rock;
                break;
            case 1:
                rps = GameManagerClient.RPS.Paper;
                break;
            case 2:
                rps = GameManagerClient.RPS.Scissors;
                break;

        }

        submitButton.interactable = true;

    }

    public void SubmitRPS()
    {
        GameManagerClient.Instance.SendRPS(rps);
    }

    public void ResetButton()
    {
        foreach (Button button in RPSButtons)
        {
            button.interactable = true;
        }

        submitButton.interactable = false;
        rps = GameManagerClient.RPS.Null;
    }
}
