/*
 * Wraps another signal chain and forwards each query to it, sleeping for CallDelay before the call
 * and for a DataDelayFunctor-computed time on inputs and results. Returned forests and the
 * pin-direction function are wrapped in delaying counterparts only when DelayForests or
 * DelayFunctions is set, and those wrappers receive the current delay settings at the moment of
 * wrapping. Per-instance and static counters record how often each kind of delay point was
 * reached. Events from the wrapped chain are re-raised with this wrapper as sender after one call
 * delay.
 */
using System;
using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Forest;
using torneTec.Common.Foundation.BasicDataStructures.Misc;
using System.Threading;
using torneTec.Common.Foundation.BasicDataStructures.BackTrack;
using torneTec.Common.Foundation.BasicDataStructures.Function;

namespace torneTec.Common.Foundation.BasicDataStructures.SignalChain
{
  /// <summary>
  /// Wrap this functor around other signal chains as a mechanism for performance testing.
  /// Latency is inserted in front of each call to the underlying signal chain.
  /// Latency may be added to return values.
  /// Construction and packaging of forests in methods may delayed as well.
  /// Note, additionally, that no locks are taken before beginning of latency,
  /// so concurrency on 1 processor will result in (undesired?) concurrency even with latency.
  /// </summary>
  public class DelayedSignalChain<T>
    : DisposableBase
    , ISignalChain<T>
  {
    /// <summary>
    /// Static fields of a generic class exist once per type argument, so this total is shared only
    /// among wrappers with the same T.
    /// </summary>
    static long m_NumCallDelaysAll;
    public static long NumCallDelaysAll
    {
      get
      {
        return m_NumCallDelaysAll;
      }
    }
    public static void ResetNumCallDelaysAll()
    {
      m_NumCallDelaysAll = 0;
    }
    void WaitCallDelay()
    {
      // Both counters grow even when CallDelay is zero, so they count delay points reached, not
      // time actually slept.
      ++m_NumCallDelaysAll;
      ++m_NumCallDelays;
      TimeSpan callDelay = m_CallDelay;
      Thread.Sleep(callDelay); // works also for 0
    }
    long m_NumCallDelays;
    public long NumCallDelays
    {
      get
      {
        return m_NumCallDelays;
      }
    }
    public void ResetNumCallDelays()
    {
      m_NumCallDelays = 0;
    }
    static long m_NumDataDelaysAll;
    long m_NumDataDelays;
    void WaitDataDelay(object obj)
    {
      // The counters grow whether or not a functor is set; the sleep happens only when one is
      // present, for whatever span it returns for obj.
      ++m_NumDataDelaysAll;
      ++m_NumDataDelays;
      Functor<object, TimeSpan> f = m_DataDelayFunctor;
      if (f != null)
      {
        TimeSpan dataDelay = f(obj);
        Thread.Sleep(dataDelay); // works also for 0
      }
    }
    ISignalChain<T> m_SignalChain;
    EventWrapper<ISignalChain<T>, SignalChainChangedEventArgs<T>> m_Changed;
    public event VoidFunctor<ISignalChain<T>, SignalChainChangedEventArgs<T>> Changed
    {
      add { m_Changed.Event += value; }
      remove { m_Changed.Event -= value; }
    }
    bool m_DelayForests;
    public bool DelayForests
    {
      get
      {
        return m_DelayForests;
      }
      set
      {
        m_DelayForests = value;
      }
    }
    /// <summary>
    /// The wrapper is handed CallDelay and DataDelayFunctor once at creation, so later changes here
    /// are not passed to forests already returned.
    /// </summary>
    IForest<T>
      PrepareForest(IForest<T> f)
    {
      if (!DelayForests)
      {
        return f;
      }
      return new DelayedForest<T>(f)
      {
        CallDelay = CallDelay,
        DataDelayFunctor = DataDelayFunctor
      };
    }
    bool m_DelayFunctions;
    public bool DelayFunctions
    {
      get
      {
        return m_DelayFunctions;
      }
      set
      {
        m_DelayFunctions = value;
      }
    }
    IFunction<P, Q>
    PrepareFunction<P, Q>(IFunction<P, Q> f)
    {
      // A null function is passed through unwrapped.
      if (f == null || !DelayFunctions)
      {
        return f;
      }
      return new DelayedFunction<P, Q>(f)
      {
        CallDelay = CallDelay,
        DataDelayFunctor = DataDelayFunctor
      };
    }
    TimeSpan m_CallDelay;
    public TimeSpan CallDelay
    {
      get
      {
        return m_CallDelay;
      }
      set
      {
        m_CallDelay = value;
      }
    }
    Functor<object, TimeSpan> m_DataDelayFunctor;
    public Functor<object, TimeSpan> DataDelayFunctor
    {
      get
      {
        return m_DataDelayFunctor;
      }
      set
      {
        m_DataDelayFunctor = value;
      }
    }
    #region ISignalChain<T> Members
    public DelayedSignalChain(ISignalChain<T> sC)
    {
      m_SignalChain = sC;
      // Forwards the wrapped chain's Changed event only while someone is connected.
      m_Changed.ConnectFunctor = delegate(object a)
      {
        // The method group binds to the two-argument RaiseEvent overload, which matches the
        // event's delegate type.
        m_SignalChain.Changed += RaiseEvent;
      };
      m_Changed.UnConnectFunctor = delegate(object a)
      {
        m_SignalChain.Changed -= RaiseEvent;
      };
    }
    public int NumberOfColumns
    {
      get
      {
        WaitCallDelay();
        return m_SignalChain.NumberOfColumns;
      }
    }
    public IEnumerable<T> BlocksOfColumn(int c)
    {
      WaitCallDelay();
      IEnumerable<T> ret = m_SignalChain.BlocksOfColumn(c);
      WaitDataDelay(ret);
      return ret;
    }
    /// <summary>
    /// Batched overloads pay one call delay for the whole batch but up to two data delays, one on
    /// the input sequence and one on the result, where the single-item overloads pay one of each.
    /// </summary>
    public IEnumerable<IEnumerable<T>> BlocksOfColumn(IEnumerable<int> eN)
    {
      WaitCallDelay();
      WaitDataDelay(eN);
      IEnumerable<IEnumerable<T>> ret = m_SignalChain.BlocksOfColumn(eN);
      WaitDataDelay(ret);
      return ret;
    }
    public IForest<T> LeftPinsOfBlock(T b)
    {
      WaitCallDelay();
      IForest<T> ret = m_SignalChain.LeftPinsOfBlock(b);
      WaitDataDelay(ret);
      return PrepareForest(ret);
    }
    public IEnumerable<IForest<T>> LeftPinsOfBlock(IEnumerable<T> eN)
    {
      WaitCallDelay();
      WaitDataDelay(eN);
      IEnumerable<IForest<T>> ret = m_SignalChain.LeftPinsOfBlock(eN);
      WaitDataDelay(ret);
      // The result is enumerated into a new list so each forest can go through PrepareForest; this
      // forces the wrapped chain's sequence here, after its data delay, rather than lazily at the
      // caller.
      List<IForest<T>> retC = new List<IForest<T>>();
      foreach (IForest<T> f in ret)
      {
        retC.Add(PrepareForest(f));
      }
      return retC;
    }
    public IForest<T> RightPinsOfBlock(T b)
    {
      WaitCallDelay();
      IForest<T> ret = m_SignalChain.RightPinsOfBlock(b);
      WaitDataDelay(ret);
      return PrepareForest(ret);
    }
    /// <summary>
    /// Same pattern as the left-pin batch: call delay, input delay, result delay, then each forest
    /// is passed through PrepareForest.
    /// </summary>
    public IEnumerable<IForest<T>> RightPinsOfBlock(IEnumerable<T> eN)
    {
      WaitCallDelay();
      WaitDataDelay(eN);
      IEnumerable<IForest<T>> ret = m_SignalChain.RightPinsOfBlock(eN);
      WaitDataDelay(ret);
      List<IForest<T>> retC = new List<IForest<T>>();
      foreach (IForest<T> f in ret)
      {
        retC.Add(PrepareForest(f));
      }
      return retC;
    }
    public IEnumerable<T> ConnectionsOfPin(T p)
    {
      WaitCallDelay();
      IEnumerable<T> ret = m_SignalChain.ConnectionsOfPin(p);
      WaitDataDelay(ret);
      return ret;
    }
    public IEnumerable<IEnumerable<T>> ConnectionsOfPin(IEnumerable<T> eN)
    {
      WaitCallDelay();
      WaitDataDelay(eN);
      IEnumerable<IEnumerable<T>> ret = m_SignalChain.ConnectionsOfPin(eN);
      WaitDataDelay(ret);
      return ret;
    }
    public IEnumerable<T> PinsOfConnection(T cnct)
    {
      WaitCallDelay();
      IEnumerable<T> ret = m_SignalChain.PinsOfConnection(cnct);
      WaitDataDelay(ret);
      return ret;
    }
    public IEnumerable<IEnumerable<T>> PinsOfConnection(IEnumerable<T> eN)
    {
      WaitCallDelay();
      WaitDataDelay(eN);
      IEnumerable<IEnumerable<T>> ret = m_SignalChain.PinsOfConnection(eN);
      WaitDataDelay(ret);
      return ret;
    }
    public IFunction<T, IPinDirection> PinDirectionFunction
    {
      get
      {
        // The call delay is paid on reading the property; calls on the returned function are
        // delayed only if DelayFunctions wrapped it.
        WaitCallDelay();
        return PrepareFunction<T, IPinDirection>(m_SignalChain.PinDirectionFunction);
      }
    }
    #endregion
    /// <summary>
    /// This overload raises directly with no call delay, for events originating at this wrapper.
    /// </summary>
    public virtual void RaiseEvent(SignalChainChangedEventArgs<T> eA)
    {
      m_Changed.RaiseEvent(this, eA);
    }
    public virtual void RaiseEvent(ISignalChain<T> f, SignalChainChangedEventArgs<T> eA)
    {
      // Invoked for events from the wrapped chain; the sender argument is ignored and replaced by
      // this wrapper.
      WaitCallDelay();
      m_Changed.RaiseEvent(this, eA);
    }
    public override void Dispose()
    {
      // References to the wrapped chain and the data-delay functor are released before the base
      // disposal runs.
      m_SignalChain = null;
      m_DataDelayFunctor = null;
      base.Dispose();
    }
  }
}
