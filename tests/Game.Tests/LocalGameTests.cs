// The hot-seat scene: rounds, building, attacking and the scenery, clicked as a player would.
using UnityEngine;
using Xunit;
using static Play;

public class LocalGameTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test starts from a freshly chosen and
    /// loaded hot-seat scene; the scene is picked before Load runs.
    /// </summary>
    public LocalGameTests()
    {
        Scenes.Local();
        Engine.Load();
    }

    /// <summary>
    /// Both sides pick and submit, then one 0.1-second step lets the scene act on the round, since
    /// the choice panels stay up until a step runs.
    /// </summary>
    static void Round(string red, string blue)
    {
        Click("Canvas/Red/Choice/" + red);
        Click("Canvas/Red/Choice/Submit");
        Click("Canvas/Blue/Choice/" + blue);
        Click("Canvas/Blue/Choice/Submit");
        Engine.Step(0.1f);
    }

    /// <summary>
    /// Rock beats Scissors, so Red wins with Rock against Scissors; any side other than "Red" gets
    /// the swapped pair and Blue wins.
    /// </summary>
    static void Win(string side)
    {
        if (side == "Red") Round("Rock", "Scissors");
        else Round("Scissors", "Rock");
    }

    /// <summary>
    /// Each piece costs one won round, so building three pieces plays three rounds; times of zero
    /// or less builds nothing.
    /// </summary>
    static void Build(string side, string what, int times = 1)
    {
        for (int i = 0; i < times; i++)
        {
            Win(side);
            Click($"Canvas/{side}/Move/Build");
            Click($"Canvas/{side}/Build/{what}");
        }
    }

    /// <summary>
    /// One won round buys exactly one attack on the named target.
    /// </summary>
    static void Attack(string side, string what)
    {
        Win(side);
        Click($"Canvas/{side}/Move/Attack");
        Click($"Canvas/{side}/Target/{what}");
    }

    [Fact]
    public void RoundGoesToTheWinnersMovePanelAndADrawPlaysAgain()
    {
        // Submit starts disabled before any choice is made; after a draw, both choice panels
        // return with Submit disabled again and no move panel appears.
        Assert.False(On("Canvas/Red/Choice/Submit"));
        Round("Rock", "Rock");
        Assert.True(Shown("Canvas/Red/Choice") && Shown("Canvas/Blue/Choice"));
        Assert.False(On("Canvas/Red/Choice/Submit") || On("Canvas/Blue/Choice/Submit"));
        Assert.False(Shown("Canvas/Red/Move") || Shown("Canvas/Blue/Move"));

        Click("Canvas/Red/Choice/Rock");
        Click("Canvas/Red/Choice/Submit");
        Click("Canvas/Blue/Choice/Scissors");
        Click("Canvas/Blue/Choice/Submit");
        // Both sides have submitted, but the result waits for the next step.
        Assert.True(Shown("Canvas/Red/Choice"));
        Engine.Step(0.1f);
        Assert.False(Shown("Canvas/Red/Choice") || Shown("Canvas/Blue/Choice") || Shown("Canvas/Blue/Move"));
        Assert.True(Shown("Canvas/Red/Move"));
    }

    [Theory]
    [InlineData("Rock", "Scissors", "Red")]
    [InlineData("Paper", "Rock", "Red")]
    [InlineData("Scissors", "Paper", "Red")]
    [InlineData("Scissors", "Rock", "Blue")]
    [InlineData("Rock", "Paper", "Blue")]
    [InlineData("Paper", "Scissors", "Blue")]
    public void EachUnequalPairHasOneWinner(string red, string blue, string winner)
    {
        Round(red, blue);
        Assert.Equal(winner == "Red", Shown("Canvas/Red/Move"));
        Assert.Equal(winner == "Blue", Shown("Canvas/Blue/Move"));
    }

    [Fact]
    public void BuildingRaisesFlagsFirstThenStructuresThenWeapons()
    {
        // With no weapon yet, Attack is disabled and the Weapon build button is off.
        Win("Red");
        Assert.False(On("Canvas/Red/Move/Attack"));
        Assert.True(On("Canvas/Red/Move/Build"));
        Click("Canvas/Red/Move/Build");
        Assert.False(On("Canvas/Red/Build/Weapon"));
        Click("Canvas/Red/Build/Structure");
        Assert.False(Shown("Canvas/Red/Build"));
        Assert.True(Shown("Canvas/Red/Choice") && Shown("Canvas/Blue/Choice"));
        Assert.True(Shown("Board/Red/Flag0"));
        Assert.False(Shown("Board/Red/Structure0") || Shown("Board/Blue/Flag0"));

        // clicks counts pieces built so far: clicks 2 and 3 raise Flag1 and Flag2, and clicks 4 to
        // 8 raise Structure0 to Structure4. For example, clicks 5 shows Structure1. Weapon turns
        // on once five pieces stand, at clicks 6.
        for (int clicks = 2; clicks <= 8; clicks++)
        {
            Win("Red");
            Click("Canvas/Red/Move/Build");
            Assert.Equal(clicks >= 6, On("Canvas/Red/Build/Weapon"));
            Click("Canvas/Red/Build/Structure");
            Assert.True(Shown(clicks <= 3 ? $"Board/Red/Flag{clicks - 1}" : $"Board/Red/Structure{clicks - 4}"));
            Assert.Equal(clicks > 3, Shown("Board/Red/Structure0"));
        }
        // After three flags and five structures, Structure is disabled; this click and the Build
        // call below add Weapon0 and Weapon1, after which Build is off.
        Win("Red");
        Click("Canvas/Red/Move/Build");
        Assert.False(On("Canvas/Red/Build/Structure"));
        Click("Canvas/Red/Build/Weapon");
        Build("Red", "Weapon");
        Assert.True(Shown("Board/Red/Weapon0") && Shown("Board/Red/Weapon1"));
        Win("Red");
        Assert.False(On("Canvas/Red/Move/Build"));
        Assert.True(On("Canvas/Red/Move/Attack"));
    }

    [Fact]
    public void AttacksTakeStructuresThenFlagsAndTheLastFlagWins()
    {
        // Red gets three flags, two structures and a weapon; Blue gets three flags and one
        // structure.
        Build("Red", "Structure", 5);
        Build("Red", "Weapon");
        Build("Blue", "Structure", 4);
        Win("Red");
        Assert.True(On("Canvas/Red/Move/Attack"));
        Click("Canvas/Red/Move/Attack");
        // Blue has no weapon to target.
        Assert.False(On("Canvas/Red/Target/Weapon"));
        Click("Canvas/Red/Target/Structure");
        Assert.False(Shown("Canvas/Red/Target"));
        Assert.False(Shown("Board/Blue/Structure0"));
        Assert.True(Shown("Board/Blue/Flag2"));

        // These two hits take Flag2 and Flag1, which leaves Blue alive on Flag0.
        Attack("Red", "Structure");
        Attack("Red", "Structure");
        Assert.False(Shown("Board/Blue/Flag2") || Shown("Board/Blue/Flag1") || Shown("Canvas/WinPanel"));
        Attack("Red", "Structure");
        Assert.False(Shown("Board/Blue/Flag0"));
        Assert.True(Shown("Canvas/WinPanel"));
        Assert.Equal("RED WON!", Text("Canvas/WinPanel/WinText"));

        // After the win, a round Blue would otherwise win no longer opens Blue's move panel.
        Round("Scissors", "Rock");
        Assert.False(Shown("Canvas/Blue/Move"));
    }

    [Fact]
    public void EachHitTakesOnePieceAndHitsBeyondWhatIsLeftStop()
    {
        Build("Blue", "Structure", 5);
        Build("Blue", "Weapon");
        Build("Red", "Structure", 5);
        Build("Red", "Weapon", 2);
        Attack("Red", "Weapon");
        Assert.False(Shown("Board/Blue/Weapon0"));
        // With two weapons, one Structure attack removes both of Blue's structures; the next takes
        // two flags, and the last takes the only remaining flag and wins.
        Attack("Red", "Structure");
        Assert.False(Shown("Board/Blue/Structure0") || Shown("Board/Blue/Structure1"));
        Assert.True(Shown("Board/Blue/Flag2"));
        Attack("Red", "Structure");
        Assert.False(Shown("Board/Blue/Flag2") || Shown("Board/Blue/Flag1"));
        Assert.True(Shown("Board/Blue/Flag0"));
        Attack("Red", "Structure");
        Assert.Equal("RED WON!", Text("Canvas/WinPanel/WinText"));
    }

    [Fact]
    public void SceneryTurnsScrollsAndTheChestOpensAndCloses()
    {
        // The chest trigger flips every two seconds of game time: "open" at the start, "close"
        // after two seconds, "open" after four.
        Animator chest = Get<Animator>("Board/Chest");
        Assert.Equal("open", chest.lastTrigger);
        Frames(2);
        Assert.Equal("close", chest.lastTrigger);
        Frames(2);
        Assert.Equal("open", chest.lastTrigger);
        // The ground scrolls at half a unit per second, checked to three decimal places.
        Assert.Equal(Time.time * 0.5f, Get<Renderer>("Board/Ground").material.GetTextureOffset("_MainTex").y, 3);

        Build("Red", "Structure", 5);
        Build("Red", "Weapon");
        Transform flag = Engine.Find("Board/Red/Flag0").transform, wheel = Engine.Find("Board/Red/Weapon0").transform;
        float flagAngle = flag.rotation.eulerAngles.y, wheelAngle = wheel.rotation.eulerAngles.z;
        Frames(1);
        // Adding 360 before the modulo keeps the difference positive across the wrap: from 340 to
        // 25 gives (25 - 340 + 360) % 360 = 45. One 0.1-second frame turns the flag 45° and the
        // wheel 90°.
        Assert.Equal(45, (flag.rotation.eulerAngles.y - flagAngle + 360) % 360, 1);
        Assert.Equal(90, (wheel.rotation.eulerAngles.z - wheelAngle + 360) % 360, 1);
    }
}
