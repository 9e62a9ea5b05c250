/// <summary>
/// Declares no members, so its instances carry no data.
/// </summary>
public class LeadboardPlayerData
{
}
