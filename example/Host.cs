// The engine's part for this game: the player's input read as text commands, one a line, frames
// run on the engine stand-in, and a text screen of what the engine would show.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Turns one text command at a time into pointer, key and UI input, advances Engine frames for it,
/// and writes replies to output. Screen renders the current scene as text. Instances come only from
/// Start, and every Run ends by printing the engine errors it has not printed yet.
/// </summary>
public class Host
{
    /// <summary>
    /// Board letters keyed by a character's runtime type name, not its object name; any Character
    /// type missing here is drawn as 'C' by ShowBoard.
    /// </summary>
    static readonly Dictionary<string, char> Letters = new Dictionary<string, char>
    {
        ["WarriorCharacter"] = 'W', ["KnightCharacter"] = 'K', ["WizardCharacter"] = 'Z', ["ThiefCharacter"] = 'T',
        ["SkeletonCharacter"] = 'S', ["SkeletonFireballCharacter"] = 'F', ["SkeletonSummonCharacter"] = 'M', ["PlagueDoctorCharacter"] = 'P',
    };

    /// <summary>
    /// Marker symbols keyed by the GameObject's exact name, so an object shows as a marker only
    /// when its name equals a key; these are the prefab names Scenes.Level uses.
    /// </summary>
    static readonly Dictionary<string, char> Markers = new Dictionary<string, char>
    {
        ["Path Marker"] = '*', ["Cannot Move Marker"] = 'x', ["Can Use Marker"] = '+', ["Cannot Use Marker"] = '-',
        ["Useless Marker"] = 'o', ["Fireball"] = 'f', ["Explosion"] = '!',
    };

    /// <summary>
    /// Help text printed by Program at start and by Run for an unknown or short command; it is not
    /// parsed, so a new case in Run needs its own entry here.
    /// </summary>
    public const string Commands =
        "click X Y | click off | hover X Y | press BUTTON | point UI-OBJECT | leave | type INPUT TEXT | key KEY | hold KEY SECONDS | drag DX DY [SECONDS] | scroll AMOUNT | wait [SECONDS] | show";

    readonly TextWriter output;
    /// <summary>
    /// How many entries of Engine.errors have been printed already; Start clears that list before
    /// loading, so errors from the first frame are printed after the first Run.
    /// </summary>
    int errorsShown;

    /// <summary>
    /// Private, so a Host exists only after Start has loaded a scene and run its first frame.
    /// </summary>
    Host(TextWriter output) { this.output = output; }

    /// <summary>
    /// Registers the build's scenes, loads one, the main menu unless told otherwise, and runs its
    /// first frame: as in the engine, Awake and Start run before the screen is first drawn.
    /// </summary>
    public static Host Start(TextWriter output, int scene = 0)
    {
        Scenes.Register();
        // Clearing both lists drops anything left from an earlier Host in the same process, which
        // lets errorsShown start at zero.
        Engine.log.Clear();
        Engine.errors.Clear();
        Engine.LoadScene(scene);
        Engine.Step();
        return new Host(output);
    }

