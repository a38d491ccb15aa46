/// <summary>
/// An empty public type with no members.
/// </summary>
public class CCPlayer
{
}
