namespace WelbeVel.States.Api
{
    /// <summary>
    /// Calls run in a fixed order: Enter, then Execute any number of times, then Exit, as the
    /// preconditions below require.
    /// </summary>
    public interface IState
    {
        /// <summary>
        /// Enters the state.
        /// Pre: State set as current state.
        /// </summary>
        void Enter();

        /// <summary>
        /// Executes the state.
        /// Pre: State is current state.
        /// </summary>
        void Execute();

        /// <summary>
        /// Exits the state.
        /// Pre: State was current state.
        /// </summary>
        void Exit();
    }
}
