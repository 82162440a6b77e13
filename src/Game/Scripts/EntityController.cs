using UnityEngine;

namespace ai_library
{
    /// <summary>
    /// Creates the scene's entities and updates them each frame.
    /// </summary>
    public class EntityController : MonoBehaviour
    {
        /// <summary>Transforms of the scene's agents, set in the inspector.</summary>
        public Transform[] agents;

        /// <summary>Transforms of the scene's obstacles, set in the inspector.</summary>
        public Transform[] obstacles;

        /// <summary>
        /// Creates an entity for each transform and registers it with the EntityManager.
        /// </summary>
        public void Start()
        {
            foreach (Transform agent in agents)
                EntityManager.Instance.RegisterAgent(EntityFactory.Get(EntityTypes.Agent, agent));
            foreach (Transform obstacle in obstacles)
                EntityManager.Instance.RegisterAgent(EntityFactory.Get(EntityTypes.Obstacle, obstacle));
        }

        /// <summary>
        /// Delivers the messages that are due, then updates every entity.
        /// </summary>
        public void Update()
        {
            MessageDispatcher.Instance.Update(Time.deltaTime);
            EntityManager.Instance.Update(Time.deltaTime);
        }
    }
}
