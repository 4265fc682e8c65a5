/// <summary>
/// A Script with no members of its own, only Script's cached lookups.
/// </summary>
public class Emitter : Script
{
}
