/*
 * Checks agents and obstacles through the library's public calls. Each test opens a Scene, which
 * registers entities made by the factory, captures console output in scene.Log and unregisters the
 * entities on Dispose. State changes are read from the state machine's shared state instances and
 * from the Enter, Exit and message lines logged. Random behaviour is driven by updating until it
 * shows, and factory failures are checked by exception type.
 */
using System.Linq;
using ai_library;
using UnityEngine;
using Xunit;

namespace ai_library.Tests
{
    public class AgentTests
    {
        [Fact]
        public void ChangeStateActionSwitchesStateAndRevertGoesBack()
        {
            using var scene = new Scene();
            var agent = scene.Agent(0, 0);
            // Assert.Same compares instances, so a fresh agent is expected to hold the one shared
            // Idle and global messaging state objects, not copies of its own.
            Assert.Same(IdleState<Agent>.Instance, agent.StateMachine.CurrentState);
            Assert.Same(GlobalMessagingState<Agent>.Instance, agent.StateMachine.GlobalState);

            // The switch is expected to log Exit for the old state and Enter for the new one, each
            // tagged with the agent's id.
            new ChangeStateAction<Agent>(StateTypes.WanderState, StateTypes.NoState).Action(agent);
            Assert.Same(WanderState<Agent>.Instance, agent.StateMachine.CurrentState);
            Assert.Contains("IdleState: Exit " + agent.ID, scene.Log);
            Assert.Contains("WanderState: Enter " + agent.ID, scene.Log);

            // The first revert returns to Idle and reports true; a second revert is expected to
            // report false and leave the state as it is.
            Assert.True(agent.StateMachine.RevertCurrentState());
            Assert.Same(IdleState<Agent>.Instance, agent.StateMachine.CurrentState);
            Assert.False(agent.StateMachine.RevertCurrentState());
        }

        [Fact]
        public void OpportunityChangesStateAndMessagesAnotherAgent()
        {
            using var scene = new Scene();
            var a = scene.Agent(0, 0);
            var b = scene.Agent(1, 0);
            // The opportunity fires at random, so a is updated in 0.1 s frames until it leaves
            // Idle, capped at 500 frames; if it never fires, the next assert fails.
            for (var frame = 0; frame < 500 && a.StateMachine.CurrentState == IdleState<Agent>.Instance; ++frame)
                a.Update(0.1f);
            Assert.Same(WanderState<Agent>.Instance, a.StateMachine.CurrentState);
            // With only a and b registered, the message a sends when the opportunity fires can
            // only go to b.
            Assert.Contains("Agent: " + b.ID + " Received message from: " + a.ID + " Message: Default", scene.Log);
        }

        [Fact]
        public void FailedMessageOfAnOpportunityIsWrappedUpToEntityException()
        {
            using var scene = new Scene();
            // The agent comes from the factory but is never registered, so sending its
            // opportunity's message fails. The test expects that failure to leave Update as an
            // EntityException whose text carries both the state machine's and the registry's
            // messages.
            var unregistered = (Agent)EntityFactory.Get(EntityTypes.Agent, Scene.At(0, 0));
            var e = Assert.Throws<EntityException>(() => {
                for (var frame = 0; frame < 500; ++frame)
                    unregistered.Update(0.1f);
            });
            Assert.Contains("State Machine Exception", e.Message);
            Assert.Contains("not registered with EntityManager", e.Message);
        }

        [Fact]
        public void RegistryRegistersOnceAndPicksAnotherAgent()
        {
            using var scene = new Scene();
            var a = scene.Agent(0, 0);
            var b = scene.Agent(1, 0);
            // b is already registered by the scene, so registering it again is expected to return
            // false.
            Assert.False(EntityManager.Instance.RegisterAgent(b));
            Assert.True(EntityManager.Instance.GetAgentFromKey(b.ID, out var found));
            Assert.Same(b, found);
            // Only a and b are registered, so twenty draws that exclude a's id must all give b.
            for (var i = 0; i < 20; ++i)
                Assert.Equal(b.ID, EntityManager.Instance.FindRandomAgent(a.ID));

            // Removing works once only; after that b's id is unknown, and with no agent left but
            // a, FindRandomAgent gives -1.
            Assert.True(EntityManager.Instance.RemoveAgent(b));
            Assert.False(EntityManager.Instance.RemoveAgent(b));
            Assert.False(EntityManager.Instance.IsAgentRegistered(b.ID));
            Assert.Equal(-1, EntityManager.Instance.FindRandomAgent(a.ID));
        }

