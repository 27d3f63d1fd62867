/// <summary>
/// Declares no named values; only the default value 0 can occur.
/// </summary>
public enum LevelEditorModuleType
{
}