    public void Run(string line)
    {
        // Empty entries are removed, so runs of spaces collapse: "press  End   Turn" gives rest
        // "End Turn".
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with '#' return before the error echo below.
        if (words.Length == 0 || words[0].StartsWith("#")) return;
        string rest = string.Join(" ", words.Skip(1));
        // Only the command word is lowered; names keep their case, and Find compares them ignoring
        // case anyway.
        switch (words[0].ToLowerInvariant())
        {
            // This guarded case must stay above the plain click, which would take "off" as a
            // coordinate and reject it.
            case "click" when rest == "off": Click(OffBoard()); break;
            case "click": if (Cell(words, out Vector3 cell)) Click(cell); break;
            // Clearing the UI target first lets the mouse position alone decide what is under the
            // pointer during the single frame.
            case "hover": if (Cell(words, out Vector3 hovered)) { Point(null); Input.mousePosition = hovered; Engine.Step(); } break;
            case "press": Press(rest); break;
            // Only objects with a RectTransform match, so a board object of the same name is never
            // picked; the UI target stays set until hover, click or leave clears it.
            case "point": if (Find(rest, o => o.transform is RectTransform) is GameObject ui) { Point(ui); Engine.Step(); } break;
            case "leave": Point(null); Engine.Step(); break;
            // The field name is one word and everything after it becomes the text, so "type
            // Warrior" empties the Warrior field.
            case "type" when words.Length > 1: Type(words[1], string.Join(" ", words.Skip(2))); break;
            case "key" when words.Length > 1: Key(words[1], 0); break;
            case "hold" when words.Length > 2: Key(words[1], Number(words[2])); break;
            // A drag without a duration lasts half a second; a bare wait below runs one second.
            case "drag" when words.Length > 2: Drag(Number(words[1]), Number(words[2]), words.Length > 3 ? Number(words[3]) : 0.5f); break;
            case "scroll" when words.Length > 1: Scroll(Number(words[1])); break;
            case "wait": Engine.Run(words.Length > 1 ? Number(words[1]) : 1); break;
            case "show": output.Write(Screen()); break;
            // Also reached when a guarded case lacks arguments, as with "key" or "hold Space".
            default: output.WriteLine($"unknown or incomplete command: {line.Trim()} (commands: {Commands})"); break;
        }
        // Runs after every command, unknown ones included, printing each new engine error once
        // with a "!" prefix.
        for (; errorsShown < Engine.errors.Count; errorsShown++) output.WriteLine("! " + Engine.errors[errorsShown]);
    }

    /// <summary>
    /// Invariant culture keeps "0.5" meaning a half on every locale; a word that is not a number
    /// throws FormatException out of Run.
    /// </summary>
    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    /// <summary>
    /// Maps "X Y" to the screen point over that cell's centre: cell (2, 7) becomes world (5, 0, 15)
    /// through CellCentre, which the main camera then projects.
    /// </summary>
    bool Cell(string[] words, out Vector3 screenPoint)
    {
        screenPoint = default;
        if (Camera.main == null)
        {
            output.WriteLine("there is no board on screen");
            return false;
        }
        // Coordinates must be integers but are not checked against the board; an out-of-range cell
        // just projects past its edge. No frame runs when this fails.
        if (words.Length < 3 || !int.TryParse(words[1], out int x) || !int.TryParse(words[2], out int y))
        {
            output.WriteLine($"a cell is two numbers: {words[0]} X Y");
            return false;
        }
        screenPoint = Camera.main.WorldToScreenPoint(Scenes.CellCentre(new Vector2(x, y)));
        return true;
    }

    /// <summary>A screen point whose ray passes far off the board; the UI lies there.</summary>
    static Vector3 OffBoard() => Camera.main == null ? Vector3.zero : Camera.main.WorldToScreenPoint(new Vector3(-40, 0, -40));

    static void Point(GameObject target)
    {
        // With no EventSystem in the scene the pointer target is not set.
        if (EventSystem.current) EventSystem.current.SetPointer(target);
    }

    /// <summary>The pointer moves there for a frame, then the left button goes down for a frame and comes up.</summary>
    static void Click(Vector3 screenPoint)
    {
        // Dropping a UI target left by point makes the click land on whatever lies under the
        // screen point.
        Point(null);
        Input.mousePosition = screenPoint;
        // Each change gets its own frame so scripts polling the mouse see the move, the press and
        // the release in separate updates.
        Engine.Step();
        Input.SetMouseButton(0, true);
        Engine.Step();
        Input.SetMouseButton(0, false);
        Engine.Step();
    }

    GameObject Find(string name, Func<GameObject, bool> kind)
    {
        // The first object in SceneObjects order wins when several share a name.
        GameObject found = Engine.SceneObjects().Find(g => string.Equals(g.name, name, StringComparison.OrdinalIgnoreCase) && kind(g));
        if (found == null) output.WriteLine($"nothing named \"{name}\" on screen");
        return found;
    }

