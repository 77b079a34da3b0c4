/*
 * Forwards every IFunction member to a wrapped function held in Decorated, so a subclass can
 * override single virtual members and leave the rest delegated. The wrapped function is stored
 * through ReplaceAndReferenceCount, and Dispose clears it through that same setter before the base
 * dispose runs. TransactionedFunction overrides both Apply overloads so that each call runs inside
 * a disposable obtained from a creator functor.
 */
using System;
using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Misc;
using torneTec.Common.Foundation.FundamentalTypes;

namespace torneTec.Common.Foundation.BasicDataStructures.Function
{
  /// <summary>
  /// This class implements a decorator function.
  /// </summary>
  /// <typeparam name="T">Immage type of the decorator function</typeparam>
  /// <typeparam name="R">Return type of the decorator function</typeparam>
  public class DecoratorFunction<T, R> : DisposableBase, IFunction<T, R>
  {
    /// <summary>
    /// The decorated function
    /// </summary>
    private IFunction<T, R> m_Decorated;

    /// <summary>
    /// The decorated function
    /// </summary>
    public IFunction<T, R> Decorated
    {
      get
      {
        return m_Decorated;
      }
      set
      {
        // Stores through ReplaceAndReferenceCount instead of a plain assignment; Dispose passes
        // null through this setter to let go of the held function.
        ReplaceAndReferenceCount(ref m_Decorated, value);
      }
    }

    /// <summary>
    /// Leaves Decorated null, so it must be set before any forwarding member is called, because
    /// each one dereferences m_Decorated.
    /// </summary>
    public DecoratorFunction()
    {
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="decorated">The function</param>
    public DecoratorFunction(IFunction<T, R> decorated)
    {
      Decorated = decorated; 
    }

    #region Implementation of IRelation<T,R>

    /// <see cref="IRelation{T,R}"/>
    public virtual R Apply(T t)
    {
      return m_Decorated.Apply(t);
    }

    /// <see cref="IRelation{T,R}"/>
    public virtual IEnumerable<R> Apply(IEnumerable<T> eN)
    {
      return m_Decorated.Apply(eN);
    }

    /// <see cref="IRelation{T,R}"/>
    public virtual Bool3 IsIn(T t1, R t2)
    {
      return m_Decorated.IsIn(t1, t2);
    }

    /// <see cref="IRelation{T,R}"/>
    public virtual Bool3 IsIn(Pair<T, R> v)
    {
      return m_Decorated.IsIn(v);
    }

    /// <see cref="IRelation{T,R}"/>
    public virtual IEnumerable<Bool3> IsIn(IEnumerable<Pair<T, R>> eN)
    {
      return m_Decorated.IsIn(eN);
    }

    /// <see cref="IRelation{T,R}"/>
    public virtual IEnumerable<T> PreSet
    {
      get { return m_Decorated.PreSet; }
    }

    /// <see cref="IRelation{T,R}"/>
    public virtual IEnumerable<R> PostSet
    {
      get { return m_Decorated.PostSet; }
    }

    /// <see cref="IRelation{T,R}"/>
    public virtual IEnumerable<R> GetRelatedForward(T t)
    {
      return m_Decorated.GetRelatedForward(t);
    }

    /// <see cref="IRelation{T,R}"/>
    public virtual IEnumerable<T> GetRelatedBackward(R t)
    {
      return m_Decorated.GetRelatedBackward(t);
    }

    /// <see  cref="IDisposing"/>
    public override void Dispose()
    {
      // Releases the decorated function through the property setter before the base class runs its
      // own dispose.
      Decorated = null;
      base.Dispose();
    }

    #endregion
  }

  public class TransactionedFunction<T, R> : DecoratorFunction<T, R>
  {
    private Functor<IDisposable> m_TransactionCreator;

    /// <summary>
    /// A null function comes back unchanged, so callers may pass an optional function without
    /// checking it first.
    /// </summary>
    public static IFunction<T, R> Create(IFunction<T, R> f, Functor<IDisposable> transactionCreator)
    {
      if (f == null)
        return f;
      return new TransactionedFunction<T, R>(f, transactionCreator);
    }

    public TransactionedFunction(IFunction<T, R> f, Functor<IDisposable> transactionCreator)
      : base(f)
    {
      m_TransactionCreator = transactionCreator;
    }

    public override R Apply(T t)
    {
      // A new disposable is created for each call and is disposed when Apply returns, so the
      // decorated call runs inside it.
      using (m_TransactionCreator())
      {
        return Decorated.Apply(t);
      }
    }

    public override IEnumerable<R> Apply(IEnumerable<T> eN)
    {
      using (m_TransactionCreator())
      {
        // The result is copied into a list inside the using block, so a lazily evaluated sequence
        // is fully enumerated while the disposable is still open; returning eR directly could run
        // its work after disposal.
        IEnumerable<R> eR = Decorated.Apply(eN);
        List<R> result = new List<R>();
        foreach (R r in eR)
          result.Add(r);
        return result;
      }
    }
  }
}
