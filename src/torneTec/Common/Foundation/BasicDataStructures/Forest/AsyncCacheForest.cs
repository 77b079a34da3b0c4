/*
 * Presents another forest through a cache that answers at once and fills in later: the first
 * request for the top nodes or for a node's children returns the result of a preliminary functor
 * and schedules the real query against the cached forest. When a scheduled result differs from
 * what was stored, it replaces the cached sequence and the node is added to a pending set, and a
 * timer started by the first such result raises one batched Changed event after EventWaitTime
 * milliseconds. Changes reported by the cached forest evict the affected entries and are passed
 * on. childrenCache is the lock for both caches, while lockObject guards the timer, the pending
 * set and the top-nodes flag.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Containers;
using torneTec.Common.Foundation.BasicDataStructures.Enumerable;
using torneTec.Common.Foundation.BasicDataStructures.Misc;
using torneTec.Common.Foundation.Base;
using System.Linq;
using torneTec.Common.Foundation.FundamentalTypes;
using torneTec.Common.Foundation.TraceSourceClasses;

namespace torneTec.Common.Foundation.BasicDataStructures.Forest
{
    public class AsyncCacheForest<T> : BasicForest<T>
    {
        /// <summary>
        /// Delay in milliseconds between the first scheduled result and the batched event; results
        /// arriving within that window join the same event.
        /// </summary>
        public long EventWaitTime
        {
            get { return eventWaitTime; }
            set { eventWaitTime = value; }
        }
        long eventWaitTime = 10;
        object lockObject = new object();

        static Set<string> emptyStringSet = new Set<string>();

        public AsyncCacheForest(IForest<T> cachedForest,
                                Functor<IEnumerable<T>> preliminaryTopNodesFunctor,
                                Functor<T, IEnumerable<T>> preliminaryChildrenFunctor,
                                IEqualityComparer<T> eC)
        {
            equalityComparer = eC;
            childrenCache = new ExtendedDictionary<T, CachedChildren>(eC);
            this.cachedForest = cachedForest;
            this.preliminaryTopNodesFunctor = preliminaryTopNodesFunctor;
            this.preliminaryChildrenFunctor = preliminaryChildrenFunctor;
            // The cached forest is watched only after ChangedWrapper runs this connect hook and
            // until it runs the disconnect hook; outside that span its changes evict nothing here.
            ChangedWrapper.ConnectFunctor = o =>
            {
                Trace.OverrideOrUpdateTraceSourceLevel(TraceClass);
                Trace.FinerOrFinest("{0} connected to {1} fineP", this, cachedForest);
                cachedForest.Changed += ForestEventHandler;
            };
            ChangedWrapper.UnConnectFunctor = o =>
            {
                cachedForest.Changed -= ForestEventHandler;
                Trace.FinerOrFinest("{0} disconnected from {1} fineP", this, cachedForest);
            };
        }

        /// <summary>
        /// One cached sequence that starts as the preliminary result and is replaced once the
        /// scheduled query finishes; readers get either value depending on timing.
        /// </summary>
        class CachedChildren
        {
            IEnumerable<T> children;
            public IEnumerable<T> Children
            {
                get
                {
                    return children;
                }
            }

            public CachedChildren(AsyncCacheForest<T> aCF,
                                  IEnumerable<T> preliminaryChildren,
                                  Functor<IEnumerable<T>> f)
            {
                children = preliminaryChildren;
                VoidFunctor v = () =>
                {
                    IEnumerable<T> newChildren = f();
                    // object.Equals compares the sequence objects, so a query that returns a new
                    // sequence with the same elements still counts as a change unless that type
                    // overrides Equals.
                    if (object.Equals(newChildren, preliminaryChildren))
                    {
                        return; // (A) nothing to do when the children have not changed or same sequence as last time.
                    }
                    children = newChildren;
                    // A top-nodes result has no node to report, so it sets the topNodesChanged
                    // flag instead.
                    aCF.CacheValueCalculated();
                };
                aCF.Schedule ( v );
            }

            public CachedChildren(AsyncCacheForest<T> aCF,
                                  T t,
                                  IEnumerable<T> preliminaryChildren,
                                  Functor<T, IEnumerable<T>> f)
            {
                children = preliminaryChildren;
                VoidFunctor v = () =>
                {
                    IEnumerable<T> newChildren = f(t);
                    if (object.Equals(newChildren, children))
                    {
                        return; // (B) nothing to do when the children have not changed or same sequence as last time.
                    }
                    children = newChildren;
                    // Adds the node to the pending set so the batched event lists it among the
                    // changed children.
                    aCF.CacheValueCalculated(t);
                };
                aCF.Schedule ( v );
            }
        }
        void Schedule(VoidFunctor f)
        {
            // Read once into a local so a concurrent SetScheduleFunctor cannot swap it between the
            // null check and the call.
            var sF = scheduleFunctor;
            if (sF != null)
            {
                sF(f);
            }
            else
            {
                // Without a schedule functor the work runs through the delegate's asynchronous
                // BeginInvoke, and the callback calls EndInvoke to complete it.
                f.BeginInvoke(GetEndInvokeEventHandler(f), null);
            }
        }
        AsyncCallback GetEndInvokeEventHandler(VoidFunctor f)
        {
            AsyncCallback eIH = (IAsyncResult aR) => { f.EndInvoke(aR); };
            return eIH;
        }
        public void SetScheduleFunctor(VoidFunctor<VoidFunctor> scheduleFunctor)
        {
            this.scheduleFunctor = scheduleFunctor;
        }

        public void SetScheduleFunctor(IScheduler scheduler, int priority)
        {
            // Each work item becomes a scheduler task at the given priority; the task ignores its
            // scheduler and task arguments and only runs the item.
            VoidFunctor<VoidFunctor> sF = (VoidFunctor f) =>
                {
                    VoidFunctor<IScheduler, IScheduledTask> iF = (_, __) =>
                    {
                        f();
                    };
                    scheduler.SubmitTask(iF, priority);
                };
            this.scheduleFunctor = sF;
        }

        ExtendedDictionary<T, CachedChildren> childrenCache;
        IForest<T> cachedForest;
        Functor<IEnumerable<T>> preliminaryTopNodesFunctor;
        Functor<T, IEnumerable<T>> preliminaryChildrenFunctor;
        IEqualityComparer<T> equalityComparer;
        CachedChildren topNodesCache;
        VoidFunctor<VoidFunctor> scheduleFunctor;
        bool topNodesChanged;
        Set<T> changedSet;
        /// <summary>
        /// Turns a change in the cached forest into evictions from the caches and a forwarded
        /// event.
        /// </summary>
        void ForestEventHandler(object sender,
                                ForestChangedEventArgs<T> eA)
        {
            // This local shadows the field of the same name; null arguments are treated as changed
            // top nodes with every cached child list possibly stale.
            bool topNodesChanged = true;
            IEnumerable<T> holdResultChanged = null;
            if (eA != null)
            {
                var hResultChanged = eA.ChildrenChanged;
                if (hResultChanged != null)
                {
                    holdResultChanged = hResultChanged.GetRelatedBackward(true);
                }
                topNodesChanged = eA.TopNodesChanged;
            }
            bool relatedChildren = holdResultChanged == null  || 
                                   holdResultChanged.HasAtLeastCountValues(1);
            lock (childrenCache)
            {
                // Returns without raising when there are no cached top nodes to drop, or they did
                // not change, and either no related node is reported or no children are cached;
                // e.g. unchanged top nodes with an empty related set end here.
                if (!topNodesChanged || topNodesCache == null)
                {
                    if ((!relatedChildren || childrenCache.Count == 0))
                    {
                        return;
                    }
                }
            }
            ForestChangedEventArgs<T> eAN = eA;
            var cC = eA == null? null : eA.ChildrenChanged;
            var preSet = cC == null? null : cC.PreSet;
            // With a key set only those nodes are evicted, and the forwarded event lists just the
            // ones that were cached; e.g. PreSet {a, b} with a and c cached removes a and reports
            // {a}.
            if (preSet != null)
            {
                bool hit = false;
                Set<T> del = new Set<T>(equalityComparer);
                lock (childrenCache)
                {
                    foreach (T key in preSet)
                    {
                        if (childrenCache.ContainsKey(key))
                        {
                            hit = true;
                            del.Add(key);
                            childrenCache.Remove(key);
                        }
                    }
                } // end lock (childrenCache)
                // A change that hit no cached node and left the top nodes alone is swallowed.
                if (!hit && !topNodesChanged)
                {
                    return;
                }
                SimpleForestChangedEventArgs<T> sFCEA = new SimpleForestChangedEventArgs<T>();
                sFCEA.SetChildrenChanged(del);
                sFCEA.SetTopNodesChanged(topNodesChanged);
                eAN = sFCEA;
            }
            else
            {
                lock (childrenCache)
                {
                    // Without a key set, the whole child cache is invalidated. The top-nodes cache
                    // is reset below only when top nodes changed.
                    childrenCache.Clear();
                } // end lock(childrenCache)
            }
            // Dropping topNodesCache makes the next TopNodes read start a fresh cycle of
            // preliminary result and scheduled query.
            if (topNodesChanged)
            {
                lock (childrenCache)
                {
                    topNodesCache = null;
                }
            }
            RaiseEvent(eAN);
        }

        public override IEnumerable<T> TopNodes
        {
            get
            {
                // The lock makes the check and the store one step, so concurrent first reads build
                // and keep a single cache entry.
                lock (childrenCache)
                {
                    CachedChildren tNC = this.topNodesCache;
                    if (tNC != null)
                    {
                        return tNC.Children;
                    }
                    tNC = new CachedChildren ( this,
                                               this.preliminaryTopNodesFunctor(),
                                               ( ) => { return this.cachedForest.TopNodes; } );
                    this.topNodesCache = tNC;
                    return tNC.Children;
                } // end lock
            }
        }

        public override IEnumerable<T> Children(T t)
        {
            lock (childrenCache)
            {
                // A null entry means nothing is cached for t yet.
                var cT = childrenCache[t];
                if (cT != null)
                {
                    return cT.Children;
                }
                // The cached forest's Children is captured as a delegate, so it is queried when
                // the scheduled work runs rather than here.
                Functor<T, IEnumerable<T>> f = cachedForest.Children;
                cT = new CachedChildren(this,
                                        t, 
                                        preliminaryChildrenFunctor(t), f);
                childrenCache[t] = cT;
                return cT.Children;
            } // end lock
        }

        void CacheValueCalculated()
        {
            lock (lockObject)
            {
                if (eventTimer == null)
                {
                    // A timer starts only when none is pending, together with a fresh pending set;
                    // its period of 1000L * 1000 * 1000 ms is about 11.6 days, and TimerCallback
                    // disposes it on the first run, so it fires once.
                    eventTimer = new Timer(TimerCallback, null, EventWaitTime, 1000L * 1000 * 1000);
                    changedSet = new Set<T>(equalityComparer);
                }
                topNodesChanged = true;
            }
        }

        void CacheValueCalculated(T t)
        {
            lock (lockObject)
            {
                if (eventTimer == null)
                {
                    eventTimer = new Timer(TimerCallback, null, EventWaitTime, 1000L * 1000 * 1000);
                    changedSet = new Set<T>(equalityComparer);
                }
                changedSet.Add(t);
            }
        }

        Timer eventTimer;
        long timerCallbackCalls;
        long timerCallbackChangedSetSum;
        int timerCallbackChangedSetMin = int.MaxValue;
        int timerCallbackChangedSetMax;

        /// <summary>
        /// Runs under lockObject, so handlers of the batched event run while CacheValueCalculated
        /// calls wait; once it returns, the next result starts a new timer and a new set.
        /// </summary>
        void TimerCallback(object state)
        {
            lock (lockObject)
            {
                var lEventTimer = eventTimer;
                eventTimer = null;
                lEventTimer.Dispose();
                SimpleForestChangedEventArgs<T> eA = new SimpleForestChangedEventArgs<T>();
                int cSetCount = (int)changedSet.Count;
                // Accumulates the number of callbacks and the sum, minimum and maximum of the
                // batch sizes.
                timerCallbackCalls++;
                timerCallbackChangedSetSum += cSetCount;
                timerCallbackChangedSetMin = Math.Min(timerCallbackChangedSetMin, cSetCount);
                timerCallbackChangedSetMax = Math.Max(timerCallbackChangedSetMax, cSetCount);
                eA.SetChildrenChanged(changedSet);
                eA.SetTopNodesChanged(topNodesChanged);
                // The set now belongs to the event args; later results go into the new set created
                // with the next timer.
                changedSet = null;
                topNodesChanged = false;
                RaiseEvent(eA);
            }
        }
    }
}