        [Fact]
        public void UndefinedTypesThrowEachFactorysOwnException()
        {
            // Each factory is given a value it has no entry for: 99 cast to an enum, or NoState
            // for the state factory.
            Assert.Throws<EntityFactoryException>(() => EntityFactory.Get((EntityTypes)99, Scene.At(0, 0)));
            Assert.Throws<StateFactoryException>(() => StateFactory<Agent>.Get(StateTypes.NoState));
            Assert.Throws<ActionFactoryException>(() => ActionFactory<Agent>.Get((ActionTypes)99));
            Assert.Throws<ConditionFactoryException>(() => ConditionFactory<Agent>.Get((ConditionTypes)99));
            Assert.Throws<OpportunityBuilderException>(() => OpportunityBuilder<Agent>.Build((ConditionTypes)99));
            // A failing action factory inside Build is expected to surface as
            // OpportunityBuilderException, with the action factory's text inside its message.
            var e = Assert.Throws<OpportunityBuilderException>(() =>
                OpportunityBuilder<Agent>.Build(ConditionTypes.RandomRange_0_5, ActionTypes.SendMsgRand, (ActionTypes)99));
            Assert.Contains("Action Factory Exception", e.Message);
        }

        [Fact]
        public void UpdateCapsSpeedMovesTransformGrowsFeelersAndDrawsHelpers()
        {
            using var scene = new Scene();
            var agent = scene.Agent(1, 2);
            // A second registered agent far away, so that any random message the agent sends
            // during Update has a receiver.
            scene.Agent(50, 50);
            // Velocity (0, 10) has length 10; after one 1 s update the test expects length 5. The
            // agent then moves by the capped velocity: (1, 2) + (0, 5) = (1, 7).
            agent.Velocity = new Vector2(0, 10);
            agent.EnableDebugSteeringHelpers = agent.EnableDebugFeelerHelpers = true;

            agent.Update(1f);

            Assert.Equal(5f, agent.Velocity.magnitude, 4);
            Assert.Equal(1f, agent.Position.x, 4);
            Assert.Equal(7f, agent.Position.y, 4);
            Assert.Equal(7f, agent.Transformation.position.y, 4);
            // Forward follows the velocity to (0, 1), and Right is expected at (1, 0), forward
            // turned clockwise.
            Assert.Equal(1f, agent.Transformation.forward.y, 4);
            Assert.Equal(1f, agent.Right.x, 4);
            // at MaxSpeed a feeler is 5 + 2 long
            Assert.Equal(7f, agent.Feelers[0].y, 4);
            // forward, right, left and the force, then one line a feeler
            Assert.Equal(4 + 3, scene.Log.Split('\n').Count(line => line.StartsWith("DrawLine")));
        }

        [Fact]
        public void ObstacleStaysPutAndIgnoresMessages()
        {
            using var scene = new Scene();
            var agent = scene.Agent(0, 0);
            var obstacle = scene.Add(EntityTypes.Obstacle, 3, 4);
            // The velocity is set, yet the obstacle stays at (3, 4) after a full second, and it
            // declines a message by returning false.
            obstacle.Velocity = new Vector2(1, 1);
            obstacle.Update(1f);
            Assert.Equal(3f, obstacle.Position.x);
            Assert.Equal(4f, obstacle.Position.y);
            Assert.False(obstacle.ProcessMessage(new Message(agent.ID, obstacle.ID, MessageTypes.Default)));
        }
    }
}
