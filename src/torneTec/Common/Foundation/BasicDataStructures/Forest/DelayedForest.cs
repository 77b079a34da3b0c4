/*
 * Wraps another forest and sleeps before forwarding each query, so access to it is slowed by a set
 * amount. Every forwarded call first waits CallDelay. The bulk Children and IsLeaf overloads also
 * wait on their argument and on their result through DataDelayFunctor, which picks a delay for
 * each object. Change events from the wrapped forest are routed to RaiseEvent, which waits before
 * raising them again. Per-instance and static counters record how many call and data waits have
 * happened.
 */
using System;
using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructures.Misc;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;

namespace torneTec.Common.Foundation.BasicDataStructures.Forest
{
  public class DelayedForest<T> : BasicForest<T>
  {
    /// <summary>
    /// Static, so it is shared by every instance of the same closed generic type; NumCallDelaysAll
    /// reads it and ResetNumCallDelaysAll clears it.
    /// </summary>
    private static long m_NumCallDelaysAll = 0;
    private long m_NumCallDelays = 0;

    private static long m_NumDataDelaysAll = 0;
    private long m_NumDataDelays = 0;

    private IForest<T> m_Forest = null;

    private TimeSpan m_CallDelay = TimeSpan.Zero;
    private Functor<object, TimeSpan> m_DataDelayFunctor = null;

    private void WaitCallDelay()
    {
      ++m_NumCallDelaysAll;
      ++m_NumCallDelays;
      var span = m_CallDelay;
      // With the default zero CallDelay this is Thread.Sleep(TimeSpan.Zero), so calls are counted
      // but not held back.
      System.Threading.Thread.Sleep(span);
    }

    private void WaitDataDelay(object obj)
    {
      ++m_NumDataDelaysAll;
      ++m_NumDataDelays;

      // Copying the functor to a local keeps the null check and the call on the same delegate even
      // if DataDelayFunctor is set in the meantime; the data counters rise even when no functor is
      // set.
      var localFunc = m_DataDelayFunctor;
      if (localFunc != null)
      {
        var span = localFunc(obj);
        System.Threading.Thread.Sleep(span);
      }
    }

    public static long NumCallDelaysAll { get { return m_NumCallDelaysAll; } }

    public static void ResetNumCallDelaysAll()
    {
      m_NumCallDelaysAll = 0;
    }

    public long NumCallDelays { get { return m_NumCallDelays; } }

    public void ResetNumCallDelays()
    {
      m_NumCallDelays = 0;
    }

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

    public DelayedForest(IForest<T> f) : base()
    {
      m_Forest = f;

      // The lambda parameter is ignored. These handlers attach this forest's RaiseEvent to the
      // wrapped forest's Changed event and detach it again, so the wrapped forest's changes pass
      // through the call delay before they reach this forest's listeners.
      ChangedWrapper.ConnectFunctor += IForest =>
      {
        var forest = this;
        forest.m_Forest.Changed += forest.RaiseEvent;
      };

      ChangedWrapper.UnConnectFunctor += IForest =>
      {
        var forest = this;
        forest.m_Forest.Changed -= forest.RaiseEvent;
      };
    }

    public override IEnumerable<T> TopNodes
    {
      get
      {
        WaitCallDelay();
        return m_Forest.TopNodes;
      }
    }

    public override IEnumerable<T> Children(T t)
    {
      WaitCallDelay();
      return m_Forest.Children(t);
    }

    public override IEnumerable<IEnumerable<T>> Children(IEnumerable<T> t)
    {
      WaitCallDelay();
      // The functor sees the argument before the call and the result after it, so each can get its
      // own delay.
      WaitDataDelay(t);
      var res = m_Forest.Children(t);
      WaitDataDelay(res);
      return res;
    }

    public override bool IsLeaf(T t)
    {
      WaitCallDelay();
      return m_Forest.IsLeaf(t);
    }

    public override IEnumerable<bool> IsLeaf(IEnumerable<T> eN)
    {
      WaitCallDelay();
      WaitDataDelay(eN);
      var res = m_Forest.IsLeaf(eN);
      WaitDataDelay(res);
      return res;
    }

    public override void RaiseEvent(ForestChangedEventArgs<T> eA)
    {
      WaitCallDelay();
      base.RaiseEvent(eA);
    }

    public override void Dispose()
    {
      m_Forest = null;
      DataDelayFunctor = null;
      base.Dispose();
    }
  }
}
