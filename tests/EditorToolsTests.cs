// Jobs 20 (editor menu commands) and 21 (AStar_2D), and the rules they rest on: reachability, maze output,
// the level XP table, stat levels, level data and the weapon order.
using System.Collections.Generic;
using System.Linq;
using AStar_2D;
using AStar_2D.Pathfinding;
using AStar_2D.Threading;
using UnityEngine;
using Xunit;
using Index = AStar_2D.Index;

/// <summary>
/// Runs the editor-style commands and the AStar_2D library through the game session: level and stat
/// tables, level data, weapon order, reachability colouring, maze output, and path search both
/// immediate and on a worker thread.
/// </summary>
public class EditorToolsTests : GameTest
{
    /// <summary>
    /// A minimal AStar_2D node: the wall flag alone decides walkability and every node weighs zero,
    /// so only the step count shapes a path.
    /// </summary>
    class Cell : INode
    {
        public int x, y;
        public bool wall;
        public bool IsWalkable => !wall;
        public float Weighting => 0f;
    }

    /// <summary>
    /// An empty subclass gives the generic AStar component a concrete type that AddComponent can
    /// create.
    /// </summary>
    class CellGrid : AStar<Cell> { }

    /// <summary>
    /// An empty behaviour whose only job is to host the worker thread's response coroutine.
    /// </summary>
    class Runner : MonoBehaviour { }

    // rows top (highest y) first: '#' wall
    static Cell[,] Cells(params string[] rows)
    {
        // Width comes from the first row and height from the row count; rows are flipped so the
        // last string becomes y = 0. With three rows, rows[2] fills y = 0 and rows[0] fills y = 2.
        int w = rows[0].Length, h = rows.Length;
        var c = new Cell[w, h];
        for (int x = 0; x < w; x++)
            for (int y = 0; y < h; y++)
                c[x, y] = new Cell { x = x, y = y, wall = rows[h - 1 - y][x] == '#' };
        return c;
    }

    /// <summary>
    /// Turns a path into space-separated x,y pairs, or the word null, so the immediate and threaded
    /// answers can be compared as strings.
    /// </summary>
    static string Trace(LinkedList<Cell> p) => p == null ? "null" : string.Join(" ", p.Select(n => n.x + "," + n.y));

    static WorldGenerator World => WorldGenerator.instance;

    /// <summary>
    /// Asks the booted world's grid for a path at once, with x as the row index and z as the column
    /// index.
    /// </summary>
    static LinkedList<Block> Path(int x0, int z0, int x1, int z1) => World.requestPathImmediate(new Index(x0, z0), new Index(x1, z1));

    /// <summary>
    /// Only valid in the tutorial level that Boot loads, where block [3,14] holds a bunker door.
    /// </summary>
    static DoorBehaviour HouseDoor => ((Bunker_Door_Block)World.grid[3, 14].bHelper).door;   // the tutorial house's door

    [Fact]
    public void EditorMenuCommandsDoTheirWorkFromTheHost()
    {
        Boot();
        PlayerLevelManager plm = PlayerLevelManager.instance;
        // The list is cleared first so GenerateLevels has to build all 100 entries itself; its
        // returned text ends with the level 99 entry.
        plm.levelsContainer.levels = null;
        Assert.Contains("LevelData { level = 99, expRequired = ", Run("call LevelDataContainer GenerateLevels"));
        Assert.Equal(100, plm.levelsContainer.levels.Count);

        // The levels are nulled so the command has to rebuild ids 0 to 5 for every stat.
        foreach (PlayerStatData s in plm.statsContainer.stats) s.levels = null;
        Run("call PlayerStatsContainer GenerateLevels");
        Assert.All(plm.statsContainer.stats, s => Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, s.levels.Select(l => l.id)));

        List<GameLevelData> levels = GameData.Assets.OfType<GameLevelData>().ToList();
        GameLevelData d = levels.First(l => l.levelType == LevelType.RESCUE);
        // The derived fields are zeroed so CalculateData must recompute them from the level
        // number: a rescue level at level 10 gives an 8 by 24 grid and 50 s.
        d.level = 10; d.width = d.height = d.timeAvailable = 0;
        Assert.Contains("width = 8, height = 24, timeAvailable = 50", Run("call GameLevelData#" + levels.IndexOf(d) + " CalculateData"));

