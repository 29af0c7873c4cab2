// The client scene online: menu, connection, errors and chat.
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Cinemachine;
using UnityEngine;
using Xunit;
using static Play;

public class ClientConnectionTests : Online
{
    const string Free = "Game/FreeCamera", Log = "Game/Canvas/Chat/Expend/Log", Error = "Game/Canvas/ErrorPanel/ErrorText";

    /// <summary>
    /// The free-look camera's horizontal axis tells which side the player watches from: the tests
    /// expect 180 for Red and 0 for Blue.
    /// </summary>
    static float XAxis => Get<CinemachineFreeLook>(Free).m_XAxis.Value;

    [Fact]
    public void MenuConnectsAsRedAndLeavingOrQuittingEndsTheSession()
    {
        Assert.True(Shown("Menu/Main") && !Shown("Menu/Join"));
        // After one frame of Update, the menu camera is expected to have turned on its own, so its
        // yaw is no longer 0.
        Frames(1);
        Assert.NotEqual(0f, Engine.Find("Menu/MenuCamera").transform.rotation.eulerAngles.y);
        // Opening the Join page and coming back must restore the main menu with the Join page
        // hidden.
        Click("Menu/Main/Join");
        Click("Menu/Join/Back");
        Assert.True(Shown("Menu/Main") && !Shown("Menu/Join"));

        Join("alice");
        Assert.True(Shown("Game") && !Shown("Menu"));
        // The game panel appears only once the server's answer has come through the socket, and
        // socket events are raised in Engine.Step, so the test waits for it instead of checking at
        // once.
        Until(() => Shown("Game/Canvas/GamePanel"));
        // Printed collects the server's log lines; this line shows that the server seated alice as
        // Red.
        Assert.Contains("Red: User alice", Printed);
        Assert.Equal("You are playing as player Red.\n", Text(Log));
        Assert.True(Shown("Game/FixedCamera") && Shown("Game/RedCamera") && !Shown("Game/BlueCamera"));
        Assert.Equal(180f, XAxis);
        Assert.Equal("Fixed Cam", Text("Game/Canvas/CameraButton/Text"));

        // A second client, bob, joins the same game and is given the Blue side.
        using (Peer bob = new Peer("bob"))
        {
            Assert.Equal("SetPlayer:Blue", bob.Next());
            Click("Game/Canvas/Leave");
            Assert.True(Shown("Menu/Main") && !Shown("Game"));
            // When alice leaves, the server tells the remaining player that a player disconnected.
            Assert.Equal("PlayerDisconnect", bob.Next());

            // Alice enters again while bob is still connected, so the end of the using block,
            // which disposes bob, ends her session; the error panel below follows from that.
            Enter("alice");
        }
        Until(() => Shown("Game/Canvas/ErrorPanel"));
        Assert.Equal("A player has disconnected, this session will now end.", Text(Error));
        // The error panel does not stay: after three more units of frame time the menu is back and
        // the game is hidden.
        Frames(3);
        Assert.True(Shown("Menu/Main") && !Shown("Game"));

        Enter("alice");
        // Engine.Quit sends OnApplicationQuit and waits up to two seconds for closing sockets, so
        // the server still logs that Red left.
        Engine.Quit();
        Until(() => Printed.Contains("Red left"));
    }

    [Fact]
    public void TheSecondPlayerIsBlue()
    {
        using Peer alice = new Peer("alice");
        Assert.Equal("SetPlayer:Red", alice.Next());
        Enter("bob");
        Assert.True(Shown("Game/BlueCamera") && !Shown("Game/RedCamera"));
        Assert.Equal(0f, XAxis);
    }

    [Fact]
    public void NoServerOrNoAddressCannotConnectAndTheMenuComesBack()
    {
        // With the test server disposed, nothing listens for the client.
        server.Dispose();
        // Two failures give the same message: loopback with no listener refuses the connection,
        // and an empty address makes new Uri throw inside WebSocket.Run; both post OnError.
        foreach (string address in new[] { "127.0.0.1", "" })
        {
            Join("alice", address);
            // The failure is queued from the socket's task and raised only by a later Step, so the
            // panel is not shown right after Join.
            Assert.False(Shown("Game/Canvas/ErrorPanel"));
            Until(() => Shown("Game/Canvas/ErrorPanel"));
            Assert.Equal("Cannot connect to server.", Text(Error));
            Frames(3);
            Assert.True(Shown("Menu/Main") && !Shown("Game"));
        }
    }

