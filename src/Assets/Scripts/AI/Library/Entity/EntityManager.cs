/*
 * Keeps one shared registry of entities keyed by ID, which the message dispatcher queries to
 * validate and reach receivers. Entities are added and removed by ID, and can be looked up, picked
 * at random or filtered to obstacles. Update ticks every registered entity together.
 */
namespace ai_library {
	#region using

	using System.Collections.Generic;
	using UnityEngine;

	#endregion using

	class EntityManager {

		#region Singleton 

		private EntityManager() {}

		private static EntityManager instance = new EntityManager();
		public static EntityManager Instance { get { return instance; } }

		#endregion Singleton 

		private Dictionary<int, IEntity> m_entities = new Dictionary<int, IEntity>();

		#region RegisterAgent(IEntity entity)

		/// <summary>
		/// When the ID is already taken, this returns false and keeps the existing entry, so a
		/// duplicate never replaces it.
		/// </summary>
		public bool RegisterAgent(IEntity entity) {
			if (!m_entities.ContainsKey(entity.ID)) {
				m_entities.Add(entity.ID, entity);
				return true;
			}
			return false;
		}

		#endregion RegisterAgent(IEntity entity)

		public int EntityCount { get { return m_entities.Count; } }

		#region RemoveAgent(IEntity entity)

		/// <summary>
		/// Removal is by the entity's ID, so any entity object carrying a registered ID removes
		/// that entry.
		/// </summary>
		public bool RemoveAgent(IEntity entity) {
			if (m_entities.ContainsKey(entity.ID)) {
				m_entities.Remove(entity.ID);
				return true;
			}
			return false;
		}

		#endregion RemoveAgent(IEntity entity)

		#region public bool IsAgentRegistered(IEntity entity)

		public bool IsAgentRegistered(IEntity entity) {
			return m_entities.ContainsKey(entity.ID);
		}

		#endregion public bool IsAgentRegistered(IEntity entity)

		#region public bool IsAgentRegistered(int id)

		public bool IsAgentRegistered(int id)
		{
			return m_entities.ContainsKey(id);
		}

		#endregion public bool IsAgentRegistered(int id)

        public bool GetAgentFromKey(int key, out IEntity entity)
		{
			return m_entities.TryGetValue(key, out entity);
		}

		#region int FindRandomAgent(...)
		
		/// <summary>
		/// The keys are copied, so exclusions never touch the registry. Example: with IDs {1,2,3}
		/// and 2 excluded, {1,3} remain and one is chosen uniformly, because Random.Range with int
		/// arguments excludes its upper bound. A result of -1 means no candidate was left.
		/// </summary>
		public int FindRandomAgent(params int[] excludeIds) {
			var randomId = -1;
			var keyList = new List<int>(m_entities.Keys);
			foreach (var i in excludeIds)
				keyList.Remove(i);
			if (keyList.Count > 0)
				randomId = keyList[Random.Range(0, keyList.Count)];
			return randomId;
		}

		#endregion int FindRandomAgent(...)

		#region public List<IEntity> FindObstacles()

		public List<IEntity> FindObstacles() {
			var obstacles = new List<IEntity>();
			foreach (var entity in m_entities.Values)
				if (entity is Obstacle)
					obstacles.Add(entity);
			return obstacles;
		}

		#endregion public List<IEntity> FindObstacles()

		#region public void Update(float dt)

		public void Update(float dt) {
			// Registering or removing an entity from inside an entity's Update changes the
			// dictionary during enumeration, which throws InvalidOperationException.
			foreach (var entity in m_entities.Values)
				entity.Update(dt);
		}

		#endregion public void Update(float dt)
	}
}
