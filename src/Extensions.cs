/// <summary>
/// The namespace QuestTree imports. The game's extension classes live in the global namespace, so
/// that every file reaches them; this declaration only keeps the import valid.
/// </summary>
namespace Extensions
{
}
