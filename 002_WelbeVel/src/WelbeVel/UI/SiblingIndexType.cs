/*
 * Sibling placement: None (0), Last, First, or Custom.
 */
namespace WelbeVel.UI
{
    public enum SiblingIndexType
    {
        None,

        Last,

        First,

        Custom
    }
}
