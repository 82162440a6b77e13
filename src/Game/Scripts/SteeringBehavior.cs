using UnityEngine;
using System.Collections.Generic;

namespace ai_library
{
    /// <summary>
    /// A steering behavior implementation.
    /// </summary>
    public class SteeringBehavior
    {
        #region fields
        private const float wanderRadius = 1.2f;
        private const float wanderDistance = 2f;
        private const float wanderJitterPerSec = 80f;
        private const float waypointSeekDistance = 20f;

        /// <summary>Behavior bit flags.</summary>
        private BehaviorType m_behaviorFlags;

        /// <summary>The entity this steering behavior is created for.</summary>
        private IEntity m_entity;

        /// <summary>The steering forcve of this steering behavior.</summary>
        private Vector2 m_steeringForce;

        /// <summary>Wander target value.</summary>
        private Vector2 m_wanderTarget; 

        /// <summary> Random jittering value. </summary>
        private float m_wanderJitter;

        /// <summary>Wander radius value</summary>
        private float m_wanderRadius;

        /// <summary>Wander distance value.</summary>
        private float m_wanderDistance;

        /// <summary>Separation behavior weight.</summary>
        private float m_weightSeparation;

        /// <summary>Cohesion behavior weight.</summary>
        private float m_weightCohesion;

        /// <summary>Alignment behavior weight.</summary>
        private float m_weightAlignment;

        /// <summary>Wander behavior weight.</summary>
        private float m_weightWander;

        /// <summary>Obstacle avoidance behavior weight.</summary>
        private float m_weightObstacleAvoidance;

        /// <summary>Wall avoidance behavior weight.</summary>
        private float m_weightWallAvoidance;

        /// <summary>Seek behavior weight.</summary>
        private float m_weightSeek;

        /// <summary>Flee behavior weight.</summary>
        private float m_weightFlee;

        /// <summary>Arrive behavior weight.</summary>
        private float m_weightArrive;

        /// <summary>Pursuit behavior weight.</summary>
        private float m_weightPursuit;

        /// <summary>Offset pursuit behavior weight.</summary>
        private float m_weightOffsetPursuit;

        /// <summary>Evade behavior weight</summary>
        private float m_weightEvade;

        /// <summary>Interpose behavior weight.</summary>
        private float m_weightInterpose;

        /// <summary>Hide behavior weight.</summary>
        private float m_weightHide;

        /// <summary>The two entities to interpose between.</summary>
        private IEntity m_interposeA, m_interposeB;

        /// <summary>Follow path behavior weight.</summary>
        
        private float m_weightFollowPath;
        /// <summary>Offset pursuit's offset from its leader.</summary>
        private Vector2 m_offset;

        /// <summary>Is space partitioning on or off.</summary>
        private bool m_cellSpaceOn;

        /// <summary>Summing method.</summary>
        private SummingMethod m_summingMethod;

        #endregion // fields

        #region constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public SteeringBehavior(IEntity entity)
        {
            // Pursuit, evade and wander get small default weights. In the weighted sum they
            // therefore count for less than the behaviors at weight 1.
            m_entity = entity;
            m_weightCohesion = 1f;
            m_weightAlignment = 1f;
            m_weightSeparation = 1f;
            m_weightSeek = 1f;
            m_weightFlee = 1f;
            m_weightArrive = 1f;
            m_weightOffsetPursuit = 1f;
            m_weightObstacleAvoidance = 0.8f;
            m_weightWallAvoidance = 1f;
            m_weightWander = 0.05f;
            m_weightPursuit = 0.2f;
            m_weightEvade = 0.4f;
            m_weightInterpose = 1f;
            m_weightHide = 1f;
            m_weightFollowPath = 1f;
            m_behaviorFlags = BehaviorType.none;
            m_cellSpaceOn = false;
            // Prioritized is the default here, even though weighted_average is the enum's zero
            // value.
            m_summingMethod = SummingMethod.prioritized;

            PursuitTarget = null;
            EvadeTarget = null;
            HideTarget = null;

            SeekTarget = Vector2.zero;
            FleeTarget = Vector2.zero;
            ArriveTarget = Vector2.zero;

            // The wander point lies on a circle of radius 3 centered 5 units ahead. The raw wander
            // force is therefore 2 to 8 units long, or 0.1 to 0.4 at weight 0.05.
            m_wanderDistance = 5f;
            m_wanderJitter = 0.01f;
            m_wanderRadius = 3f;
            // This start point may lie inside the circle; the first Wander call moves it onto the
            // rim.
            m_wanderTarget = Random.insideUnitCircle * m_wanderRadius;
        }
        #endregion // constructors
        #region properties

        /// <summary>
        /// Pursuit behavior's target.
        /// </summary>
        public IEntity PursuitTarget { get; set; }

        /// <summary>
        /// Evade behavior's target.
        /// </summary>
        public IEntity EvadeTarget { get; set; }

        /// <summary>
        /// Hide behavior's target.
        /// </summary>
        public IEntity HideTarget { get; set; }

        public Vector2 SeekTarget { get; set; }
        public Vector2 FleeTarget { get; set; }
        public Vector2 ArriveTarget { get; set; }
        #endregion // properties

        #region methods

        /// <summary>
        /// Calculates the steering force depending on which summing method is selected.
        /// </summary>
        /// <returns>The resulting steering force.</returns>
        public Vector2 Calculate()
        {
            // Reset first, so a summing method outside the three cases returns zero rather than
            // the previous frame's force.
            m_steeringForce = Vector2.zero;

            switch (m_summingMethod)
            {
                case SummingMethod.weighted_average:
                    m_steeringForce = CalculateWeightedSum();
                    break;
                case SummingMethod.prioritized:
                    m_steeringForce = CalculatePrioritized();
                    break;
                case SummingMethod.dithered:
                    m_steeringForce = CalculateDithered();
                    break;
            }

            return m_steeringForce;
        }

