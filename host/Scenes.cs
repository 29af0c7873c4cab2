// The game's scenes, as Unity's scene files hold them: objects, components and their serialized
// fields, and the buttons' click handlers. Each builds a new scene; Engine.Load() then loads it.
using System;
using System.Collections.Generic;
using System.Reflection;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds the object trees of the two game modes in code. Make, Button and Text create parented
/// objects, and Set writes component fields by reflection as a scene file's serialized values
/// would. Local wires one GameManager to two per-side panel chains. Client wires the menu, the
/// camera rig, the game panel chain, the chat and the error and win panels to GameManagerClient and
/// its helpers. Both start with Engine.Clear and use Board, whose field list is extended and passed
/// to the manager's Set last, once every object it names exists.
/// </summary>
public static class Scenes
{
    /// <summary>Hot-seat: GameManager, the board and a Red and a Blue panel on one screen.</summary>
    public static void Local()
    {
        Engine.Clear();
        var board = Board(null);
        GameObject canvas = Make("Canvas", null);
        GameManager gm = Make("GameManager", null).AddComponent<GameManager>();
        // Each side pairs its own build actions with destroy actions aimed at the other side, so
        // Red's Target buttons destroy Blue's pieces and Blue's destroy Red's.
        var sides = new (string name, RPSPanelScript.Player player, Action buildWeapon, Action buildStructure, Action hitWeapon, Action hitStructure)[]
        {
            ("Red", RPSPanelScript.Player.Red, gm.BuildRedWeapon, gm.BuildRedStructure, gm.DestroyBlueWeapon, gm.DestroyBlueStructure),
            ("Blue", RPSPanelScript.Player.Blue, gm.BuildBlueWeapon, gm.BuildBlueStructure, gm.DestroyRedWeapon, gm.DestroyRedStructure),
        };
        foreach (var side in sides)
        {
            GameObject panel = Make(side.name, canvas);
            RPSPanelScript rps = panel.AddComponent<RPSPanelScript>();
            GameObject choice = Make("Choice", panel);
            // Only Choice starts active; Move is handed to the RPS script as nextPanel, and Build
            // and Target are shown only by Move's buttons.
            GameObject move = Make("Move", panel, false);
            GameObject build = Make("Build", panel, false);
            GameObject target = Make("Target", panel, false);
            Button[] choices = ChoiceButtons(choice, rps.SelectRPS);
            Button submit = Button("Submit", choice, rps.SubmitRPS);
            // Submit starts off, so a click command on it is refused until something makes it
            // interactable; in Client it starts on.
            submit.interactable = false;
            Set(rps, ("RPSButtons", choices), ("submitButton", submit),
                ("player", side.player), ("currentPanel", choice), ("nextPanel", move));
            // Listeners run in the order given, so each Move button hides Move before showing
            // Build or Target.
            Set(move.AddComponent<MovePanelScript>(),
                ("attackButton", Button("Attack", move, () => move.SetActive(false), () => target.SetActive(true))),
                ("buildButton", Button("Build", move, () => move.SetActive(false), () => build.SetActive(true))));
            // Build and Target buttons run the game action first, then hide their panel, then call
            // EndTurn.
            Set(build.AddComponent<BuildPanelScript>(),
                ("weaponButton", Button("Weapon", build, side.buildWeapon, () => build.SetActive(false), gm.EndTurn)),
                ("structureButton", Button("Structure", build, side.buildStructure, () => build.SetActive(false), gm.EndTurn)));
            Set(target.AddComponent<TargetPanelScript>(),
                ("weaponButton", Button("Weapon", target, side.hitWeapon, () => target.SetActive(false), gm.EndTurn)),
                ("structureButton", Button("Structure", target, side.hitStructure, () => target.SetActive(false), gm.EndTurn)));
        }
        GameObject winPanel = Make("WinPanel", canvas, false);
        // The win panel and its text join the board list so that one Set call gives GameManager
        // the lists and the win objects together.
        board.Add(("winPanel", winPanel));
        board.Add(("winText", Text("WinText", winPanel, "")));
        Set(gm, board.ToArray());
    }

