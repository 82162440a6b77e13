using UnityEngine;

namespace ai_library
{
    /// <summary>
    /// Agent class.
    /// </summary>
    public class Agent : Entity, IEntityStateMachine<Agent>
    {
        /// <summary>Feeler length.</summary>
        const float feelerLength = 2;

        /// <summary>State machine for the agent.</summary>
        private IStateMachine<Agent> m_stateMachine;
        #region ctor

        /// <summary>
        /// Builds three feelers at the base length of 2 and starts the state machine in the idle
        /// state, with the global messaging state alongside it.
        /// </summary>
        public Agent(Transform transform,
                     Vector2 velocity,
                     float mass,
                     float maxSpeed,
                     float maxForce,
                     float maxTurnRate,
                     float bRadius
        )
            : base(transform,
                    velocity,
                    mass,
                    maxSpeed,
                    maxForce,
                    maxTurnRate,
                    bRadius) 
        {
            // feelers
            Feelers.Add(Forward*feelerLength);
            // Feelers are kept in forward, left, right order, and Update rebuilds them in the same
            // order.
            Feelers.Add(Left*feelerLength);
            Feelers.Add(Right * feelerLength);


            // state machine
            try
            {
                // A StateMachineException raised during setup is rethrown as an EntityException
                // that keeps only the inner exception's text.
                m_stateMachine = new StateMachine<Agent>(this);
                m_stateMachine.ChangeCurrentState(IdleState<Agent>.Instance);
                m_stateMachine.ChangeGlobalState(GlobalMessagingState<Agent>.Instance);
            }
            catch (StateMachineException e)
            {
                throw new EntityException(e.ToString());
            }


        }
        #endregion // ctor

        #region properties
        /// <summary>Most recently used state by the entity.</summary>
        public IState<Agent> CurrentState { get; set; }
        /// <summary>Global state the entity uses.</summary>
        public IState<Agent> GlobalState { get; set; }

        /// <summary>Returns the state machine defined for the agent.</summary>
        public IStateMachine<Agent> StateMachine { get { return m_stateMachine; } }
        #endregion // properties

        #region methods
        /// <summary>
        /// Updates by the EntityManager
        /// </summary>
        /// <param name="dt">The amount of time to update forward by, typically Time.deltaTime</param>
        public override void Update(float dt)
        {
            base.Update(dt);

            /*
             * Set the length of the feelers depending on the speed of the agent.
             */
            float len = Velocity.magnitude / MaxSpeed * 5 + feelerLength;

            // The length above grows linearly with speed: 2 at rest, 4.5 at half of MaxSpeed and 7
            // at MaxSpeed. MaxSpeed must be nonzero. Velocity is read after base.Update, so any
            // change made there is included.
            Feelers.Clear();
            Feelers.Add(Forward * len);
            Feelers.Add(Left * len);
            Feelers.Add(Right * len);

            /*
             * Update the state machine.
             */
            try
            {
                // Uses the same wrapping as the constructor: only the text of the state machine
                // exception survives.
                m_stateMachine.Update(dt);
            }
            catch (StateMachineException e)
            {
                throw new EntityException(e.ToString());
            }
        }

        /// <summary>
        /// Handles messages for this entity through its state machine.
        /// </summary>
        public override bool ProcessMessage(Message m)
        {
            // An unhandled message is logged and reported as false, never thrown.
            if (!StateMachine.ProcessMessage(m))
            {
                Debug.Log("Message Not processed: " + m.ToString());
                return false;
            }

            return true;
        }
        #endregion // methods

    }
}