    /// <summary>The pointer moves onto the button, off the board and over UI; the left button goes down for a frame, and onClick runs when it comes up.</summary>
    void Press(string name)
    {
        GameObject button = Find(name, g => g.GetComponent<Button>() != null);
        if (button == null) return;
        // Moving the mouse off the board keeps scripts that read the mouse position from also
        // taking the press as a board click.
        Input.mousePosition = OffBoard();
        Point(button);
        Input.SetMouseButton(0, true);
        Engine.Step();
        Input.SetMouseButton(0, false);
        // onClick is invoked here directly, skipped if the down frame deactivated the button, and
        // run through Engine.Guard under a label naming the button. The pointer target stays on
        // the button afterwards.
        if (button.activeInHierarchy) Engine.Guard(button.GetComponent<Button>().onClick.Invoke, $"{name} onClick");
        Engine.Step();
    }

    void Type(string input, string text)
    {
        // The text is set at once without running a frame; scripts see it the next time they read
        // the field.
        if (Find(input, g => g.GetComponent<TextMeshProUGUI>() != null) is GameObject field) field.GetComponent<TextMeshProUGUI>().text = text;
    }

    void Key(string name, float seconds)
    {
        // Key names parse ignoring case, so "space" works; an unknown name lists every KeyCode
        // name.
        if (!Enum.TryParse(name, true, out KeyCode key))
        {
            output.WriteLine($"no key \"{name}\" (keys: {string.Join(", ", Enum.GetNames(typeof(KeyCode)))})");
            return;
        }
        Input.SetKey(key, true);
        Engine.Step();
        // The first frame counts toward the hold, so Run covers only the rest: "hold Space 1" is
        // one frame plus 1 s less one frame time.
        Engine.Run(seconds - Engine.FrameTime);
        Input.SetKey(key, false);
        Engine.Step();
    }

    static void Drag(float x, float y, float seconds)
    {
        // Button 1 and both axes stay set through every frame of the run, then are cleared before
        // one last frame so scripts see the drag end.
        Input.SetMouseButton(1, true);
        Input.SetAxis("Mouse X", x);
        Input.SetAxis("Mouse Y", y);
        Engine.Run(seconds);
        Input.SetAxis("Mouse X", 0);
        Input.SetAxis("Mouse Y", 0);
        Input.SetMouseButton(1, false);
        Engine.Step();
    }

    static void Scroll(float amount)
    {
        // The wheel value lasts exactly one frame, whatever the amount.
        Input.SetAxis("Mouse ScrollWheel", amount);
        Engine.Step();
        Input.SetAxis("Mouse ScrollWheel", 0);
        Engine.Step();
    }

    /// <summary>What the screen shows now, and what was seen and heard since the last look.</summary>
    public static string Screen()
    {
        var screen = new StringBuilder();
        // The build index is looked up in Scenes.Names, which holds only while Register passes the
        // builders in that order.
        int scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex;
        screen.AppendLine($"=== {Scenes.Names[scene]} (scene {scene}) at {Time.time:0.00} s");
        List<GameObject> objects = Engine.SceneObjects();
        // Only root objects named Canvas are walked; the canvas itself prints no line.
        foreach (GameObject canvas in objects.Where(g => g.name == "Canvas" && g.transform.parent == null)) ShowUi(canvas.transform, screen, "");

        GridThing grid = objects.Select(g => g.GetComponent<GridThing>()).FirstOrDefault(g => g != null);
        if (grid != null && grid.occupiedCells != null) ShowBoard(grid, objects, screen);

        PlayerStats stats = objects.Select(g => g.GetComponent<PlayerStats>()).FirstOrDefault(s => s != null);
        if (stats != null) screen.AppendLine($"Player stats: health {stats.health} of {stats.maxHealth}");
        if (Engine.log.Count > 0) screen.AppendLine("Seen and heard: " + string.Join("; ", Engine.log));
        // Every Screen call empties the log, so each show lists only what was logged since the
        // previous one.
        Engine.log.Clear();
        if (Camera.main != null)
        {
            Transform camera = Camera.main.transform;
            screen.AppendLine($"Camera at {camera.position}, facing {camera.forward}");
        }
        return screen.ToString();
    }

