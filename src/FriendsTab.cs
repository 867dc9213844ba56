/// <summary>
/// Tab with no behaviour of its own beyond what Tab provides.
/// </summary>
public class FriendsTab : Tab
{
}