        /// <summary>
        /// Forward component of the steering force.
        /// </summary>
        /// <returns>A float value - forward component of the steering force.</returns>
        public float ForwardComponent()
        {
            // Reads the force from the latest Calculate, so it is zero until Calculate has run.
            return Vector2.Dot(m_entity.Forward, m_steeringForce);
        }

        /// <summary>
        /// Side component of the steering force.
        /// </summary>
        /// <returns>A float value - side component of the steering force.</returns>
        public float SideComponent()
        {
            return Vector2.Dot(m_entity.Right, m_steeringForce);
        }

        /// <summary>
        /// Only stores the offset; it neither turns offset pursuit on nor sets a leader.
        /// </summary>
        public void SetOffset(Vector2 offset)
        {
            m_offset = offset;
        }

        public Vector2 GetOffset()
        {
            return m_offset;
        }

        public void CreateRandomPath(int numWaypoints, int mx, int my, int cx, int cy)
        {

        }

        #region methods
        /// <summary>
        /// Computes the calculated steering force.
        /// </summary>
        /// <returns>A 2D vector - steering force.</returns>
        public Vector2 Force()
        {
            return m_steeringForce;
        }
        #endregion // methods

        #endregion // methods
        #region methods
        /// <summary>
        /// Toggles the space partitioning on and off.
        /// </summary>
        public void ToggleSpacePartitioningOnOff()
        {
            m_cellSpaceOn = !m_cellSpaceOn;
        }

        /// <summary>
        /// Checks whether space partitioning is on or off.
        /// </summary>
        /// <returns>True if this steering behavior is set to use space partitioning, otherwise - false.</returns>
        public bool IsSpacePartitioningOn()
        {
            return m_cellSpaceOn;
        }

        /// <summary>
        /// Sets the summing method for this steering behavior.
        /// </summary>
        /// <param name="sm">The summing method to be used.</param>
        public void SetSummingMethod(SummingMethod sm)
        {
            // Takes effect on the next Calculate. Apart from the wander point, no state carries
            // over between summing methods.
            m_summingMethod = sm;
        }

        #region behavior flags

        /// <summary>
        /// Turns on flee behavior.
        /// </summary>
        public void FleeOn()
        {
            m_behaviorFlags |= BehaviorType.flee;
        }

        /// <summary>
        /// Turns on seek behavior.
        /// </summary>
        public void SeekOn()
        {
            m_behaviorFlags |= BehaviorType.seek;
        }

        /// <summary>
        /// Turns on arrive behavior.
        /// </summary>
        public void ArriveOn()
        {
            m_behaviorFlags |= BehaviorType.arrive;
        }

        /// <summary>
        /// Turns wander behavior on.
        /// </summary>
        public void WanderOn()
        {
            m_behaviorFlags |= BehaviorType.wander;
        }

        /// <summary>
        /// Turns pursuit behavior on.
        /// </summary>
        public void PursuitOn(IEntity a)
        {
            // Replaces any earlier target, including a leader set by OffsetPursuitOn, since both
            // behaviors share PursuitTarget.
            m_behaviorFlags |= BehaviorType.pursuit;
            PursuitTarget = a;
        }

        /// <summary>
        /// Turns evade behavior on.
        /// </summary>
        public void EvadeOn(IEntity a)
        {
            m_behaviorFlags |= BehaviorType.evade;
            EvadeTarget = a;
        }


        /// <summary>
        /// Turns cohesion behavior on.
        /// </summary>
        public void CohesionOn()
        {
            m_behaviorFlags |= BehaviorType.cohesion;
        }

        /// <summary>
        /// Turns separation behavior on.
        /// </summary>
        public void SeparationOn()
        {
            m_behaviorFlags |= BehaviorType.separation;
        }

        /// <summary>
        /// Turns alignment behavior on.
        /// </summary>
        public void AlignmentOn()
        {
            m_behaviorFlags |= BehaviorType.allignment;
        }

        /// <summary>
        /// Turns obstacle avoidance behavior on.
        /// </summary>
        public void ObstacleAvoidanceOn()
        {
            m_behaviorFlags |= BehaviorType.obstacle_avoidance;
        }

        /// <summary>
        /// Turns wall avoidance behavior on.
        /// </summary>
        public void WallAvoidanceOn()
        {
            m_behaviorFlags |= BehaviorType.wall_avoidance;
        }

        /// <summary>
        /// Turns follow path behavior on.
        /// </summary>
        public void FollowPathOn()
        {
            m_behaviorFlags |= BehaviorType.follow_path;
        }

        /// <summary>
        /// Turns interpose behavior on.
        /// </summary>
        /// <param name="a1">The first agent.</param>
        /// <param name="a2">The second agent.</param>
        public void InterposeOn(Agent a1, Agent a2)
        {
            m_behaviorFlags |= BehaviorType.interpose;
            m_interposeA = a1;
            m_interposeB = a2;
        }

        /// <summary>
        /// Turnds hide behavior on.
        /// </summary>
        /// <param name="a">The entity to hide from.</param>
        public void HideOn(Agent a)
        {
            m_behaviorFlags |= BehaviorType.hide;
            HideTarget = a;
        }

        /// <summary>
        /// Turns on offset pursuit behavior.
        /// </summary>
        /// <param name="leader">The agent to pursue.</param>
        /// <param name="offset">The positional offset in local-space to maintain with the leader (x along its heading, y to its left).</param>
        public void OffsetPursuitOn(Agent leader, Vector2 offset)
        {
            m_behaviorFlags |= BehaviorType.offset_pursuit;
            // This also retargets plain pursuit, which reads the same PursuitTarget.
            PursuitTarget = leader;
            m_offset = offset;
        }

        /// <summary>
        /// Turns cohesion and speparation and alignment behavior on.
        /// </summary>
        public void FlockingOn()
        {
            // Sets four separate bits, wander included; the flock bit is neither set nor tested by
            // the code here.
            CohesionOn();
            AlignmentOn();
            SeparationOn();
            WanderOn();
        }