        // The list is reversed so the sort has work to do; afterwards requireLevel must be
        // non-decreasing.
        WeaponManager.instance.weapons.Reverse();
        Run("call WeaponManager SortWeaponsList");
        List<int> order = WeaponManager.instance.weapons.Select(w => w.requireLevel).ToList();
        Assert.Equal(order.OrderBy(l => l), order);

        // the level's own check ran after it was built: the box in the closed house is cut off until the door opens
        Assert.Contains("unreachable: 1,16", Run("wait 2", "show"));
        HouseDoor.isOpened = true;
        Assert.DoesNotContain("unreachable:", Run("call WorldGenerator UpdateBlockReachability", "wait 2", "show"));

        // As in the 45 by 30 case below, the output is two cells larger each way (14 by 12), so
        // the test counts the 12 lines of 14 characters.
        string maze = Run("call Maze GenerateMaze 12 10");
        Assert.Equal(12, maze.Split('\n').Count(r => r.Length == 14));
        Assert.Contains(".", maze);
    }

    [Fact]
    public void AStar2DAnswersImmediatelyAndThroughTheWorkerThread()
    {
        // Resets the engine host so AStar_2D runs on its own, with no game booted.
        EngineHost.Reset();
        Cell[,] cells = Cells(
            ".....",
            "..#..",
            "..#..");
        var go = new GameObject("Grid");
        CellGrid astar = go.AddComponent<CellGrid>();
        astar.createGrid(cells);
        // From (0,0) to (4,0), the wall at x = 2 on y = 0 and 1 forces the route up to y = 2: 2
        // up, 4 across and 2 down make 8 steps. The list also holds the start node and repeats the
        // end, hence Count - 2.
        LinkedList<Cell> path = astar.requestPathImmediate(new Index(0, 0), new Index(4, 0));
        string immediate = Trace(path);
        Assert.Equal(8, path.Count - 2);                                   // over the gap at (2,2), the end once more
        Assert.StartsWith("0,0 ", immediate);
        Assert.EndsWith(" 4,0 4,0", immediate);
        Assert.Contains(" 2,2 ", immediate);

        var thread = new SolutionThread<Cell>();
        var answers = new Dictionary<short, LinkedList<Cell>>();
        // Each answer is stored under the id that registerTask returned, null answers included.
        thread.onPathCompleted += (id, p) => answers[id] = p;
        thread.launchThread(new ThreadConfig<Cell>(new Search<Cell>(cells)));
        // processResponse runs as a coroutine on a Runner, so finished searches are handed back
        // only as frames advance.
        go.AddComponent<Runner>().StartCoroutine(thread.processResponse());
        short a = thread.registerTask(new Index(0, 0), new Index(4, 0));
        short b = thread.registerTask(new Index(0, 0), new Index(2, 0));   // a wall: answered null
        System.Threading.Thread.Sleep(100);
        Assert.Empty(answers);                                              // answers come only through the frame loop
        // Up to 300 frames of 1/30 s, with short sleeps so the worker can run, until both answers
        // are in; the threaded path must then match the immediate one exactly.
        for (int i = 0; i < 300 && answers.Count < 2; i++) { EngineHost.Frame(1f / 30f); System.Threading.Thread.Sleep(2); }
        thread.quitThread();
        Assert.Equal(immediate, Trace(answers[a]));
        Assert.True(answers.ContainsKey(b));
        Assert.Null(answers[b]);

        // quit right after launch, before the worker has run: it stops within the join time (no forced abort)
        for (int i = 0; i < 200; i++)
        {
            // Two hundred launch-and-quit rounds give many chances for a quit to land before the
            // worker has started.
            var quick = new SolutionThread<Cell>();
            quick.launchThread(new ThreadConfig<Cell>(new Search<Cell>(cells)));
            Assert.Null(Record.Exception(() => quick.quitThread()));
        }
    }

    [Fact]
    public void ReachabilityIgnoresCharactersButNotClosedDoors()
    {
        Boot();
        Block box = World.grid[1, 16];
        // Block [1,16] lies inside the closed house, so it starts unreachable, and
        // testingReachability is false again once the check returns.
        Assert.False(World.UpdateByReachability(box));
        Assert.False(WorldGenerator.testingReachability);
        // A zombie's terrain block: path search refuses a block with someone on it, yet
        // reachability ignores characters and reports it reachable.
        Block taken = Object.FindObjectsOfType<ZombieBehaviour>().Select(z => z.currentBlock).First(b => b != null && b.type == BlockType.TERRAIN);
        Assert.Null(Path(World.startPointBlock.rowIndex, World.startPointBlock.columnIndex, taken.rowIndex, taken.columnIndex));
        Assert.True(World.UpdateByReachability(taken));
        HouseDoor.isOpened = true;
        Assert.True(World.UpdateByReachability(box));
        // the check colours what it found: walls cut off, ground reached
        Run("call WorldGenerator UpdateBlockReachability", "wait 2");
        // Block [3,4] and the box stand for the two outcomes, read after the two seconds the check
        // needs to finish.
        Assert.Equal(World.unreachableMaterial, World.grid[3, 4].mRenderer.sharedMaterial);
        Assert.Equal(World.normalMaterial, box.mRenderer.sharedMaterial);
    }

    [Fact]
    public void MazeIsClosedByABorderAndRepeatsForASeed()
    {
        Boot();
        for (int seed = 1; seed <= 12; seed++)
        {
            // Seeding before each call makes the maze repeat: the second call with the same seed
            // must give the same cell list.
            UnityEngine.Random.InitState(seed);
            int[,] g = Maze.instance.GenerateMaze(45, 30);
            Assert.Equal((45, 30), (Maze.instance.xSize, Maze.instance.ySize));
            // The grid is two larger than asked each way (47 by 32). Its outer ring is all 0, and
            // every cell holds 0 or 1.
            Assert.Equal((47, 32), (g.GetLength(0), g.GetLength(1)));
            List<int> cells = g.Cast<int>().ToList();
            Assert.All(cells, v => Assert.True(v == 0 || v == 1));
            Assert.Contains(1, cells);
            for (int i = 0; i < 47; i++) Assert.True(g[i, 0] == 0 && g[i, 31] == 0, "border at x " + i);
            for (int j = 0; j < 32; j++) Assert.True(g[0, j] == 0 && g[46, j] == 0, "border at z " + j);
            UnityEngine.Random.InitState(seed);
            Assert.Equal(cells, Maze.instance.GenerateMaze(45, 30).Cast<int>());
        }
    }

    [Fact]
    public void LevelTablesClampGrowAndOrderWeapons()
    {
        Boot();
        PlayerLevelManager plm = PlayerLevelManager.instance;
        // A request below 0 clamps to level 0, and one above 99 clamps to level 99.
        Assert.Equal(0, plm.GetLevelData(-4).level);
        Assert.Equal(99, plm.GetLevelData(1000).level);
        List<int> xp = plm.levelsContainer.levels.Select(l => l.expRequired).ToList();
        Assert.Equal(0, xp[0]);
        // Experience must rise strictly, from 0 at level 0 through each of the 99 later levels.
        Assert.All(Enumerable.Range(1, 99), i => Assert.True(xp[i] > xp[i - 1]));
        plm.statsContainer.GenerateLevels();                                  // run again: replaced, not added to
        Assert.All(plm.statsContainer.stats, s => Assert.Equal(6, s.levels.Count));

        // rescue and points levels get 10 s less than the others of their day; the grid grows with the day
        var rescue = ScriptableObject.CreateInstance<GameLevelData>();
        var gold = ScriptableObject.CreateInstance<GameLevelData>();
        rescue.levelType = LevelType.RESCUE; gold.levelType = LevelType.COLLECT_GOLD;
        rescue.level = gold.level = 20;
        // At level 20 the gold level gets a 9 by 31 grid, and the rescue level gets the same day's
        // time minus 10 s.
        rescue.CalculateData(); gold.CalculateData();
        Assert.Equal(gold.timeAvailable - 10, rescue.timeAvailable);
        Assert.Equal((9, 31), (gold.width, gold.height));

        // the next weapon offered is the lowest one above the player's level, which the sort makes the first found
        WeaponManager wm = WeaponManager.instance;
        wm.weapons.Reverse();
        wm.SortWeaponsList();
        int lvl = PlayerProperties.instance.playerData.levelData.level;
        // The expected weapon is the lowest requireLevel among shop weapons above the player's
        // level.
        Assert.Equal(wm.weapons.Where(w => w.availableInShop && w.requireLevel > lvl).Min(w => w.requireLevel), wm.NextWeaponAvailable().requireLevel);
    }
}