    /// <summary>Online: the menu, and the game view that talks to the server through Client.</summary>
    public static void Client()
    {
        Engine.Clear();
        GameObject systems = Make("Systems", null);
        GameManagerClient gm = systems.AddComponent<GameManagerClient>();
        Client client = systems.AddComponent<Client>();
        Logger logger = systems.AddComponent<Logger>();
        systems.AddComponent<InputManager>();
        systems.AddComponent<EventSystem>();

        GameObject menu = Make("Menu", null);
        MenuController menuController = menu.AddComponent<MenuController>();
        Make("MenuCamera", menu).AddComponent<CameraSpinner>();
        GameObject main = Make("Main", menu);
        Button("Join", main, menuController.ShowJoin);
        GameObject join = Make("Join", menu, false);
        Set(menuController, ("mainMenu", main), ("joinMenu", join),
            ("username", Make("Username", join).AddComponent<TMP_InputField>()),
            ("serverIP", Make("ServerIP", join).AddComponent<TMP_InputField>()));
        Button("Connect", join, menuController.Connect);
        Button("Back", join, menuController.ShowMain);

        // Game starts inactive, so at load only the Systems and Menu trees show; GameManagerClient
        // later gets both game and menu by name.
        GameObject game = Make("Game", null, false);
        game.AddComponent<GameSceneController>();
        CameraManager cameras = game.AddComponent<CameraManager>();
        var fields = Board(game);
        GameObject fixedCamera = Make("FixedCamera", game);
        GameObject freeCamera = Make("FreeCamera", game);
        CinemachineFreeLook freeLook = freeCamera.AddComponent<CinemachineFreeLook>();
        CameraInputHandler look = freeCamera.AddComponent<CameraInputHandler>();
        GameObject redCamera = Make("RedCamera", game, false);
        GameObject blueCamera = Make("BlueCamera", game, false);
        GameObject canvas = Make("Canvas", game);
        Set(look, ("raycaster", canvas.AddComponent<GraphicRaycaster>()));

        GameObject gamePanel = Make("GamePanel", canvas);
        // Screen rectangles are in 1920 by 1080 with the origin at bottom left: GamePanel spans
        // the bottom 300 pixels, and Chat spans x 0 to 600 and y 700 to 1080, the top left corner.
        // Only these two, while active, are hit by the Canvas raycaster handed to
        // CameraInputHandler.
        gamePanel.AddComponent<Image>().screenRect = new Rect(0, 0, 1920, 300);
        GameObject rpsObject = Make("RPS", gamePanel);
        RPSPanelScripClient rps = rpsObject.AddComponent<RPSPanelScripClient>();
        GameObject choice = Make("Choice", rpsObject);
        GameObject move = Make("Move", rpsObject, false);
        GameObject build = Make("Build", rpsObject, false);
        GameObject target = Make("Target", rpsObject, false);
        // Wait goes to the client RPS script as waitPanel; every client Build or Target button
        // ends by showing it where Local calls EndTurn.
        GameObject wait = Make("Wait", rpsObject, false);
        Set(rps, ("RPSButtons", ChoiceButtons(choice, rps.SelectRPS)), ("submitButton", Button("Submit", choice, rps.SubmitRPS)),
            ("currentPanel", choice), ("nextPanel", move), ("waitPanel", wait));
        Set(move.AddComponent<MovePanelScriptClient>(),
            ("attackButton", Button("Attack", move, () => move.SetActive(false), () => target.SetActive(true))),
            ("buildButton", Button("Build", move, () => move.SetActive(false), () => build.SetActive(true))));
        Set(build.AddComponent<BuildPanelScriptClient>(),
            ("weaponButton", Button("Weapon", build, gm.SendBuildWeapon, () => build.SetActive(false), () => wait.SetActive(true))),
            ("structureButton", Button("Structure", build, gm.SendBuildStructure, () => build.SetActive(false), () => wait.SetActive(true))));
        Set(target.AddComponent<TargetPanelScriptClient>(),
            ("weaponButton", Button("Weapon", target, gm.SendDestroyWeapon, () => target.SetActive(false), () => wait.SetActive(true))),
            ("structureButton", Button("Structure", target, gm.SendDestroyStructure, () => target.SetActive(false), () => wait.SetActive(true))));

        GameObject cameraButton = Make("CameraButton", canvas);
        // The camera button's object also holds the label Text child, and CameraManager receives
        // both the object and that label.
        Button(cameraButton, cameras.ToggleCameraMode);
        Set(cameras, ("fixedCamera", fixedCamera), ("freeCamera", freeCamera), ("redCamera", redCamera), ("blueCamera", blueCamera),
            ("cinemachineFreeLook", freeLook), ("cameraButtonText", Text("Text", cameraButton, "Free Cam")), ("cameraButton", cameraButton));
        Button("Leave", canvas, gm.Disconnect);

        GameObject chat = Make("Chat", canvas);
        chat.AddComponent<Image>().screenRect = new Rect(0, 700, 600, 380);
        ChatPanelController chatPanel = chat.AddComponent<ChatPanelController>();
        GameObject toggle = Make("Toggle", chat);
        Button(toggle, chatPanel.ToggleExpend);
        GameObject simple = Make("Simple", chat);
        Set(simple.AddComponent<LatestMessageLog>(), ("logText", Text("Text", simple, "")));
        GameObject expend = Make("Expend", chat, false);
        Set(chatPanel, ("symbol", Text("Symbol", toggle, "+")), ("simple", simple), ("expend", expend));
        // Logger sits on Systems but receives the Log text inside the hidden Expend panel as
        // logTexts.
        Set(logger, ("logTexts", Text("Log", expend, "")));
        GameObject input = Make("Input", expend);
        MessageSender sender = input.AddComponent<MessageSender>();
        Set(sender, ("inputField", input.AddComponent<TMP_InputField>()));
        Button("Send", expend, sender.Send);
        Button("Ping", expend, client.Ping);
        Button("Test", expend, client.TestCommand);
        Button("ChatLog", expend, client.RequestChatLog);

        GameObject errorPanel = Make("ErrorPanel", canvas, false);
        GameObject winPanel = Make("WinPanel", canvas, false);
        // Puff is made with new GameObject rather than Make, so it has no parent; after
        // Engine.MakeAsset it is handed to GameManagerClient as puff.
        GameObject puff = new GameObject("Puff");
        Engine.MakeAsset(puff);
        fields.AddRange(new (string, object)[] { ("errorPanel", errorPanel), ("errorText", Text("ErrorText", errorPanel, "")),
            ("winPanel", winPanel), ("winText", Text("WinText", winPanel, "")), ("cm", cameras), ("gamePanel", gamePanel),
            ("game", game), ("menu", menu), ("puff", puff) });
        Set(gm, fields.ToArray());
    }

