/*
 * Runs a two-player rock-paper-scissors round loop and each side's building state. Update polls
 * until both sides have submitted a pick through SetRPS, then raises OnRPSResult and clears the
 * picks for the next round. Each side owns lists of flag, structure and weapon objects, and a
 * current index counts how many from the front are active; build calls switch the next one on, and
 * destroy calls switch them off from the back, scaled by the other side's weapon count. Losing the
 * last flag calls EndGame, which stops the polling and shows the win panel. Player index 0 is red
 * and 1 is blue throughout.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

[DefaultExecutionOrder(-1)]
public class GameManager : MonoBehaviour
{
    public static GameManager Instance { get; private set; }

    public enum RPS
    {
        Rock,
        Paper,
        Scissors,
        Null
    }

    /// <summary>
    /// Null means that side has not submitted a pick for the current round.
    /// </summary>
    [SerializeField] private RPS redRPS = RPS.Null;
    [SerializeField] private RPS blueRPS = RPS.Null;

    public enum RPSState
    {
        RedWin,
        BlueWin,
        Draw
    }

    public class OnRPSResultEventArgs : EventArgs
    {
        public RPSState rpsState;
    }

    public event EventHandler OnEndTurn;
    public event EventHandler<OnRPSResultEventArgs> OnRPSResult;


    [Header("Red")]
    [SerializeField] private List<GameObject> redFlagList;
    /// <summary>
    /// Each current index is the count of active entries in its list, so it is also the position of
    /// the next entry to activate.
    /// </summary>
    [SerializeField] private int redCurrentFlagIndex;

    [SerializeField] private List<GameObject> redStructureList;
    [SerializeField] private int redCurrentStructureIndex;

    [SerializeField] private List<GameObject> redWeaponList;
    [SerializeField] private int redCurrentWeaponIndex;

    /// <summary>
    /// Set once every red flag is active; until then BuildRedStructure builds flags instead of
    /// structures.
    /// </summary>
    [SerializeField] private bool redIsBuildComplete;

    [Header("Blue")]
    [SerializeField] private List<GameObject> blueFlagList;
    [SerializeField] private int blueCurrentFlagIndex;

    [SerializeField] private List<GameObject> blueStructureList;
    [SerializeField] private int blueCurrentStructureIndex;

    [SerializeField] private List<GameObject> blueWeaponList;
    [SerializeField] private int blueCurrentWeaponIndex;

    [SerializeField] private bool blueIsBuildComplete;

    [SerializeField] private GameObject winPanel;
    [SerializeField] private TextMeshProUGUI winText;
    /// <summary>
    /// Once true, Update no longer checks for RPS results.
    /// </summary>
    private bool isEndGame;

    /// <summary>
    /// Only the first instance becomes Instance; DefaultExecutionOrder(-1) runs this ahead of
    /// default-order scripts that read it.
    /// </summary>
    private void Awake() {
        if (Instance == null) {
            Instance = this;
        }
    }

    private void Start() {

    }

    private void Update() {
        if (!isEndGame)
        {
            DoRPS();
        }
    }

    private void DoRPS()
    {
        // Polled every frame, so nothing happens until both sides have picked.
        if (redRPS == RPS.Null || blueRPS == RPS.Null)
        {
            return;
        }
        else
        {
            switch (CheckRPS())
            {
                case RPSState.RedWin:
                    Debug.Log("red win");
                    break;
                case RPSState.BlueWin:
                    Debug.Log("blue win");
                    break;
                case RPSState.Draw:
                    Debug.Log("draw");
                    break;
            }

            // CheckRPS is called again here and still sees the same picks, because they are
            // cleared only afterwards; clearing first would leave both Null and report a Draw.
            OnRPSResult?.Invoke(this, new OnRPSResultEventArgs
            {
                rpsState = CheckRPS()
            });

            // Clearing both picks makes the next round wait for fresh submissions.
            redRPS = RPS.Null;
            blueRPS = RPS.Null;
        }
    }


    /// <summary>
    /// Equal picks draw; the three listed pairs are red wins and every other mismatch is a blue
    /// win, e.g. red Rock against blue Paper gives BlueWin.
    /// </summary>
    private RPSState CheckRPS()
    {
        if (redRPS == blueRPS)
        {
            return RPSState.Draw;
        }
        else
        {
            if (
                (redRPS == RPS.Rock && blueRPS == RPS.Scissors) ||
                (redRPS == RPS.Paper && blueRPS == RPS.Rock) ||
                (redRPS == RPS.Scissors && blueRPS == RPS.Paper)
                )
            {
                return RPSState.RedWin;
            }
            else
            {
                return RPSState.BlueWin;
            }
        }
    }

    /// <summary>
    /// Indices other than 0 and 1 are ignored.
    /// </summary>
    public void SetRPS(int playerIndex, RPS rps)
    {
        switch (playerIndex)
        {
            case 0:
                redRPS = rps;
                break;
            case 1:
                blueRPS = rps;
                break;
        }
    }

    /// <summary>
    /// These getters return -1 for any index other than 0 or 1.
    /// </summary>
    public int GetCurrentFlagIndex(int playerIndex)
    {
        switch (playerIndex)
        {
            case 0:
                return redCurrentFlagIndex;
            case 1:
                return blueCurrentFlagIndex;
            default:
                return -1;
        }
    }

    public int GetCurrentStructureIndex(int playerIndex)
    {
        switch (playerIndex)
        {
            case 0:
                return redCurrentStructureIndex;
            case 1:
                return blueCurrentStructureIndex;
            default:
                return -1;
        }
    }

    public int GetCurrentWeaponIndex(int playerIndex)
    {
        switch (playerIndex)
        {
            case 0:
                return redCurrentWeaponIndex;
            case 1:
                return blueCurrentWeaponIndex;
            default:
                return -1;
        }
    }

    public int GetStructureListCount(int playerIndex)
    {
        switch (playerIndex)
        {
            case 0:
                return redStructureList.Count;
            case 1:
                return blueStructureList.Count;
            default:
                return -1;
        }
    }

    public void EndTurn()
    {
        OnEndTurn?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// isEndGame stops DoRPS from being polled; playerIndex names the winner, 0 red and 1 blue.
    /// </summary>
    private void EndGame(int playerIndex){
        isEndGame = true;
        winPanel.SetActive(true);
        switch (playerIndex)
        {
            case 0:
                winText.text = "RED WON!";
                break;
            case 1:
                winText.text = "BLUE WON!";
                break;
        }
    }

    /// <summary>
    /// Activates the next red flag and marks the build complete when the last one is on.
    /// </summary>
    private void BuildRedFlag()
    {
        if (redCurrentFlagIndex >= redFlagList.Count)
        {
            return;
        }
        else
        {
            redFlagList[redCurrentFlagIndex].SetActive(true);
            redCurrentFlagIndex++;
            if (redCurrentFlagIndex == redFlagList.Count)
            {
                redIsBuildComplete = true;
            }
        }
    }

    /// <summary>
    /// Does nothing once every structure is active; before that, calls go to flags until all are
    /// built, e.g. with three flags the first three calls raise flags and the fourth raises the
    /// first structure.
    /// </summary>
    public void BuildRedStructure()
    {
        if (redCurrentStructureIndex >= redStructureList.Count)
        {
            return;
        }
        else
        {
            if (redCurrentFlagIndex <= redFlagList.Count && !redIsBuildComplete)
            {
                BuildRedFlag();
            }
            else
            {
                redStructureList[redCurrentStructureIndex].SetActive(true);
                redCurrentStructureIndex++;
            }
        }
    }

    /// <summary>
    /// The first flag is never removed by decrement: at one or fewer flags it is hidden and blue is
    /// declared winner.
    /// </summary>
    private void DestroyRedFlag()
    {
        if (redCurrentFlagIndex <= 1)
        {
            redFlagList[0].SetActive(false);
            EndGame(1);
        }
        else
        {
            redCurrentFlagIndex--;
            redFlagList[redCurrentFlagIndex].SetActive(false);
        }
    }

    /// <summary>
    /// Deals one hit per blue weapon: each hit removes the newest red structure, or a red flag once
    /// no structures remain. E.g. blue has 2 weapons and red 1 structure: the first hit takes the
    /// structure, the second a flag.
    /// </summary>
    public void DestroyRedStructure()
    {
        for (int i = 0; i < blueCurrentWeaponIndex; i++)
        {
            if (redCurrentStructureIndex <= 0)
            {
                DestroyRedFlag();
                if (i >= blueCurrentWeaponIndex - 1)
                {
                    return;
                }
            }
            else
            {
                redCurrentStructureIndex--;
                redStructureList[redCurrentStructureIndex].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Activates the next red weapon unless all are already active.
    /// </summary>
    public void BuildRedWeapon()
    {
        if (redCurrentWeaponIndex >= redWeaponList.Count)
        {
            return;
        }
        else
        {
            redWeaponList[redCurrentWeaponIndex].SetActive(true);
            redCurrentWeaponIndex++;
        }
    }

    /// <summary>
    /// Removes one red weapon per blue weapon, newest first, stopping early when red has none; e.g.
    /// 3 blue weapons against 2 red leave red with 0.
    /// </summary>
    public void DestroyRedWeapon()
    {
        for (int i = 0; i < blueCurrentWeaponIndex; i++)
        {
            if (redCurrentWeaponIndex <= 0)
            {
                return;
            }
            else
            {
                redCurrentWeaponIndex--;
                redWeaponList[redCurrentWeaponIndex].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Blue methods mirror the red ones with colours swapped; their destroy counts come from red's
    /// weapon count.
    /// </summary>
    private void BuildBlueFlag()
    {
        if (blueCurrentFlagIndex >= blueFlagList.Count)
        {
            return;
        }
        else
        {
            blueFlagList[blueCurrentFlagIndex].SetActive(true);
            blueCurrentFlagIndex++;
            if (blueCurrentFlagIndex == blueFlagList.Count)
            {
                blueIsBuildComplete = true;
            }
        }
    }

    public void BuildBlueStructure()
    {
        if (blueCurrentStructureIndex >= blueStructureList.Count)
        {
            return;
        }
        else
        {
            if (blueCurrentFlagIndex <= blueFlagList.Count && !blueIsBuildComplete)
            {
                BuildBlueFlag();
            }
            else
            {
                blueStructureList[blueCurrentStructureIndex].SetActive(true);
                blueCurrentStructureIndex++;
            }
        }
    }

    /// <summary>
    /// At one or fewer flags, hides the first and declares red winner.
    /// </summary>
    private void DestroyBlueFlag()
    {
        if (blueCurrentFlagIndex <= 1)
        {
            blueFlagList[0].SetActive(false);
            EndGame(0);
        }
        else
        {
            blueCurrentFlagIndex--;
            blueFlagList[blueCurrentFlagIndex].SetActive(false);
        }
    }

    /// <summary>
    /// One hit per red weapon, taking structures first and then flags.
    /// </summary>
    public void DestroyBlueStructure()
    {
        for (int i = 0; i < redCurrentWeaponIndex; i++)
        {
            if (blueCurrentStructureIndex <= 0)
            {
                DestroyBlueFlag();
                if (i >= redCurrentWeaponIndex - 1)
                {
                    return;
                }
            }
            else
            {
                blueCurrentStructureIndex--;
                blueStructureList[blueCurrentStructureIndex].SetActive(false);
            }
        }
    }

    public void BuildBlueWeapon()
    {
        if (blueCurrentWeaponIndex >= blueWeaponList.Count)
        {
            return;
        }
        else
        {
            blueWeaponList[blueCurrentWeaponIndex].SetActive(true);
            blueCurrentWeaponIndex++;
        }
    }

    /// <summary>
    /// Removes one blue weapon per red weapon, stopping when blue has none.
    /// </summary>
    public void DestroyBlueWeapon()
    {
        for (int i = 0; i < redCurrentWeaponIndex; i++)
        {
            if (blueCurrentWeaponIndex <= 0)
            {
                return;
            }
            else
            {
                blueCurrentWeaponIndex--;
                blueWeaponList[blueCurrentWeaponIndex].SetActive(false);
            }
        }
    }
}
