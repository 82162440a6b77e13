/*
 * Creates an agent or an obstacle on a given Transform. Every agent gets the same fixed mass,
 * speed, force, turn rate and radius, and a zero starting velocity.
 */
namespace ai_library {
	#region using 

	using System;
	using UnityEngine;

	#endregion using

	public class EntityFactoryException : Exception {
		protected string message;
		public EntityFactoryException(string message) {
			this.message = message;
		}

		public override string Message { get { return message; } }
		public override string ToString() { return "Agent Factory Exception: " + Message; }
	}

	public enum EntityTypes {
		Agent,
		Obstacle,
	}

	public static class EntityFactory {

		private const float
			Mass = 3,
			MaxSpeed = 5,
			MaxForce = 5,
			MaxTurnRate = 2,
			BRadius = 2;

		private readonly static Vector2 Velocity = Vector2.zero;

		public static IEntity Get(EntityTypes entityType, Transform transform) {
            IEntity entity = null;
			switch (entityType) {
				case EntityTypes.Agent:
					entity = new Agent(transform, Velocity, Mass, MaxSpeed, MaxForce, MaxTurnRate, BRadius);
					break;
				case EntityTypes.Obstacle:
					entity = new Obstacle(transform);
					break;
			}

			// This is reached only for a value outside the switch cases, e.g. (EntityTypes)5,
			// which leaves entity null.
			if (entity == null)
				throw new EntityFactoryException("AgentType " + entityType + " not defined in factory");

			return entity;
		}
	}
}
