// The client scene online: rounds, permissions, build and attack, the end of the game and the cameras,
// with the server's part sent through the stand-in's console call.
using Cinemachine;
using UnityEngine;
using Xunit;
using static Play;

public class ClientGameTests : Online
{
    const string Rps = "Game/Canvas/GamePanel/RPS";

    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts with alice already in a game
    /// as Red.
    /// </summary>
    public ClientGameTests() => Enter("alice");

    [Fact]
    public void RoundResultsShowMoveWaitOrChoiceAndTurnEndStartsAgain()
    {
        // Submit stays off until a choice is made.
        Assert.False(On(Rps + "/Choice/Submit"));
        Click(Rps + "/Choice/Rock");
        Click(Rps + "/Choice/Submit");
        Until(() => Printed.Contains("Red: Command SendRPS:Rock"));
        // The round result picks the panel: RedWin shows Move, Draw shows Choice again, BlueWin
        // shows Wait, and TurnEnd returns to Choice with Submit off.
        Server("all SendRPSResult:RedWin", () => Shown(Rps + "/Move"));
        Assert.False(Shown(Rps + "/Choice") || Shown(Rps + "/Wait"));
        Server("all SendRPSResult:Draw", () => Shown(Rps + "/Choice"));
        Server("all SendRPSResult:BlueWin", () => Shown(Rps + "/Wait"));
        Assert.False(Shown(Rps + "/Choice"));
        Server("all SendTurnEnd", () => Shown(Rps + "/Choice"));
        Assert.False(Shown(Rps + "/Wait") || On(Rps + "/Choice/Submit"));
    }

    [Fact]
    public void PermissionsTurnTheMoveBuildAndTargetButtonsOnAndOff()
    {
        Server("all SendRPSResult:RedWin", () => Shown(Rps + "/Move"));
        Server("red SetCanMove:Attack:true", () => On(Rps + "/Move/Attack"));
        // Only a lowercase "true" turns the button on; "True" turns it off again.
        Server("red SetCanMove:Attack:True", () => !On(Rps + "/Move/Attack"));
        Server("red SetCanMove:Attack:true", () => On(Rps + "/Move/Attack"));
        Click(Rps + "/Move/Attack");
        Server("red SetCanAttack:Weapon:true", () => On(Rps + "/Target/Weapon"));
        Server("red SetCanAttack:Structure:true", () => On(Rps + "/Target/Structure"));
        // Each permission belongs to one button, so turning Structure off leaves Weapon on.
        Server("red SetCanAttack:Structure:false", () => !On(Rps + "/Target/Structure"));
        Assert.True(On(Rps + "/Target/Weapon"));

        Server("all SendRPSResult:RedWin", () => Shown(Rps + "/Move"));
        Server("red SetCanMove:Build:true", () => On(Rps + "/Move/Build"));
        Click(Rps + "/Move/Build");
        Server("red SetCanBuild:Weapon:true", () => On(Rps + "/Build/Weapon"));
        Server("red SetCanBuild:Structure:true", () => On(Rps + "/Build/Structure"));
        Server("red SetCanBuild:Weapon:false", () => !On(Rps + "/Build/Weapon"));
    }

