/*
 * Selection check phases: look for selection, look for deselection, or reset.
 */
namespace WelbeVel.UI.SK
{
    public enum SelectionState
    {
        CheckForSelection, CheckForDeselection, Reset
    }
}
