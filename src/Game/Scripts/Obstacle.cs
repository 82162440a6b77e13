/*
 * Wraps a transform as an entity that updates only through the base class and declines every
 * message it receives.
 */
using UnityEngine;

namespace ai_library
{
    /// <summary>
    /// Represents a static entity in the environment.
    /// </summary>
    public class Obstacle : Entity
    {
        public Obstacle(Transform transform)
            : base(transform, Vector2.zero, 1f, 0f, 0f, 0f, 0f)
        {
        }

        public override void Update(float dt)
        {
            base.Update(dt);
        }
        public override bool ProcessMessage(Message m)
        {
            // Returning false reports each message as unhandled.
            return false;
        }
        
    }
}
