/*
 * Message passed between entities by ID, carrying a type and an absolute dispatch time. The main
 * constructor turns a relative delay into that time by adding
 * MessageDispatcher.Instance.CurrentTime, so the dispatcher singleton must be reachable whenever a
 * message is created.
 */
namespace ai_library {
	using UnityEngine;

	public enum MessageTypes {
		Action,
		Action_2,
        Default,
    }

	public class Message {

		public int SenderId { get; private set; }
		public int ReceiverId { get; private set; }
		public MessageTypes Msg { get; private set; }
		public float Delay { get; private set; }

		#region Constructors 

		public Message(int senderId, int receiverId, MessageTypes message, float delay) {
			SenderId = senderId;
			ReceiverId = receiverId;
			Msg = message;
			// With delay 1.5 at current time 10, Delay becomes 11.5; the overload without a delay
			// passes 0, which yields the current time.
			Delay = MessageDispatcher.Instance.CurrentTime + Mathf.Clamp(delay, 0, delay);
		}

		public Message(int senderId, int receiverId, MessageTypes message) : this(senderId, receiverId, message, 0) {}
		
		#endregion Constructors 

		#region public override string ToString()

		public override string ToString() {
			return "Sender: " + SenderId + " Receiver: " + ReceiverId + " Msg: " + Msg + " Delay: " + Delay;
		}

		#endregion public override string ToString()
	}
}
