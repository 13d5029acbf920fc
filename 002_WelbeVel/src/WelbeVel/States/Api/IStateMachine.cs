using System;
using System.Collections.Generic;

namespace WelbeVel.States.Api
{
    /// <summary>
    /// GetState and SwitchState(int) share a 0-based index, valid from 0 to Count() - 1. Count is a
    /// method, not a property. By IState's preconditions, switching means the outgoing state gets
    /// Exit while still current and the new state gets Enter once set as current.
    /// ExecuteCurrentState then runs Execute on that state.
    /// </summary>
    public interface IStateMachine
    {
        /// <summary>
        /// Adds the state to the state machine (Collection of States)
        /// </summary>
        /// <param name="state">State to add</param>
        void AddState(IState state);

        /// <summary>
        /// Remove the state from the state machine (Collection of States).
        /// </summary>
        /// <param name="state">State to remove</param>
        void RemoveState(IState state);

        /// <summary>
        /// Gets the enumerator for state machine
        /// </summary>
        IEnumerator<IState> GetEnumerator();

        /// <summary>
        /// Amount stored in the state machine (Collection of states)
        /// </summary>
        /// <returns>Amount of states in state machine</returns>
        int Count();

        /// <summary>
        /// Get one state from the collection
        /// </summary>
        /// <param name="index">Index of state</param>
        /// <returns>State from the collection</returns>
        IState GetState(int index);

        /// <summary>
        /// Returns the current state.
        /// </summary>
        /// <returns>Current state.</returns>
        IState GetCurrentState();

        /// <summary>
        /// Gets all states stored in the state machine.
        /// </summary>
        /// <returns>States stored in state machine.</returns>
        IState[] GetAllStates();

        /// <summary>
        /// Undumps the current state and initializes the new state by its index specified.
        /// </summary>
        /// <param name="index">() 0 - N</param>
        void SwitchState(int index);

        /// <summary>
        /// Undumps the current state and initializes the new state.
        /// </summary>
        /// <param name="state">State to switch to</param>
        void SwitchState(IState state);

        /// <summary>
        /// Executes the current state.
        /// </summary>
        void ExecuteCurrentState();
    }
}
