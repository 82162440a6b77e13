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

		#region RegisterAgent(IEntity IEntity)

		public bool RegisterAgent(IEntity IEntity) {
			if (!m_entities.ContainsKey(IEntity.ID)) {
				m_entities.Add(IEntity.ID, IEntity);
				return true;
			}
			return false;
		}

		#endregion RegisterAgent(IEntity IEntity)

		public int EntityCount { get { return m_entities.Count; } }

		#region RemoveAgent(IEntity IEntity)

		public bool RemoveAgent(IEntity IEntity) {
			if (m_entities.ContainsKey(IEntity.ID)) {
				m_entities.Remove(IEntity.ID);
				return true;
			}
			return false;
		}

		#endregion RemoveAgent(IEntity IEntity)

		#region public bool IsAgentRegistered(IEntity IEntity)

		public bool IsAgentRegistered(IEntity IEntity) {
			return m_entities.ContainsKey(IEntity.ID);
		}

		#endregion public bool IsAgentRegistered(IEntity IEntity)

		#region public bool IsAgentRegistered(int id)

		public bool IsAgentRegistered(int id)
		{
			return m_entities.ContainsKey(id);
		}

		#endregion public bool IsAgentRegistered(int id)

        public bool GetAgentFromKey(int key, out IEntity IEntity)
		{
			return m_entities.TryGetValue(key, out IEntity);
		}

		#region int FindRandomAgent(...)
		
		public int FindRandomAgent(params int[] exludeId) {
			var randomId = -1;
			Dictionary<int, IEntity>.KeyCollection keys = m_entities.Keys;
			var keyList = new List<int>(keys);
			foreach (var i in exludeId)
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
			foreach (var entity in m_entities.Values)
				entity.Update(dt);
		}

		#endregion public void Update(float dt)
	}
}