    [Fact]
    public void BuildAndAttackAreSentAndTheServersBuildsAndHitsShowOnTheBoard()
    {
        // For "Target/Weapon", panel is "Target" and open is "Attack", so the server sends
        // SetCanMove:Attack:true and then SetCanAttack:Weapon:true before the Target/Weapon button
        // is clicked.
        foreach (string move in new[] { "Build/Structure", "Build/Weapon", "Target/Weapon", "Target/Structure" })
        {
            string panel = move.Split('/')[0], open = panel == "Build" ? "Build" : "Attack";
            Server("all SendRPSResult:RedWin", () => Shown(Rps + "/Move"));
            Server($"red SetCanMove:{open}:true", () => On(Rps + "/Move/" + open));
            Click(Rps + "/Move/" + open);
            Server($"red SetCan{open}:{move.Split('/')[1]}:true", () => On(Rps + "/" + move));
            Click(Rps + "/" + move);
            // Choosing a move closes its panel and shows Wait until TurnEnd comes.
            Assert.False(Shown(Rps + "/" + panel));
            Assert.True(Shown(Rps + "/Wait"));
            Server("all SendTurnEnd", () => Shown(Rps + "/Choice"));
        }
        // The test waits for the server to log the last command sent and expects the three earlier
        // ones by then; Build maps to Build commands and Target maps to Destroy commands.
        Until(() => Printed.Contains("Red: Command DestroyStructure"));
        Assert.Contains("Red: Command BuildStructure", Printed);
        Assert.Contains("Red: Command BuildWeapon", Printed);
        Assert.Contains("Red: Command DestroyWeapon", Printed);

        Server("all Build:Red:Flag:0", () => Shown("Game/Board/Red/Flag0"));
        // The build also spawns a Puff clone at the top level, and 2.1 more units of frame time
        // later it is gone from the scene.
        Assert.True(Shown("Puff(Clone)"));
        Frames(2.1f);
        Assert.Null(Engine.Find("Puff(Clone)"));
        Server("all Build:Blue:Structure:0", () => Shown("Game/Board/Blue/Structure0"));
        // The side named in a Destroy line is the attacker: Red's Destroy removes Blue's
        // Structure0, and Blue's removes Red's Weapon1.
        Server("all Destroy:Red:Structure:0", () => !Shown("Game/Board/Blue/Structure0"));
        Server("all Build:Red:Weapon:1", () => Shown("Game/Board/Red/Weapon1"));
        Server("all Destroy:Blue:Weapon:1", () => !Shown("Game/Board/Red/Weapon1"));
    }

    [Theory]
    [InlineData(1, "BLUE WON!")]
    [InlineData(0, "RED WON!")]
    public void EndOfGameShowsTheWinnerThenTheMenu(int winner, string text)
    {
        // A winner of 0 is Red and 1 is Blue, as the inline data pairs them.
        Server("all EndGame:" + winner, () => Shown("Game/Canvas/WinPanel"));
        Assert.Equal(text, Text("Game/Canvas/WinPanel/WinText"));
        Frames(3);
        Assert.True(Shown("Menu/Main") && !Shown("Game"));
    }

    [Fact]
    public void TheFreeCameraTurnsWithDragsThatStartOnTheSky()
    {
        CinemachineFreeLook look = Get<CinemachineFreeLook>("Game/FreeCamera");
        Click("Game/Canvas/CameraButton");
        Assert.Equal("Free Cam", Text("Game/Canvas/CameraButton/Text"));
        Assert.True(Shown("Game/FreeCamera") && !Shown("Game/FixedCamera"));
        // From 180, a 10-unit horizontal drag gives 183; a 10-unit vertical drag then moves the
        // vertical axis to 0.512.
        Commands.Drag(1200, 800, 10, 0, 0.1f);
        Assert.Equal(183f, look.m_XAxis.Value, 3);
        Commands.Drag(1200, 800, 0, 10, 0.1f);
        Assert.Equal(0.512f, look.m_YAxis.Value, 3);
        // Drags that start at these two points do not turn the camera, so the horizontal axis
        // stays at 183.
        Commands.Drag(960, 100, 10, 0, 0.1f);
        Commands.Drag(100, 900, 10, 0, 0.1f);
        Assert.Equal(183f, look.m_XAxis.Value, 3);

        Click("Game/Canvas/CameraButton");
        Assert.Equal("Fixed Cam", Text("Game/Canvas/CameraButton/Text"));
        Assert.True(Shown("Game/FixedCamera") && !Shown("Game/FreeCamera"));
        // Leaving resets the free camera to 0 horizontally and 0.5 vertically.
        Click("Game/Canvas/Leave");
        Assert.Equal(0f, look.m_XAxis.Value);
        Assert.Equal(0.5f, look.m_YAxis.Value);
    }
}
