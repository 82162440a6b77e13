/*
 * StateException, raised by state code and caught by StateMachine, which rethrows it as
 * StateMachineException.
 */
namespace ai_library {
    using System;
    
    public class StateException : Exception {
        protected string message;
        public StateException(string message) {
            this.message = message;
        }

        public override string Message { get { return message; } }
        public override string ToString() { return "State Exception: " + Message; }
    }
}