        /// <summary>
        /// Turns off flee behavior.
        /// </summary>
        public void FleeOff()
        {
            if (On(BehaviorType.flee))
            {
                // The On check is required because XOR toggles: applied to a cleared bit, it would
                // turn the behavior back on.
                m_behaviorFlags ^= BehaviorType.flee;
            }
        }

        /// <summary>
        /// Turns off seek behavior.
        /// </summary>
        public void SeekOff()
        {
            if (On(BehaviorType.seek))
            {
                m_behaviorFlags ^= BehaviorType.seek;
            }
        }

        /// <summary>
        /// Turns off arrive behavior.
        /// </summary>
        public void ArriveOff()
        {
            if (On(BehaviorType.arrive))
            {
                m_behaviorFlags ^= BehaviorType.arrive;
            }
        }

        /// <summary>
        /// Turns off wander behavior.
        /// </summary>
        public void WanderOff()
        {
            if (On(BehaviorType.wander))
            {
                m_behaviorFlags ^= BehaviorType.wander;
            }
        }

        /// <summary>
        /// Turns off pursuit behavior.
        /// </summary>
        public void PursuitOff()
        {
            if (On(BehaviorType.pursuit))
            {
                m_behaviorFlags ^= BehaviorType.pursuit;
            }
            // Offset pursuit follows the same target.
            if (!On(BehaviorType.offset_pursuit))
                PursuitTarget = null;
        }

        /// <summary>
        /// Turns off evade behavior.
        /// </summary>
        public void EvadeOff()
        {
            if (On(BehaviorType.evade))
            {
                m_behaviorFlags ^= BehaviorType.evade;
            }
            // The target is cleared even when evade was already off.
            EvadeTarget = null;
        }


        /// <summary>
        /// Turns off cohesion behavior.
        /// </summary>
        public void CohesionOff()
        {
            if (On(BehaviorType.cohesion))
            {
                m_behaviorFlags ^= BehaviorType.cohesion;
            }
        }

        /// <summary>
        /// Turns off separation behavior.
        /// </summary>
        public void SeparationOff()
        {
            if (On(BehaviorType.separation))
            {
                m_behaviorFlags ^= BehaviorType.separation;
            }
        }

        /// <summary>
        /// Turns off alignment behavior.
        /// </summary>
        public void AlignmentOff()
        {
            if (On(BehaviorType.allignment))
            {
                m_behaviorFlags ^= BehaviorType.allignment;
            }
        }

        /// <summary>
        /// Turns off obstacle avoidance behavior.
        /// </summary>
        public void ObstacleAvoidanceOff()
        {
            if (On(BehaviorType.obstacle_avoidance))
            {
                m_behaviorFlags ^= BehaviorType.obstacle_avoidance;
            }
        }

        /// <summary>
        /// Turns off wall avoidance behavior.
        /// </summary>
        public void WallAvoidanceOff()
        {
            if (On(BehaviorType.wall_avoidance))
            {
                m_behaviorFlags ^= BehaviorType.wall_avoidance;
            }
        }

        /// <summary>
        /// Turns off follow path behavior.
        /// </summary>
        public void FollowPathOff()
        {
            if (On(BehaviorType.follow_path))
            {
                m_behaviorFlags ^= BehaviorType.follow_path;
            }
        }

        /// <summary>
        /// Turns off interpose behavior.
        /// </summary>
        public void InterposeOff()
        {
            if (On(BehaviorType.interpose))
            {
                m_behaviorFlags ^= BehaviorType.interpose;
            }
        }

        /// <summary>
        /// Turns off hide behavior.
        /// </summary>
        public void HideOff()
        {
            if (On(BehaviorType.hide))
            {
                m_behaviorFlags ^= BehaviorType.hide;
            }
        }

        
        /// <summary>
        /// Turns off offset pursuit behavior.
        /// </summary>
        public void OffsetPursuitOff()
        {
            if (On(BehaviorType.offset_pursuit))
            {
                m_behaviorFlags ^= BehaviorType.offset_pursuit;
            }
        }

        /// <summary>
        /// Turns cohesion and speparation and alignment behavior off.
        /// </summary>
        public void FlockingOff()
        {
            // Turns wander off too, even if wander was on before FlockingOn.
            CohesionOff();
            AlignmentOff();
            SeparationOff();
            WanderOff();
        }


        #endregion // behavior and side effects

        /// <summary>
        /// Checks whether flee behavior is turned on.
        /// </summary>
        /// <returns>True if the flee behavior is turned on, otherwise - false.</returns>
        public bool isFleeOn()
        {
            return On(BehaviorType.flee);
        }

        /// <summary>
        /// Checks whether seek behavior is turned on.
        /// </summary>
        /// <returns>True if the seek behavior is turned on, otherwise - false.</returns>
        public bool isSeekOn()
        {
            return On(BehaviorType.seek);
        }

        /// <summary>
        /// Checks whether arrive behavior is turned on.
        /// </summary>
        /// <returns>True if the arrive behavior is turned on, otherwise - false.</returns>
        public bool isArriveOn()
        {
            return On(BehaviorType.arrive);
        }

        /// <summary>
        /// Checks whether wander behavior is turned on.
        /// </summary>
        /// <returns>True if the wander behavior is turned on, otherwise - false.</returns>
        public bool isWanderOn()
        {
            return On(BehaviorType.wander);
        }

        /// <summary>
        /// Checks whether pursuit behavior is turned on.
        /// </summary>
        /// <returns>True if the pursuit behavior is turned on, otherwise - false.</returns>
        public bool isPursuitOn()
        {
            return On(BehaviorType.pursuit);
        }

        /// <summary>
        /// Checks whether evade behavior is turned on.
        /// </summary>
        /// <returns>True if the evade behavior is turned on, otherwise - false.</returns>
        public bool isEvadeOn()
        {
            return On(BehaviorType.evade);
        }

        /// <summary>
        /// Checks whether cohesion behavior is turned on.
        /// </summary>
        /// <returns>True if the cohesion behavior is turned on, otherwise - false.</returns>
        public bool isCohesionOn()
        {
            return On(BehaviorType.cohesion);
        }

