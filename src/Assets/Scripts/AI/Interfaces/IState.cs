/*
 * Callbacks a state runs on its owner: enter, timed update, exit and messages.
 */
namespace ai_library {

    // Agent State
    public interface IState<T> {
        void Enter(T t);
        void Update(T t, float dt);
        void Exit(T t);
        bool OnMessage(T t, Message m);
    }
}
