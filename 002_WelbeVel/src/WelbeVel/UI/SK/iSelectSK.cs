/*
 * Interface for checking click input and resolving select and key-select interactions.
 */
namespace WelbeVel.UI.SK
{
    public interface iSelectSK
    {
        void CheckForClickInputs();

        void SolveSelectInteraction();

        void SolveKeySelectInteraction();
    }
}
