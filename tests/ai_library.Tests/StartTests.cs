/*
 * Drives EntityController as Program does: Start once, then Update a frame at a time with
 * Time.deltaTime. Checks the entities Start registers and a delayed message the frames deliver.
 */
using ai_library;
using UnityEngine;
using Xunit;

namespace ai_library.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartRegistersTheSceneAndUpdateDeliversADelayedMessage()
        {
            using var scene = new Scene();
            // ids are handed out in turn: the controller's entities follow this one
            var before = EntityFactory.Get(EntityTypes.Agent, Scene.At(0, 0));
            var count = EntityManager.Instance.EntityCount;
            var controller = new EntityController {
                agents = new[] { Scene.At(0, 0), Scene.At(5, 0) },
                obstacles = new[] { Scene.At(10, 0) },
            };

            controller.Start();

            Assert.Equal(count + 3, EntityManager.Instance.EntityCount);
            Assert.True(EntityManager.Instance.GetAgentFromKey(before.ID + 1, out var a));
            Assert.True(EntityManager.Instance.GetAgentFromKey(before.ID + 2, out var b));
            Assert.True(EntityManager.Instance.GetAgentFromKey(before.ID + 3, out var obstacle));
            // Tracked so that Dispose removes the controller's entities from the registry.
            scene.Track(a);
            scene.Track(b);
            scene.Track(obstacle);
            Assert.IsType<Agent>(a);
            Assert.IsType<Obstacle>(obstacle);

            // Delay 0.5 with 0.2 s frames: after two updates 0.4 has passed and nothing arrives;
            // the third brings 0.6.
            MessageDispatcher.Instance.SendMessage(new Message(a.ID, b.ID, MessageTypes.Action, 0.5f));
            var received = "Agent: " + b.ID + " Received message from: " + a.ID + " Message: Action";
            Time.deltaTime = 0.2f;
            controller.Update();
            controller.Update();
            Assert.DoesNotContain(received, scene.Log);
            controller.Update();
            Assert.Contains(received, scene.Log);
            // After three frames TimeElapsed is 0.2, the last frame's time, not 0.6.
            Assert.Equal(0.2f, a.TimeElapsed);
            Assert.Equal(0.2f, obstacle.TimeElapsed);
        }
    }
}
