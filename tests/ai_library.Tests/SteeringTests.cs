/*
 * Checks each steering behaviour by switching it on for an agent, then either stepping entities
 * with Run or reading one force from Calculate. xUnit builds a new instance for every test, so
 * each test gets its own Scene with a far-off bystander; Dispose unregisters the scene's entities
 * and clears the Physics spheres. Agents made with Turned stay unregistered and are only asked for
 * forces.
 */
using System;
using ai_library;
using UnityEngine;
using Xunit;

namespace ai_library.Tests
{
    public sealed class SteeringTests : IDisposable
    {
        private readonly Scene m_scene = new Scene();

        public SteeringTests()
        {
            // a bystander, so that the agents' random messages have a receiver
            m_scene.Agent(500, 500);
        }

        public void Dispose()
        {
            m_scene.Dispose();
        }

        /// <summary>
        /// Each frame updates the entities in the order given, with 0.1 s per update; an entity
        /// left out stays where it is.
        /// </summary>
        private static void Run(int frames, params IEntity[] entities)
        {
            for (var frame = 0; frame < frames; ++frame)
                foreach (var entity in entities)
                    entity.Update(0.1f);
        }

        /// <summary>An unregistered agent at (x, y) heading along y, its left along -x.</summary>
        private static Agent Turned(float x, float y)
        {
            // Only forward is set; the transform's right keeps its default (1, 0, 0).
            return (Agent)EntityFactory.Get(EntityTypes.Agent, new Transform { position = new Vector3(x, y, 0), forward = new Vector3(0, 1, 0) });
        }

        private static float Distance(Vector2 a, Vector2 b)
        {
            return (a - b).magnitude;
        }

        [Fact]
        public void SeekMovesTowardItsTargetUntilSwitchedOff()
        {
            var agent = m_scene.Agent(0, 0);
            agent.Steering.SeekTarget = new Vector2(0, 10);
            agent.Steering.SeekOn();
            Run(10, agent);
            // The target lies straight along y, so the agent is expected to gain y while x stays
            // within 0.01 of zero.
            Assert.True(agent.Position.y > 0.5f && Math.Abs(agent.Position.x) < 0.01f);

            agent.Steering.SeekOff();
            // With seek switched off and nothing else on, the force is expected to be zero.
            Assert.Equal(0f, agent.Steering.Calculate().magnitude);
        }

        [Fact]
        public void ArriveComesToRestNearItsTarget()
        {
            var agent = m_scene.Agent(0, 0);
            agent.Steering.ArriveTarget = new Vector2(10, 5);
            agent.Steering.ArriveOn();
            // 400 frames make 40 s for the agent to slow down and settle within 0.5 of (10, 5).
            Run(400, agent);
            Assert.True(Distance(agent.Position, new Vector2(10, 5)) < 0.5f, agent.Position.x + "," + agent.Position.y);
            Assert.True(agent.Velocity.magnitude < 0.5f, agent.Velocity.magnitude.ToString());
        }

        [Fact]
        public void FleeMovesAway()
        {
            var agent = m_scene.Agent(0, 0);
            // The point to flee lies along +x, so the agent is expected to end up at negative x.
            agent.Steering.FleeTarget = new Vector2(1, 0);
            agent.Steering.FleeOn();
            Run(10, agent);
            Assert.True(agent.Position.x < -0.5f);
        }

        [Fact]
        public void PursuitClosesOnAMovingEvaderAndEvadeOpensTheGap()
        {
            var pursuer = m_scene.Agent(0, 0);
            var evader = m_scene.Agent(10, 0);
            // The evader has no behaviour switched on and only coasts along y at speed 1. The
            // pursuer starts 10 away and must come within 5 in 10 s.
            evader.Velocity = new Vector2(0, 1);
            pursuer.Steering.PursuitOn(evader);
            Run(100, pursuer, evader);
            Assert.True(Distance(pursuer.Position, evader.Position) < 5f);

            var runner = m_scene.Agent(pursuer.Position.x + 2, pursuer.Position.y);
            // The pursuer is no longer updated, so the runner flees a still agent that starts 2
            // away and must open the gap past 3 within 2 s.
            runner.Steering.EvadeOn(pursuer);
            Run(20, runner);
            Assert.True(Distance(runner.Position, pursuer.Position) > 3f);
        }

        [Fact]
        public void WanderMovesAnAgentFromRest()
        {
            var agent = m_scene.Agent(0, 0);
            agent.Steering.WanderOn();
            Run(10, agent);
            Assert.True(agent.Velocity.magnitude > 0 && Distance(agent.Position, Vector2.zero) > 0);

            // away from the origin and heading along y, the wander circle still lies ahead
            var turned = Turned(10, 0);
            turned.Steering.WanderOn();
            // Calculate is read without any Update. A dot product above 0.7 between unit vectors
            // means the force lies within about 46 degrees of forward.
            Assert.True(Vector2.Dot(turned.Steering.Calculate().normalized, turned.Forward) > 0.7f);
        }

        [Fact]
        public void OffsetPursuitEndsNearTheLeadersOffsetPoint()
        {
            var leader = m_scene.Agent(5, 5);
            var agent = m_scene.Agent(0, 0);
            // The leader at (5, 5) faces +x, so offset (1, 1) puts the point to reach at (6, 6).
            agent.Steering.OffsetPursuitOn(leader, new Vector2(1, 1));
            Run(300, agent);
            Assert.True(Distance(agent.Position, new Vector2(6, 6)) < 0.5f, "O " + agent.Position.x + "," + agent.Position.y);
        }

