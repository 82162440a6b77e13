/*
 * Interface for an opportunity: a list of actions plus IsSatisfied, which tests a condition for an
 * entity.
 */
namespace ai_library {
    using System.Collections.Generic;

    public interface IOpportunity<T> where T : IEntity {
        List<IAction<T>> Actions { get; }

		bool IsSatisfied(T t);
	}
}
