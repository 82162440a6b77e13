// Plays Unity's part and no more: builds a scene, calls the controller's Start once and Update once a frame.
using System;
using System.Globalization;
using ai_library;
using UnityEngine;

const int Frames = 10;

var agents = new Transform[3];
for (var i = 0; i < agents.Length; ++i)
    agents[i] = new Transform { position = new Vector3(4f * i, 0, 0), forward = new Vector3(1, 0, 0) };
var obstacle = new Transform { position = new Vector3(4, 6, 0) };
Physics.AddSphere(obstacle.position, 1f, 9);

var controller = new EntityController { agents = agents, obstacles = new[] { obstacle } };
controller.Start();
Time.deltaTime = 0.1f;
for (var frame = 0; frame < Frames; ++frame)
    controller.Update();

// The controller gave the entities the ids 0 to 3, in the order of the scene.
for (var id = 0; id < EntityManager.Instance.EntityCount; ++id) {
    EntityManager.Instance.GetAgentFromKey(id, out var entity);
    var state = entity is Agent agent ? agent.StateMachine.CurrentState.GetType().Name.Split('`')[0] : "none";
    Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "Entity {0}: {1} at ({2}, {3}), state {4}",
        id, entity.GetType().Name, entity.Position.x, entity.Position.y, state));
}