        /// <summary>
        /// Checks whether separation behavior is turned on.
        /// </summary>
        /// <returns>True if the separation behavior is turned on, otherwise - false.</returns>
        public bool isSeparationOn()
        {
            return On(BehaviorType.separation);
        }

        /// <summary>
        /// Checks whether alignment behavior is turned on.
        /// </summary>
        /// <returns>True if the alignment behavior is turned on, otherwise - false.</returns>
        public bool isAlignmentOn()
        {
            return On(BehaviorType.allignment);
        }

        /// <summary>
        /// Checks whether obstacle avoidance behavior is turned on.
        /// </summary>
        /// <returns>True if the obstacle avoidance behavior is turned on, otherwise - false.</returns>
        public bool isObstacleAvoidanceOn()
        {
            return On(BehaviorType.obstacle_avoidance);
        }

        /// <summary>
        /// Checks whether wall avoidance behavior is turned on.
        /// </summary>
        /// <returns>True if the wall avoidance behavior is turned on, otherwise - false.</returns>
        public bool isWallAvoidanceOn()
        {
            return On(BehaviorType.wall_avoidance);
        }

        /// <summary>
        /// Checks whether follow path behavior is turned on.
        /// </summary>
        /// <returns>True if the follow path behavior is turned on, otherwise - false.</returns>
        public bool isFollowPathOn()
        {
            return On(BehaviorType.follow_path);
        }

        /// <summary>
        /// Checks whether interpose behavior is turned on.
        /// </summary>
        /// <returns>True if the interpose behavior is turned on, otherwise - false.</returns>
        public bool isInterposeOn()
        {
            return On(BehaviorType.interpose);
        }

        /// <summary>
        /// Checks whether hide behavior is turned on.
        /// </summary>
        /// <returns>True if the hide behavior is turned on, otherwise - false.</returns>
        public bool isHideOn()
        {
            return On(BehaviorType.hide);
        }

        /// <summary>
        /// Checks whether offset pursuit behavior is turned on.
        /// </summary>
        /// <returns>True if the offset pursuit behavior is turned on, otherwise - false.</returns>
        public bool isOffsetPursuitOn()
        {
            return On(BehaviorType.offset_pursuit);
        }

        /*******************************/
        /* Accessors for fields        */
        /*******************************/
        #region accesors
        /// <summary>
        /// Gets the current value for wander jitter.
        /// </summary>
        /// <returns>A floating-point value that represents wander jitter.</returns>
        public float GetWanderJitter()
        {
            return m_wanderJitter;
        }

        /// <summary>
        /// Gets the current wander distance.
        /// </summary>
        /// <returns>A floating-point value that represents wander distance.</returns>
        public float GetWanderDistance()
        {
            return m_wanderDistance;
        }

        /// <summary>
        /// Gets the current value for wander radius.
        /// </summary>
        /// <returns>A floating-point number that represents wander radius.</returns>
        public float GetWanderRadius()
        {
            return m_wanderRadius;
        }

        /// <summary>
        /// Gets the current value of separation weight.
        /// </summary>
        /// <returns>A floating-point number - current separation weight.</returns>
        public float GetSeparationWeight()
        {
            return m_weightSeparation;
        }


        /// <summary>
        /// Gets the current value of alighnment weight.
        /// </summary>
        /// <returns>A floating-point number - current alignment weight.</returns>
        public float GetAlignmentWeight()
        {
            return m_weightAlignment;
        }

        /// <summary>
        /// Gets the current value of cohesion weight.
        /// </summary>
        /// <returns>A floating-point number - current cohesion weight.</returns>
        public float GetCohesionWeight()
        {
            return m_weightCohesion;
        }
        #endregion accessors
        #endregion // methods

        #region private helper functions

        /// <summary>
        /// Checks if a particular behavior is turned on.
        /// </summary>
        /// <param name="bt">The behavior type to check.</param>
        /// <returns>True if the behavior is turned ont, otherwise - false.</returns>
        private bool On(BehaviorType bt)
        {
            // True only when every bit of bt is set. For none, which is zero, it is always true.
            return (m_behaviorFlags & bt) == bt;
        }

        /// <summary>
        /// Checks whether the input force addition vector can fit in the force accumulator.
        /// </summary>
        /// <param name="sumforce">Force accumulator.</param>
        /// <param name="forceToAdd">Force to add.</param>
        /// <returns>True if the force accumulator is not full yet and there is still room to fit, otherwise - false.</returns>
        private bool AccumulateForce(ref Vector2 sumforce, Vector2 forceToAdd)
        {
            // Keeps the running total at or below MaxForce. Example: MaxForce 10, total 6, a force
            // of length 8. Only 4 units along that force are added and true is returned; the next
            // call finds no room left and returns false.
            float magnitudeSoFar = sumforce.magnitude;
            float magnitudeRemaining = m_entity.MaxForce - magnitudeSoFar;

            /*
             * Force accumulator is full.
             */
            if (magnitudeRemaining <= 0.0)
                return false;

            float magnitudeToAdd = forceToAdd.magnitude;

            // A zero force takes this branch whenever room remains, so normalized is never taken
            // of a zero vector here.
            if (magnitudeToAdd < magnitudeRemaining)
            {
                sumforce += forceToAdd;
            }
            else
            {
                // By the triangle inequality, the new total is at most MaxForce whatever the
                // direction of the added force.
                sumforce += forceToAdd.normalized * magnitudeRemaining;
            }

            return true;
        }

        #region steering behaviors

        private Vector2 Seek(Vector2 targetPos)
        {
            // The desired velocity is full speed toward the target, and the force is the change
            // needed from the current velocity. Exactly at the target, normalized gives zero, so
            // the force only cancels the current velocity.
            Vector2 desiredVelocity = (targetPos - m_entity.Position).normalized * m_entity.MaxSpeed;
            return (desiredVelocity - m_entity.Velocity);
        }

