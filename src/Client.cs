/*
 * Holds the WebSocket link to the game server and turns its traffic into calls on
 * GameManagerClient. Each outgoing call wraps a string in a Request, serializes it with
 * JsonUtility and sends it. Each incoming JSON message is parsed back and routed by its type, and
 * Command messages are split on ':' into a verb and its arguments. When the socket opens, a User
 * request carrying the username goes out before the client counts itself connected. Socket errors,
 * a missing open after 10 seconds, and server notices of a departed player or a reset all end in
 * GameManagerClient.ErrorConnect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityWebSocket;
using UnityEngine;

public class Client : MonoBehaviour
{
    /// <summary>
    /// Shared access point used by GameManagerClient and this class's callers; assigned in Awake.
    /// </summary>
    public static Client Instance { get; private set; }

    // Varaibles
    [SerializeField]
    private bool isConnected;
    WebSocket socket;
    /// <summary>
    /// The running Timeout enumerator, kept so it can be passed to StopCoroutine later.
    /// </summary>
    IEnumerator timeout;
    [SerializeField]
    private string address = "ws://localhost:12345";
    [SerializeField]
    private string username = "";

    private void Awake()
    {
        // Only the first instance to wake registers itself; any later one leaves Instance
        // unchanged.
        if (Instance == null) 
        {
            Instance = this;
        }
    }

    public void SetAddress(string ipAddress)
    {
        address = "ws://" + ipAddress + ":12345";
    }

    public void SetUsername(string username)
    {
        this.username = username;
    }

    private IEnumerator Timeout()
    {
        yield return new WaitForSeconds(10f);
        // A socket that opened and closed again within the 10 seconds also reads as not connected
        // here, so it reports a timeout too.
        if(!isConnected)
        {
            GameManagerClient.Instance.ErrorConnect("Timeout");
        }
    }

    /// <summary>
    /// The timeout starts before the connection attempt, so a slow open still counts against it.
    /// A previous socket and its timeout are dropped first, so they no longer report.
    /// </summary>
    public void Connect()
    {
        // isConnected is cleared here by hand because the old socket's OnClose handler is detached
        // before the close and cannot do it.
        if (socket != null)
        {
            if (timeout != null)
            {
                StopCoroutine(timeout);
            }
            socket.OnOpen -= Socket_OnOpen;
            socket.OnClose -= Socket_OnClose;
            socket.OnMessage -= Socket_OnMessage;
            socket.OnError -= Socket_OnError;
            socket.CloseAsync();
            isConnected = false;
        }
        socket = new WebSocket(address);
        timeout = Timeout();
        StartCoroutine(timeout);
        // Handlers are attached before ConnectAsync, so no event of the new socket can fire
        // unobserved.
        socket.OnOpen += Socket_OnOpen;
        socket.OnClose += Socket_OnClose;
        socket.OnMessage += Socket_OnMessage;
        socket.OnError += Socket_OnError;
        socket.ConnectAsync();
    }

    public void Disconnect()
    {
        // Only starts the close; isConnected turns false when OnClose fires, and the handlers stay
        // attached until the next Connect detaches them.
        StopCoroutine(timeout);
        timeout = null;
        socket.CloseAsync();
    }

    public void ToggleConnect()
    {
        if(!isConnected)
        {
            Connect();
        }
        else
        {
            Disconnect();
        }
    }

    private void Socket_OnError(object sender, ErrorEventArgs e)
    {
        Debug.Log("error");
        // A socket error shows the server error panel, which also starts GameManagerClient's
        // delayed disconnect.
        GameManagerClient.Instance.ErrorConnect("Server");
    }

    private void Socket_OnMessage(object sender, MessageEventArgs e)
    {
        RecieveRequest(e.Data);
    }
    
    private void Socket_OnClose(object sender, CloseEventArgs e)
    {
        Debug.Log("disconnect");
        isConnected = false;
    }
    
    private void Socket_OnOpen(object sender, OpenEventArgs e)
    {
        Debug.Log("connect");
        // The User request is sent before isConnected is set, making the username the first
        // message on each new socket.
        SendRequest(RequestType.User, username);
        isConnected = true;
    }

    private void OnApplicationQuit() 
    {
        // Closes the socket on quit only after an open has been seen.
        if(isConnected)
        {
            Disconnect();
        }
    }
              
    /// <summary>
    /// Wire names equal the member names through ConvertRequest, and Error also stands for any
    /// unrecognized incoming type.
    /// </summary>
    public enum RequestType
    {
        User,
        Command,
        Message,
        Error
    }

    public void Ping()
    {
        // Ping goes out as a Message request, while TestCommand sends "Ping" as a Command; only
        // requestType tells them apart.
        SendRequest(RequestType.Message, "HelloWorld");
    }

    public void TestCommand()
    {
        SendRequest(RequestType.Command, "Ping");
    }

    public void SendMSG(string message)
    {
        SendRequest(RequestType.Message, message);
    }

    // Chat Log
    public void RequestChatLog()
    {
        SendRequest(RequestType.Command, "RequestChatLog");
    }

    private void SendRequest(RequestType requestType, string message)
    {
        // For example, SendCMD("BuildWeapon") sends
        // {"requestType":"Command","message":"BuildWeapon"}, the two public fields of Request as
        // written by JsonUtility.
        Request request = new Request(ConvertRequest(requestType), message);

        string json = JsonUtility.ToJson(request);

        socket.SendAsync(json);
    }

    private void RecieveRequest(string json)
    {
        // A field missing from the JSON stays null, and a null requestType matches no case in
        // ConvertRequest and becomes Error.
        Request request = JsonUtility.FromJson<Request>(json);

        HandleRequest(request);
    }

    private void HandleRequest(Request request)
    {
        // User and Error requests coming from the server fall to the default branch and are only
        // logged.
        switch(ConvertRequest(request.requestType))
        {
            case RequestType.Command:
                HandleCommand(request.message);
                break;
            case RequestType.Message:
                Debug.Log(request.message);
                Logger.Instance.Log(request.message);
                break;
            default:
                Debug.Log("Error Request");
                Logger.Instance.Log("Error Request");
                break;
        }
    }

    private void HandleCommand(string statement)
    {
        // Splits on every ':' so arguments sit at fixed positions. For example,
        // "Build:Blue:Structure:3" gives cmd "Build", then "Blue", "Structure" and "3". A command
        // with too few parts throws IndexOutOfRangeException when an argument is read.
        string[] CMD = statement.Split(":");
        string cmd = CMD[0];
        switch(cmd)
        {            
            case "Recieved":
                Debug.Log("Server has revieved the ping");
                Logger.Instance.Log("Server has revieved the ping");
                break;
            case "SetPlayer":
                string playerType = CMD[1];
                Debug.Log("You are playing as player " + playerType + ".");
                Logger.Instance.Log("You are playing as player " + playerType + ".");
                GameManagerClient.Instance.SetPlayer(playerType);
                break;
            case "SendRPSResult":
                string rpsResult = CMD[1];
                Debug.Log("RPS Result: " + rpsResult);
                Logger.Instance.Log("RPS Result: " + rpsResult);
                GameManagerClient.Instance.HandleRPSResult(rpsResult);
                break;
            case "SetCanMove":   
                Debug.Log("SetCanMove: " + statement);         
                string moveType = CMD[1];
                // "SetCanMove:Attack:true" becomes SetMove("Attack", true); the SetCanBuild and
                // SetCanAttack cases below follow the same verb:type:bool shape.
                bool canMove = ConvertBool(CMD[2]);
                GameManagerClient.Instance.SetMove(moveType, canMove);
                break;
            case "SetCanBuild":   
                Debug.Log("SetCanBuild: " + statement);            
                string buildType = CMD[1];
                bool canBuild = ConvertBool(CMD[2]);
                GameManagerClient.Instance.SetBuild(buildType, canBuild);
                break;
            case "SetCanAttack":
                Debug.Log("SetCanAttack: " + statement);             
                string attackType = CMD[1];
                bool canAttack = ConvertBool(CMD[2]);
                GameManagerClient.Instance.SetAttack(attackType, canAttack);
                break;
            case "Build":   
                Debug.Log("Build: " + statement);           
                string playerBuildType = CMD[1];
                string buildObjectType = CMD[2];
                // int.Parse throws FormatException if the index part is not a whole number.
                int playerBuildIndex = int.Parse(CMD[3]);
                GameManagerClient.Instance.HandleBuild(playerBuildType, buildObjectType, playerBuildIndex);
                break;
            case "Destroy":                
                Debug.Log("Destroy: " + statement);           
                string playerDestroyType = CMD[1];
                string destroyObjectType = CMD[2];
                int playerDestroyIndex = int.Parse(CMD[3]);
                GameManagerClient.Instance.HandleDestroy(playerDestroyType, destroyObjectType, playerDestroyIndex);
                break;
            case "SendTurnEnd":
                Debug.Log("Turn End");
                GameManagerClient.Instance.EndTurn();
                break;
            case "EndGame":
                Debug.Log("End Game");  
                // 0 means red and 1 means blue in GameManagerClient.EndGame; for example,
                // "EndGame:1" shows "BLUE WON!".
                int player = int.Parse(CMD[1]);
                GameManagerClient.Instance.EndGame(player);
                break;   
            case "PlayerDisconnect":
                Debug.Log("Player Disconnect");
                // The two server notices reuse ErrorConnect with their own keys, "Player" and
                // "IsReseting", each of which selects a message there.
                GameManagerClient.Instance.ErrorConnect("Player");
                break;    
            case "IsReseting":
                Debug.Log("IsReseting");
                GameManagerClient.Instance.ErrorConnect("IsReseting");
                break;                    
            default:
                // Unrecognized verbs are logged and otherwise ignored.
                Debug.Log("Unknown Command");
                break;
        }
    }

    public void SendCMD(string command)
    {
        SendRequest(RequestType.Command, command);
    }

    private bool ConvertBool(string value)
    {
        // Only the exact lowercase "true" gives true; "True", "1" or anything else gives false.
        if(value == "true")
        {
            return true;
        }    

        return false;
    }

    // Convert Enum RequestType to String
    private string ConvertRequest(RequestType requestType)
    {
        // Error and any value outside the three named members are both written as "Error".
        switch(requestType)
        {
            case RequestType.User:
                return "User";
            case RequestType.Command:
                return "Command";
            case RequestType.Message:
                return "Message";
            default:
                return "Error";
        }
    }

    // Convert String to Enum RequestType
    private RequestType ConvertRequest(string requestType)
    {
        // Matching is case-sensitive, so "command" maps to Error.
        switch(requestType)
        {
            case "User":
                return RequestType.User;
            case "Command":
                return RequestType.Command;
            case "Message":
                return RequestType.Message;
            default:
                return RequestType.Error;
        }
    }
}       
