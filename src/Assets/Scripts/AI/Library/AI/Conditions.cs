/*
 * Random-chance condition whose Condition delegate and IsSatisfied method give the same result.
 */
namespace ai_library {

    public class RandomRangeCondition<T> : ICondition<T> where T : IEntity {

	    private int m_randMin;
	    private int m_randMax;

	    public RandomRangeCondition(int randMin, int randMax) {
            m_randMin = randMin;
            m_randMax = randMax;
            Condition = IsSatisfied;
        }

        #region ICondition<T> implementation

        public Condition<T> Condition { get; private set; }

        #endregion ICondition<T> implementation
        
        public bool IsSatisfied(T t) {
	        // Unity's integer Random.Range excludes its upper bound, so (0, 10) draws 0 to 9 and
	        // passes with probability 1/10; (0, 5) passes with 1/5.
	        return UnityEngine.Random.Range(m_randMin, m_randMax) == 0;
        }
	}

}