        private Vector2 Flee(Vector2 targetPos)
        {
            // Past 100 units from targetPos, the check below returns zero. It compares squared
            // lengths against 100 * 100 to avoid a square root.
            Vector2 toAgent = m_entity.Position - targetPos;
            /*
             * Do nothing if the agent has gone a safe distance away.
             */
            if (toAgent.sqrMagnitude > 100 * 100)
                return Vector2.zero;

            Vector2 desiredVelocity = toAgent.normalized * m_entity.MaxSpeed;
            return (desiredVelocity - m_entity.Velocity);
        }

        /// <summary>
        /// The int value of deceleration divides the distance, so larger values approach more
        /// slowly: fast 1, normal 2, slow 3.
        /// </summary>
        private Vector2 Arrive(Vector2 targetPos, Deceleration deceleration)
        {
            Vector2 toTarget = targetPos - m_entity.Position;
            float dist = toTarget.magnitude;
            // At zero distance there is nothing to divide by, so no force is returned.
            if (dist > 0)
            {
                // Desired speed is proportional to distance and capped at MaxSpeed. With normal
                // the divisor is 0.6, so 6 units away gives speed 10 and 3 units gives 5. Fast
                // gives twice that speed at the same distance.
                float decelerationTweaker = 0.3f;
                float speed = dist / ((int)deceleration * decelerationTweaker);
                speed = Mathf.Min(speed, m_entity.MaxSpeed);
                // Dividing by dist turns toTarget into a unit vector without a second square root.
                Vector2 desiredVelocity = toTarget * speed / dist;
                return (desiredVelocity - m_entity.Velocity);
            }

            return Vector2.zero;
        }

        /// <summary>
        /// If the evader is ahead and the two headings are within about 18 degrees of opposite, the
        /// current position is sought. Otherwise the target is a predicted position. Example: 30
        /// units apart, MaxSpeed 10, evader speed 5 gives 2 seconds, so the target is the evader's
        /// position plus twice its velocity.
        /// </summary>
        private Vector2 Pursuit(IEntity evader)
        {
            /*
             * A vector pointing from the agent to the evader.
             */
            Vector2 toEvader = evader.Position - m_entity.Position;

            /*
             * first case: evader is in front of the pursuer.
             */
            /*
             * cos of the angle between this entity its heading.
             */
            double relativeHeading = Vector2.Dot(m_entity.Forward, evader.Forward);

            /*
             * evader is ahead & is facing forward.
             * 
             * Then continue to seek towards the evader's current position.
             */
            if ((Vector2.Dot(toEvader, m_entity.Forward) > 0) &&
                (relativeHeading < -0.95))   //acos(0.95)=18 deg
                return Seek(evader.Position);


            /*
             * If evader is not heading towards pursuer.
             */
            float lookAheadTime = toEvader.magnitude / (m_entity.MaxSpeed +
                    evader.Velocity.magnitude);
            // MaxSpeed plus the evader's speed must be above zero for the look-ahead time to be
            // finite.
            return Seek(evader.Position + evader.Velocity * lookAheadTime);

        }

        private Vector2 OffsetPursuit(IEntity leader, Vector2 offset)
        {
            // The offset is in the leader's local frame, with x along Forward and y along Left.
            // Example: offset (-2, 1) is 2 units behind the leader and 1 to its left.
            Vector2 worldOffsetPos = leader.Position + leader.Forward * offset.x + leader.Left * offset.y;
            Vector2 toOffset = worldOffsetPos - m_entity.Position;
            // Same look-ahead as Pursuit. Arrive with fast deceleration then lowers speed as the
            // slot gets close.
            float lookAheadTime = toOffset.magnitude / (m_entity.MaxSpeed + leader.Velocity.magnitude);
            return Arrive(worldOffsetPos + leader.Velocity * lookAheadTime, Deceleration.fast);
        }

        private Vector2 Evade(IEntity pursuer)
        {

            /*
             * Not necessary to include the check for facing direction this time.
             */

            /*
           * A vector pointing from this agent's current position to the
           * pursuer's current position.
           */
            Vector2 toPursuer = pursuer.Position - m_entity.Position;
            /*
             * The time taken for this agent to evade the pursuer.
             */
            float lookAheadTime = toPursuer.magnitude / (m_entity.MaxSpeed + pursuer.Velocity.magnitude);
            // Flee runs from the pursuer's predicted position, so the 100-unit cutoff is measured
            // to that point, not to the pursuer's current position.
            return Flee(pursuer.Position + pursuer.Velocity * lookAheadTime);
        }

        /// <summary>
        /// Enables target to roam randomly around the area.
        /// </summary>
        /// <remarks>
        /// See Reynold's paper for more information.
        /// </remarks>
        /// <returns>A 2D vector - wander behavior's own steering force for the entity.</returns>
        private Vector2 Wander()
        {
      // Jitter nudges the point and the next two lines push it back onto the circle, so the
      // direction shifts a little per call. The 0.01 jitter is applied per call and is not scaled
      // by time.
      m_wanderTarget += Random.insideUnitCircle * m_wanderJitter;
      m_wanderTarget.Normalize();
      m_wanderTarget *= m_wanderRadius;

      // Centers the circle m_wanderDistance ahead in local space (x forward, y left) before
      // mapping to world space.
      Vector2 targetLocal = m_wanderTarget + new Vector2(m_wanderDistance, 0);
      Vector2 targetWorld = m_entity.Position + m_entity.Forward * targetLocal.x + m_entity.Left * targetLocal.y;

      // This is the offset from the entity to the world target, not a velocity difference. Its
      // length lies between distance minus radius and distance plus radius.
      return targetWorld-m_entity.Position;
    
        }

        /// <summary>
        /// Obstacle avoidance behavior.
        /// </summary>
        /// <returns>A 2D vector - obstacle avoidance behavior's own steering force for the entity.</returns>
        private Vector2 ObstacleAvoidance()
        {
            /*
             * Closest obstacle the collided with in one of the feelers' path.
             */
            Vector2 closestHitForce = Vector2.zero; // The higher the force the farther away from the obstacle.

            /*
             * Loop through the feelers.
             */
            foreach (Vector2 feelerForce in m_entity.Feelers)
            {
                /*
                 * Raycast - only check for ObstacleLayer colliders.
                 */
                if (Physics.Raycast(m_entity.Position,
                    feelerForce.normalized,
                    feelerForce.magnitude,
                    512))
                {
                    // Each feeler that hits adds its whole vector, wherever along it the hit lies.
                    // The force therefore scales with feeler length, not with closeness to the
                    // obstacle.
                    closestHitForce += feelerForce;
                }
            }
            /*
             * Reverse the vector so the agent steers away from the obstacle.
             */
            closestHitForce *= (-1f);

            return closestHitForce;
        }

