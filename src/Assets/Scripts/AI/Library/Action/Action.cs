/*
 * ActionException, which Opportunity catches while running actions and rethrows as
 * OpportunityException.
 */
namespace ai_library {
    using System;

    public class ActionException : Exception {
        protected string message;
        public ActionException(string message) {
            this.message = message;
        }

        public override string Message { get { return message; } }
        public override string ToString() { return "Action Exception: " + Message; }
    }
}
