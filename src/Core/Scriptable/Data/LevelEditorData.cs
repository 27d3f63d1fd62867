/*
 * Stores the level editor modules, each with a type and an enabled flag that Toggle flips.
 */
using UnityEngine;
using System.Collections.Generic;


public class LevelEditorData : ScriptableObject
{
    public List<LevelEditorModule> modules;
}

[System.Serializable]
public class LevelEditorModule
{
    public LevelEditorModuleType type;
    public bool enabled;

    public void Toggle()
    {
        enabled = !enabled;
    }
}