        /// <summary>
        /// Wall avoidance behavior.
        /// </summary>
        /// <returns>A 2D vector - wall avoidance behavior's own steering force for the entity.</returns>
        private Vector2 WallAvoidance()
        {
            /*
             * Steering force.
             */
            Vector2 steeringForce = Vector2.zero;

            /*
             * Loop through the feelers.
             */
            foreach (Vector2 feelerForce in m_entity.Feelers)
            {
                /*
                 * Raycast - only check for wall colliders.
                 */
                if (Physics.Raycast(m_entity.Position,
                    feelerForce.normalized,
                    feelerForce.magnitude,
                    256))
                {
                    // Same rule as obstacle avoidance, but with a different layer mask.
                    steeringForce += feelerForce;
                }
            }
            /*
             * Reverse the vector so the agent steers away from the wall.
             */
            steeringForce *= (-1f);

            return steeringForce;
        }


        /// <summary>
        /// Path following behavior.
        /// </summary>
        /// <remarks>
        /// Not used anymore.
        /// </remarks>
        /// <returns>A 2D vector - path following behavior's own steering force for the entity.</returns>
        private Vector2 FollowPath()
        {
            return Vector2.zero;
        }

        /// <summary>
        /// Arrives at the midpoint of two entities, predicted for when this entity could reach it.
        /// </summary>
        private Vector2 Interpose(IEntity entityA, IEntity entityB)
        {

            // Two passes. First, the time to reach the current midpoint at MaxSpeed is found; both
            // entities are predicted that far ahead, and the midpoint of the predictions is the
            // target. Example: 20 units from the midpoint at MaxSpeed 10 gives 2 seconds of
            // prediction.
            Vector2 centerPoint = (entityA.Position + entityB.Position) / 2;
            float timeToCenter = (m_entity.Position - centerPoint).magnitude / m_entity.MaxSpeed;

            Vector2 aPos = entityA.Position + entityA.Velocity * timeToCenter;
            Vector2 bPos = entityB.Position + entityB.Velocity * timeToCenter;

            centerPoint = (aPos + bPos) / 2f;

            return Arrive(centerPoint, Deceleration.fast);
        }

        /// <summary>
        /// Hiding behavior.
        /// </summary>
        /// <param name="hunter">The hunter entity.</param>
        /// <param name="obstacles">The obstacles this entity can hide behind.</param>
        /// <returns>A 2D vector - hide behavior's own steering force for the entity.</returns>
        private Vector2 Hide(IEntity hunter, List<IEntity> obstacles)
        {
            /*
             * No obstacle to hide behind: evade the hunter.
             */
            if (obstacles.Count == 0)
                return Evade(hunter);

            /*
             * The hiding position nearest this entity.
             */
            float distToClosest = float.MaxValue;
            // Every candidate has a finite squared distance, so the first obstacle always replaces
            // this zero.
            Vector2 bestHidingSpot = Vector2.zero;

            foreach (IEntity obstacle in obstacles)
            {
                Vector2 hidingSpot = GetHidingPosition(obstacle.Position, obstacle.BRadius, hunter.Position);
                // Squared distance keeps the same ordering without a square root. The strict
                // less-than keeps the first of equally near spots.
                float dist = (hidingSpot - m_entity.Position).sqrMagnitude;
                if (dist < distToClosest)
                {
                    distToClosest = dist;
                    bestHidingSpot = hidingSpot;
                }
            }

            return Arrive(bestHidingSpot, Deceleration.fast);
        }

        /// <summary>
        /// Flocking behavior - cohesion.
        /// </summary>
        /// <param name="entities">The agents the flocking agent was tagged with.</param>
        /// <remarks>This is not used by this library.</remarks>
        /// <returns>A 2D vector - cohesion behavior's own steering force for the entity.</returns>
        private Vector2 Cohesion(List<IEntity> entities)
        {
            return Vector2.zero;
        }

        /// <summary>
        /// Flocking behavior - separation.
        /// </summary>
        /// <param name="entities">The agents the flocking agent was tagged with.</param>
        /// <returns>A 2D vector - separation behavior's own steering force for the entity.</returns>
        private Vector2 Separation(List<IEntity> entities)
        {
            return Vector2.zero;
        }

        /// <summary>
        /// Flocking behavior - alignment.
        /// </summary>
        /// <param name="entities">The agents the flocking agent was tagged with.</param>
        /// <returns>A 2D vector - alignment behavior's own steering force for the entity.</returns>
        private Vector2 Alignment(List<IEntity> entities)
        {
            return Vector2.zero;
        }


        private Vector2 CohesionPlus(List<IEntity> entities)
        {
            return Vector2.zero;
        }

        private Vector2 SeparationPlus(List<IEntity> entities)
        {
            return Vector2.zero;
        }

        private Vector2 AlignmentPlus(List<IEntity> entities)
        {
            return Vector2.zero;
        }

        #endregion // steering behaviors

        #region summing methods