    static void ShowUi(Transform ui, StringBuilder screen, string indent)
    {
        foreach (Transform child in Enumerable.Range(0, ui.childCount).Select(ui.GetChild))
        {
            // An inactive child hides its whole subtree, such as a hidden description or the win
            // screen.
            if (!child.gameObject.activeInHierarchy) continue;
            string line = null;
            if (child.GetComponent<Button>() is Button button) line = $"[{child.gameObject.name}]" + (button.image.sprite != null ? $" <{button.image.sprite.name}>" : "");
            else if (child.GetComponent<TextMeshProUGUI>() is TextMeshProUGUI text && (text.text != "" || ui.GetComponent<Button>() == null)) line = $"{child.gameObject.name}: \"{text.text.Replace("\n", " | ")}\"";
            if (line != null) screen.AppendLine(indent + "  " + line);
            // Indentation grows only under a printed line, so containers like Ability Buttons add
            // no depth.
            ShowUi(child, screen, line != null ? indent + "  " : indent);
        }
    }

    static void ShowBoard(GridThing grid, List<GameObject> objects, StringBuilder screen)
    {
        // Two layers indexed [x, y]: what stands in a cell and what marker lies there; '\0' means
        // empty.
        var occupant = new char[grid.num_cells_wide, grid.num_cells_long];
        var marker = new char[grid.num_cells_wide, grid.num_cells_long];
        var legend = new List<string>();
        foreach (GameObject g in objects)
        {
            // Every scene object is mapped to a cell, so onBoard must guard each array write; the
            // cast truncates, and a later object overwrites an earlier one in the same cell.
            Vector2 cell = grid.worldPositionToGridIndex(g.transform.position);
            bool onBoard = grid.isCellInBounds(cell);
            int x = (int)cell.x, y = (int)cell.y;
            // Characters always go into the legend, dead or off the board, but only living ones on
            // the board get their letter on the grid.
            if (g.GetComponent<Character>() is Character c)
            {
                char letter = Letters.TryGetValue(c.GetType().Name, out char l) ? l : 'C';
                if (c.isAlive && onBoard) occupant[x, y] = letter;
                // Each child of an active hearts canvas shows ♥ when its sprite is named "full
                // heart", otherwise ♡.
                Transform heartsCanvas = c.HeartsCanvas != null && c.HeartsCanvas.activeInHierarchy ? c.HeartsCanvas.transform : null;
                string hearts = heartsCanvas == null ? "" : string.Concat(Enumerable.Range(0, heartsCanvas.childCount)
                    .Select(i => heartsCanvas.GetChild(i).GetComponent<SpriteRenderer>().sprite.name == "full heart" ? '♥' : '♡'));
                string look = c.GetComponent<MaterialTransitionController>() is MaterialTransitionController m ? $" [{m.meshObject.GetComponent<SkinnedMeshRenderer>().material.name}]" : "";
                // A light with positive intensity marks the character whose turn it is.
                string light = c.GetComponent<Light>().intensity > 0 ? " (lit: its turn)" : "";
                legend.Add($"  {letter} {c.characterName} at ({c.posInGrid.x}, {c.posInGrid.y}) {hearts}{(c.isAlive ? "" : " dead")}{look}{light}");
            }
            else if (!onBoard) continue;
            else if (g.GetComponent<PillarInitialize>() != null) occupant[x, y] = '#';
            else if (g.GetComponent<LavaInitializer>() != null) occupant[x, y] = '~';
            else if (Markers.TryGetValue(g.name, out char m)) marker[x, y] = m;
        }
        // Markers sit in the second column of each cell, so a warrior on a path marker prints as
        // "W*".
        screen.AppendLine("Board (# pillar, ~ lava, * path, x can't move, + can use, - can't use, o useless, f fireball, ! explosion):");
        // Rows run from the highest y down, so y grows upward and row 0 prints last.
        for (int y = grid.num_cells_long - 1; y >= 0; y--)
        {
            screen.Append($"  {y} ");
            for (int x = 0; x < grid.num_cells_wide; x++) screen.Append(occupant[x, y] == '\0' ? '.' : occupant[x, y]).Append(marker[x, y] == '\0' ? ' ' : marker[x, y]);
            screen.AppendLine();
        }
        // Rows begin with four characters for a one-digit y and cells take two each, so the
        // single-spaced column numbers line up while the board is at most ten cells wide.
        screen.AppendLine("    " + string.Join(" ", Enumerable.Range(0, grid.num_cells_wide)));
        legend.ForEach(line => screen.AppendLine(line));
    }
}
