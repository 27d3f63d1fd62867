/*
 * Persistent singleton that places and tracks the survivor for a quest level. CreateQuestSurvivor
 * scans the world grid for walkable bunker floors away from doors, keeps those reachable while
 * their bunker doors are opened for the test, and spawns a survivor on one of them at random
 * through CreateSurvivor. Mesh, name and icon lookups all key on the last level's quest type and
 * on the player's level for that type. OnCompleteGame sends the survivor to the trap door.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class SurvivorTypeData
{
    public QuestType type;
    public List<Mesh> survivorMesh;
    public List<string> survivorName;
    public string descriptionKey;
    public Sprite sprite;

    public Mesh GetByLevel(int l)
    {
        return survivorMesh[l];
    }
    
    public string GetNameByLevel(int l)
    {
        return survivorName[l];
    }
}

public class SurvivorManager : MonoBehaviour
{
    public static SurvivorManager instance;

    private int maxSurvivorAmount = 2;

    public GameObject survivor_prefab;

    public SurvivorBehaviour current_survivor;

    public List<SurvivorTypeData> survivor_meshes;

    public Mesh masterMesh;

    private void Awake()
    {
        // Each Awake overwrites instance, and the object and its fields survive scene loads.
        instance = this;
        DontDestroyOnLoad(this.gameObject);
    }

    public void CreateQuestSurvivor()
    {
        current_survivor = null;
        //asignamos su posicion dentro de la habitacion
        List<Block> positionList = new List<Block>();

        for (int r = 0; r < WorldGenerator.rowSize; r++)
        {
            for (int c = 0; c < WorldGenerator.columnSize; c++)
            {
                var b = WorldGenerator.instance.grid[r, c];

                // Candidates exclude action cells, door cells, unwalkable cells and cells next to
                // the heliport zone's doors.
                if (b.type != BlockType.ACTION && b.type != BlockType.BUNKER_DOOR && b.IsWalkable &&
                    !WorldGenerator.instance.heliportZone.NearDoor(r, c))
                {
                    positionList.Add(b);
                }
            }
        }

        // Keeps only bunker floors outside the Heliport bunker and not next to their own bunker's
        // doors.
        var floors = positionList.FindAll(b => b.type == BlockType.BUNKER_FLOOR  
        && ((Bunker_Floor_Block)b.bHelper).zone.data.bunkerType != BunkerType.Heliport 
        && !((Bunker_Floor_Block) b.bHelper).zone.NearDoor(b.rowIndex, b.columnIndex));

        // Walks backwards so RemoveAt does not shift entries not yet visited.
        for (int i = floors.Count - 1; i >= 0; i--)
        {
            Block floor = floors[i];
            BunkerZone z = ((Bunker_Floor_Block) floor.bHelper).zone;

            // The zone's doors are opened only for the reachability test and closed again
            // afterwards, so every door ends closed whatever its state was before.
            foreach (Block b in z.doorBlocks)
            {
                ((Bunker_Door_Block) b.bHelper).door.isOpened = true;
            }

            if (!z.isPathToPosition(floor))
            {
                floors.RemoveAt(i);
            }

            foreach (Block b in z.doorBlocks)
            {
                ((Bunker_Door_Block) b.bHelper).door.isOpened = false;
            }
        }

        if (floors != null && floors.Count > 0)
        {
            
            // Integer Random.Range excludes the upper bound, so any index from 0 to Count - 1 can
            // be picked.
            Block b = floors[UnityEngine.Random.Range(0, floors.Count)];
            
            current_survivor = CreateSurvivor(b);
        }
    }

    

    public SurvivorBehaviour CreateSurvivor(Block b, bool inMenu = false)
    {
        bool inside = GridUtilities.InsideBunker(b.rowIndex, b.columnIndex);
        GameObject new_survivor = Instantiate(survivor_prefab);
        SurvivorBehaviour survivorBehaviour = new_survivor.GetComponent<SurvivorBehaviour>();
        survivorBehaviour.survivorGraphics.GetComponent<MeshFilter>().mesh = GetMeshForSurvivorType(inMenu);
        survivorBehaviour.Initialize(b);
        
        return survivorBehaviour;
    }

    public void OnStartGame()
    {
        if (current_survivor == null)
        {
            return;
        }
        
        current_survivor.OnStartLevel();
    }
    
    public Mesh GetMeshForSurvivorType(bool inMenu)
    {
        int actualSurvivorTypeLevel = PlayerProperties.instance.playerData.levelData.GetLevelForType(GameManager.instance.lastLevelType);

        if (inMenu)
        {
            // Menu survivors use the level one below the player's current level for the type, so
            // that level must be at least 1 here.
            actualSurvivorTypeLevel--;
        }
        
        // Each quest type in use needs an entry in survivor_meshes, or Find returns null.
        return survivor_meshes.Find(st => st.type == GameManager.instance.lastLevelType).GetByLevel(actualSurvivorTypeLevel);
    }
    
    public string GetNameForSurvivorType()
    {
        int actualSurvivorTypeLevel = PlayerProperties.instance.playerData.levelData.GetLevelForType(GameManager.instance.lastLevelType);

        actualSurvivorTypeLevel--;
        
        return survivor_meshes.Find(st => st.type == GameManager.instance.lastLevelType).GetNameByLevel(actualSurvivorTypeLevel);
    }
    
    public Sprite GetIconForSurvivorType()
    {
        return survivor_meshes.Find(st => st.type == GameManager.instance.lastLevelType).sprite;
    }

    public void OnCompleteGame()
    {
        if (current_survivor != null)
        {
            current_survivor.OnFollowTrapDoor();
        }
    }
}
