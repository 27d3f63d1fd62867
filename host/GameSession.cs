// The start's driver: sets up a fresh engine world with the game's scenes and assets, and carries out commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public static class GameSession
{
    public const float Step = 1f / 30f;

    public static void Start(int seed, string prefsPath)
    {
        EngineHost.Reset();
        if (prefsPath != null) EngineHost.PrefsPath = prefsPath;
        // Seeding UnityEngine.Random with the caller's seed means random draws made through it
        // repeat from one run to the next when the seed is the same.
        UnityEngine.Random.InitState(seed);
        // Game data and prefabs are built before any scene is registered or loaded, so the scene
        // builders can use them.
        GameData.Build();
        Prefabs.Build();
        EngineHost.RegisterScene(0, "Boot", BootScene.Build);
        EngineHost.RegisterScene(1, "Game", GameScene.Build);
        // Build index 0, the boot scene, is loaded first; the game scene is registered under index
        // 1.
        SceneManager.LoadScene(0);
        // One frame runs with the boot scene loaded before the game's own loader is asked for the
        // base scene.
        EngineHost.Frame(Step);
        // the boot scene goes on to the game's scene through the game's own loader
        SceneLoader.instance.LoadScene((int)SceneType.BASE);
        // Half a second of frames at Step lets the switch to the base scene play out before Start
        // returns to the caller.
        EngineHost.Run(0.5f, Step);
    }

    /// <summary>
    /// Turns one text command into a call on the running game. The first word picks the command. An
    /// empty string means it succeeded with nothing to report. Any exception, including a missing
    /// argument or a bad number, comes back as "error: ..." text with its stack trace, so Execute
    /// does not throw for a bad command. For example, "tap 3" reads a[2], and the
    /// IndexOutOfRangeException is returned as text.
    /// </summary>
    public static string Execute(string commandLine)
    {
        // Null separators split on any whitespace, and RemoveEmptyEntries drops the gaps, so "
        // tap  3 4 " becomes ["tap", "3", "4"].
        string[] a = commandLine.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0) return "";
        try
        {
            switch (a[0])
            {
                // The seconds are parsed with the invariant culture, so "0.5" reads the same on
                // any machine locale.
                case "wait": EngineHost.Run(float.Parse(a[1], System.Globalization.CultureInfo.InvariantCulture), Step); return "";
                case "tap": return Tap(int.Parse(a[1]), int.Parse(a[2]));
                case "call": return Call(a[1], a[2], a.Skip(3).ToArray());
                case "show": return Show();
                case "quit": return "";
                default: return "unknown command: " + a[0];
            }
        }
        catch (Exception e)
        {
            // Methods invoked through reflection have their exceptions wrapped in
            // TargetInvocationException; unwrapping it reports the game's own exception type and
            // message.
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            return "error: " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace;
        }
    }

    // A tap on grid[x,z]: the pointer callbacks the game registered on the block's EventTrigger, in a finger's order.
    static string Tap(int x, int z)
    {
        Block[,] grid = WorldGenerator.instance != null ? WorldGenerator.instance.grid : null;
        // Coordinates outside the grid, or no generated grid at all, give a message instead of an
        // index exception.
        if (grid == null || x < 0 || z < 0 || x >= grid.GetLength(0) || z >= grid.GetLength(1)) return "no block at " + x + "," + z;
        Block b = grid[x, z];
        if (b == null) return "no block at " + x + "," + z;
        EventTrigger trigger = b.GetComponent<EventTrigger>();
        if (trigger == null) return "block has no EventTrigger";
        // The pointer is moved to the block's screen point so handlers that read
        // Input.mousePosition see the tap there; with no main camera it keeps its earlier value.
        if (Camera.main != null) Input.mousePosition = Camera.main.WorldToScreenPoint(b.transform.position);
        var data = new PointerEventData(EventSystem.current) { position = Input.mousePosition, pressPosition = Input.mousePosition };
        // The count is taken so an empty trigger can be reported, but the three pointer calls
        // still run.
        int n = trigger.triggers.Count;
        trigger.OnPointerDown(data);
        trigger.OnPointerUp(data);
        trigger.OnPointerClick(data);
        return n == 0 ? "nothing registered on " + b.name : "";
    }

    /// <summary>
    /// Yields every non-null component of every object the host holds. ToList copies the object
    /// list first, so creating or destroying objects while the caller walks the sequence does not
    /// change the collection being enumerated. The null checks rely on Unity's == override to skip
    /// destroyed objects.
    /// </summary>
    static IEnumerable<Component> Live()
    {
        foreach (GameObject go in EngineHost.AllObjects.ToList())
            if (go != null)
                foreach (Component c in go.GetComponents<Component>())
                    if (c != null) yield return c;
    }

    // What a button's listener or an editor [ContextMenu] command does: a method of the n-th live component (or data asset).
    static string Call(string target, string method, string[] args)
    {
        int index = 0;
        int hash = target.IndexOf('#');
        // "Block#2" selects the third match. Without a '#' the first match is used.
        if (hash >= 0) { index = int.Parse(target.Substring(hash + 1)); target = target.Substring(0, hash); }
        // Live components come first, in host order, and are matched on their own type name or any
        // base type's name. Data assets are appended after them, so an asset's index counts past
        // all the components.
        List<object> found = Live().Where(c => IsA(c.GetType(), target)).Cast<object>().ToList();
        found.AddRange(GameData.Assets.Where(s => s != null && IsA(s.GetType(), target)));
        if (index >= found.Count) return "no " + target + "#" + index + " (found " + found.Count + ")";
        object obj = found[index];
        // The method must have this name, at least as many parameters as arguments, and every
        // extra parameter optional. The fewest extras win, so with one argument Foo(int) is chosen
        // over Foo(int, bool b = false).
        MethodInfo m = obj.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .Where(mi => mi.Name == method && mi.GetParameters().Length >= args.Length
                && mi.GetParameters().Skip(args.Length).All(p => p.IsOptional))
            .OrderBy(mi => mi.GetParameters().Length - args.Length).FirstOrDefault();
        if (m == null) return "no method " + method + " with " + args.Length + " argument(s) on " + obj.GetType().Name;
        ParameterInfo[] ps = m.GetParameters();
        object[] values = new object[ps.Length];
        // Parameters with no matching argument get their declared default values.
        for (int i = 0; i < ps.Length; i++) values[i] = i < args.Length ? Convert(args[i], ps[i].ParameterType) : ps[i].DefaultValue;
        object result = m.Invoke(obj, values);
        // An IEnumerator result is started as a coroutine on the target, as a button would start
        // it. Otherwise the iterator body would never execute.
        if (result is IEnumerator routine && obj is MonoBehaviour mb) { mb.StartCoroutine(routine); return ""; }
        // a data asset shows its fields after a void (editor menu) command, as the inspector would
        if (m.ReturnType == typeof(void)) return obj is ScriptableObject ? "asset " + Fields(obj, 0) : "";
        return "= " + Describe(result);
    }

    /// <summary>
    /// Compares simple type names up the base-class chain, ignoring namespaces, so
    /// "CharacterBehaviour" also matches its subclasses.
    /// </summary>
    static bool IsA(Type t, string name)
    {
        for (; t != null; t = t.BaseType) if (t.Name == name) return true;
        return false;
    }

    static object Convert(string s, Type t)
    {
        // Enum arguments are given as their integer value, not their name.
        if (t.IsEnum) return Enum.ToObject(t, int.Parse(s));
        if (t == typeof(string)) return s;
        // Bool arguments are integers: "0" is false and any other integer is true. "true" throws
        // FormatException, which Execute reports as an error.
        if (t == typeof(bool)) return int.Parse(s) != 0;
        return System.Convert.ChangeType(s, t, System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Lists only public instance fields, each described one level deeper, which bounds the
    /// recursion through Describe.
    /// </summary>
    static string Fields(object o, int depth) =>
        o.GetType().Name + " { " + string.Join(", ", o.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public).Select(f => f.Name + " = " + Describe(f.GetValue(o), depth + 1))) + " }";

    static string Describe(object o) => Describe(o, 0);

    /// <summary>
    /// Describe handles, in order: null; an int grid drawn as rows; a Unity object shown by its
    /// name; game-assembly classes without their own ToString, which have their fields dumped while
    /// depth stays below 5; collections; and finally ToString. At depth 5 nested objects fall
    /// through to ToString, which stops endless dumps of objects that refer to each other.
    /// </summary>
    static string Describe(object o, int depth)
    {
        if (o == null) return "null";
        if (o is int[,] g)
        {
            var sb = new StringBuilder();
            // Rows are written from the highest j down, with 0 as '#' and any other value as '.'.
            // For g[0,0]=0 and all other cells 1 in a 2x2 grid, the output is "\n..\n#.".
            for (int j = g.GetLength(1) - 1; j >= 0; j--)
            {
                sb.Append('\n');
                for (int i = 0; i < g.GetLength(0); i++) sb.Append(g[i, j] == 0 ? '#' : '.');
            }
            return sb.ToString();
        }
        if (o is Object uo) return uo.name + " (" + o.GetType().Name + ")";
        if (depth < 5 && o.GetType().Assembly == typeof(GameManager).Assembly && o.GetType().IsClass && o.GetType().GetMethod("ToString").DeclaringType == typeof(object))
            return Fields(o, depth);
        // Strings are excluded here even though they are enumerable, so they print whole rather
        // than character by character.
        if (o is IEnumerable e && !(o is string)) return "[" + string.Join(", ", e.Cast<object>().Select(x => Describe(x, depth + 1))) + "]";
        return o.ToString();
    }

    // The texts on screen and a map of the current grid.
    static string Show()
    {
        var sb = new StringBuilder();
        GameManager gm = GameManager.instance;
        if (gm != null)
            sb.AppendFormat("time {0:0.00}s  scene {1}  world {2}  state {3}  quest {4}\n", Time.time, SceneManager.GetActiveScene().name, gm.worldType, gm.state, gm.currentLvlType);
        TutorialController tc = TutorialController.instance;
        if (tc != null && tc.tutorialPlayerData != null)
            sb.AppendFormat("tutorial {0}  step {1}  checkpoint {2}{3}\n", tc.tutorial_enabled ? "on" : "off", tc.tutorialPlayerData.step, tc.tutorialPlayerData.checkpoint,
                tc.currentStep != null && tc.currentStep.group != null ? "  running step " + tc.currentStep.stepID + " action " + tc.currentStep.group._currentAction : "");
        sb.Append("texts:");
        var texts = new List<string>();
        foreach (Component c in Live())
        {
            string n = c.GetType().Name;
            if (n != "Text" && n != "TextMeshPro" && n != "TextMeshProUGUI") continue;
            // Texts on inactive objects or on disabled components are left out because they are
            // not on screen.
            if (!c.gameObject.activeInHierarchy || (c is Behaviour be && !be.enabled)) continue;
            // The text is read through reflection, so Text and the TextMeshPro types are handled
            // alike without referring to them directly.
            string text = c.GetType().GetProperty("text")?.GetValue(c) as string;
            if (!string.IsNullOrEmpty(text)) texts.Add("[" + c.gameObject.name + "] " + text.Replace("\n", " / "));
        }
        // Identical lines are merged with a count. GroupBy keeps the order in which each text
        // first appears.
        foreach (var g in texts.GroupBy(t => t)) sb.Append("\n  " + g.Key + (g.Count() > 1 ? "  (x" + g.Count() + ")" : ""));
        Block[,] grid = WorldGenerator.instance != null ? WorldGenerator.instance.grid : null;
        if (grid == null) return sb.ToString();
        var who = new Dictionary<Block, char>();
        foreach (Component c in Live())
            if (c is CharacterBehaviour ch && ch.currentBlock != null && ch.mState != CharacterState.Dead && ch.gameObject.activeInHierarchy)
            {
                char k = ch is CrossyController ? 'P' : ch is ZombieBehaviour ? 'Z' : 'S';
                // The player overrides any other character on the same block; otherwise the first
                // character found keeps the block.
                if (!who.ContainsKey(ch.currentBlock) || k == 'P') who[ch.currentBlock] = k;
            }
        sb.Append("\nmap (x right, z up):\n    ");
        for (int x = 0; x < grid.GetLength(0); x++) sb.Append(x % 10);
        for (int z = grid.GetLength(1) - 1; z >= 0; z--)
        {
            // Each row number is padded to three characters plus a space, which matches the
            // four-space indent before the column digits.
            sb.Append('\n').Append(z.ToString().PadLeft(3)).Append(' ');
            for (int x = 0; x < grid.GetLength(0); x++)
            {
                Block b = grid[x, z];
                // A character's letter takes the place of its block's glyph; a null cell prints as
                // a space.
                sb.Append(b == null ? ' ' : who.TryGetValue(b, out char k) ? k : Glyph(b));
            }
        }
        sb.Append("\nlegend: P player  Z zombie  S survivor  # wall  X bunker wall  D/d door closed/open  _ bunker floor" +
                  "  o furniture  $ gold container  T trap door  B box  W weapon  A DNA  G gold  : path  . ground");
        // ground, paths and action blocks the reachability check (WorldGenerator.CheckReachability) coloured unreachable
        Material unreachable = WorldGenerator.instance.unreachableMaterial;
        // A cell counts as unreachable only when its renderer's shared material is that exact
        // material instance. The list uses rowIndex,columnIndex.
        var cut = grid.Cast<Block>().Where(b => b != null && unreachable != null && b.mRenderer != null && b.mRenderer.sharedMaterial == unreachable
            && (b.type == BlockType.TERRAIN || b.type == BlockType.BEST_PATH || b.type == BlockType.ACTION)).Select(b => b.rowIndex + "," + b.columnIndex).ToList();
        if (cut.Count > 0) sb.Append("\nunreachable: " + string.Join(" ", cut));
        return sb.ToString();
    }

    static char Glyph(Block b)
    {
        switch (b.type)
        {
            case BlockType.WALL: return '#';
            case BlockType.BUNKER_WALL: return 'X';
            case BlockType.BUNKER_DOOR:
                DoorBehaviour d = ((Bunker_Door_Block)b.bHelper).door;
                // A door block whose door is missing is drawn open.
                return d == null || d.isOpened ? 'd' : 'D';
            case BlockType.BUNKER_FLOOR:
                GameObject o = ((Bunker_Floor_Block)b.bHelper).currentObstacle;
                return o == null ? '_' : o.GetComponent<GoldContainerObstacleBehaviour>() != null ? '$' : 'o';
            case BlockType.ACTION:
                ActionBehaviourBase a = ((Action_Block)b.bHelper).actionItem;
                if (a == null) return '.';
                // The trap-door test comes before the type tests, so a trap door is always 'T'.
                // Any item that matches none of the tests is drawn as 'A'.
                if (a.actionType == CharacterActionType.TrapDoor) return 'T';
                if (a is SurprisePickUpBehaviour) return 'B';
                if (a is WeaponPickUpBehaviour) return 'W';
                if (a is GoldPickUpBehaviour) return 'G';
                if (a is RescueCharacterTutorialBehaviour) return 'S';
                return 'A';
            case BlockType.TRAP_DOOR: return 'T';
            case BlockType.BEST_PATH: return ':';
            case BlockType.EMPTY: return ' ';
            // FLOOR and PATH share TERRAIN's value, so they fall here with TERRAIN and print as
            // '.'.
            default: return '.';
        }
    }
}
