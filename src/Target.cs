/// <summary>
/// Declares no members, so its instances hold no state.
/// </summary>
public class Target
{
}