        private Vector2 CalculateWeightedSum()
        {
            // Every active behavior is added at its weight and the sum is clamped only at the end.
            // The direction is that of the full sum; only its length is limited to MaxForce.
            Vector2 steeringForce = Vector2.zero;

            if (On(BehaviorType.wall_avoidance))
            {
                steeringForce += WallAvoidance() * m_weightWallAvoidance;
            }

            if (On(BehaviorType.obstacle_avoidance))
            {
                steeringForce += ObstacleAvoidance() * m_weightObstacleAvoidance;
            }

            // Evade, pursuit and hide are skipped while their targets are null. Offset pursuit and
            // interpose rely on targets set by OffsetPursuitOn and InterposeOn.
            if (On(BehaviorType.evade) && EvadeTarget != null)
            {
                steeringForce += Evade(EvadeTarget) * m_weightEvade;
            }

            // Wander moves m_wanderTarget on every call, even when the final clamp shortens the
            // result.
            if (On(BehaviorType.wander))
            {
                steeringForce += Wander() * m_weightWander;
            }

            if (On(BehaviorType.seek))
            {
                steeringForce += Seek(SeekTarget) * m_weightSeek;
            }

            if (On(BehaviorType.flee))
            {
                steeringForce += Flee(FleeTarget) * m_weightFlee;
            }

            if (On(BehaviorType.arrive))
            {
                steeringForce += Arrive(ArriveTarget, Deceleration.normal) * m_weightArrive;
            }

            if (On(BehaviorType.pursuit) && PursuitTarget != null)
            {
                steeringForce += Pursuit(PursuitTarget) * m_weightPursuit;
            }
            if (On(BehaviorType.offset_pursuit))
            {
                steeringForce += OffsetPursuit(PursuitTarget,m_offset) * m_weightOffsetPursuit;
            }

            if (On(BehaviorType.interpose))
            {
                steeringForce += Interpose(m_interposeA, m_interposeB) * m_weightInterpose;
            }

            if (On(BehaviorType.hide) && HideTarget != null)
            {
                // FindObstacles is queried on every Calculate while hide is on; an empty list
                // makes Hide fall back to Evade.
                steeringForce += Hide(HideTarget, EntityManager.Instance.FindObstacles()) * m_weightHide;
            }

            if (On(BehaviorType.follow_path))
            {
                steeringForce += FollowPath() * m_weightFollowPath;
            }

            steeringForce = Vector2.ClampMagnitude(steeringForce, m_entity.MaxForce);

            return steeringForce;
        }

        private Vector2 CalculatePrioritized()
        {
            // Here m_steeringForce is the running total, and accumulatedSteeringForce holds only
            // the current behavior's weighted force.
            m_steeringForce = Vector2.zero;

            /*
             * Accumulator for the steering force.
             */
            Vector2 accumulatedSteeringForce = Vector2.zero;

            /*
             * Take care of wall avoidance first.
             */
            if (On(BehaviorType.wall_avoidance))
            {
                // Order is priority: wall, obstacle, evade, flee, seek, arrive, wander, pursuit,
                // offset pursuit, interpose, hide, follow path. Once MaxForce is used up, later
                // behaviors are not evaluated, so Wander leaves its point untouched on those
                // frames.
                accumulatedSteeringForce = WallAvoidance() * m_weightWallAvoidance;

                if (!AccumulateForce(ref m_steeringForce, accumulatedSteeringForce))
                    return m_steeringForce;
            }

            if (On(BehaviorType.obstacle_avoidance))
            {
                accumulatedSteeringForce = ObstacleAvoidance() * m_weightObstacleAvoidance;

                if (!AccumulateForce(ref m_steeringForce, accumulatedSteeringForce))
                    return m_steeringForce;
            }

             if (On(BehaviorType.evade) && EvadeTarget!=null)
            {
                accumulatedSteeringForce = Evade(EvadeTarget) * m_weightEvade;

                if (!AccumulateForce(ref m_steeringForce, accumulatedSteeringForce))
                    return m_steeringForce;
            }

            if (On(BehaviorType.flee))
            {
                accumulatedSteeringForce = Flee(FleeTarget) * m_weightFlee;

                if (!AccumulateForce(ref m_steeringForce, accumulatedSteeringForce))
                    return m_steeringForce;
            }

            if (On(BehaviorType.seek))
            {
                accumulatedSteeringForce = Seek(SeekTarget) * m_weightSeek;

                if (!AccumulateForce(ref m_steeringForce, accumulatedSteeringForce))
                    return m_steeringForce;
            }

            if (On(BehaviorType.arrive))
            {
                accumulatedSteeringForce = Arrive(ArriveTarget, Deceleration.normal) * m_weightArrive;

                if (!AccumulateForce(ref m_steeringForce, accumulatedSteeringForce))
                    return m_steeringForce;
            }

            if (On(BehaviorType.wander))
            {
                accumulatedSteeringForce = Wander() * m_weightWander;

                if (!AccumulateForce(ref m_steeringForce, accumulatedSteeringForce))
                    return m_steeringForce;
            }

            if (On(BehaviorType.pursuit) && PursuitTarget != null)
            {
                accumulatedSteeringForce = Pursuit(PursuitTarget) * m_weightPursuit;

                if (!AccumulateForce(ref m_steeringForce, accumulatedSteeringForce))
                    return m_steeringForce;
            }

            if (On(BehaviorType.offset_pursuit) )
            {
                accumulatedSteeringForce = OffsetPursuit(PursuitTarget,m_offset);

                if (!AccumulateForce(ref m_steeringForce, accumulatedSteeringForce))
                    return m_steeringForce;
            }

            if (On(BehaviorType.interpose))
            {
                accumulatedSteeringForce = Interpose(m_interposeA, m_interposeB) * m_weightInterpose;

                if (!AccumulateForce(ref m_steeringForce, accumulatedSteeringForce))
                    return m_steeringForce;
            }

            if (On(BehaviorType.hide) && HideTarget != null)
            {
                accumulatedSteeringForce = Hide(HideTarget, EntityManager.Instance.FindObstacles()) * m_weightHide;

                if (!AccumulateForce(ref m_steeringForce, accumulatedSteeringForce))
                    return m_steeringForce;
            }

            if (On(BehaviorType.follow_path))
            {
                accumulatedSteeringForce = FollowPath() * m_weightFollowPath;

                if (!AccumulateForce(ref m_steeringForce, accumulatedSteeringForce))
                    return m_steeringForce;
            }

            // Reached when every active behavior fitted, or when none is active, in which case the
            // force is zero.
            return m_steeringForce;
        }

