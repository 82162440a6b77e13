/*
 * Base agent that turns steering forces into motion each frame and mirrors the result onto a Unity
 * Transform. The constructor seeds position and heading from the transform, assigns a sequential
 * ID, and creates a SteeringBehavior set to prioritized summing. Update then asks that behavior
 * for a force, integrates it over dt with a speed cap, recomputes the heading vectors and writes
 * position and orientation back to the transform. Subclasses supply ProcessMessage, and outgoing
 * messages go through the MessageDispatcher singleton.
 */
namespace ai_library {
	#region using 

	using UnityEngine;
	using System.Collections.Generic;

	#endregion using 

    public abstract class Entity : IEntity {
        public abstract bool ProcessMessage(Message m);

        #region private static int nextId 

        /// <summary>
        /// Counter shared by every Entity instance; it starts at 0, so the first entity constructed
        /// gets ID 0, the next gets 1, and so on.
        /// </summary>
        private static int nextId;

        #endregion private static int nextId 

        #region private readonly int m_id

        private readonly int m_id;

        #endregion private readonly int m_id

        #region public int ID 

        public int ID {
            get {
                return this.m_id;
            }
        }

        #endregion public int ID 

        #region public SteeringBehavior Steering

        public SteeringBehavior Steering { get; private set; }

        #endregion public SteeringBehavior Steering

        #region public Transform Transformation 

        public Transform Transformation { 
			get ; 
			set ; 
		}

		#endregion public Transform Transformation 

		#region public Vector2 Position 

		public Vector2 Position { 
			get ; 
			set ; 
		}

		#endregion public Vector2 Position 

		#region public Vector2 Forward 

		public Vector2 Forward { 
			get ; 
			set ; 
		}

		#endregion public Vector2 Forward 

		#region public Vector2 Left 

		public Vector2 Left { 
			get ; 
			set ; 
		}

		#endregion public Vector2 Left 

		#region public Vector2 Right 

		public Vector2 Right { 
			get ; 
			set ; 
		}

		#endregion public Vector2 Right 

		#region public float Mass 

		public float Mass { 
			get ; 
			set ; 
		}

		#endregion public float Mass 

        #region public float MaxSpeed 

        public float MaxSpeed
        {
            get;
            set;
        }

        #endregion public float MaxSpeed 

        #region public float MaxForce 

        public float MaxForce
        {
            get;
            set;
        }

        #endregion public float MaxForce 

        #region public float MaxTurnRate

        public float MaxTurnRate
        {
            get;
            set;
        }

        #endregion public float MaxTurnRate

        #region public Vector2 Velocity

        public Vector2 Velocity {
            get ;
            set ;
        }

        #endregion public Vector2 Velocity

        #region public float TimeElapsed 

        /// <summary>
        /// Holds the dt passed to the latest Update, not a running total.
        /// </summary>
        public float TimeElapsed {
			get ;
			private set ;
		}

		#endregion public float TimeElapsed 

		#region public float BRadius 

		public float BRadius {
			get ;
			private set;
		}

		#endregion public float BRadius 

		#region public bool EnableDebugSteeringHelpers

		public bool EnableDebugSteeringHelpers {
			get ;
			set ;
		}

		#endregion public bool EnableDebugSteeringHelpers

		#region public bool EnableDebugFeelerHelpers

		public bool EnableDebugFeelerHelpers {
			get ;
			set ;
		}

		#endregion public bool EnableDebugFeelerHelpers

		#region public List<Vector2> Feelers

		/// <summary>
		/// Update only reads this list, drawing each vector as an offset from the current position
		/// when EnableDebugFeelerHelpers is set.
		/// </summary>
		public List<Vector2> Feelers {
			get;
			set;
		}

		#endregion public List<Vector2> Feelers

		#region public Entity(Transform trans, Vector2 velocity...)

