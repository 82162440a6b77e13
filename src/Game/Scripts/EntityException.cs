using UnityEngine;

namespace ai_library
{
    /// <summary>
    /// Entity exception
    /// </summary>
    public class EntityException : System.Exception
    {
        /// <summary>
        /// The base Exception gets no message, so Message reads this field instead.
        /// </summary>
        protected string message;

        /// <summary>
        /// Overloaded ctor.
        /// </summary>
        /// <param name="message">The message.</param>
        public EntityException(string message)
        {
            this.message = message;
        }

        /// <summary>
        /// Gets the message.
        /// </summary>
        public override string Message
        {
            get { return message; }
        }

        /// <summary>
        /// Entity exception to string.
        /// </summary>
        /// <returns>Message.</returns>
        public override string ToString()
        {
            // Gives only the prefix and the message, with no type name or stack trace.
            return "Entity Exception: " + message;
        }
    }
}
