/*
 * Contract for a machine that holds a current and a global state for an owner of type T, with
 * switching, reverting, per-frame updating and message routing.
 */
namespace ai_library {
    using UnityEngine;

	// State Machine
	public interface IStateMachine<T> {
		IState<T> CurrentState { get; }
		IState<T> GlobalState { get; }

		bool HasCurrentState();
		bool HasGlobalState();
		bool ChangeCurrentState(IState<T> state);
		bool ChangeGlobalState(IState<T> state);
		bool RevertCurrentState();
        
		void Update(float dt);

		bool ProcessMessage(Message m);
	}
}
