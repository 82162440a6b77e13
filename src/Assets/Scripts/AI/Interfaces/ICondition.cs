/*
 * Interface exposing a Condition<T> delegate that an opportunity tests before it runs its actions.
 */
namespace ai_library {

    public interface ICondition<T> where T : IEntity {
        Condition<T> Condition { get; }
    }
}
