/*
 * Holds the client's view of a match and applies the server commands that Client passes in. Each
 * team has pre-placed lists of flag, structure and weapon objects. A Build or Destroy command
 * shows or hides the object at the given index and drops a short-lived puff effect there.
 * Permission flags set from SetCanMove, SetCanBuild and SetCanAttack are stored here, and the
 * panel scripts read them every frame. Player assignment picks the team camera and shows the game
 * panel, and RPS results become Win, Lose or Draw events from this player's side. End of game and
 * connection errors show a panel, then disconnect after 3 seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

/// <summary>
/// An order of -1 runs this script before default-order scripts, so Instance is set in Awake before
/// their OnEnable calls, such as GameSceneController's, use it.
/// </summary>
[DefaultExecutionOrder(-1)]
public class GameManagerClient : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance in Awake. Client, GameSceneController and the panel scripts reach
    /// the manager through it.
    /// </summary>
    public static GameManagerClient Instance { get; private set; }

    // RED
    [Header("Red")]
    [SerializeField]
    List<GameObject> redFlagList;
    /// <summary>
    /// The server picks an object in these lists by its index, so the inspector order and count
    /// must match the server's numbering; an index past the end throws ArgumentOutOfRangeException.
    /// </summary>
    [SerializeField]
    List<GameObject> redStructureList;
    [SerializeField]
    List<GameObject> redWeaponList;

    // BLUE
    [Header("Blue")]
    [SerializeField]
    List<GameObject> blueFlagList;
    [SerializeField]
    List<GameObject> blueStructureList;
    [SerializeField]
    List<GameObject> blueWeaponList;

    // Screens
    [SerializeField]
    private GameObject errorPanel;
    [SerializeField]
    private TextMeshProUGUI errorText;
    [SerializeField]
    private GameObject winPanel;
    [SerializeField]
    private TextMeshProUGUI winText;
    /// <summary>
    /// Switched to the red or blue view when SetPlayer assigns a side.
    /// </summary>
    [SerializeField]
    private CameraManager cm;
    /// <summary>
    /// Shown by SetPlayer and hidden by Reset.
    /// </summary>
    [SerializeField]
    private GameObject gamePanel;

    // Events
    public event EventHandler OnEndTurn;

    public class OnRPSResultEventArgs : EventArgs
    {
        /// <summary>
        /// Holds "Win", "Lose" or "Draw", judged from this client's side.
        /// </summary>
        public string rpsState;
    }

    // RPS Event
    public event EventHandler<OnRPSResultEventArgs> OnRPSResult;

    // Varaibles
    [SerializeField]
    private bool canAttack;
    /// <summary>
    /// These six flags change at runtime only through SetMove, SetBuild and SetAttack, which server
    /// commands drive. Reset leaves them as they are.
    /// </summary>
    [SerializeField]
    private bool canAttackStructure;
    [SerializeField]
    private bool canAttackWeapon;
    [SerializeField]
    private bool canBuild;
    [SerializeField]
    private bool canBuildStructure;
    [SerializeField]
    private bool canBuildWeapon;

    // 0: Red, 1: Blue, 2: Null
    [SerializeField]
    Player player;
    
    private void Awake()
    {
        if (Instance == null) 
        {
            // A second manager leaves Instance pointing at the first.
            Instance = this;
        }
    }

    // RPS
    public enum RPS{
        Rock,
        Paper,
        Scissors,
        /// <summary>
        /// Null has no command, so SendRPS sends nothing for it.
        /// </summary>
        Null
    }

    public void SendRPS(RPS rps)
    {
        // Sends a Command such as "SendRPS:Paper". The outcome comes back later as a SendRPSResult
        // command and reaches HandleRPSResult.
        switch(rps)
        {
            case RPS.Rock:
                Client.Instance.SendCMD("SendRPS:Rock");
            break;
            case RPS.Paper:
                Client.Instance.SendCMD("SendRPS:Paper");
            break;
            case RPS.Scissors:
                Client.Instance.SendCMD("SendRPS:Scissors");
            break;
        }
    }

    public void HandleRPSResult(string rpsResult)
    {
        // Translates the team result into this player's view. With player Blue, "RedWin" raises
        // Lose and "BlueWin" raises Win. A player still at Null gets Lose for either win, and an
        // unrecognized string raises no event.
        switch(rpsResult)
        {
            case "RedWin":
                if(player == Player.Red)
                {
                    OnRPSResult?.Invoke(this, new OnRPSResultEventArgs{
                        rpsState = "Win"
                    });
                }
                else
                {
                    OnRPSResult?.Invoke(this, new OnRPSResultEventArgs{
                        rpsState = "Lose"
                    });
                }
                break;
            case "BlueWin":
                if(player == Player.Blue)
                {
                    OnRPSResult?.Invoke(this, new OnRPSResultEventArgs{
                        rpsState = "Win"
                    });
                }
                else
                {
                    OnRPSResult?.Invoke(this, new OnRPSResultEventArgs{
                        rpsState = "Lose"
                    });
                }                
                break;
            case "Draw":
                OnRPSResult?.Invoke(this, new OnRPSResultEventArgs{
                    rpsState = "Draw"
                });
                break;
        }
    }

    // Move List
    public void SetMove(string moveType, bool canMove)
    {
        // An unknown moveType changes nothing but is still logged.
        switch(moveType)
        {
            case "Attack":
                canAttack = canMove;
                break;
            case "Build":
                canBuild = canMove;
                break;
        }
        Debug.Log("SetMove: " + moveType + ":" + canMove.ToString());
    }

    public bool GetCanAttack()
    {
        return canAttack;
    }

    public bool GetCanBuild()
    {
        return canBuild;
    }

    // Build List    
    public void SetBuild(string buildType, bool canBuild)
    {
        // The canBuild parameter hides the field of the same name, so only canBuildWeapon or
        // canBuildStructure is written here, never the move flag.
        switch(buildType)
        {
            case "Weapon":
                canBuildWeapon = canBuild;
                break;
            case "Structure":
                canBuildStructure = canBuild;
                break;
        }
        Debug.Log("SetBuild: " + buildType + ":" + canBuild.ToString());
    }

    public bool GetCanBuildWeapon()
    {
        return canBuildWeapon;
    }

    public bool GetCanBuildStructure()
    {
        return canBuildStructure;
    }

    // Attack List    
    public void SetAttack(string attackType, bool canAttack)
    {
        // As in SetBuild, the canAttack parameter hides the field, so the move-level canAttack
        // flag is untouched.
        switch(attackType)
        {
            case "Weapon":
                canAttackWeapon = canAttack;
                break;
            case "Structure":
                canAttackStructure = canAttack;
                break;
        }
        Debug.Log("SetAttack: " + attackType + ":" + canAttack.ToString());
    }

    public bool GetCanAttackWeapon()
    {
        return canAttackWeapon;
    }

    public bool GetCanAttackStructure()
    {
        return canAttackStructure;
    }

    // Send Build Weapon
    public void SendBuildWeapon()
    {
        // Only sends the request; no object appears until a Build command arrives and reaches
        // HandleBuild.
        Client.Instance.SendCMD("BuildWeapon");
    }

    public void SendBuildStructure()
    {
        Client.Instance.SendCMD("BuildStructure");
    }

    // Client Build Structure/Flag
    public void HandleBuild(string playerType, string buildType, int buildIndex)
    {
        // Trace: "Build:Red:Weapon:2" arrives as ("Red", "Weapon", 2) and goes through
        // HandleRedBuild to BuildRedWeapon(2), which shows redWeaponList[2]. An unknown player or
        // object type is ignored.
        switch (playerType)
        {
            case "Red":
                HandleRedBuild(buildType, buildIndex);
                break;
            case "Blue":
                HandleBlueBuild(buildType, buildIndex);
                break;                
            default:
                break;
        }                
    }

        public void HandleRedBuild(string buildType, int buildIndex)
        {            
            switch (buildType)
            {
                case "Weapon":
                    BuildRedWeapon(buildIndex);
                    break;                
                case "Structure":
                    BuildRedStructure(buildIndex);
                    break;
                case "Flag":
                    BuildRedFlag(buildIndex);
                    break;
                default:
                    break;
            }                
        }

        public void HandleBlueBuild(string buildType, int buildIndex)
        {            
            switch (buildType)
            {
                case "Weapon":
                    BuildBlueWeapon(buildIndex);
                    break;                
                case "Structure":
                    BuildBlueStructure(buildIndex);
                    break;
                case "Flag":
                    BuildBlueFlag(buildIndex);
                    break;
                default:
                    break;
            }                
        }

    // Send Destroy Weapon
    public void SendDestroyWeapon()
    {
        // As with the build requests, nothing is hidden until a Destroy command comes back to
        // HandleDestroy.
        Client.Instance.SendCMD("DestroyWeapon");
    }

    public void SendDestroyStructure()
    {
        Client.Instance.SendCMD("DestroyStructure");
    }

    // Client Destroy Structure/Flag
    public void HandleDestroy(string playerType, string destroyType, int destroyIndex)
    {
        // The named player leads to the other team's lists: Red removes Blue's objects and Blue
        // removes Red's. For example, "Destroy:Blue:Flag:0" hides redFlagList[0].
        switch (playerType)
        {
            case "Red":
                HandleRedDestroy(destroyType, destroyIndex);
                break;
            case "Blue":
                HandleBlueDestroy(destroyType, destroyIndex);
                break;                
            default:
                break;
        }                
    }

        public void HandleRedDestroy(string destroyType, int destroyIndex)
        {            
            switch (destroyType)
            {
                case "Weapon":
                    DestroyBlueWeapon(destroyIndex);
                    break;                
                case "Structure":
                    DestroyBlueStructure(destroyIndex);
                    break;
                case "Flag":
                    DestroyBlueFlag(destroyIndex);
                    break;
                default:
                    break;
            }                
        }

        public void HandleBlueDestroy(string destroyType, int destroyIndex)
        {            
            switch (destroyType)
            {
                case "Weapon":
                    DestroyRedWeapon(destroyIndex);
                    break;                
                case "Structure":
                    DestroyRedStructure(destroyIndex);
                    break;
                case "Flag":
                    DestroyRedFlag(destroyIndex);
                    break;
                default:
                    break;
            }                
        }

    // Reset Game 
    public void Reset()
    {
        // Hides every team object and the win, error and game panels. The player, the permission
        // flags and the cameras are left as they were.
        ResetBuildings();

        winPanel.SetActive(false);

        errorPanel.SetActive(false);

        gamePanel.SetActive(false);
    }

        private void ResetBuildings()
        {
            // Red
            foreach(GameObject flag in redFlagList)
            {
                flag.SetActive(false);
            }

            foreach(GameObject structure in redStructureList)
            {
                structure.SetActive(false);
            }
            
            foreach(GameObject weapon in redWeaponList)
            {
                weapon.SetActive(false);
            }

            // Blue
            foreach(GameObject flag in blueFlagList)
            {
                flag.SetActive(false);
            }

            foreach(GameObject structure in blueStructureList)
            {
                structure.SetActive(false);
            }

            foreach(GameObject weapon in blueWeaponList)
            {
                weapon.SetActive(false);
            }
        }

    public void EndTurn()
    {
        // Notifies subscribers only; no state in this class changes on a turn end.
        OnEndTurn?.Invoke(this, EventArgs.Empty);
    }

    public void EndGame(int playerIndex)
    {
        // The panel is shown for any index, but only 0 or 1 rewrites winText; any other value
        // leaves the previous text and still schedules the disconnect.
        winPanel.SetActive(true);
        switch(playerIndex)
        {
            case 0:
                winText.text = "RED WON!";
                break;
            case 1:
                winText.text = "BLUE WON!";
                break;
        }
        StartCoroutine(AutoDisconnect());
    }

    public enum Player
    {
        Red,
        Blue,
        Null
    }

    public void ErrorConnect(string errorType)
    {
        // An unknown errorType shows the panel with its earlier text and still disconnects after
        // the delay.
        errorPanel.SetActive(true);
        switch(errorType)
        {
            case "Server":
                errorText.text = "Cannot connect to server.";
                break;
            case "Player":
                errorText.text = "A player has disconnected, this session will now end.";
                break;
            case "IsReseting":
                errorText.text = "Server is reseting, please wait.";
                break;
            case "Timeout":
                errorText.text = "Connection timeout.";
                break;
        }
        StartCoroutine(AutoDisconnect());
    }

    // Disconnect Connect To Server
    [SerializeField]
    private GameObject game;
    [SerializeField]
    private GameObject menu;

    public void Connect()
    {
        // Shows the game view and hides the menu before the connection starts; Disconnect reverses
        // both.
        game.SetActive(true);
        menu.SetActive(false);
        Client.Instance.Connect();
    }

    public void Disconnect()
    {
        game.SetActive(false);
        menu.SetActive(true);
        Client.Instance.Disconnect();
    }

    private IEnumerator AutoDisconnect()
    {
        // Keeps the win or error panel on screen for 3 seconds, then returns to the menu through
        // Disconnect.
        yield return new WaitForSeconds(3f);
        Disconnect();
    }

    // Spawn Puff
    [SerializeField]
    private GameObject puff;

    private void BuildRedFlag(int buildIndex)
    {
        // StartCoroutine runs SpawnPuff up to its first yield at once, so the effect is already
        // created before the object's active state changes.
        StartCoroutine(SpawnPuff(redFlagList[buildIndex].transform));
        redFlagList[buildIndex].SetActive(true);
    }

    public void BuildRedStructure(int buildIndex)
    {
        StartCoroutine(SpawnPuff(redStructureList[buildIndex].transform));
        redStructureList[buildIndex].SetActive(true);
    }

    private void DestroyRedFlag(int destroyIndex)
    {
        StartCoroutine(SpawnPuff(redFlagList[destroyIndex].transform));
        // By this point SpawnPuff has already unparented the effect, so hiding the flag does not
        // hide the puff.
        redFlagList[destroyIndex].SetActive(false);
    }

    public void DestroyRedStructure(int destroyIndex)
    {
        StartCoroutine(SpawnPuff(redStructureList[destroyIndex].transform));
        redStructureList[destroyIndex].SetActive(false);
    }

    public void BuildRedWeapon(int buildIndex)
    {
        StartCoroutine(SpawnPuff(redWeaponList[buildIndex].transform));
        redWeaponList[buildIndex].SetActive(true);
    }

    public void DestroyRedWeapon(int destroyIndex)
    {
        StartCoroutine(SpawnPuff(redWeaponList[destroyIndex].transform));
        redWeaponList[destroyIndex].SetActive(false);
    }

    private void BuildBlueFlag(int buildIndex)
    {
        StartCoroutine(SpawnPuff(blueFlagList[buildIndex].transform));
        blueFlagList[buildIndex].SetActive(true);
    }

    public void BuildBlueStructure(int buildIndex)
    {
        StartCoroutine(SpawnPuff(blueStructureList[buildIndex].transform));
        blueStructureList[buildIndex].SetActive(true);
    }

    private void DestroyBlueFlag(int destroyIndex)
    {
        StartCoroutine(SpawnPuff(blueFlagList[destroyIndex].transform));
        blueFlagList[destroyIndex].SetActive(false);
    }

    public void DestroyBlueStructure(int destroyIndex)
    {
        StartCoroutine(SpawnPuff(blueStructureList[destroyIndex].transform));
        blueStructureList[destroyIndex].SetActive(false);
    }

    public void BuildBlueWeapon(int buildIndex)
    {
        StartCoroutine(SpawnPuff(blueWeaponList[buildIndex].transform));
        blueWeaponList[buildIndex].SetActive(true);
    }

    public void DestroyBlueWeapon(int destroyIndex)
    {
        StartCoroutine(SpawnPuff(blueWeaponList[destroyIndex].transform));
        blueWeaponList[destroyIndex].SetActive(false);
    }



    private IEnumerator SpawnPuff(Transform spawnpoint) 
    {    
        // Creating the effect under spawnpoint places it relative to the target. Clearing the
        // parent then keeps that world position and cuts it loose from the target's active state.
        GameObject fx = Instantiate(puff, spawnpoint);
        fx.transform.parent = null;
        yield return new WaitForSeconds(2f);
        // The coroutine runs on this manager rather than the target, so the 2-second cleanup still
        // happens after the target is hidden.
        Destroy(fx);
    }

    // Disable/Enable GamePlay UI
    public void SetPlayer(string playerType)
    {
        // Only "Red" or "Blue" set the side and camera. Any other value keeps the previous player
        // but still shows the game panel.
        switch (playerType)
        {
            case "Red":
                player = Player.Red;
                cm.EnableRed();
                break;
            case "Blue":
                player = Player.Blue;
                cm.EnableBlue();
                break;
        }
        gamePanel.SetActive(true);
    }

    public Player GetPlayer()
    {
        return player;
    }
}