    [Fact]
    public void AServerThatNeverAnswersTimesOutAfterTenSeconds()
    {
        server.Dispose();
        // The listener accepts the TCP connection but never answers the WebSocket handshake, so
        // the connect hangs and only the client's own timeout can end it.
        TcpListener silent = new TcpListener(IPAddress.Loopback, 12345);
        silent.Start();
        try
        {
            Join("alice");
            // Frame time of 9.9 shows no error yet, and 0.2 more brings the total to 10.1, past
            // the ten-second timeout.
            Frames(9.9f);
            Assert.False(Shown("Game/Canvas/ErrorPanel"));
            Frames(0.2f);
            Assert.Equal("Connection timeout.", Text(Error));
            Frames(3);
            Assert.True(Shown("Menu/Main") && !Shown("Game"));
        }
        finally
        {
            // The listener is stopped in finally so that its port is freed even when an assertion
            // fails.
            silent.Stop();
        }
    }

    [Fact]
    public void AResettingServerSendsThePlayerBackToTheMenu()
    {
        Enter("alice");
        // The server's IsReseting message to the red player brings up the error panel with the
        // text checked below.
        Server("red IsReseting", () => Shown("Game/Canvas/ErrorPanel"));
        Assert.Equal("Server is reseting, please wait.", Text(Error));
        Frames(3);
        Assert.True(Shown("Menu/Main") && !Shown("Game"));
    }

    [Fact]
    public void ChatReachesBothPlayersAndKeepsTheLastFiveLines()
    {
        Enter("alice");
        using Peer bob = new Peer("bob");
        Assert.Equal("SetPlayer:Blue", bob.Next());
        // Toggling expands the chat: the full log shows, the one-line view hides and the symbol
        // becomes "-".
        Click("Game/Canvas/Chat/Toggle");
        Assert.True(Shown(Log) && !Shown("Game/Canvas/Chat/Simple"));
        Assert.Equal("-", Text("Game/Canvas/Chat/Toggle/Symbol"));

        Type("Game/Canvas/Chat/Expend/Input", "hello");
        Click("Game/Canvas/Chat/Expend/Send");
        // Sending clears the input, and bob receives the line prefixed with the sender's name.
        Assert.Equal("", Get<TMPro.TMP_InputField>("Game/Canvas/Chat/Expend/Input").text);
        Assert.Equal("alice: hello", bob.Next());
        Until(() => Text(Log).EndsWith("alice: hello\n"));
        Assert.Contains("Red: Message hello", Printed);
        Click("Game/Canvas/Chat/Expend/ChatLog");
        // The ChatLog button is expected to append the same line to the log a second time.
        Until(() => Text(Log).EndsWith("alice: hello\nalice: hello\n"));

        // Input of only spaces is not sent, and it stays in the field.
        Type("Game/Canvas/Chat/Expend/Input", "   ");
        Click("Game/Canvas/Chat/Expend/Send");
        Assert.Equal("   ", Get<TMPro.TMP_InputField>("Game/Canvas/Chat/Expend/Input").text);

        Click("Game/Canvas/Chat/Expend/Test");
        Until(() => Text(Log).EndsWith("Server has revieved the ping\n"));
        Click("Game/Canvas/Chat/Expend/Ping");
        Assert.Equal("alice: HelloWorld", bob.Next());
        // Five newlines mean five lines are kept: bob's four plus the line before them, so the two
        // older "alice: hello" lines have dropped out; the check is case-sensitive, so
        // "HelloWorld" does not match.
        for (int i = 1; i <= 4; i++) bob.Send("Message", "line " + i);
        Until(() => Text(Log).EndsWith("bob: line 4\n"));
        Assert.Equal(5, Text(Log).Count(c => c == '\n'));
        Assert.DoesNotContain("hello", Text(Log));

        Click("Game/Canvas/Chat/Toggle");
        Assert.Equal("+", Text("Game/Canvas/Chat/Toggle/Symbol"));
        bob.Send("Message", "bye");
        // Once the chat is collapsed, the one-line view shows only the newest line, with no
        // trailing newline.
        Until(() => Text("Game/Canvas/Chat/Simple/Text") == "bob: bye");
    }
}
