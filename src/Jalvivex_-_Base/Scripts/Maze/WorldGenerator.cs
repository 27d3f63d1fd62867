/*
 * Builds each playable level on a grid of pooled blocks, and the same grid is the search space for
 * the A* pathfinder this class inherits. CreateWorld runs the full pipeline in order: it spawns
 * the grid and border props, then places the start block, the heliport (read back as zones[0]) and
 * the bunkers. It then regenerates vegetation walls until every zone reports its paths available,
 * and after that lays down marked paths, bunker obstacles, pickups and visual details. State is
 * shared through the static instance and currentWorldSize and through the grid and zones fields,
 * so the size must be set before any block is spawned or read. The tutorial and menu builders
 * reuse the same pieces with fixed layouts. Each builder finishes by notifying GameManager, and
 * the playable ones then start recoloring blocks that the start block cannot reach.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using Random = System.Random;


/// <summary>
/// Path requests go through requestPathImmediate and createGrid from the AStar base. The code calls
/// createGrid again after every batch of walkability changes, before it checks any path.
/// </summary>
public class WorldGenerator : AStar_2D.AStar<Block>
{
    /// <summary>
    /// Assigned in Awake, so only the most recently awakened generator is reachable through it.
    /// Other methods here also read instance.grid through it.
    /// </summary>
    public static WorldGenerator instance;

    /// <summary>
    /// Indexed as grid[x, z], which is grid[rowIndex, columnIndex]. x runs from 0 to rowSize-1 (the
    /// world width) and z from 0 to columnSize-1 (the world height).
    /// </summary>
    public Block[,] grid;

    public WorldTerrainData     currentWorldData;
    public BunkerData           heliportData;
    
    public List<BoxData>            boxes;
    public List<ActionBehaviourBase> actionBlocks;
    public PathHelperData           pathHelper;

    public List<WorldSize> worldSizes;
    public WorldSize       menuWorldSize;
    /// <summary>
    /// Static, so rowSize, columnSize and the bunker size limits all depend on whichever builder
    /// set it last. GenerateWorldBase, CreateMenuWorld and CreateTutorialLevel assign it before
    /// touching the grid.
    /// </summary>
    public static WorldSize currentWorldSize;
    public WorldType        currentWorldType;

    /// <summary>
    /// "row" here means the x axis (width) and "column" the z axis (height), matching the grid[x,
    /// z] indexing.
    /// </summary>
    public static int rowSize    => currentWorldSize.width;
    public static int columnSize => currentWorldSize.height;
    
    public static int maxBunkerSize => currentWorldSize.maxBunkerSize;
    public static int minBunkerSize => currentWorldSize.minBunkerSize;
    public static int minMarketSize = 5;

    public static float maxHeight = 3f;
    
    /// <summary>
    /// Filled from zones[0] right after the heliport is created. CreatePickUps and CreateWorld
    /// expect it to be set.
    /// </summary>
    public BunkerZone       heliportZone;
    public GameObject       homeObject;
    public GameObject heliport_base;
    
    public GameLevelData currentLevel;
    public List<Mesh> decoration_trees_meshes;

    public Transform gridParent;

    /// <summary>
    /// Recounted from scratch by UpdateGoldAmount after each bunker obstacle is placed. FillBunkers
    /// compares it against the per-map gold pile target.
    /// </summary>
    public int totalGoldPickUpsAmount;
    
    /// <summary>
    /// Instance-level copies of the static sizes, used by the loops that scan the whole grid.
    /// </summary>
    public int _rowSize => rowSize;
    public int _columnSize => columnSize;
    
    
    #region Main Prefabs
    [Header("MAIN PREFABS")]
    public GameObject  border;
    public GameObject  border_corner;
    public GameObject  blockprefab;
    public GameObject finish_object;
    
    public GameObject cartel_prefab;
    #endregion
    
    #region Bunker Prefab
    [Header("BUNKER PREFABS")] public GameObject      bunker_wall_prefab;
    public           GameObject      bunkerObstaclePrefab;
    public           GameObject      bunkerRoof_prefab;
    #endregion
    
    #region Pickups

    [Header("Main Pickups")]
    public GameObject box_pickup;
    public GameObject adn_pickup_prefab;
    public GameObject gold_pickup_prefab;
    public GameObject trapDoor_prefab;
    
    #endregion
    
    #region Zones

    /// <summary>
    /// Recreated only in Awake. Each CreateBunkerZone call appends to it, so the first zone created
    /// after Awake is the one later cast to BunkerZone as the heliport.
    /// </summary>
    public List<GridZone> zones;
    
    #endregion

    #region Materials

    /// <summary>
    /// CheckReachability swaps between these two shared materials once its scan finishes.
    /// </summary>
    public Material unreachableMaterial;
    public Material normalMaterial;

    #endregion

    [HideInInspector]
    public Block trapDoorBlock;

    [HideInInspector]
    public Block startPointBlock;

    /// <summary>
    /// True only while UpdateByReachability's single synchronous path request is running.
    /// </summary>
    public static bool testingReachability;
    
    /// <summary>
    /// Holds a door's grid coordinates while SetBunkerDoors checks spacing. The collected list is
    /// then handed to zone.SetDoors.
    /// </summary>
    public struct door
    {
        public int x, z;
    }

    /// <summary>
    /// Runs before any builder can be called, so instance and an empty zones list exist by the time
    /// generation starts.
    /// </summary>
    private void Awake()
    {
        instance = this;
        zones    = new List<GridZone>();
    }

    private void Start()
    {
        
    }

    /// <summary>
    /// Weighted random pick among the first three world sizes, using each size's percent for level
    /// l. With percents 50, 30 and 20, k is 100. A roll of 60 fails the first test (60 &lt; 50),
    /// passes the second (60 &lt; 80) and returns worldSizes[1]. The list needs at least three
    /// entries, because probs[1] and probs[2] are read directly.
    /// </summary>
    public WorldSize GetSizeByLevel(int l)
    {

        List<int> probs = new List<int>();
        int       k     = 0;
        foreach (WorldSize w in worldSizes)
        {
            int lp = w.PercentForLevel(l);
            probs.Add(lp);
            k += lp;
        }
        
        // Range is upper-exclusive, so v lies in [0, k-1]. If every percent is 0, Range(0, 0)
        // returns 0 and no test passes, so the method falls through to worldSizes[2].
        int v = UnityEngine.Random.Range(0, k);
        if (v < probs[0])
        {
            return worldSizes[0];
        }
        
        if (v < probs[0] + probs[1])
        {
            return worldSizes[1];
        }

        if (v < probs[0] + probs[1] + probs[2])
        {
            return worldSizes[2];
        }

        // Any roll not covered by the first three weights, including rolls that fall on weights of
        // later entries, ends up on the third size.
        return worldSizes[2];
    }

    public void SetBlock(int x, int z, Block b)
    {
        grid[x, z] = b;
    }

    /// <summary>
    /// Chooses the block that reachability checks start from. Only StartPosition.TOP is handled;
    /// any other value leaves x and z at 0, which selects the corner block grid[0, 0].
    /// </summary>
    public void SetStartPoint()
    {
        int x = 0;
        int z = 0;

        StartPosition s = currentLevel.startPosition;
        switch (s)
        {
            case StartPosition.TOP:
                // The upper bound is exclusive, so x falls in [1, rowSize-3]. For a width of 8
                // that is 1 to 5, which keeps the start off the side borders.
                x = UnityEngine.Random.Range(1, rowSize - 2);
                z = 0;
                break;
        }
        startPointBlock = grid[x, z];
    }

    /// <summary>
    /// Linear search through every path list of every zone. The cost grows with the total path
    /// length across all zones.
    /// </summary>
    public bool IsPathBlock(Block searchBlock)
    {
        foreach (var gridZone in zones)
        {
            foreach (List<Block> blocks in gridZone.mPaths)
            {
                foreach (Block block in blocks)
                {
                    if (block == searchBlock)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// ContextMenu exposes this method in the Inspector. The coroutine is started by its string
    /// name, so renaming CheckReachability would leave this call starting nothing.
    /// </summary>
    [ContextMenu("UpdateBlockReachability")]
    public void UpdateBlockReachability()
    {
        StartCoroutine("CheckReachability");
    }

    /// <summary>
    /// Classifies every block for the reachability view. Terrain, action and best-path blocks get a
    /// real A* test from the start block. Plain and bunker walls always count as unreachable. Every
    /// other type (bunker floors, doors, empty) counts as available without a test. Materials
    /// change only after the full scan, so earlier frames keep the old look.
    /// </summary>
    public IEnumerator CheckReachability()
    {

        
        List<Block> availableBlocks    = new List<Block>();
        List<Block> notAvailableBlocks = new List<Block>();
        for (int z = 0; z < columnSize; z++)
        {
            for (int x = 0; x < rowSize; x++)
            {
                Block block = grid[x, z];
                if (block.type == BlockType.TERRAIN || block.type == BlockType.ACTION || block.type == BlockType.BEST_PATH)
                {
                    bool available = UpdateByReachability(block);
                    if (available)
                    {
                        availableBlocks.Add(block);
                    }
                    else
                    {
                        notAvailableBlocks.Add(block);
                    }
                }
                else if(block.type == BlockType.BUNKER_WALL || block.type == BlockType.WALL)
                {
                    notAvailableBlocks.Add(block);
                }
                else
                {
                    availableBlocks.Add(block);
                }
            }
            // Yields once per z row. Because WaitForSeconds resumes on a later frame at the
            // earliest, the scan is spread over about columnSize frames instead of stalling one
            // frame.
            yield return new WaitForSeconds(.000012f);
        }

        foreach (var b in availableBlocks)
        {
            b.mRenderer.sharedMaterial = normalMaterial;
        }

        foreach (var b in notAvailableBlocks)
        {
            b.mRenderer.sharedMaterial = unreachableMaterial;
        }
        
        availableBlocks.Clear();
        notAvailableBlocks.Clear();
    }

    /// <summary>
    /// Reports whether A* finds any route from startPointBlock to the given block. The flag is
    /// raised only around the call, so code that reads testingReachability during the search sees
    /// true.
    /// </summary>
    public bool UpdateByReachability(Block block)
    {
        testingReachability = true;
        LinkedList<Block> bestPath = requestPathImmediate(new AStar_2D.Index(startPointBlock.rowIndex, startPointBlock.columnIndex), 
                                                          new AStar_2D.Index(block.rowIndex, block.columnIndex));
        testingReachability = false;
        // Only a null result counts as unreachable here. CreatePickUps, by contrast, also treats
        // an empty path as unreachable.
        if (bestPath == null)
        {
            return false;    
        }
        return true;
    }
    
    /// <summary>
    /// Picks a random heliport size within the level's limits, positions it according to
    /// currentLevel.heliportPosition, and builds it as a bunker zone with random doors.
    /// </summary>
    public void AddHeliportOfSize()
    {
        int   halfWidth      = Mathf.RoundToInt(currentWorldSize.width / 2f);
        int   halfHeight     = Mathf.RoundToInt(currentWorldSize.height / 2f);
        int   heliportX      = 0;
        int   heliportZ      = 0;

        // The +1 makes the level's maximum inclusive. A range of 4 to 6 can yield 4, 5 or 6.
        int heliportW = UnityEngine.Random.Range(currentLevel.minHeliportWidth, currentLevel.maxHeliportWidth + 1);
        int heliportH = UnityEngine.Random.Range(currentLevel.minHeliportHeight, currentLevel.maxHeliportHeight + 1);
        
        switch (currentLevel.heliportPosition)
        {
            case HeliportPosition.RANDOM:
                var mHeight    = columnSize - heliportH - 1;
                var mHeightMin = 1;
                var mWidth     = rowSize - heliportW - 1;
                var mWidthMin  = 1;
                //It should choose the heliport from a random section of the map
                heliportX = UnityEngine.Random.Range(mWidthMin - 1 + 1, mWidth - 1);
                heliportZ = UnityEngine.Random.Range(mHeightMin - 1 + 1, mHeight - 1);
                break;
            case HeliportPosition.CENTER:
                // Both branches compute the same centered origin. With width 10 and heliport width
                // 4, x = 5 - 2 = 3. Mathf.RoundToInt rounds halves to even, so a width of 9 gives
                // halfWidth 4, not 5.
                if (currentWorldSize.width > currentWorldSize.height)
                {
                    heliportZ = halfHeight - Mathf.RoundToInt(heliportH / 2f);
                    heliportX = halfWidth - Mathf.RoundToInt(heliportW / 2f);
                }
                else
                {
                    heliportX = halfWidth - Mathf.RoundToInt(heliportW / 2f);
                    heliportZ = halfHeight - Mathf.RoundToInt(heliportH / 2f);
                }
                break;
            case HeliportPosition.START:
                // Along the longer axis the heliport sits 1 to 3 cells from the near edge. Across
                // the other axis it is centered.
                if (currentWorldSize.width > currentWorldSize.height)
                {
                    heliportZ = halfHeight - Mathf.RoundToInt(heliportH / 2f);
                    heliportX = UnityEngine.Random.Range(1, 4);
                }
                else
                {
                    heliportZ = UnityEngine.Random.Range(1, 4);
                    heliportX = halfWidth - Mathf.RoundToInt(heliportW / 2f);
                }
                break;
            case HeliportPosition.END:
                // Mirrors START: the heliport sits near the far end of the longer axis and is
                // centered across the other axis.
                if (currentWorldSize.width > currentWorldSize.height)
                {
                    heliportZ = halfHeight - Mathf.RoundToInt(heliportH / 2f);
                    heliportX = UnityEngine.Random.Range(currentWorldSize.width - heliportW - 1, currentWorldSize.width - heliportW - 3);
                }
                else
                {
                    heliportZ = UnityEngine.Random.Range(currentWorldSize.height - heliportH - 1, currentWorldSize.height - heliportH - 3);
                    heliportX = halfWidth - Mathf.RoundToInt(heliportW / 2f);
                }
                break;
            default:
                // Any heliportPosition value not listed above throws, so new enum members need a
                // case here.
                throw new ArgumentOutOfRangeException();
        }
        // Because the zones list starts empty, this first CreateBunkerZone call makes the heliport
        // zones[0], which CreateForestWorld and the tutorial then cast.
        CreateBunkerZone(heliportData, heliportX, heliportZ, heliportW, heliportH, true);
    }

    /// <summary>
    /// Tries to place one width×height bunker at a random walkable origin, keeping a two-cell
    /// margin from any existing bunker. Returns false if no origin qualifies. The bunker's data is
    /// drawn from the level's allowed types before placement is tried.
    /// </summary>
    public bool AddBunkerOfSize(int width, int height)
    {
        var mHeight = columnSize - height - 1;
        var mHeightMin = 4;
        var mWidth = rowSize - width - 1;
        var mWidthMin = 1;
        var mOffset = 2;
        bool validBunker = false;

        // The flag test keeps a bunker only if every bit of its bunkerType is among the level's
        // available types. The next line indexes into the result, so it must not be empty;
        // BuildBunkers is only reached when CreateForestWorld found this same filter non-empty.
        List<BunkerData> bunkerPool = currentWorldData.bunkers.FindAll((bunker) => (bunker.bunkerType & currentLevel.bunkerTypesAvailable) == bunker.bunkerType);
        
        BunkerData randomBunker = bunkerPool[UnityEngine.Random.Range(0, bunkerPool.Count)];
        Block startBlock = null;
        List<Block> possibleBlocks = new List<Block>();
        // Candidate origins span x in [1, rowSize-width-2] and z in [4, columnSize-height-2]. That
        // keeps the bunker inside the borders and away from the first rows near the start edge.
        for (int x = mWidthMin; x < mWidth; x++)
        {
            for (int z = mHeightMin; z < mHeight; z++)
            {
                Block block = grid[x, z];
                if (block.IsWalkable)
                {
                    possibleBlocks.Add(block);
                }
            }
        }
        if (possibleBlocks.Count == 0)
        {
            return false;
        }
        // Draws random origins without replacement until one passes or all have failed, so each
        // candidate is tested at most once.
        while (possibleBlocks.Count > 0 && !validBunker)
        {
            startBlock = possibleBlocks[UnityEngine.Random.Range(0, possibleBlocks.Count)];
            validBunker = true;
            // Scans the footprint grown by mOffset on every side. For width 3 and height 2 at
            // origin (5, 6), it checks z 4 to 9 and x 3 to 9. Any bunker floor or wall in that box
            // rejects the origin; cells outside the grid are skipped through ExistPosition.
            for (int i = startBlock.columnIndex - mOffset; i < startBlock.columnIndex + height + mOffset; i++)
            {
                for (int j = startBlock.rowIndex - mOffset; j < startBlock.rowIndex + width + mOffset; j++)
                {
                    if (GridUtilities.ExistPosition(j, i))
                    {
                        if (grid[j, i].type == BlockType.BUNKER_FLOOR || grid[j, i].type == BlockType.BUNKER_WALL)
                        {
                            validBunker = false;
                            break;
                        }
                    }
                }
                if (!validBunker)
                {
                    break;
                }
            }
            possibleBlocks.Remove(startBlock);
        }
        if (validBunker)
        {
            CreateBunkerZone(randomBunker, startBlock.rowIndex, startBlock.columnIndex, width, height, true);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Decorates the grid's outer ring. Each non-corner edge block gets one border piece, turned to
    /// face outward and moved one unit out and half a unit up. With probability 0.65 (a roll above
    /// .35) it also gets a tree 2.5 to 5 units further out, jittered ±0.35 along the edge. Each of
    /// the four corners always gets a corner piece and a tree.
    /// </summary>
    public void CreateCorners()
    {
        for (int z = 0; z < columnSize; z++)
        {
            for (int x = 0; x < rowSize; x++)
            {
                Block block = grid[x, z];
                // The edge branches exclude corner cells through their strict range checks, so no
                // corner matches them.
                if (x == 0 && z > 0 && z < columnSize-1 )
                {
                    var bordSc = KeplerPool.instance.Spawn(PoolItemType.BORDER_SCENE, new Vector3(x, 1.5f ,z), Quaternion.identity);
                    bordSc.transform.eulerAngles = new Vector3(0, 180, 0);
                    bordSc.transform.position = block.transform.position + (Vector3.left + (Vector3.up*.5f));

                    if (UnityEngine.Random.value > .35f)
                    {
                        var decoTree = KeplerPool.instance.Spawn(PoolItemType.DECORATION_TREE, new Vector3(x, 1.5f ,z), Quaternion.identity);
                        // Picks a random tree mesh, so decoration_trees_meshes must hold at least
                        // one mesh.
                        decoTree.GetComponent<MeshFilter>().mesh = decoration_trees_meshes[ UnityEngine.Random.Range(0, decoration_trees_meshes.Count)];
                        // The spawn position passed above is replaced here. The tree is placed 1.5
                        // units below the block's walk position, pushed outward from the edge and
                        // jittered along it.
                        decoTree.transform.position = block.walkPosition-(Vector3.up*1.5f) + (Vector3.left*(UnityEngine.Random.Range(2.5f, 5f))) + (Vector3.forward * (UnityEngine.Random.Range(-.35f, .35f)));
                    }
  
                }else if(x == rowSize-1 && z > 0 && z < columnSize-1 )
                {
                    var bordSc = KeplerPool.instance.Spawn(PoolItemType.BORDER_SCENE, new Vector3(x, 1.5f ,z), Quaternion.identity);
                    bordSc.transform.eulerAngles = new Vector3(0, 0, 0);
                    bordSc.transform.position = block.transform.position + (Vector3.right + (Vector3.up*.5f)) ;
                    
                    if (UnityEngine.Random.value > .35f)
                    {
                        var decoTree = KeplerPool.instance.Spawn(PoolItemType.DECORATION_TREE, new Vector3(x, 1.5f ,z), Quaternion.identity);
                        decoTree.GetComponent<MeshFilter>().mesh = decoration_trees_meshes[ UnityEngine.Random.Range(0, decoration_trees_meshes.Count)];
                        decoTree.transform.position = block.walkPosition-(Vector3.up*1.5f) + (Vector3.right*(UnityEngine.Random.Range(2.5f, 5f))) + (Vector3.forward * (UnityEngine.Random.Range(-.35f, .35f)));
                    }
                }else if(z == 0 &&x > 0 && x < rowSize-1 )
                {
                    var bordSc = KeplerPool.instance.Spawn(PoolItemType.BORDER_SCENE, new Vector3(x, 1.5f ,z), Quaternion.identity);
                    bordSc.transform.eulerAngles = new Vector3(0, 90, 0);
                    bordSc.transform.position = block.transform.position+ (-Vector3.forward + (Vector3.up*.5f)) ;
                    
                    if (UnityEngine.Random.value > .35f)
                    {
                        var decoTree = KeplerPool.instance.Spawn(PoolItemType.DECORATION_TREE, new Vector3(x, 1.5f ,z), Quaternion.identity);
                        decoTree.GetComponent<MeshFilter>().mesh = decoration_trees_meshes[ UnityEngine.Random.Range(0, decoration_trees_meshes.Count)];
                        decoTree.transform.position = block.walkPosition-(Vector3.up*1.5f) + (-Vector3.forward*(UnityEngine.Random.Range(2.5f, 5f))) + (Vector3.right * (UnityEngine.Random.Range(-.35f, .35f)));
                    }

                }else if(z == columnSize-1 && x > 0 && x < rowSize-1 )
                {
                    var bordSc = KeplerPool.instance.Spawn(PoolItemType.BORDER_SCENE, new Vector3(x, 1.5f ,z), Quaternion.identity);
                    bordSc.transform.eulerAngles = new Vector3(0, -90, 0);
                    bordSc.transform.position = block.transform.position + (Vector3.forward + (Vector3.up*.5f)) ;
                    
                    if (UnityEngine.Random.value > .35f)
                    {
                        var decoTree = KeplerPool.instance.Spawn(PoolItemType.DECORATION_TREE, new Vector3(x, 1.5f ,z), Quaternion.identity);
                        decoTree.GetComponent<MeshFilter>().mesh = decoration_trees_meshes[ UnityEngine.Random.Range(0, decoration_trees_meshes.Count)];
                        decoTree.transform.position = block.walkPosition-(Vector3.up*1.5f) + (Vector3.forward*(UnityEngine.Random.Range(2.5f, 5f))) + (Vector3.right * (UnityEngine.Random.Range(-.35f, .35f)));
                    }

                }
                else if(x == 0 && z == columnSize-1)
                {
                    var bordSc = KeplerPool.instance.Spawn(PoolItemType.CORNER_SCENE, new Vector3(x, 1.5f ,z), Quaternion.identity);
                    bordSc.transform.eulerAngles = new Vector3(0, -90, 0);
                    bordSc.transform.position = block.transform.position + (Vector3.left + Vector3.forward + (Vector3.up*.5f)) ;
                    var decoTree = KeplerPool.instance.Spawn(PoolItemType.DECORATION_TREE, new Vector3(x, 1.5f ,z), Quaternion.identity);
                    decoTree.GetComponent<MeshFilter>().mesh = decoration_trees_meshes[ UnityEngine.Random.Range(0, decoration_trees_meshes.Count)];
                    decoTree.transform.position = block.walkPosition-(Vector3.up*1.5f) + (Vector3.forward*(UnityEngine.Random.Range(2.5f, 4f))) - (Vector3.right * (UnityEngine.Random.Range(1.5f, 2.5f)));

                }
                else if(x == rowSize - 1 && z == columnSize -1)
                {
                    var bordSc = KeplerPool.instance.Spawn(PoolItemType.CORNER_SCENE, new Vector3(x, 1.5f ,z), Quaternion.identity);
                    bordSc.transform.eulerAngles = new Vector3(0, 0, 0);
                    bordSc.transform.position = block.transform.position + (Vector3.right + Vector3.forward + (Vector3.up*.5f)) ;
                    var decoTree = KeplerPool.instance.Spawn(PoolItemType.DECORATION_TREE, new Vector3(x, 1.5f ,z), Quaternion.identity);
                    decoTree.GetComponent<MeshFilter>().mesh = decoration_trees_meshes[ UnityEngine.Random.Range(0, decoration_trees_meshes.Count)];
                    decoTree.transform.position = block.walkPosition-(Vector3.up*1.5f) + (Vector3.forward*(UnityEngine.Random.Range(2.5f, 4f))) + (Vector3.right * (UnityEngine.Random.Range(1.5f, 2.5f)));
            
                }
                // This chain is separate from the one above, but the two bottom corners fail every
                // test in the first chain, so each block still receives at most one border or
                // corner piece.
                if (x == 0 && z == 0)
                {
                    var bordSc = KeplerPool.instance.Spawn(PoolItemType.CORNER_SCENE, new Vector3(x, 1.5f ,z), Quaternion.identity);
                    bordSc.transform.eulerAngles = new Vector3(0, 180, 0);
                    bordSc.transform.position = block.transform.position + (Vector3.left  - Vector3.forward + (Vector3.up*.5f)) ;
                    var decoTree = KeplerPool.instance.Spawn(PoolItemType.DECORATION_TREE, new Vector3(x, 1.5f ,z), Quaternion.identity);
                    decoTree.GetComponent<MeshFilter>().mesh = decoration_trees_meshes[ UnityEngine.Random.Range(0, decoration_trees_meshes.Count)];
                    decoTree.transform.position = block.walkPosition-(Vector3.up*1.5f) - (Vector3.forward*(UnityEngine.Random.Range(2.5f, 4f))) - (Vector3.right * (UnityEngine.Random.Range(1.5f, 2.5f)));

                }else if(x == rowSize - 1 && z == 0)
                {
                    var bordSc = KeplerPool.instance.Spawn(PoolItemType.CORNER_SCENE, new Vector3(x, 1.5f ,z), Quaternion.identity);
                    bordSc.transform.eulerAngles = new Vector3(0, 90, 0);
                    bordSc.transform.position = block.transform.position + (Vector3.right -  Vector3.forward + (Vector3.up*.5f)) ;
                    var decoTree = KeplerPool.instance.Spawn(PoolItemType.DECORATION_TREE, new Vector3(x, 1.5f ,z), Quaternion.identity);
                    decoTree.GetComponent<MeshFilter>().mesh = decoration_trees_meshes[ UnityEngine.Random.Range(0, decoration_trees_meshes.Count)];
                    decoTree.transform.position = block.walkPosition-(Vector3.up*1.5f) - (Vector3.forward*(UnityEngine.Random.Range(2.5f, 4f))) + (Vector3.right * (UnityEngine.Random.Range(1.5f, 2.5f)));
            
                }
            }
        }
    }

    /// <summary>
    /// Sizes the world from the current level data. The camera receives height before width. Grid
    /// generation runs last because it depends on currentWorldSize.
    /// </summary>
    public void GenerateWorldBase()
    {
        currentWorldSize = new WorldSize(currentLevel.width, currentLevel.height);
        
        CameraBehaviour.instance.Initialize(currentWorldSize.height, currentWorldSize.width);
        
        GenerateGrid();
    }

    /// <summary>
    /// Spawns one grass cube per cell at y = -1, registers it as a Block at height 0, sets it to
    /// TERRAIN and wires its pointer-down event to InputManager. Border decoration is added once
    /// the full grid exists.
    /// </summary>
    public void GenerateGrid()
    {
        grid = new Block[rowSize, columnSize];
        for (int z = 0; z < columnSize; z++)
        {
            for (int x = 0; x < rowSize; x++)
            {
                float h = -1;
                
                PoolData            _block = KeplerPool.instance.Spawn(PoolItemType.GRASS_CUBE, new Vector3(x, h, z), Quaternion.identity);
                // The name lists z before x, while the grid index is [x, z].
                _block.name = "Block[" + z + "," + x + "]";
                Block block = _block.GetComponent<Block>();
                // Init registers the block as EMPTY first; SetType then switches it to TERRAIN
                // after it has been stored in the grid.
                block.Init(x, z, h+1, BlockType.EMPTY);
                SetBlock(block.rowIndex, block.columnIndex, block);
                block = _block.GetComponent<Block>();
                block.SetType(BlockType.TERRAIN);
                // The existing trigger list is cleared first, so the cube ends up with only this
                // click entry even if the spawned object already carried triggers.
                _block.GetComponent<EventTrigger>().triggers.Clear();
                EventTrigger.Entry entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.PointerDown;
                entry.callback.RemoveAllListeners();
                // Each loop pass declares its own local block, so every lambda captures the Block
                // for its own cell rather than the last one created.
                entry.callback.AddListener((eventdata) => { InputManager.instance.OnClickBlock(block);});
                _block.GetComponent<EventTrigger>().triggers.Add(entry);
            }
        }
        CreateCorners();
    }
    
    /// <summary>
    /// Runs after GenerateWorldBase. It picks the start, builds the heliport as zones[0] and then
    /// grows bunkers. BuildBunkers runs only when at least one bunker type is allowed, which is
    /// what lets AddBunkerOfSize index its pool safely.
    /// </summary>
    public void CreateForestWorld()
    {
        SetStartPoint();
        AddHeliportOfSize();
        heliportZone = (BunkerZone)zones[0];
        List<BunkerData> bunkerBuildPool = currentWorldData.bunkers.FindAll((b) => (b.bunkerType & currentLevel.bunkerTypesAvailable) == b.bunkerType);
        if (bunkerBuildPool != null && bunkerBuildPool.Count > 0)
        {
            BuildBunkers();
        }
    }

    /// <summary>
    /// Runs one vegetation attempt. It restores the previous attempt's walls as walkable, asks
    /// csIslandMaze for a new wall map and applies it only to terrain cells away from zone doors
    /// and the start. Walls here only lose walkability; CreateWorld converts them to WALL after a
    /// valid layout is found.
    /// </summary>
    public void CreateVegetationTest(ref List<Block> walls, int w, int h, int iteration)
    {
        int prob = 35;
        
        // The wall chance falls as attempts accumulate: 35 for attempts 0 to 3, 30 for 4 to 6, 25
        // for 7 to 10, 20 for 11 to 20, and 10 beyond that. Attempt 8, for example, uses 25.
        if (iteration > 20)
        {
            prob = 10;
        }else if (iteration > 10)
        {
           prob = 20;
        }else if (iteration > 6)
        {
            prob = 25;
        }else if (iteration > 3)
        {
            prob = 30;
        }

        // The maze array is indexed [x, z] up to _rowSize and _columnSize, so w and h must match
        // the current grid dimensions.
        int[,] wallPositions = new csIslandMaze(w, h, prob).go();
        if (walls.Count > 0)
        {
            foreach (Block block in walls)
            {
                block.isWalkable = true;
            }
        }
        walls.Clear();
        // Clears a 3×3 patch reaching two cells back from the start in x and z. With the start at
        // (3, 0), that covers x 1 to 3 and z 0 to 2.
        int pZ = Mathf.Clamp(startPointBlock.columnIndex - 2, 0, columnSize - 1);
        int pX = Mathf.Clamp(startPointBlock.rowIndex - 2, 0, rowSize - 1);
        for (int i = pX; i < pX + 3; i++)
        {
            for (int j = pZ; j < pZ + 3; j++)
            {
                wallPositions[i, j] = 0;
            }
        }
        
        for (int i = 0; i < _rowSize; i++)
        {
            for (int j = 0; j < _columnSize; j++)
            {
                if (wallPositions[i, j] == 0)
                {
                    continue;
                }
                bool near = false;
                
                // Stops at the first zone that reports this cell is near one of its doors, so door
                // approaches stay open.
                foreach (GridZone zone in zones)
                {
                    near = zone.NearDoor(i, j);
                    if (near)
                    {
                        break;    
                    }
                }
                if (!near && grid[i, j].type == BlockType.TERRAIN && grid[i, j] != startPointBlock)
                {
                    walls.Add(grid[i, j]);
                    grid[i, j].isWalkable = false;
                }
            }
        }
        
        // Rebuilds the pathfinding data from the grid so the path checks that follow see the new
        // walls.
        createGrid(grid);
    }

    /// <summary>
    /// Loads the menu base. The grid is built by MenuManager, not spawned here, and no zones, walls
    /// or pickups are generated.
    /// </summary>
    public void CreateMenuWorld()
    {
        currentWorldType = WorldType.BASE;
        currentWorldSize = menuWorldSize;
        MenuManager.instance.InitGrid();
        grid = MenuManager.instance.grid;
        
        createGrid(grid);
        homeObject.SetActive(true);
        GameManager.instance.OnWorldGenerationFinished();
    }

    /// <summary>
    /// Builds the fixed tutorial map at 8×35. The heliport sits near the far end at (0, 31), a wood
    /// bunker at (0, 14) gets one centered door, and hand-placed walls and a weapon box complete
    /// it. The ordering mirrors CreateWorld: types are fixed, then createGrid runs, then paths are
    /// computed and marked, then doors are closed, then details are created.
    /// </summary>
    public void CreateTutorialLevel()
    {
        currentWorldType  =   WorldType.TUTORIAL;
        
        currentLevel      = LevelManager.instance.GetLevelData();
        
        homeObject.SetActive(false);
        currentWorldSize = new WorldSize(8,35);
        // The arguments are in (height, width) order, the same order GenerateWorldBase uses.
        CameraBehaviour.instance.Initialize(35,8);
        
        GenerateGrid();
        
        startPointBlock = grid[3, 0];
        // Created first so that the cast of zones[0] that follows gets the heliport.
        CreateBunkerZone(heliportData, 0,31, 4, 4, true);
        
        heliportZone = (BunkerZone) zones[0];
        // Same trap-door setup as in CreateWorld: one random heliport block becomes ACTION and
        // holds the trap door item, and the item is initialized on that block.
        var randomBlock = heliportZone.GetRandomBlock();
        randomBlock.SetType(BlockType.ACTION);
        trapDoorBlock = randomBlock;
        GameObject trapDoor = Instantiate(trapDoor_prefab);
        trapDoor.GetComponent<ActionBehaviourBase>().Initialize(trapDoorBlock);
        ((Action_Block)trapDoorBlock.bHelper).actionItem = trapDoor.GetComponent<ActionBehaviourBase>();

        // Uses the first bunker data of type Wood. randomDoors is false, so SetBunkerDoors puts a
        // single door at the middle of the bottom wall.
        CreateBunkerZone(currentWorldData.bunkers.Find((b) =>
        {
            switch (b.bunkerType)
            {
                case BunkerType.Wood:
                    return true;
                default:
                    return false;
            }
        }), 0, 14, 6, 4, false);

        grid[1,19].SetType(BlockType.WALL);
        grid[4,18].SetType(BlockType.WALL);
        grid[0,21].SetType(BlockType.WALL);
        grid[1,21].SetType(BlockType.WALL);
        grid[2,20].SetType(BlockType.WALL);
        grid[3,21].SetType(BlockType.WALL);
        grid[4,21].SetType(BlockType.WALL);
        grid[6,21].SetType(BlockType.WALL);
        grid[7,21].SetType(BlockType.WALL);
        
        grid[4,8].SetType(BlockType.WALL);
        grid[5,8].SetType(BlockType.WALL);
        grid[6,8].SetType(BlockType.WALL);
        grid[3,4].SetType(BlockType.WALL);
        grid[2,3].SetType(BlockType.WALL);
        grid[1,6].SetType(BlockType.WALL);
        grid[7,7].SetType(BlockType.WALL);
        
        grid[1,11].SetType(BlockType.WALL);
        grid[0,10].SetType(BlockType.WALL);
        grid[6,30].SetType(BlockType.WALL);
        grid[6,33].SetType(BlockType.WALL);
        grid[2,27].SetType(BlockType.WALL);
        // Walls were set by type here, not by isWalkable, so the pathfinding data is rebuilt
        // before the zones compute their paths.
        createGrid(grid);
        foreach (var gridZone in zones)
        {
            gridZone.CheckPathsAvailable();
        }

        foreach (var gridZone in zones)
        {
            foreach (List<Block> blocks in gridZone.mPaths)
            {
                foreach (Block block in blocks)
                {
                    // Bunker floor and door blocks on a path keep their own types; only the
                    // outside stretch becomes BEST_PATH.
                    if (block.type != BlockType.BUNKER_FLOOR && block.type != BlockType.BUNKER_DOOR)
                    {
                        block.SetType(BlockType.BEST_PATH);
                    }
                }
            }
        }
        
        // Doors are closed only after paths were found, so the paths were computed with the doors
        // open.
        List<GridZone> bunkers = zones.FindAll((z) => z.type == ZoneType.Bunker && (((BunkerZone)z).data.bunkerType != BunkerType.Heliport));
        foreach (GridZone gridZone in bunkers)
        {
            if (gridZone.type == ZoneType.Bunker)
            {
                foreach (Block block in ((BunkerZone) gridZone).doorBlocks)
                {
                    DoorBehaviour d = ((Bunker_Door_Block)block.bHelper).door;
                    d.isOpened = false;
                }
            }
        }
        // Runs after every block type is final, because each block's detail depends on its type.
        GenerateDetails();
        GameObject boxPickUp = Instantiate(box_pickup);
        boxPickUp.GetComponent<SurprisePickUpBehaviour>().pickUpType = PickUpType.Weapon;
        Block posBlock = instance.grid[1, 16];
        posBlock.SetType(BlockType.ACTION);
        ((Action_Block)posBlock.bHelper).actionItem = boxPickUp.GetComponent<ActionBehaviourBase>();
        boxPickUp.GetComponent<ActionBehaviourBase>().Initialize(posBlock);

        GameManager.instance.OnWorldGenerationFinished();
        // Done last, when the map is complete, so the coroutine tests the final layout.
        UpdateBlockReachability();
    }
    
    /// <summary>
    /// Full generation pipeline for a playable level.
    /// </summary>
    public void CreateWorld(WorldType type)
    {
        homeObject.SetActive(false);
        currentLevel = LevelManager.instance.GetLevelData();
        currentWorldType = type;
        GenerateWorldBase();

        CreateForestWorld();
        
        List<Block> walls             = new List<Block>();
        #region Pick up random block in heliport zone for trap door
        // The trap door block is turned into ACTION before vegetation runs, and vegetation only
        // walls TERRAIN cells, so it can never become a wall.
        var randomBlock = heliportZone.GetRandomBlock();
        randomBlock.SetType(BlockType.ACTION);
        trapDoorBlock = randomBlock;
        GameObject trapDoor = Instantiate(trapDoor_prefab);
        trapDoor.GetComponent<ActionBehaviourBase>().Initialize(trapDoorBlock);
        ((Action_Block)trapDoorBlock.bHelper).actionItem = trapDoor.GetComponent<ActionBehaviourBase>();
        #endregion

        bool valid  = false;
        // Allows up to 500 vegetation attempts. Each attempt passes its index (0, 1, 2, and so on)
        // so the wall density drops as attempts fail. The loop stops at the first layout in which
        // every zone's CheckPathsAvailable returns true.
        int iter = 500;
        do
        {
            CreateVegetationTest(ref walls, currentLevel.width, currentLevel.height, 500 - iter);
            valid = true;
            foreach (GridZone gridZone in zones)
            {
                bool available = gridZone.CheckPathsAvailable();
                if (!available)
                {
                    valid = false;
                    break;
                }
            }
            iter--;
        } while (iter > 0 && !valid);

        Debug.Log("Iterations = " + (500 - iter));
        
        // The walls kept are those of the last attempt. If all 500 attempts fail, that last layout
        // is still applied.
        foreach (Block wall in walls)
        {
            wall.SetType(BlockType.WALL);
        }

        foreach (GridZone gridZone in zones)
        {
            foreach (List<Block> blocks in gridZone.mPaths)
            {
                // Places one sign per path, half a unit diagonally from the first block on the
                // path that lies outside a bunker.
                bool onceCartel = false;
                foreach (Block block in blocks)
                {
                    if (block.type != BlockType.BUNKER_FLOOR && block.type != BlockType.BUNKER_DOOR)
                    {
                        block.SetType(BlockType.BEST_PATH);
                        if (!onceCartel)
                        {
                            onceCartel = true;
                            GameObject _c = Instantiate(cartel_prefab);
                            _c.transform.position = block.walkPosition + (Vector3.right*.5f) + (Vector3.forward*.5f);
                        }
                    }
                }
            }
        }
        
        List<GridZone> bunkers = zones.FindAll((z) => z.type == ZoneType.Bunker && (((BunkerZone)z).data.bunkerType != BunkerType.Heliport));
        foreach (GridZone gridZone in bunkers)
        {
            if (gridZone.type == ZoneType.Bunker)
            {
                foreach (Block blck in ((BunkerZone) gridZone).doorBlocks)
                {
                    DoorBehaviour d = ((Bunker_Door_Block)blck.bHelper).door;
                    d.isOpened = false;
                }
            }
        }

        // The quest survivor must exist before FillBunkers, which reads SurvivorManager's current
        // survivor on RESCUE levels to keep it reachable.
        if (currentLevel.levelType == LevelType.RESCUE)
        {
            SurvivorManager.instance.CreateQuestSurvivor();
        }
        FillBunkers();

        // Pickups are placed only in forest worlds, and only after bunker obstacles are in, so
        // they do not land on obstacle cells.
        if (currentWorldType == WorldType.FOREST )
        {
            CreatePickUps();
        }
        
        GenerateDetails();
        GameManager.instance.OnWorldGenerationFinished();
        UpdateBlockReachability();
    }

    /// <summary>
    /// Adds per-type visuals through each block's helper. About 15% of terrain blocks (a roll above
    /// .85) get a detail; each wall gets an obstacle; best-path and door blocks get their meshes.
    /// The casts assume each helper matches its block type.
    /// </summary>
    public void GenerateDetails()
    {
        for (int x = 0; x < _rowSize; x++)
        {
            for (int z = 0; z < _columnSize; z++)
            {
                Block block = grid[x, z];
                if (block.type == BlockType.TERRAIN)
                {
                    
                    if (UnityEngine.Random.value > .85f)
                    {
                        ((Terrain_Block)block.bHelper).CreateDetail();
                    }
                }
                else if (block.type == BlockType.WALL)
                {
                    ((Wall_Block)block.bHelper).CreateObstacle();
                }
                else if (block.type == BlockType.BEST_PATH)
                {
                    ((Best_Path_Block)block.bHelper).SetMesh();
                }
                else if (block.type == BlockType.BUNKER_DOOR)
                {
                    ((Bunker_Door_Block)block.bHelper).SetMesh();
                }
            }
        }
    }
    
    /// <summary>
    /// Keeps adding random bunkers until the bunker area target is nearly used up or 100 attempts
    /// have run. Failed placements do not reduce the target, so only the attempt cap ends a stuck
    /// loop.
    /// </summary>
    public void BuildBunkers()
    {
        float bunkerFillPercent = currentLevel.levelType == LevelType.COLLECT_GOLD ? 35 : 20;
        
        int totalBlocks = columnSize * rowSize;
        
        // Gold levels aim for 35% of the map and others for 20%. A 10×20 map therefore targets
        // RoundToInt(200 × 0.2) = 40 bunker blocks.
        int desiredBunkerBlocks = Mathf.RoundToInt(totalBlocks * (bunkerFillPercent / 100f));

        int maxBunkers = 100;
        
        int bMinSize = minBunkerSize;
        
        int bunkerWidthMax = currentWorldSize.width-2;
        bMinSize = minBunkerSize;
        
        do
        {
            //To make sure the next bunker is at least minBunkerSize as area.
            int maxPossibleArea = Mathf.Max(( bMinSize * bMinSize ), ( desiredBunkerBlocks - ( bMinSize * bMinSize ) ));
            
            //If we know the desired area, then we can specify the max height/width
            int maxWidth        = Mathf.Min(Mathf.RoundToInt((float)maxPossibleArea / (float)bMinSize), bunkerWidthMax);
                
            // Draws a width between the minimum and width-2, then clamps it to maxWidth so one
            // bunker cannot take more than the remaining budget allows.
            int bunkerWidth = Mathf.Clamp(UnityEngine.Random.Range(bMinSize, bunkerWidthMax + 1), bMinSize, maxWidth);
            
            maxPossibleArea = Mathf.Max(( bMinSize * bMinSize ), desiredBunkerBlocks - ( bunkerWidth * bMinSize));
            
            // Recomputes the budget with the chosen width. A width of 5 leaves max(9, 40-15) = 25,
            // which gives round(25/3) = 8, and the result is then clamped into the bunker size
            // limits.
            int maxHeight = Mathf.Clamp(Mathf.Min(Mathf.RoundToInt(( float )maxPossibleArea / (float)bMinSize), bunkerWidthMax), minBunkerSize,maxBunkerSize);
            
            int bunkerHeight = UnityEngine.Random.Range(bMinSize, maxHeight + 1);

            bool valid = AddBunkerOfSize(bunkerWidth, bunkerHeight);
            
            if (valid)
            {
                // Only a placed bunker reduces the budget. A 5×4 bunker brings 40 down to 20, and
                // the loop continues while at least twice the minimum size, 6 in this example,
                // remains.
                desiredBunkerBlocks -= ( bunkerWidth * bunkerHeight );
            }
            maxBunkers--;
        } while (desiredBunkerBlocks >= ( bMinSize * 2 ) && maxBunkers > 0);
    }
    
    /// <summary>
    /// Draws random interior cells with x in [1, rowSize-2] and z in [5, columnSize-4]. The 20-draw
    /// budget is shared across the outer loop, so once it runs out each outer pass draws one cell.
    /// It returns null when the final walkable cell is not TERRAIN.
    /// </summary>
    public Block GetRandomBlock()
    {
        int x = 0;
        int z = 0;

        Block block = null;
        int iterations = 20;
        do
        {
            do
            {
                x = UnityEngine.Random.Range(1, rowSize - 1);
                z = UnityEngine.Random.Range(5, columnSize - 3);
                block = grid[x, z];
                iterations--;
            } while (iterations > 0 && block.type != BlockType.TERRAIN);
        } while (!block.isWalkable);

        if (block.type != BlockType.TERRAIN)
        {
            return null;
        }
        return block;
    }

    /// <summary>
    /// Places every box the level asks for, one per round, on blocks picked from two pools. Open
    /// terrain blocks must have a path to the heliport door. Bunker floor blocks must be away from
    /// their bunker's door and reachable with its doors open. Boxes are placed in priority order:
    /// coins first, then level weapons, then extra lives, then starter weapon boxes.
    /// </summary>
    public void CreatePickUps()
    {
        int playerLevel = PlayerProperties.instance.playerData.level;

        int goldTotalAmount  = currentLevel.coinTotalAmount;
        int goldContainerAmount = currentLevel.coinBoxAmount;
        // Spreads the coin total across the coin boxes, rounding up: 100 coins over 3 boxes gives
        // 34 per box.
        int goldPerContainer = Mathf.CeilToInt(( float )goldTotalAmount / (float)goldContainerAmount);
        
        
        int extraLifeAmount     = currentLevel.lifeBoxAmount;

        int weaponAmount       = currentLevel.weapons == null ? 0 : currentLevel.weapons.Count;
        // Players up to level 3 get two starter weapon boxes, levels 4 to 6 get one, and higher
        // levels get none.
        int maxLevelWeaponBox   = playerLevel <= 3 ? 2 : playerLevel <= 6 ? 1 : 0;
        
        List<Block> possiblePickUpBlocks = new List<Block>();
        for (int r = 0; r < rowSize; r++)
        {
            for (int c = 0; c < columnSize; c++)
            {
                Block currentBlock = grid[r, c];
                // Action blocks, door blocks, blocked blocks and blocks near the heliport's doors
                // are excluded, so boxes never block entrances or overlap other items.
                if (currentBlock.type != BlockType.ACTION && currentBlock.type != BlockType.BUNKER_DOOR && currentBlock.IsWalkable && !heliportZone.NearDoor(r,c))
                {
                    possiblePickUpBlocks.Add(currentBlock);
                }
            }
        }
        var terrainBlocks = possiblePickUpBlocks.FindAll((b) => b.type == BlockType.TERRAIN).ToList();
        var heliportDoor = heliportZone.doorBlocks[0];

        // Iterates backwards so that RemoveAt does not skip the element after each removal. A null
        // or empty path from a block to the first heliport door drops that block from the pool.
        for (int i = terrainBlocks.Count-1; i >= 0; i--)
        {
            var b = terrainBlocks[i];
            var path = requestPathImmediate(new AStar_2D.Index(b.rowIndex, b.columnIndex), new AStar_2D.Index(heliportDoor.rowIndex, heliportDoor.columnIndex));
            if (path == null || path.Count == 0)
            {
                terrainBlocks.RemoveAt(i);
            }
        }
        
        // Interior floor of non-heliport bunkers, excluding cells next to that bunker's own doors.
        var secureBlocks = possiblePickUpBlocks.FindAll((b) => b.type == BlockType.BUNKER_FLOOR && ((Bunker_Floor_Block)b.bHelper).zone.data.bunkerType !=  BunkerType.Heliport
                                                                                      && !((Bunker_Floor_Block)b.bHelper).zone.NearDoor(b.rowIndex, b.columnIndex)).ToList();
        while (extraLifeAmount > 0 || goldContainerAmount > 0 || weaponAmount > 0 || maxLevelWeaponBox > 0)
        {
            Block block = null;

            // Re-checks every secure block each round, because a box placed in the previous round
            // may cut off a route. The bunker's doors are opened only for the duration of the
            // check and closed again afterwards.
            for (int i = secureBlocks.Count-1; i >= 0; i--)
            {
                Block searchBlock = secureBlocks[i];
                
                BunkerZone zone = ((Bunker_Floor_Block)searchBlock.bHelper).zone;
                
                foreach (Block door in zone.doorBlocks)
                {
                    ((Bunker_Door_Block)door.bHelper).door.isOpened = true;
                }

                if (!zone.isPathToPosition( searchBlock))
                {
                    secureBlocks.RemoveAt(i);
                }

                foreach (Block door in zone.doorBlocks)
                {
                    ((Bunker_Door_Block)door.bHelper).door.isOpened = false;
                }
            }
            // Uses terrain when there are no zones or no secure blocks left, and otherwise still
            // picks terrain 25% of the time (a roll above .75). The chosen block leaves its pool
            // so it is used once; terrain must not run out before all boxes are placed.
            if (zones.Count == 0 || secureBlocks.Count == 0 || UnityEngine.Random.value > .75f)
            {
                block = terrainBlocks[UnityEngine.Random.Range(0, terrainBlocks.Count)];
                terrainBlocks.Remove(block);
            }
            else
            {
                block = secureBlocks[UnityEngine.Random.Range(0, secureBlocks.Count)];
                secureBlocks.Remove(block);
            }

            // Each round consumes exactly one count from the first non-zero category in priority
            // order, so the loop runs as many times as the four counts added together.
            block.SetType(BlockType.ACTION);
            if (goldContainerAmount > 0)
            {
                GameObject boxPickUp = Instantiate(box_pickup);
                boxPickUp.GetComponent<SurprisePickUpBehaviour>().pickUpType = PickUpType.Coins;
                boxPickUp.GetComponent<ActionBehaviourBase>().Initialize(block);
                    
                ((Action_Block)block.bHelper).actionItem = boxPickUp.GetComponent<ActionBehaviourBase>();
                boxPickUp.GetComponent<SurprisePickUpBehaviour>().amountValue = goldPerContainer;
                goldContainerAmount--;
            }
            else if (weaponAmount > 0)
            {
                GameObject boxPickUp = Instantiate(box_pickup);
                boxPickUp.GetComponent<SurprisePickUpBehaviour>().pickUpType = PickUpType.Weapon;
                boxPickUp.GetComponent<ActionBehaviourBase>().Initialize(block);
                    
                ((Action_Block)block.bHelper).actionItem = boxPickUp.GetComponent<ActionBehaviourBase>();
                weaponAmount--;
            }
            else if (extraLifeAmount > 0)
            {
                GameObject boxPickUp = Instantiate(box_pickup);
                boxPickUp.GetComponent<SurprisePickUpBehaviour>().pickUpType = PickUpType.Life;
                boxPickUp.GetComponent<ActionBehaviourBase>().Initialize(block);
                    
                ((Action_Block)block.bHelper).actionItem = boxPickUp.GetComponent<ActionBehaviourBase>();
                extraLifeAmount--;
            }
            else if (maxLevelWeaponBox > 0)
            {
                //least powerful weapon for box with also weapon level 0
                List<WeaponData> blockPickupWeapons = WeaponManager.instance.weapons.FindAll(wd => wd.weaponLevel == 0 && wd.useAmount > 0);
                // Picks a random level-0 weapon that still has uses. At least one such weapon must
                // exist in WeaponManager's list.
                WeaponData selectedWeaponBox = blockPickupWeapons[UnityEngine.Random.Range(0, blockPickupWeapons.Count)];
                //weapon box
                GameObject boxPickUp = Instantiate(WeaponManager.instance.weaponPickupPrefab);
                boxPickUp.GetComponent<WeaponPickUpBehaviour>().SetWeapon(selectedWeaponBox);
                boxPickUp.GetComponent<ActionBehaviourBase>().Initialize(block);
                ((Action_Block)block.bHelper).actionItem = boxPickUp.GetComponent<ActionBehaviourBase>();
                // The floor weapon is given the selected weapon's full use amount.
                boxPickUp.GetComponent<WeaponPickUpBehaviour>().SetFloorWeapon(selectedWeaponBox.useAmount, true);
                maxLevelWeaponBox--;
            }
        }
    }

    public void ResetTest()
    {
        SceneLoader.instance.LoadScene(1, 1, 0);
    }
    
    /// <summary>
    /// Fills the zone's door list and hands it to SetDoors. Ordinary random bunkers get one or more
    /// spaced doors on their bottom or right wall. The heliport always gets one door on each of
    /// those two walls. Non-random bunkers get a single door in the middle of the bottom wall.
    /// </summary>
    public void SetBunkerDoors(BunkerZone zone, bool random)
    {

        List<door> doors = new List<door>();
        if (random)
        {
            if (zone.data.bunkerType != BunkerType.Heliport)
            {
                int x = 0;
                int z = 0;
                int i = 50;

                int totalPerimeter = ( zone.width * 2 ) + ( zone.height * 2 );
                // A 5×4 bunker has a perimeter of 18, so maxDoors = floor(18/8) = 2. The Max call
                // below still guarantees at least one door when maxDoors is 0, because Range(1, 1)
                // returns 1.
                int maxDoors       = Mathf.FloorToInt(( float )totalPerimeter / 8f);

                int minDoor   = Mathf.Max(1, UnityEngine.Random.Range(1, maxDoors+1));
                int doorCount = minDoor;
                do
                {
                    // Coin flip between the bottom wall and the right wall, with corners excluded
                    // by the strict inner ranges. When only one door is left to place, it always
                    // goes on the bottom wall.
                    if (UnityEngine.Random.value > .5f || doorCount == 1)
                    {
                        x = UnityEngine.Random.Range(zone.minX + 1, zone.maxX);
                        z = zone.minZ;
                    }
                    else
                    {
                        x = zone.maxX;
                        z = UnityEngine.Random.Range(zone.minZ + 1, zone.maxZ);
                    }
                    bool valid = true;
                    int  dist  = 3;
                    // A candidate within Manhattan distance 2 of an accepted door is rejected.
                    // Together with the 50-attempt cap, this means a bunker can end up with fewer
                    // doors than drawn.
                    foreach (door searchDoor in doors)
                    {
                        int d = Mathf.Abs(x - searchDoor.x) + Mathf.Abs(z - searchDoor.z);
                        if (d < dist)
                        {
                            valid = false;
                            break;
                        }
                    }
                    if (valid)
                    {
                        doors.Add(new door
                        {
                            x = x, z = z
                        });
                        doorCount--;
                    }
                    i--;
                } while (doorCount > 0 && i > 0);
            }
            else
            {
                // Range(1, width-1) keeps the door between minX+1 and minX+width-2, clear of both
                // corners. The right-wall door uses the same bound with height.
                doors.Add(new door()
                {
                    x = zone.minX + UnityEngine.Random.Range(1, zone.width - 1),
                    z = zone.minZ,
                });
                doors.Add(new door()
                {
                    x = zone.maxX,
                    z = zone.minZ + UnityEngine.Random.Range(1, zone.height - 1),
                });
            }
        }
        else
        {
            // Centered on the bottom wall: width 6 gives minX+3, and width 5 gives minX+2, because
            // 2.5 rounds to even.
            doors.Add(new door()
            {
                x = zone.minX + Mathf.RoundToInt(zone.width / 2f), z = zone.minZ
            });
        }
        zone.SetDoors(doors);
    }
    
    /// <summary>
    /// Registers a bunker zone, decides its doors and adds it to zones, so the first call after
    /// Awake defines zones[0]. It then spawns roof and floor props by bunker type and stamps every
    /// cell of the rectangle as door, wall or floor. SetBunkerDoors must run before the cell loop,
    /// which reads doorBlocks.
    /// </summary>
    public void CreateBunkerZone(BunkerData data, int originX, int originZ, int width, int height, bool randomDoors = true)
    {
        BunkerZone b = new BunkerZone(data, originX, originZ, width, height);
        SetBunkerDoors(b, randomDoors);
        zones.Add(b);

        if (data.bunkerType == BunkerType.Store)
        {
            // Store roofs are offset by Range(1, 3), that is 1 or 2 cells, from the zone's min
            // corner at height 1.75.
            PoolData r = KeplerPool.instance.Spawn(PoolItemType.ROOF,new Vector3(b.minX + 
                                                    UnityEngine.Random.Range(1, 3), (1.75f), b.minZ + UnityEngine.Random.Range(1, 3)), 
                Quaternion.identity);
            r.GetComponent<MeshFilter>().sharedMesh = b.data.details[0];
            b.roofs.Add(r.gameObject);                  
        }else if (data.bunkerType == BunkerType.Heliport)
        {
            // The heliport roof is centered on the rectangle; the -0.5 shifts from block centers
            // to the rectangle's edge.
            PoolData r = KeplerPool.instance.Spawn(PoolItemType.ROOF,new Vector3((-0.5f+ b.minX) + (b.width/2f), (1.55f), (-0.5f + b.minZ) + (b.height/2f)), 
                Quaternion.identity);
            r.GetComponent<MeshFilter>().sharedMesh = b.data.details[0];
            b.roofs.Add(r.gameObject);                        
        }
        else if (data.bunkerType != BunkerType.Heliport)
        {
            // The integer Range(1, 2) always returns 1, so x is always minX+1. Only the z offset
            // varies, by a float between 0.5 and 1.
            PoolData r = KeplerPool.instance.Spawn(PoolItemType.ROOF,new Vector3(b.minX + 
                                                    UnityEngine.Random.Range(1, 2), 2.25f, b.minZ + UnityEngine.Random.Range(.5f, 1f)), 
                Quaternion.identity);
            r.GetComponent<MeshFilter>().sharedMesh = b.data.details[0];
            b.roofs.Add(r.gameObject);
        }

        float heli_floor_height = 1.5f;
        // Both bounds are inclusive, so the loop visits the walls as well as the interior.
        for (int z = b.minZ; z <= b.maxZ; z++)
        {
            for (int x = b.minX; x <= b.maxX; x++)
            {
                if (data.bunkerType != BunkerType.Heliport && data.bunkerType != BunkerType.Store)
                {
                    // Ordinary bunkers get roof strips only along the bottom and top rows,
                    // starting one cell past minX.
                    if (x > b.minX && x <= b.maxX)
                    {
                        if (z == b.minZ || z == b.maxZ)
                        {
                            if (z == b.minZ)
                            {
                                // Moves the strip half the inner depth toward the middle and
                                // mirrors it in z. With a height of 4, the bottom row's piece sits
                                // at minZ+1.5; the top row's piece uses the same offset toward the
                                // middle without mirroring.
                                var r0 = KeplerPool.instance.Spawn(PoolItemType.ROOF, new Vector3(x - .4f, 2.5f, z + (height - 1f) / 2), Quaternion.identity);
                                r0.transform.localScale = new Vector3(1, 1, -1 );
                                r0.GetComponent<MeshFilter>().sharedMesh = b.data.GetRoofForHeight(height).roof;
                                b.roofs.Add(r0.gameObject);
                            }else if (z == b.maxZ)
                            {
                                var r0 = KeplerPool.instance.Spawn(PoolItemType.ROOF, new Vector3(x-.4f, 2.5f, z - (height-1f)/2), Quaternion.identity);
                                r0.transform.localScale = new Vector3(1,1,1);
                                r0.GetComponent<MeshFilter>().sharedMesh = b.data.GetRoofForHeight(height).roof;
                                b.roofs.Add(r0.gameObject);
                            }
                        }
                    }
                }else if (data.bunkerType == BunkerType.Store || data.bunkerType == BunkerType.Heliport)
                {
                    BunkerType bType = data.bunkerType;    
                    // Store and heliport bunkers get floor tiles. Interior cells get roofs[0];
                    // edges use roofs[1] or roofs[2] with rotations chosen per side; heliport
                    // corners get roofs[2]; store corners get no tile. The data therefore needs at
                    // least three roof entries.
                    if (b.InsideZone(x,z,false))
                    {
                        //inner floor
                        var r0 = KeplerPool.instance.Spawn(PoolItemType.ROOF,new Vector3(x, 1.5f, z),Quaternion.identity);
                        r0.GetComponent<MeshFilter>().sharedMesh = b.data.roofs[0].roof;
                        b.roofs.Add(r0.gameObject);
                    }else if(b.minX == x && b.minZ != z && b.maxZ != z)
                    {
                        //border floor
                        var r0 = KeplerPool.instance.Spawn(PoolItemType.ROOF,new Vector3(x, 1.5f, z), Quaternion.identity);
                        if (bType == BunkerType.Heliport)
                        {
                            r0.transform.position = new Vector3(x, heli_floor_height, z);
                        }
                        else
                        {
                            r0.transform.position = new Vector3(x, heli_floor_height, z);
                        }

                        if (bType == BunkerType.Heliport)
                        {
                            r0.transform.eulerAngles = new Vector3(0f, -90f ,0f);
                            r0.GetComponent<MeshFilter>().sharedMesh = b.data.roofs[1].roof;    
                        }
                        else
                        {
                            r0.GetComponent<MeshFilter>().sharedMesh = b.data.roofs[2].roof;
                        }
                        b.roofs.Add(r0.gameObject);
                    }
                    else if (b.maxX == x && b.minZ != z && b.maxZ != z)
                    {
                        var r0 = KeplerPool.instance.Spawn(PoolItemType.ROOF,new Vector3(x, 1.5f, z), Quaternion.identity);
                        if (bType == BunkerType.Heliport)
                        {
                            r0.transform.position = new Vector3(x, heli_floor_height, z);
                        }
                        else
                        {
                            r0.transform.position = new Vector3(x, heli_floor_height, z);
                        }
                        r0.transform.eulerAngles = new Vector3(0f, 90, 0);
                        if (bType == BunkerType.Heliport)
                        {
                            r0.GetComponent<MeshFilter>().sharedMesh = b.data.roofs[1].roof;    
                        }
                        else
                        {
                            // Store tiles on the right edge replace the 90-degree turn with 180
                            // degrees and use the corner mesh.
                            r0.transform.eulerAngles = new Vector3(0f, 180f, 0);
                            r0.GetComponent<MeshFilter>().sharedMesh = b.data.roofs[2].roof;
                        }
                        b.roofs.Add(r0.gameObject);
                    }
                    else if (b.minZ == z && b.minX != x && b.maxX != x)
                    {
                        var r0 = KeplerPool.instance.Spawn(PoolItemType.ROOF,new Vector3(x, 1.5f, z),Quaternion.identity);
                        if (bType == BunkerType.Heliport)
                        {
                            r0.transform.position = new Vector3(x, heli_floor_height, z);
                        }
                        else
                        {
                            r0.transform.position = new Vector3(x, heli_floor_height ,z);
                        }
                        r0.transform.eulerAngles = new Vector3(0f, 180, 0);
                        r0.GetComponent<MeshFilter>().sharedMesh = b.data.roofs[1].roof;
                        b.roofs.Add(r0.gameObject);
                    }
                    else if (b.maxZ == z && b.minX != x && b.maxX != x)
                    {
                        var r0 = KeplerPool.instance.Spawn(PoolItemType.ROOF,new Vector3(x, 1.5f, z), Quaternion.identity);
                        if (bType == BunkerType.Heliport)
                        {
                            r0.transform.position = new Vector3(x, heli_floor_height, z);
                        }
                        else
                        {
                            // Only store tiles on the top edge are pulled back a quarter unit in
                            // z.
                            r0.transform.position = new Vector3(x, heli_floor_height, z-.25f);
                        }
                        r0.transform.eulerAngles = new Vector3(0f, 0f, 0);
                        r0.GetComponent<MeshFilter>().sharedMesh = b.data.roofs[1].roof;
                        b.roofs.Add(r0.gameObject);
                    }else if(b.data.bunkerType == BunkerType.Heliport)
                    {
                        if (b.maxX == x && b.maxZ == z)
                        {
                            //top right
                            var r0 = KeplerPool.instance.Spawn(PoolItemType.ROOF,new Vector3(x, 1.5f, z), Quaternion.identity);
                            r0.transform.eulerAngles = new Vector3(0, 90, 0);
                            r0.transform.position = new Vector3(x, heli_floor_height, z);
                            r0.GetComponent<MeshFilter>().sharedMesh = b.data.roofs[2].roof;
                            b.roofs.Add(r0.gameObject);
                        }
                        if (b.minX == x && b.maxZ == z)
                        {
                            //top left
                            var r0 = KeplerPool.instance.Spawn(PoolItemType.ROOF,new Vector3(x, 1.5f, z),Quaternion.identity);
                            r0.transform.position = new Vector3(x, heli_floor_height, z);
                            r0.transform.eulerAngles = new Vector3(0f, 0f, 0);
                            r0.GetComponent<MeshFilter>().sharedMesh = b.data.roofs[2].roof;
                            b.roofs.Add(r0.gameObject);
                        }
                        
                        if (b.maxX == x && b.minZ == z)
                        {
                            //bottom right
                            var r0 = KeplerPool.instance.Spawn(PoolItemType.ROOF,new Vector3(x, 1.5f, z), Quaternion.identity);
                            r0.transform.position = new Vector3(x, heli_floor_height, z);
                            r0.transform.eulerAngles = new Vector3(0f, -180, 0);
                            r0.GetComponent<MeshFilter>().sharedMesh = b.data.roofs[2].roof;
                            b.roofs.Add(r0.gameObject);
                        }
                        if (b.minX == x && b.minZ == z)
                        {
                            //bottom left
                            var r0 = KeplerPool.instance.Spawn(PoolItemType.ROOF,new Vector3(x, 1.5f, z),Quaternion.identity);
                            r0.transform.eulerAngles = new Vector3(0f, -90f ,0f);
                            r0.transform.position = new Vector3(x, heli_floor_height, z);
                            r0.GetComponent<MeshFilter>().sharedMesh = b.data.roofs[2].roof;
                            b.roofs.Add(r0.gameObject);
                        }

                    }
                }

                // Door cells take priority over walls. The bottom and top rows (except their end
                // cells) and the left and right columns become walls, and the rest becomes floor;
                // each block's helper is linked to this zone. A corner cell fails the first row
                // test's x check and becomes a wall through the column test.
                if (b.doorBlocks.Exists((d) => d.rowIndex == x && d.columnIndex == z))
                {
                    grid[x, z].SetType(BlockType.BUNKER_DOOR);
                    ((Bunker_Door_Block) grid[x, z].bHelper).SetZone(b);
                }
                else
                {
                    if (z == b.minZ || z == b.maxZ)
                    {
                        if (x > b.minX && x < b.maxX)
                        {
                            grid[x, z].SetType(BlockType.BUNKER_WALL);
                            ((Bunker_Wall_Block) grid[x, z].bHelper).SetZone(b);
                            continue;
                        }
                    }
                    if (x == b.minX || x == b.maxX)
                    {
                        grid[x, z].SetType(BlockType.BUNKER_WALL);
                        ((Bunker_Wall_Block) grid[x, z].bHelper).SetZone(b);
                    }
                    else
                    {
                        grid[x, z].SetType(BlockType.BUNKER_FLOOR);
                        ((Bunker_Floor_Block) grid[x, z].bHelper).SetZone(b);
                    }
                   
                }
            }
        }
    }
    
    #region IA effects

    /// <summary>
    /// Opens or closes the doors of every bunker except the heliport in one pass.
    /// </summary>
    public void SetDoorsState(bool open)
    {
        List<GridZone> bunkers = zones.FindAll((z) => z.type == ZoneType.Bunker && (((BunkerZone)z).data.bunkerType != BunkerType.Heliport));
        foreach (GridZone gridZone in bunkers)
        {
            if (gridZone.type == ZoneType.Bunker)
            {
                foreach (Block block in ((BunkerZone) gridZone).doorBlocks)
                {
                    DoorBehaviour d = ((Bunker_Door_Block)block.bHelper).door;
                    d.isOpened = open;
                }
            }
        }
    }

    /// <summary>
    /// Furnishes each non-heliport bunker with random obstacles until its filledAmount reaches a
    /// random target or 50 tries are used. Doors stay open while filling so path checks can use
    /// them, and are closed again at the end. An obstacle is kept only if the bunker's paths
    /// survive it and, on rescue levels, the survivor inside stays reachable.
    /// </summary>
    public void FillBunkers()
    {
        List<GridZone> bunkers = zones.FindAll((z) => z.type == ZoneType.Bunker && (((BunkerZone)z).data.bunkerType != BunkerType.Heliport));
        foreach (GridZone b in bunkers)
        {
            // Targets are 20 to 34 normally and 30 to 39 on gold levels, because the upper bounds
            // are exclusive.
            int fillTarget = UnityEngine.Random.Range(20, 35);

            if (GameManager.instance.currentLvlType == QuestType.COLLECT_GOLD)
            {
                fillTarget = UnityEngine.Random.Range(30, 40);
            }
            
            bool objAvailable = true;

            int tries = 50;
            
            if (b.type == ZoneType.Bunker)
            {
                foreach (Block block in  ((BunkerZone) b).doorBlocks)
                {
                    DoorBehaviour d = ((Bunker_Door_Block)block.bHelper).door;
                    d.isOpened = true;
                }
            }
            do
            {
                BunkerObstacleData obstacleData = null;
                
                #region Gold map : Security
                if (GameManager.instance.currentLvlType == QuestType.COLLECT_GOLD)
                {
                    // The map-wide gold pile target is one pile per 60 blocks: a 600-block map
                    // wants 10, counted against totalGoldPickUpsAmount.
                    int pickUpAmount = Mathf.RoundToInt(( float )currentWorldSize.blockAmount / 60f);
                    
                    //Missing gold piles
                    if (pickUpAmount > totalGoldPickUpsAmount)
                    {
                        int currentContainersInMap = 0;
                        foreach (BunkerObstacleData oc in b.obstacles)
                        {
                            if (oc.containsGold)
                            {
                                currentContainersInMap += 1;
                            }
                        }

                        //to limit amount of gold containers
                        int blocksPerGoldPile = 4;
                        // Caps gold containers per bunker at one per 4 walkable blocks, between 1
                        // and 4. Ten walkable blocks allow floor(10/4) = 2.
                        int factorToMinimum   = Mathf.FloorToInt(b.walkableBlockAmount / ( float )blocksPerGoldPile);
                        int maxGoldContainersInMap = Mathf.Max(1, Mathf.Min(factorToMinimum, 4));
                        
                        //gold tries
                        if (currentContainersInMap < maxGoldContainersInMap)
                        {
                            List<BunkerObstacleData> goldContainers = b.GetGoldObstacles();
                            if (goldContainers != null && goldContainers.Count > 0)
                            {
                                obstacleData = goldContainers[UnityEngine.Random.Range(0, goldContainers.Count)];
                            }
                        }
                    }
                }
                #endregion
                // When no gold obstacle was chosen, the code falls back to any available obstacle.
                // If none remain, obstacleData stays null and the try is spent with nothing
                // placed.
                if (obstacleData == null)
                {
                    List<BunkerObstacleData> availableObstacles = b.GetAvailableObstacles();
                    objAvailable = availableObstacles != null && availableObstacles.Count > 0;
                    if (objAvailable)
                    {
                        obstacleData = availableObstacles[UnityEngine.Random.Range(0, availableObstacles.Count)];
                    }
                }

                BunkerPosition obstaclePosition = null;
                if (obstacleData != null)
                {
                    obstaclePosition = b.GetRandomPositionAvailable(obstacleData);
                }

                if (obstacleData != null)
                {
                    if (obstaclePosition != null)
                    {
                        //Check if route is enabled if obstacle is puted anyway
                        foreach (Block block in obstaclePosition.blocks)
                        {
                            // Marks the footprint as blocked only for the duration of the path
                            // check, then restores it, so a rejected obstacle leaves no trace in
                            // walkability.
                            block.isWalkable = false;
                        }
                        bool    availableWithObstacle = b.CheckPathForBunker(obstaclePosition);
                        foreach (Block block in obstaclePosition.blocks)
                        {
                            block.isWalkable = true;
                        }
                        
                        //Obstacle is placable
                        if (availableWithObstacle)
                        {
                            // if level type is rescue, SurvivorPosition must be accesible
                            if (currentLevel.levelType == LevelType.RESCUE)
                            {
                                Block surviorPos = SurvivorManager.instance.current_survivor.startBlock;

                                if (b.InsideZone(surviorPos, false))
                                {
                                    availableWithObstacle = b.isPathToPosition(surviorPos);
                                }
                            }

                            if (availableWithObstacle)
                            {
                                GameObject go = GenerateBunkerObstacle(obstacleData, obstaclePosition);
                                b.OnCreatedObstacle(go, obstaclePosition, obstacleData);
                                // Refreshes the gold count right away, so the next try in this or
                                // a later bunker sees the new pile.
                                UpdateGoldAmount();
                            }
                        }
                    }
                }

                tries--;
            } while (tries > 0 && b.filledAmount < fillTarget);

            Debug.Log("Iterations needed = " + (50 - tries));
            
            if (b.type == ZoneType.Bunker)
            {
                foreach (Block block in ((BunkerZone) b).doorBlocks)
                {
                    DoorBehaviour d = ((Bunker_Door_Block)block.bHelper).door;
                    d.isOpened = false;
                }
            }
        }
    }
    /// <summary>
    /// Recounts gold piles across every non-heliport bunker as the number of obstacle instances
    /// carrying GoldContainerObstacleBehaviour.
    /// </summary>
    public void UpdateGoldAmount()
    {
        List<GridZone> bunkers = zones.FindAll((z) => z.type == ZoneType.Bunker &&
                                                      ( ( BunkerZone ) z ).data.bunkerType != BunkerType.Heliport);
        totalGoldPickUpsAmount = 0;
        foreach (GridZone b in bunkers)
        {
            foreach (GameObject obs in b.obstacle_instances)
            {
                if (obs.GetComponent<GoldContainerObstacleBehaviour>())
                {
                    totalGoldPickUpsAmount += 1;
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Spawns an obstacle at the chosen position. It sets up the obstacle's gold behaviour, turns
    /// it to face according to its slot and orientation, and marks the slot and its floor blocks as
    /// occupied.
    /// </summary>
    public GameObject GenerateBunkerObstacle(BunkerObstacleData obstacleData, BunkerPosition obstaclePosition)
    {
        PoolData go = KeplerPool.instance.Spawn(obstacleData.isDefault ? PoolItemType.DEFAULT_BUNKER_OBSTACLE : obstacleData.poolType,
                                               obstaclePosition.walkPosition,
                                               Quaternion.identity);
        // Default obstacles share one pool type and get a random mesh from their data.
        if (obstacleData.isDefault)
        {
            go.GetComponent<MeshFilter>().sharedMesh = obstacleData.randomMesh;
        }

        if (obstacleData.containsGold && go.GetComponent<ActionBehaviourBase>())
        {
            if (GameManager.instance.currentLvlType != QuestType.COLLECT_GOLD)
            {
                // Outside gold levels the container's action is stripped. DestroyImmediate removes
                // it at once rather than at the end of the frame, so later lookups in this frame
                // no longer find it.
                DestroyImmediate(go.GetComponent<ActionBehaviourBase>());
            }
            else
            {
                go.GetComponent<ActionBehaviourBase>().Initialize(obstaclePosition.blocks);
            }
        }

        //position forward
        Vector3 forward = Vector3.forward;
        
        // The facing depends on the slot and orientation. For example, a horizontal piece at TOP
        // faces forward and a vertical piece at LEFT faces right. BORDER keeps Vector3.forward,
        // and any unlisted position throws.
        switch (obstaclePosition.position)
        {
            case BunkerObstaclePosition.CENTER:
                if (obstaclePosition.orientation == BunkerObstacleOrientation.Horizontal)
                {
                    forward = Vector3.back;
                }else if (obstaclePosition.orientation == BunkerObstacleOrientation.Vertical)
                {
                    forward = Vector3.right;
                }
                break;
            case BunkerObstaclePosition.TOP:
                forward = Vector3.back;
                if (obstaclePosition.orientation == BunkerObstacleOrientation.Horizontal)
                {
                    forward = Vector3.forward;
                }else if (obstaclePosition.orientation == BunkerObstacleOrientation.Vertical)
                {
                    forward = Vector3.right;
                }
                break;
            case BunkerObstaclePosition.RIGHT:
                forward = Vector3.left;
                if (obstaclePosition.orientation == BunkerObstacleOrientation.Horizontal)
                {
                    forward = Vector3.forward;
                }
                break;
            case BunkerObstaclePosition.BOTTOM:
                forward = Vector3.forward;
                if (obstaclePosition.orientation == BunkerObstacleOrientation.Horizontal)
                {
                    forward = Vector3.forward;
                }else if (obstaclePosition.orientation == BunkerObstacleOrientation.Vertical)
                {
                    forward = Vector3.right;
                }
                break;
            case BunkerObstaclePosition.LEFT:
                forward = Vector3.right;
                if (obstaclePosition.orientation == BunkerObstacleOrientation.Horizontal)
                {
                    forward = -Vector3.forward;
                }else
                {
                    forward = Vector3.right;
                }
                break;
            case BunkerObstaclePosition.BORDER:
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        
        go.transform.forward = forward;

        
        // Marks the slot as used so it is not offered again, and notifies each floor block of the
        // obstacle. Blocks of other types in the footprint are skipped.
        obstaclePosition.isFree = false;
        foreach (Block block in obstaclePosition.blocks)
        {
            if (block.type == BlockType.BUNKER_FLOOR)
            {
                ((Bunker_Floor_Block) block.bHelper).OnCreateObstacle(go.gameObject);
            }
        }
        return go.gameObject;
    }
}
