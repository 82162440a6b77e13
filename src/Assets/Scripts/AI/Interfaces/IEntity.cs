/*
 * Contract for a steerable agent: its kinematic state (position, heading vectors, velocity),
 * motion limits, steering behavior, debug drawing flags and feeler list, plus a per-tick Update
 * and message handling. IEntityStateMachine adds access to a state machine, and the condition,
 * action and state factories require T to implement both interfaces.
 */
namespace ai_library {
    using UnityEngine;
    using System.Collections.Generic;

    public interface IEntity {
        int ID { get; }
        SteeringBehavior Steering { get; }
        Transform Transformation { get; }
		Vector2 Position { get; }
		Vector2 Forward { get; }
		Vector2 Left { get; }
		Vector2 Right { get; }
        float Mass { get; }
		float MaxSpeed { get; }
		float MaxForce { get; }
		float MaxTurnRate { get; }
		Vector2 Velocity { get; set; } 
		float TimeElapsed { get; }
		float BRadius { get; }
        bool EnableDebugSteeringHelpers { get; set; }
        bool EnableDebugFeelerHelpers { get; set; }
        List<Vector2> Feelers { get; }
        void Update(float dt);

        bool ProcessMessage(Message m);
    }

    public interface IEntityStateMachine<T> where T: IEntity {
        IStateMachine<T> StateMachine { get; }
    }
}
