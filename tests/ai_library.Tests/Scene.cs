using System;
using System.Collections.Generic;
using System.IO;
using ai_library;
using UnityEngine;
using Xunit;

// EntityManager and MessageDispatcher are singletons: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ai_library.Tests
{
    /// <summary>
    /// The entities of one test, made as the program makes them; on Dispose they leave the registry,
    /// the stand-in's spheres are cleared and the console is given back.
    /// </summary>
    public sealed class Scene : IDisposable
    {
        private readonly List<IEntity> m_tracked = new List<IEntity>();
        private readonly StringWriter m_log = new StringWriter();
        /// <summary>
        /// The console is captured before the constructor redirects it, so Dispose can give back
        /// the real one.
        /// </summary>
        private readonly TextWriter m_console = Console.Out;

        public Scene()
        {
            Console.SetOut(m_log);
        }

        /// <summary>What Debug.Log and Debug.DrawLine wrote.</summary>
        public string Log { get { return m_log.ToString(); } }

        /// <summary>A transform at (x, y) facing along x.</summary>
        public static Transform At(float x, float y)
        {
            // The stub's default forward is along z; the test sets it to x.
            return new Transform { position = new Vector3(x, y, 0), forward = new Vector3(1, 0, 0) };
        }

        /// <summary>An entity from the factory, registered with the EntityManager.</summary>
        public IEntity Add(EntityTypes type, float x, float y)
        {
            var entity = Track(EntityFactory.Get(type, At(x, y)));
            // The result is ignored; a duplicate registration just returns false.
            EntityManager.Instance.RegisterAgent(entity);
            return entity;
        }

        public Agent Agent(float x, float y)
        {
            return (Agent)Add(EntityTypes.Agent, x, y);
        }

        /// <summary>Removes the entity from the registry when the test ends.</summary>
        public IEntity Track(IEntity entity)
        {
            m_tracked.Add(entity);
            return entity;
        }

        public void Dispose()
        {
            // The registry is a singleton, so leaving entities in it would let them receive
            // messages or random picks in later tests.
            foreach (var entity in m_tracked)
                EntityManager.Instance.RemoveAgent(entity);
            Physics.ClearSpheres();
            Console.SetOut(m_console);
        }
    }
}