        [Fact]
        public void OffsetPursuitTurnsItsOffsetWithTheLeaderAndOutlastsPursuitOff()
        {
            var leader = Turned(5, 5);
            var agent = Turned(0, 3);
            // 2 behind the leader and 1 to its left: the point (4, 3)
            agent.Steering.OffsetPursuitOn(leader, new Vector2(-2, 1));
            var force = agent.Steering.Calculate();
            // The point (4, 3) is level with the agent at (0, 3), so the force is expected along
            // +x with no y part.
            Assert.True(force.x > 0 && Math.Abs(force.y) < 1e-4f, force.x + "," + force.y);

            agent.Steering.PursuitOff();
            // Switching pursuit off is expected to leave the offset pursuit's force unchanged.
            Assert.Equal(force.x, agent.Steering.Calculate().x, 4);
        }

        [Fact]
        public void InterposeEndsBetweenTwoAgents()
        {
            var a = m_scene.Agent(0, 10);
            var b = m_scene.Agent(10, 0);
            var agent = m_scene.Agent(0, 0);
            // a and b stay still, so the midpoint (5, 5) is fixed and the agent should settle
            // there.
            agent.Steering.InterposeOn(a, b);
            Run(300, agent);
            Assert.True(Distance(agent.Position, new Vector2(5, 5)) < 0.5f, "I " + agent.Position.x + "," + agent.Position.y);
        }

        [Fact]
        public void HideEndsBehindAnObstacleOrEvadesWithoutOne()
        {
            var hunter = m_scene.Agent(0, 0);
            var agent = m_scene.Agent(3, 4);
            agent.Steering.HideOn(hunter);
            // Before any obstacle exists, the hide force is expected to point away from the
            // hunter.
            Assert.True(Vector2.Dot(agent.Steering.Calculate(), agent.Position - hunter.Position) > 0);

            // The obstacle is an entity in the registry, not a Physics sphere. The expected hiding
            // spot lies past x = 10 near y = 0, on the far side of the obstacle from the hunter at
            // the origin.
            m_scene.Add(EntityTypes.Obstacle, 10, 0);
            Run(600, agent);
            Assert.True(agent.Position.x > 10 && Math.Abs(agent.Position.y) < 1f, "H " + agent.Position.x + "," + agent.Position.y);
        }

        [Theory]
        [InlineData(true, 9, true)]
        [InlineData(true, 8, false)]
        [InlineData(false, 8, true)]
        [InlineData(false, 9, false)]
        public void AvoidancePushesBackFromASphereOnItsOwnLayer(bool obstacleAvoidance, int layer, bool pushed)
        {
            var agent = m_scene.Agent(0, 0);
            // The sphere's near edge is at x = 1, straight ahead of an agent facing +x. The data
            // rows expect obstacle avoidance to react only to layer 9 and wall avoidance only to
            // layer 8.
            Physics.AddSphere(new Vector3(1.5f, 0, 0), 0.5f, layer);
            if (obstacleAvoidance)
                agent.Steering.ObstacleAvoidanceOn();
            else
                agent.Steering.WallAvoidanceOn();
            Run(1, agent);
            // A push shows as velocity turned to negative x after one frame, with y left exactly
            // zero.
            Assert.Equal(pushed, agent.Velocity.x < 0);
            Assert.Equal(0f, agent.Velocity.y);
        }

        [Fact]
        public void SumsKeepToMaxForce()
        {
            var agent = m_scene.Agent(0, 0);
            agent.Steering.SeekTarget = new Vector2(100, 0);
            agent.Steering.FleeTarget = new Vector2(0, 1);
            agent.Steering.SeekOn();
            agent.Steering.FleeOn();
            // seek and flee ask (5, 0) and (0, -5): more than MaxForce together
            Assert.Equal(agent.MaxForce, agent.Steering.Calculate().magnitude, 4);

            agent.Steering.SetSummingMethod(SteeringBehavior.SummingMethod.weighted_average);
            Assert.Equal(agent.MaxForce, agent.Steering.Calculate().magnitude, 4);

            // Dithered is expected to give either no force or a force of MaxForce on each call. In
            // 50 calls at least one of each must occur, so the choice is random per call.
            agent.Steering.SetSummingMethod(SteeringBehavior.SummingMethod.dithered);
            var forces = 0;
            for (var i = 0; i < 50; ++i)
            {
                var force = agent.Steering.Calculate().magnitude;
                Assert.True(force == 0 || Math.Abs(force - agent.MaxForce) < 1e-4f);
                forces += force > 0 ? 1 : 0;
            }
            Assert.InRange(forces, 1, 49);
        }

        [Fact]
        public void ForwardAndSideComponentsSplitTheForce()
        {
            var agent = m_scene.Agent(0, 0);
            agent.Steering.SeekTarget = new Vector2(3, -4);
            agent.Steering.SeekOn();
            // The components are asked for after a Calculate. With forward (1, 0) and right (0,
            // -1), the force (3, -4) gives 3 forward and 4 sideways.
            agent.Steering.Calculate();
            // heading along x, right along -y: seek asks (3, -4) of speed 5
            Assert.Equal(3f, agent.Steering.ForwardComponent(), 4);
            Assert.Equal(4f, agent.Steering.SideComponent(), 4);
        }
    }
}
