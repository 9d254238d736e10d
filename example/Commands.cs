// The start's input: each command does what the player would do, then two frames pass.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Commands
{
    /// <summary>
    /// The usage line, printed once at start and added to the error for an unknown command. Keep it
    /// in step with the cases of the switch in Execute.
    /// </summary>
    public const string Help = "commands: wait S | call Type.Method [arg] | set Type.field[i] value | drag e2 e4 | tap e4 | key Escape | js MESSAGE | scene NAME | show";

    public static void Execute(string line)
    {
        // Split(' ', 2) keeps everything after the first space as one argument, so "call
        // Map.LevelClick 3" gives the verb "call" and the argument "Map.LevelClick 3". A line with
        // no space gives an empty argument.
        string[] words = line.Trim().Split(' ', 2);
        string arg = words.Length > 1 ? words[1].Trim() : string.Empty;
        switch (words[0])
        {
            // The seconds are parsed with the invariant culture, so "wait 1.5" means one and a
            // half on any locale. The return skips the two frame steps at the end of Execute.
            case "wait":
                Frames.Run(float.Parse(arg, CultureInfo.InvariantCulture));
                return;
            case "call":
                Call(arg);
                break;
            case "set":
                Set(arg);
                break;
            case "drag":
                // Exactly two squares split by single spaces; anything else is refused before
                // Square parses either of them.
                if (arg.Split(' ').Length != 2)
                    throw new ArgumentException("drag takes two squares, e.g. drag e2 e4");
                Drag(arg.Split(' ')[0], arg.Split(' ')[1]);
                break;
            case "tap":
                Tap(arg);
                break;
            case "key":
                // Enum.Parse is case-sensitive here, so the name must match a KeyCode member
                // exactly, as "Escape" does. An unknown name throws, and Program.Run prints that
                // as an ERROR line.
                Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg));
                break;
            case "js":
                // The whole argument, spaces included, goes to the bridge's onJSCallback as the
                // message.
                UnityEngine.Object.FindObjectOfType<InAppBrowserBridge>().onJSCallback.Invoke(arg);
                break;
            case "scene":
                // The game's own screens open only through their buttons.
                if (arg != "Browser")
                    throw new ArgumentException("only the in-app browser's samples (Browser) open by name; the game's screens open through their buttons");
                SceneManager.LoadScene(arg);
                break;
            case "show":
                // Show only reads the scene, and the return lets no frame pass.
                Console.Write(Show());
                return;
            default:
                throw new ArgumentException("no such command; " + Help);
        }
        // One frame for the click, one for a scene it loads to start.
        Frames.Step();
        Frames.Step();
    }

    /// <summary>The live component of a type, active or not (a button may be wired to a hidden panel).</summary>
    public static Component Find(string typeName)
    {
        // The name is tried in the assembly of Game, then of InAppBrowserBridge, then of Text, and
        // the first match wins. A name that none of them holds gives null.
        Type type = typeof(Game).Assembly.GetType(typeName) ?? typeof(InAppBrowserBridge).Assembly.GetType(typeName) ?? typeof(Text).Assembly.GetType(typeName);
        if (type == null)
            return null;
        // Passing true includes inactive objects. The next line prefers one active in the
        // hierarchy and falls back to the first one found; when nothing is found the result is
        // null.
        UnityEngine.Object[] found = UnityEngine.Object.FindObjectsOfType(type, true);
        return (Component)(found.FirstOrDefault(c => ((Component)c).gameObject.activeInHierarchy) ?? found.FirstOrDefault());
    }

    /// <summary>A button or toggle the screen shows: active in the hierarchy, and interactable.</summary>
    static bool Shown((GameObject button, string handler, string arg) wire)
    {
        Selectable selectable = wire.button.GetComponent<Selectable>();
        // An object with no Selectable, such as a pointer target, counts as shown whenever it is
        // active in the hierarchy.
        return wire.button.activeInHierarchy && (selectable == null || selectable.interactable);
    }

    /// <summary>A click on the button or toggle that the screen shows wired to Type.Method with that argument.</summary>
    static void Call(string arg)
    {
        string[] words = arg.Split(' ', 2);
        string argument = words.Length > 1 ? words[1].Trim() : null;
        // Handler and argument must match exactly, and a null argument matches only a wire made
        // without one. When nothing matches, FirstOrDefault gives the default tuple, whose button
        // is null.
        var wire = Scenes.wires.FirstOrDefault(w => w.handler == words[0] && w.arg == argument && Shown(w));
        if (wire.button == null)
            throw new ArgumentException("this screen shows no button wired to " + arg);
        // A toggle is flipped instead of being run directly, so the listeners Scenes.Wire and
        // Scenes.ToggleGroup added run as on a real click, and the group switches its other
        // toggles off.
        Toggle toggle = wire.button.GetComponent<Toggle>();
        if (toggle != null)
            toggle.isOn = !toggle.isOn;
        else
            Scenes.Run(wire.handler, wire.arg);
    }

    /// <summary>Typing into the InputField, or setting the Toggle, that Type.field (or field[i]) holds.</summary>
    static void Set(string arg)
    {
        string[] words = arg.Split(' ', 2);
        // Everything after the first space is the value, spaces included.
        // "SettingsPanel.languageToggles[2] on" gives the type "SettingsPanel", the field
        // "languageToggles", index 2 and the value "on".
        string value = words.Length > 1 ? words[1] : string.Empty;
        int dot = words[0].LastIndexOf('.');
        string fieldName = words[0].Substring(dot + 1);
        int index = -1;
        if (fieldName.EndsWith("]"))
        {
            // The digits between '[' and the closing ']' become the index. An index of -1 means no
            // element is named.
            index = int.Parse(fieldName.Substring(fieldName.IndexOf('[') + 1).TrimEnd(']'));
            fieldName = fieldName.Substring(0, fieldName.IndexOf('['));
        }
        Component component = Find(words[0].Substring(0, dot)) ?? throw new ArgumentException("no " + words[0].Substring(0, dot) + " on this screen");
        // Public and non-public instance fields of the component's runtime type are searched, so
        // private inspector fields can be set too.
        FieldInfo field = component.GetType().GetField(fieldName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance) ?? throw new ArgumentException(component.GetType().Name + " has no field " + fieldName);
        object target = field.GetValue(component);
        if (index >= 0)
            target = ((Array)target).GetValue(index);
        // The field, or its array element, must hold a GameObject or a Component. An InputField is
        // checked for before a Toggle.
        GameObject o = target is GameObject ? (GameObject)target : ((Component)target).gameObject;
        if (o.GetComponent<InputField>() != null)
        {
            // Typing into a field is a click into it first.
            o.GetComponent<InputField>().Select();
            o.GetComponent<InputField>().text = value;
        }
        else
            o.GetComponent<Toggle>().isOn = value == "on" || value == "true";
    }

    static int[] Square(string square)
    {
        if (square.Length != 2 || square[0] < 'a' || square[0] > 'h' || square[1] < '1' || square[1] > '8')
            throw new ArgumentException("no square " + square + " (file a-h, rank 1-8)");
        // Returns {x, y} board indices, with file a as x = 0 and rank 8 as y = 0. "e2" gives {4,
        // 6} and "a8" gives {0, 0}.
        return new[] { square[0] - 'a', 8 - (square[1] - '0') };
    }

    /// <summary>Mouse down on the white piece, a drag to the other square, mouse up there.</summary>
    static void Drag(string from, string to)
    {
        int[] a = Square(from), b = Square(to);
        GameObject o = Board.boardArray[a[0], a[1]];
        if (o == null || o.GetComponent<Piece>() == null || o.GetComponent<Piece>().color != "White")
            throw new ArgumentException("no white piece on " + from);
        // The mouse sits on the piece for mouse down, then moves to the target cell before the
        // drag message. It stays there for mouse up, so the piece's handlers see the target
        // position.
        Input.mousePosition = o.transform.position;
        o.SendMessage("OnMouseDown");
        Input.mousePosition = Board.GetCellPosition(b[0], b[1]);
        o.SendMessage("OnMouseDrag");
        o.SendMessage("OnMouseUp");
    }

    /// <summary>A click on the highlighted cell of that square, else on the piece there.</summary>
    static void Tap(string square)
    {
        int[] a = Square(square);
        GameObject cell = Guide.guideArray[a[0], a[1]];
        // A highlighted guide cell takes the click before any piece under it, and receives only
        // OnMouseUpAsButton.
        if (cell != null && cell.activeSelf)
        {
            cell.SendMessage("OnMouseUpAsButton");
            return;
        }
        GameObject o = Board.boardArray[a[0], a[1]];
        if (o == null || o.GetComponent<Piece>() == null)
            throw new ArgumentException("no piece on " + square);
        // The piece gets down, up and up-as-button in that order, with the mouse held at its own
        // position, as for a click without movement.
        Input.mousePosition = o.transform.position;
        o.SendMessage("OnMouseDown");
        o.SendMessage("OnMouseUp");
        o.SendMessage("OnMouseUpAsButton");
    }

    /// <summary>What the screen shows: the scene, the board, the active panels and texts.</summary>
    public static string Show()
    {
        StringBuilder screen = new StringBuilder("scene " + SceneManager.GetActiveScene().name + "\n");
        if (Board.instance != null)
        {
            screen.Append("mode " + Game.mode + ", level " + Game.numLevel + "\n");
            // Row y = 0 prints as rank 8 and row 7 as rank 1. Each cell is a '*' or a space for
            // the guide highlight, followed by the letter from Cell.
            for (int y = 0; y < 8; y++)
            {
                screen.Append(8 - y).Append(' ');
                for (int x = 0; x < 8; x++)
                    screen.Append(Guide.guideArray[x, y] != null && Guide.guideArray[x, y].activeSelf ? '*' : ' ').Append(Cell(Board.boardArray[x, y]));
                screen.Append('\n');
            }
            screen.Append("   a b c d e f g h  (PNBRQK white, pnbrqk black, m monster, o hole, t target, c cup, * highlighted)\n");
        }
        screen.Append("panels: " + string.Join(", ", Scenes.panels.Where(p => p != null && p.activeInHierarchy).Select(p => p.name)) + "\n");
        screen.Append("buttons: " + string.Join(", ", Scenes.wires.Where(Shown).Select(w => w.handler + (w.arg == null ? "" : " " + w.arg))) + "\n");
        // Images whose lower-cased name starts with "star" are grouped by their parent's name. A
        // star counts as lit when it has no sprite or its sprite name lacks "inactive".
        foreach (var stars in UnityEngine.Object.FindObjectsOfType<Image>().Where(i => i.name.ToLower().StartsWith("star")).GroupBy(i => i.transform.parent.name))
            screen.Append("stars " + stars.Key + ": " + stars.Count(i => i.sprite == null || !i.sprite.name.ToLower().Contains("inactive")) + " of " + stars.Count() + " lit\n");
        foreach (InputField field in UnityEngine.Object.FindObjectsOfType<InputField>())
            screen.Append("  field " + field.name + ": " + (field.contentType == InputField.ContentType.Password ? new string('*', field.text.Length) : field.text) + (field.isFocused ? "  (focused)" : "") + "\n");
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
            if (text.enabled && !string.IsNullOrEmpty(text.text))
                screen.Append("  " + text.name + ": " + text.text.Replace("\n", " / ") + "\n");
        return screen.ToString();
    }

    static char Cell(GameObject o)
    {
        if (o == null)
            return '.';
        if (o.GetComponent<Monster>() != null)
            return 'm';
        if (o.GetComponent<Item>() != null)
            return o.GetComponent<Item>().item == "Hole" ? 'o' : o.GetComponent<Item>().item == "Target" ? 't' : 'c';
        Piece piece = o.GetComponent<Piece>();
        // A knight is 'N', since 'K' belongs to the king; other pieces print the first letter of
        // their name, in upper case for white and lower case for black.
        char letter = piece.piece == "Knight" ? 'N' : piece.piece[0];
        return piece.color == "White" ? letter : char.ToLower(letter);
    }
}
