/*
 * Delivers messages between registered entities, either at once or once a clock advanced by Update
 * reaches their Delay. Pending messages are kept sorted so that the one due soonest sits at the
 * end of the list. Each Update advances the clock, then pops due messages from the end until it
 * meets one that is not yet due.
 */
namespace ai_library {
	#region using 

	using System;
	using System.Collections.Generic;
	using UnityEngine;

	#endregion using 

	public class MessageDispatcherException : Exception {

		protected string message;
		public MessageDispatcherException(string message) {
			this.message = message;
		}

		public override string Message { get { return message; } }
		public override string ToString() { return "Message Dispatcher Exception: " + Message; }
	}

	public class MessageDispatcher {

		#region Singleton 

		private MessageDispatcher() {
			CurrentTime = 0;
		}

		private static MessageDispatcher instance = new MessageDispatcher();
		public static MessageDispatcher Instance { get { return instance; } }

		#endregion Singleton 

		public float CurrentTime { get; private set;}

		private List<Message> m_messages = new List<Message>();

		#region private class MessageSorter : IComparer<Message>

		private class MessageSorter : IComparer<Message> {
			int IComparer<Message>.Compare(Message m1, Message m2) {
				// Sorts by descending Delay: a message with Delay 5 comes before one with Delay 2,
				// which puts the earliest at the end. Equal delays compare as 0, and List.Sort is
				// unstable, so their relative order is not preserved.
				var timeComparison = m1.Delay - m2.Delay;
				if (timeComparison == 0)
					return 0;
				return timeComparison < 0 ? 1 : -1;
			}
		}

		#endregion private class MessageSorter : IComparer<Message>

		public void SendMessage(Message message) {
			// Both ends are checked before queuing, so a missing receiver or sender is reported to
			// the caller at send time rather than at delivery.
			if (!EntityManager.Instance.IsAgentRegistered(message.ReceiverId))
				throw new MessageDispatcherException("Receiver Agent ID " + message.ReceiverId + " not registered with EntityManager");
			if (!EntityManager.Instance.IsAgentRegistered(message.SenderId))
				throw new MessageDispatcherException("Sender Agent ID " + message.SenderId + " not registered with EntityManager");
			// Delayed delivery
			if (message.Delay > CurrentTime) {
				m_messages.Add(message);
				// Re-sorting after every add keeps the descending order that Update relies on.
				m_messages.Sort(new MessageSorter());
			}
			// Immediate delivery
			else {
				IEntity entity;
				// The receiver was validated above, so the bool result of the lookup is not
				// needed.
				EntityManager.Instance.GetAgentFromKey(message.ReceiverId, out entity);
				entity.ProcessMessage(message);
			}
		}

		public void Update(float dt) {
			// Add time to the clock
			CurrentTime += dt;
			// Loop messages in reverse, from the last one left, as processing may queue new ones
			for (var i = m_messages.Count - 1; i >= 0; i = m_messages.Count - 1) {
				Message message = m_messages[i];
				// If it's time to send a message, remove and process it
				if (message.Delay <= CurrentTime) {
					// The message is removed before it is processed, so a throw below or inside
					// ProcessMessage does not leave it queued for redelivery.
					m_messages.RemoveAt(i);
					IEntity entity;
					if (EntityManager.Instance.GetAgentFromKey(message.ReceiverId, out entity) && entity != null) {
						entity.ProcessMessage(message); // receiver processes message
					}
					else{
						// Throwing aborts the rest of this Update; other due messages stay queued
						// until the next call.
						throw new MessageDispatcherException("Couldn't find receiver id " + message.ReceiverId + " in EntityManager");
					}
				}
				// No need to process the rest since they're sorted
				else {
					break;
				}
			}
		}

	}
}
