/*
 * Interface exposing an entity action as an Action<T> delegate that an opportunity invokes.
 */
namespace ai_library {
    using System;

    public interface IAction<T> where T : IEntity {
        Action<T> Action { get; }
    }
}