    /// <summary>The board: each side's flags (Rotator), structures and weapons (WheelController),
    /// all hidden; the scrolling ground and the chest. Returns the lists the game managers hold.</summary>
    static List<(string, object)> Board(GameObject parent)
    {
        GameObject board = Make("Board", parent);
        var fields = new List<(string, object)>();
        // Sides run Red then Blue, and each list is stored under the lowercased side, giving
        // redFlagList, redStructureList and redWeaponList, then the blue ones.
        foreach (string side in new[] { "Red", "Blue" })
        {
            GameObject sideObject = Make(side, board);
            // Row names objects with a zero-based index, all inactive: Flag0 to Flag2, Structure0
            // to Structure4, Weapon0 and Weapon1.
            var flags = Row(sideObject, "Flag", 3);
            var structures = Row(sideObject, "Structure", 5);
            var weapons = Row(sideObject, "Weapon", 2);
            foreach (GameObject flag in flags) flag.AddComponent<Rotator>().speed = 45;
            foreach (GameObject weapon in weapons)
            {
                WheelController wheel = weapon.AddComponent<WheelController>();
                wheel.rotateDirection = new Vector3(0, 0, 1);
                wheel.rotateSpeed = 90;
                wheel.isRotating = true;
            }
            string prefix = side.ToLowerInvariant();
            fields.Add((prefix + "FlagList", flags));
            fields.Add((prefix + "StructureList", structures));
            fields.Add((prefix + "WeaponList", weapons));
        }
        GameObject ground = Make("Ground", board);
        // With a Renderer, Ground's texture offset appears on its line in the screen printout.
        ground.AddComponent<Renderer>();
        ground.AddComponent<MaterialMover>();
        GameObject chest = Make("Chest", board);
        chest.AddComponent<Animator>();
        chest.AddComponent<ChestDemo>();
        return fields;
    }

    static List<GameObject> Row(GameObject parent, string name, int count)
    {
        var row = new List<GameObject>();
        for (int i = 0; i < count; i++) row.Add(Make(name + i, parent, false));
        return row;
    }

    /// <summary>
    /// The index passed to select follows button order: Rock 0, Paper 1, Scissors 2, and the
    /// returned array keeps that order.
    /// </summary>
    static Button[] ChoiceButtons(GameObject choice, Action<int> select) => new[]
    {
        Button("Rock", choice, () => select(0)), Button("Paper", choice, () => select(1)), Button("Scissors", choice, () => select(2)),
    };

    static GameObject Make(string name, GameObject parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        // A null parent makes a root object; an inactive object also makes its whole subtree
        // inactive in the hierarchy.
        if (parent != null) go.transform.parent = parent.transform;
        go.SetActive(active);
        return go;
    }

    static Button Button(string name, GameObject parent, params Action[] onClick) => Button(Make(name, parent), onClick);

    static Button Button(GameObject go, params Action[] onClick)
    {
        Button button = go.AddComponent<Button>();
        // Listeners are added in argument order, which is the order a click runs them in.
        foreach (Action call in onClick) button.onClick.AddListener(call);
        return button;
    }

    static TextMeshProUGUI Text(string name, GameObject parent, string text)
    {
        TextMeshProUGUI t = Make(name, parent).AddComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }

    /// <summary>Sets serialized fields by name, private ones too, as the scene file does.</summary>
    static void Set(object component, params (string field, object value)[] fields)
    {
        // GetField returns null for a name the type does not declare, private fields of base
        // classes included, so a wrong field name throws NullReferenceException at SetValue, and a
        // value of the wrong type throws ArgumentException.
        foreach (var (field, value) in fields)
            component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);
    }
}