        /// <summary>
        /// Dithering is one method of smoothing the arbitration between multiple behaviors
        /// that eliminates the need to use weights. With this method, only one steering force
        /// is calculated per timestep.
        /// 
        /// Higher weights like wall avoidance and obstacle avoidance has highest probability to occur.
        /// </summary>
        /// <returns>A 2D vector - resulting steering force of calculated steering forces for a particular object.</returns>
        private Vector2 CalculateDithered()
        {

            // Each active behavior is tried with probability 0.5 in a fixed order, and the first
            // nonzero force is returned. Its weight is divided by 0.5 to make up for being picked
            // only half the time. Only wall, obstacle, flee, evade, wander, seek and arrive take
            // part.
            m_steeringForce = Vector2.zero;

           

            if (On(BehaviorType.wall_avoidance) &&  Random.Range(0f, 1f) < 0.5f)
            {
                m_steeringForce = WallAvoidance() * m_weightWallAvoidance/0.5f;

                // A zero force, such as no feeler hitting, falls through to later behaviors. The
                // total stays zero until a return, so the += below acts as plain assignment.
                if (m_steeringForce.magnitude != 0.0)
                {
                    // Clamping keeps the doubled weight from pushing the force past MaxForce.
                    m_steeringForce = Vector2.ClampMagnitude(m_steeringForce, m_entity.MaxForce);
                    return m_steeringForce;
                }

            }
           

            if (On(BehaviorType.obstacle_avoidance) && Random.Range(0f, 1f) < 0.5f)
            {
                m_steeringForce += ObstacleAvoidance() * m_weightObstacleAvoidance/0.5f;

                if (m_steeringForce.magnitude != 0.0)
                {
                    m_steeringForce = Vector2.ClampMagnitude(m_steeringForce, m_entity.MaxForce);
                    return m_steeringForce;
                }

            }

            if (On(BehaviorType.flee) &&  Random.Range(0f, 1f) < 0.5f)
            {
                m_steeringForce += Flee(FleeTarget) * m_weightFlee/0.5f;

                if (m_steeringForce.magnitude != 0.0)
                {
                    m_steeringForce = Vector2.ClampMagnitude(m_steeringForce, m_entity.MaxForce);
                    return m_steeringForce;
                }

            }
     

            if (On(BehaviorType.evade) && EvadeTarget != null && Random.Range(0f, 1f) < 0.5f)
            {
                m_steeringForce += Evade(EvadeTarget) * m_weightEvade/0.5f;

                if (m_steeringForce.magnitude != 0.0)
                {
                    m_steeringForce = Vector2.ClampMagnitude(m_steeringForce, m_entity.MaxForce);
                    return m_steeringForce;
                }

            }

            if (On(BehaviorType.wander) && Random.Range(0f, 1f) < 0.5f)
            {
                m_steeringForce += Wander() * m_weightWander/0.5f;

                if (m_steeringForce.magnitude != 0.0)
                {
                    m_steeringForce = Vector2.ClampMagnitude(m_steeringForce, m_entity.MaxForce);
                    return m_steeringForce;
                }

            }

            if (On(BehaviorType.seek) && Random.Range(0f, 1f) < 0.5f)
            {
                m_steeringForce += Seek(SeekTarget) * m_weightSeek/0.5f;

                if (m_steeringForce.magnitude != 0.0)
                {
                    m_steeringForce = Vector2.ClampMagnitude(m_steeringForce, m_entity.MaxForce);
                    return m_steeringForce;
                }

            }

            if (On(BehaviorType.arrive)  && Random.Range(0f, 1f) < 0.5f)
            {
                m_steeringForce += Arrive(ArriveTarget, Deceleration.normal) * m_weightArrive/0.5f;

                if (m_steeringForce.magnitude != 0.0)
                {
                    m_steeringForce = Vector2.ClampMagnitude(m_steeringForce, m_entity.MaxForce);
                    return m_steeringForce;
                }

            }

            // Zero when no behavior was picked, or when every picked one gave zero.
            return m_steeringForce;
        }


        private Vector2 GetHidingPosition(Vector2 posOb, float radiusOb, Vector2 posHunter)
        {
            // The spot is on the line from the hunter through the obstacle center, 30 units beyond
            // the obstacle's radius on the far side. Example: obstacle at (0,0) with radius 5 and
            // hunter at (-10,0) gives (35,0). If hunter and obstacle share a position, normalized
            // is zero and the spot is the obstacle center.
            float distanceFromBoundary = radiusOb + 30f;
            Vector2 directionToOb = (posOb - posHunter).normalized;
            return directionToOb * distanceFromBoundary + posOb;
        }

        #endregion // summing methods

        #endregion // private helper functions

        /*******************************************************/

        #region nested types
        /// <summary>
        /// Behavior types.
        /// </summary>
        [System.Flags]
        enum BehaviorType
        {
            /// <summary>
            /// Each value must stay a single distinct bit for the mask test in On to work. 0x0001
            /// is not assigned.
            /// </summary>
            none = 0x0000,
            seek = 0x0002,
            flee = 0x0004,
            arrive = 0x0008,
            wander = 0x0010,
            cohesion = 0x0020,
            separation = 0x0040,
            allignment = 0x0080,
            obstacle_avoidance = 0x0100,
            wall_avoidance = 0x0200,
            follow_path = 0x0400,
            pursuit = 0x0800,
            evade = 0x1000,
            interpose = 0x2000,
            hide = 0x4000,
            flock = 0x8000,
            offset_pursuit = 0x10000
        };

        /// <summary>
        /// Deceleration types.
        /// </summary>
        enum Deceleration
        {
            /* Fast deceleration. */ fast = 1,
            /* normal deceleration. */ normal = 2,
            /* Slow deceleration */ slow = 3,
        };

        public enum SummingMethod
        {
            /// <summary>
            /// Values are 0, 1 and 2 in this order, so weighted_average is default(SummingMethod).
            /// </summary>
            weighted_average, prioritized, dithered
        };
        #endregion // nested types

    }
}
