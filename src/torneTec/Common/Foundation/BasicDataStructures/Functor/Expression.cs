using System;
using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;

namespace torneTec.Common.Foundation.BasicDataStructures.Functor
{
  /// <summary>
  /// A simple one term expression, with an embedded argument
  /// </summary>
  /// <typeparam name="T">Type of the term</typeparam>
  /// <typeparam name="R">Return type</typeparam>
  public class Expression1<T, R> : Misc.DisposableBase, IFunctor<R>
  {
    /// <summary>
    /// The embedded function
    /// </summary>
    private Functor<T, R> m_Function;
    /// <summary>
    /// The term, that is evaluated
    /// </summary>
    private T m_Arg;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="f">Embedded function</param>
    /// <param name="arg">Function argument</param>
    public Expression1(Functor<T, R> f, T arg)
    {
      m_Function = f;
      m_Arg = arg;
    }

    #region IFunctor<R> Members

    /// <summary>
    /// Evaluates the result by applying the argument to the embedded function
    /// </summary>
    /// <returns>Evaluated result</returns>
    public R Apply()
    {
      return m_Function(m_Arg);
    }

    #endregion

    /// <see cref="Misc.IDisposing"/>
    public override void Dispose()
    {
      base.Dispose();
      m_Function = null;
      m_Arg = default(T);
    }
  }

  /// <summary>
  /// Builds one enumerator from the output of several delegates applied to the same argument.
  /// </summary>
  public class ConcatEnumeratorResult1<T, R> : Misc.DisposableBase, IFunctor<T, IEnumerator<R>>
  {
    private List<Functor<T, IEnumerator<R>>> m_FctList;
    public void AddFunctor(Functor<T, IEnumerator<R>> fct)
    {
      m_FctList.Add(fct);
    }

    public ConcatEnumeratorResult1()
    {
      m_FctList = new List<Functor<T, IEnumerator<R>>>();
    }

    /// <summary>
    /// Delegates are applied in the order they were added, and their enumerators are joined in that
    /// order.
    /// </summary>
    public IEnumerator<R> Apply(T v)
    {
      Enumerator.JoinEnumerators<R> result = new Enumerator.JoinEnumerators<R>();
      foreach (Functor<T, IEnumerator<R>> fct in m_FctList)
      {
        // A delegate that throws adds nothing, and the other delegates still contribute.
        try
        {
          IEnumerator<R> eR = fct(v);
          result.AddEnumerator(eR);
        }
        catch { }
      }
      // The join object is returned as it stands, so its elements are only produced as the caller
      // moves through it.
      return result;
    }

    /// <see cref="Misc.IDisposing"/>
    public override void Dispose()
    {
      base.Dispose();
      m_FctList = null;
    }
  }
}
