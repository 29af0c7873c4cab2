// What a person does to the running scene: click a button, type into a field, drag the pointer;
// and the screen that the host prints: the active objects as an indented tree.
using System.Globalization;
using System.Text;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

/// <summary>
/// Carries out the host's commands on the loaded scene and prints the scene as text. Click and Type
/// look the object up through Engine.Find and pass it through Refused. Only on a null refusal do
/// they invoke the button's listeners or set the field's text, and the refusal or null is their
/// result. Drag presses Pointer.current, moves it, steps the engine one frame and releases, so that
/// one step sees both the press and the delta. Screen walks Engine.Roots depth first, one line per
/// active object, indented two spaces a level.
/// </summary>
public static class Commands
{
    /// <summary>Runs the button's click handlers; returns why not when it is missing, hidden or off.</summary>
    public static string Click(string path)
    {
        GameObject go = Engine.Find(path);
        Button button = go?.GetComponent<Button>();
        string refused = Refused(path, go, button, "button");
        // Interactable is checked only once Refused has passed, since button is null whenever the
        // object or its Button is missing.
        if (refused == null && !button.interactable) refused = path + " is off";
        if (refused == null) button.onClick.Invoke();
        return refused;
    }

    public static string Type(string path, string text)
    {
        GameObject go = Engine.Find(path);
        TMP_InputField field = go?.GetComponent<TMP_InputField>();
        string refused = Refused(path, go, field, "input field");
        if (refused == null) field.text = text;
        return refused;
    }

    /// <summary>Pointer pressed at x,y, moved by dx,dy for one frame, released.</summary>
    public static void Drag(float x, float y, float dx, float dy, float deltaTime)
    {
        Pointer.current.Press(new Vector2(x, y));
        Pointer.current.Move(new Vector2(dx, dy));
        Engine.Step(deltaTime);
        Pointer.current.Release();
    }

    /// <summary>
    /// The first failing check wins: a missing object, then a missing component, then an object
    /// that is inactive itself or under an inactive parent; null means the command may proceed.
    /// </summary>
    static string Refused(string path, GameObject go, object component, string kind)
    {
        if (go == null) return "no object " + path;
        if (component == null) return path + " is not a " + kind;
        return go.activeInHierarchy ? null : path + " is not shown";
    }

    public static string Screen()
    {
        StringBuilder screen = new StringBuilder();
        foreach (GameObject root in Engine.Roots) Print(root, 0, screen);
        return screen.ToString();
    }

    static void Print(GameObject go, int depth, StringBuilder screen)
    {
        if (!go.activeInHierarchy) return;
        screen.Append(' ', depth * 2);
        Button button = go.GetComponent<Button>();
        screen.Append(button == null ? go.name : "[" + go.name + (button.interactable ? "]" : ": off]"));
        TextMeshProUGUI text = go.GetComponent<TextMeshProUGUI>();
        if (text != null) screen.Append(" \"" + text.text.Replace("\n", "\\n") + "\"");
        TMP_InputField field = go.GetComponent<TMP_InputField>();
        if (field != null) screen.Append(" <" + field.text + ">");
        Quaternion r = go.transform.rotation;
        // Only x, y and z are tested, so an identity rotation (0, 0, 0, 1) adds nothing to the
        // line.
        if (r.x != 0 || r.y != 0 || r.z != 0) screen.Append(" rotation " + r.eulerAngles);
        Animator animator = go.GetComponent<Animator>();
        if (animator?.lastTrigger != null) screen.Append(" animator: " + animator.lastTrigger);
        Renderer renderer = go.GetComponent<Renderer>();
        if (renderer != null) screen.Append(" texture offset " + renderer.material.GetTextureOffset("_MainTex"));
        CinemachineFreeLook look = go.GetComponent<CinemachineFreeLook>();
        if (look != null)
            screen.Append(string.Format(CultureInfo.InvariantCulture, " free-look x {0:0.###} y {1:0.###}", look.m_XAxis.Value, look.m_YAxis.Value));
        screen.AppendLine();
        for (int i = 0; i < go.transform.childCount; i++) Print(go.transform.GetChild(i).gameObject, depth + 1, screen);
    }
}
