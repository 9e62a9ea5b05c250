/// <summary>
/// Names the game's scenes; only Loading is listed.
/// </summary>
public enum Scenes
{
    Loading
}
