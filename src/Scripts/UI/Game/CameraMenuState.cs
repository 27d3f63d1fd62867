/// <summary>
/// An enum that declares no named members, so only its default value 0 exists.
/// </summary>
public enum CameraMenuState
{
}