		public Entity(Transform trans, Vector2 velocity, float mass, float maxSpeed, float maxForce, float maxTurnRate, float bRadius) {
			EnableDebugSteeringHelpers = EnableDebugFeelerHelpers = false;
			Feelers = new List<Vector2>();

            // Takes the current counter value and then advances it, so each new entity gets the
            // next integer.
            m_id = nextId;
            ++nextId;

            Transformation = trans;
            // Only x and y of the transform are used, because the simulation runs in the XY plane.
            Position = new Vector2(trans.position.x, trans.position.y);
            Forward = new Vector2(trans.forward.x, trans.forward.y);
            // Right and Left are the perpendiculars of Forward: for Forward (0, 1), Right is (1,
            // 0) and Left is (-1, 0).
            Right = new Vector2(Forward.y, -Forward.x);
            Left = new Vector2(-Forward.y, Forward.x);

            Mass = mass;
            Velocity = velocity;
            MaxSpeed = maxSpeed;
            MaxForce = maxForce;
            MaxTurnRate = maxTurnRate;
            BRadius = bRadius;

            // Created last, after every kinematic field above is set, and switched to the
            // prioritized summing method.
            Steering = new SteeringBehavior(this);
            Steering.SetSummingMethod(SteeringBehavior.SummingMethod.prioritized);
        }

        #endregion public Entity(Transform trans, Vector2 velocity...)

        #region public virtual void Update(float dt)

        /// <summary>
        /// Advances the agent one tick by explicit Euler integration: force / mass gives
        /// acceleration, acceleration * dt updates velocity, and velocity * dt updates position.
        /// With mass 2, dt 0.5, force (4, 0) and velocity (0, 0), acceleration is (2, 0), velocity
        /// becomes (1, 0) and position moves by (0.5, 0). A velocity of (6, 8) with MaxSpeed 5 is
        /// rescaled to (3, 4), which keeps its direction and clamps its length.
        /// </summary>
        public virtual void Update(float dt) {
			// Stored before Steering.Calculate runs, so the property exposes this frame's dt
			// through IEntity.
			TimeElapsed = dt;

			// Calculate Steering Force
			var steeringForce = Steering.Calculate();

			// Acceleration = Force/Mass
			var acceleration = steeringForce / Mass;

			// Update Velocity
			Velocity += acceleration * TimeElapsed;

			// Make sure Agent doesn't exceed MaxSpeed
			if (Velocity.magnitude > MaxSpeed)
				Velocity = Velocity.normalized * MaxSpeed;

			// Update Position
			Position += Velocity * TimeElapsed;

			// Update Forward if Agent has velocity
			if (Velocity.magnitude > 0) {
				// Reached only when velocity is nonzero, so a stopped agent keeps its last heading
				// instead of normalizing a zero vector.
				Forward = Velocity.normalized;
				Right = new Vector2(Forward.y, -Forward.x);
				Left = new Vector2(-Forward.y, Forward.x);
			}

			// Update Transform
			Transformation.position = Position;
			// The transform is driven from Position and the heading vectors, and each Vector2
			// converts to a Vector3 with z = 0.
			Transformation.forward = Forward;
            Transformation.right = Right;

            // Draw Helpers
            if (EnableDebugSteeringHelpers) {
				// Draws the steering force at twice its length in yellow, and Forward, Right and
				// Left (red, blue, green) at length 2.
				Debug.DrawLine(Transformation.position, Transformation.position + new Vector3(steeringForce.x, steeringForce.y, 0) * 2, Color.yellow);
				Debug.DrawLine(Transformation.position, Transformation.position + new Vector3(Forward.x, Forward.y, 0) * 2, Color.red);
				Debug.DrawLine(Transformation.position, Transformation.position + new Vector3(Right.x, Right.y, 0) * 2, Color.blue);
				Debug.DrawLine(Transformation.position, Transformation.position + new Vector3(Left.x, Left.y, 0) * 2, Color.green);
			}

			if (EnableDebugFeelerHelpers) {
				// Each feeler is drawn at its own length, from the current position.
				foreach (var f in Feelers)
					Debug.DrawLine(Transformation.position, Transformation.position + new Vector3(f.x, f.y, 0), Color.white);
			}
		}

		#endregion public virtual void Update(float dt)

		#region private void SendMessage(...)

		/// <summary>
		/// Builds a Message with this entity's ID as sender and hands it to the dispatcher; a
		/// MessageDispatcherException is rethrown as EntityException with the original text.
		/// </summary>
		private void SendMessage(int receiverId, MessageTypes message, float delay) {
			try {
				MessageDispatcher.Instance.SendMessage(new Message(ID, receiverId, message, delay));
			}
			catch (MessageDispatcherException e) {
				throw new EntityException(e.ToString());
			}
		}

		#endregion private void SendMessage(...)
	}
}
