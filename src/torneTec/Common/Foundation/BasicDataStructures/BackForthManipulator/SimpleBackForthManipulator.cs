/*
 * Wraps an apply delegate and a swappable revert delegate to move a state forward by a change and
 * back again. The constructor installs a default revert that simply returns the previous state.
 * Callers can replace it with a three-argument revert or with a two-argument one that ignores the
 * previous state.
 */
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
namespace torneTec.Common.Foundation.BasicDataStructures.BackForthManipulator {
  public class SimpleBackForthManipulator<T,R>: IBackForthManipulator<T,R> {
    private Functor<T,R,T> m_ApplyFunctor;
    private Functor<T,T,R,T> m_RevertFunctor;

    /// <summary>
    /// Default revert: Apply(5, +3) gives 8, and Revert(8, 5, +3) returns 5 without looking at the
    /// change.
    /// </summary>
    private T SimpleRevert(T newState, T oldState, R change) {
      return oldState;
    }
    public void SetRevertFunctor(Functor<T,T,R,T> f) {
      m_RevertFunctor=f;
    }
    /// <summary>
    /// Adapts a revert that needs only the derived state and the change. The wrapper drops
    /// oldState, so f(newState, change) must rebuild the earlier state by itself.
    /// </summary>
    public void SetRevertFunctor(Functor<T,R,T> f) {
      SetRevertFunctor((T newState, T oldState, R change)=>{
        return f(newState,change);
      });
    }
    public void SetRevertFunctor() {
      SetRevertFunctor(SimpleRevert);
    }

    public SimpleBackForthManipulator(Functor<T,R,T> applyFunctor) {
      m_ApplyFunctor=applyFunctor;
      // Installing the default here means Revert never calls an unset delegate.
      SetRevertFunctor();
    }

    #region IBackForthManipulator<T,R> Members

    public T Revert(T derivedState, T prevState, R change) {
      return m_RevertFunctor(derivedState,prevState,change);
    }

    #endregion

    #region IFunctor<T,R,T> Members

    public T Apply(T t1, R t2) {
      return m_ApplyFunctor(t1,t2);
    }

    #endregion
  }
}
