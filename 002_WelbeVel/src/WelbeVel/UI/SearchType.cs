/*
 * Ways to search: none, by type, by tag or by name.
 */
namespace WelbeVel.UI
{
    public enum SearchType
    {
        None,
        ByType,
        ByTag,
        ByName
    }
}
