/*
 * Times nested sections of work as a tree of stopwatches. The constructor creates and starts a top
 * stopwatch and pushes it on a stack. StartSection adds a new stopwatch as a child of the stack's
 * top and pushes it, EndSection pops and stops the most recent one, and Close pops and stops what
 * remains, so calls must pair up in last-in, first-out order. Other managers' trees can be grafted
 * under the current section, and named shared stopwatches time work outside the tree. The tree can
 * be read as a forest or written out through callbacks, for example as XML.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace torneTec.Common.Foundation.BasicDataStructures.Misc
{
    using BasicDataStructureInterfaces;
    using BasicDataStructures.Containers;
    using BasicDataStructures.Forest;
    using BasicDataStructures.Enumerable;

    public class StopwatchManager
    {
        /// <summary>
        /// Maps each stopwatch to its child list; the default function supplies an empty list for a
        /// stopwatch not seen yet, so lookups need no presence check.
        /// </summary>
        private ExtendedDictionary<StopwatchExtended, IList<StopwatchExtended>> children;
        private StopwatchExtended topElement;
        /// <summary>
        /// Open sections, innermost on top; the top stopwatch stays at the bottom until Close.
        /// </summary>
        private Stack<StopwatchExtended> stack;
        /// <summary>
        /// Named stopwatches made on first request; guarded by locking this dictionary, separately
        /// from lockObject.
        /// </summary>
        private ExtendedDictionary<object, StopwatchExtended> sharedStopwatches;

        /// <summary>
        /// Writes one stopwatch and then, recursively, its children between the start and end
        /// section callbacks; the context returned by the start callback is handed to the end
        /// callback, so nested sections close in reverse order of opening.
        /// </summary>
        private static void WriteInformation(StopwatchManager sWM, StopwatchExtended sW, Functor<object, object> startSectionFunctor, VoidFunctor<object, object> endSectionFunctor, Functor<object, object> startTimingInfoFunctor, VoidFunctor<object, object> endTimingInfoFunctor, VoidFunctor<string, object> valueFunctor)
        {
            object context = startSectionFunctor.Invoke(sW.Identifier);
            StopwatchExtended.WriteInformation(sW, startTimingInfoFunctor, endTimingInfoFunctor, valueFunctor);
            foreach (StopwatchExtended child in sWM.children[sW])
            {
                WriteInformation(sWM, child, startSectionFunctor,endSectionFunctor, startTimingInfoFunctor, endTimingInfoFunctor, valueFunctor);
            }
            endSectionFunctor.Invoke(sW.Identifier,context);
        }

        public static void WriteInformation(StopwatchManager sWM, Functor<object, object> startSectionFunctor, VoidFunctor<object, object> endSectionFunctor, Functor<object, object> startTimingInfoFunctor, VoidFunctor<object, object> endTimingInfoFunctor, VoidFunctor<string, object> valueFunctor)
        {
            StopwatchExtended arbitaryTop = sWM.topElement;
            WriteInformation(sWM, arbitaryTop, startSectionFunctor, endSectionFunctor, startTimingInfoFunctor, endTimingInfoFunctor, valueFunctor);
        }

        /// <summary>
        /// Each section becomes a Section element with a Name attribute, and child sections are
        /// written inside their parent's, so a top Run with child Load yields a Load Section nested
        /// in the Run Section; each value pair becomes an attribute on the element open at that
        /// moment.
        /// </summary>
        public static void WriteInformationDefault(XmlWriter writer, StopwatchManager sWM)
        {
            StopwatchManager.WriteInformation
            (sWM
            , delegate(object name)
                {
                    writer.WriteStartElement("Section");
                    writer.WriteAttributeString("Name", name.ToString());
                    return null;
                }
            , delegate(object section,object name)
                {
                    writer.WriteEndElement();
                    return;
                }
            , delegate(object timer)
                {
                    writer.WriteStartElement("Timing");
                    return null;
                }
            , delegate(object timer, object name)
            {
                writer.WriteEndElement();
                return;
            }
            , delegate(string key, object v)
            {
                writer.WriteAttributeString(key, v.ToString());
            }
            );
        }

        private object lockObject = new object();

        public StopwatchManager(object identifier)
        {
            sharedStopwatches = new ExtendedDictionary<object, StopwatchExtended>();
            sharedStopwatches.SetDefaultFunction(delegate(object name) { return new StopwatchExtended(name); });
            sharedStopwatches.CacheCaculatedValue = true;

            children = new ExtendedDictionary<StopwatchExtended, IList<StopwatchExtended>>();
            children.SetDefaultFunction(delegate(StopwatchExtended sW1) { return new List<StopwatchExtended>(); });
            children.CacheCaculatedValue = true;
            stack = new Stack<StopwatchExtended>();

            topElement = new StopwatchExtended(identifier);
            stack.Push(topElement);
            topElement.Start();
        }

        public void StartSection(object identifier)
        {
            lock (lockObject)
            {
                StopwatchExtended current = stack.Peek();
                StopwatchExtended children_Current = new StopwatchExtended(identifier);
                // The new section becomes a child of whichever section is innermost now, so two
                // StartSection calls with no EndSection between them nest the second inside the
                // first.
                children[current].Add(children_Current);
                stack.Push(children_Current);

                children_Current.Start();
            }
        }

        public void EndSection()
        {
            lock (lockObject)
            {
                // Pops the innermost open section; with an empty stack, Stack.Pop throws
                // InvalidOperationException.
                StopwatchExtended current = stack.Pop();
                current.Stop();
            }
        }

        public void Close()
        {
            // Pops whatever is left; once every section has ended, this is the top stopwatch
            // started by the constructor.
            StopwatchExtended current = stack.Pop();
            current.Stop();
        }

        /// <summary>
        /// Returns a handle whose creation starts the named stopwatch and whose Dispose stops it,
        /// suited to a using block; repeated requests for one name share one stopwatch.
        /// </summary>
        public IDisposable StartSharedStopwatch(object name)
        {
            StopwatchExtended s;
            lock (sharedStopwatches)
            {
                s = sharedStopwatches[name];
            }
            return new SharedStopwatch(this, s);
        }



        /// <summary>
        /// Copies the stopwatches into a new list under the lock, so callers can enumerate the
        /// result while other threads add names.
        /// </summary>
        public IEnumerable<StopwatchExtended> GetSharedStopwatches()
        {
            lock (sharedStopwatches)
            {
                List<StopwatchExtended> retVal = new List<StopwatchExtended>();
                foreach (object key in sharedStopwatches.Keys)
                {
                    retVal.Add(sharedStopwatches[key]);
                }
                return retVal;
            }
        }

        /// <summary>
        /// Grafts another manager's whole tree under the current innermost section: its top
        /// stopwatch is added as a child, then its child lists are carried over recursively. A null
        /// manager is ignored.
        /// </summary>
        public void Add(StopwatchManager sWM)
        {
            if (sWM == null)
                return;
            lock (lockObject)
            {
                StopwatchExtended current = stack.Peek();
                StopwatchExtended children_Current = sWM.topElement;
                children[current].Add(children_Current);
                Add(children_Current, sWM);
            }
        }

        /// <summary>
        /// Walks the other manager's tree from parent downward, giving each node here the child
        /// list that manager holds for it.
        /// </summary>
        private void Add(StopwatchExtended parent, StopwatchManager sWM)
        {
            IList<StopwatchExtended> subList = sWM.children[parent];
            children[parent] = subList;
            foreach (StopwatchExtended subParent in subList)
            {
                Add(subParent, sWM);
            }
        }

        /// <summary>
        /// Builds a new forest view on each read, with the top stopwatch as the single root and
        /// child nodes taken from the children dictionary.
        /// </summary>
        public IForest<StopwatchExtended> StopWatchForest
        {
            get
            {
                return new FunctorBasedForest<StopwatchExtended>(new Functor<IEnumerable<StopwatchExtended>>(delegate
                { 
                    return new OneValueEnumerable<StopwatchExtended>(topElement); 
                }))
                {
                    ChildNodesFunctor = new Functor<StopwatchExtended, IEnumerable<StopwatchExtended>>(children.Apply)
                };
            }
        }

        /// <summary>
        /// Starts the stopwatch on construction and stops it on Dispose.
        /// </summary>
        private class SharedStopwatch : IDisposable
        {
            private StopwatchManager stopwatchManager;
            private StopwatchExtended stopwatch;

            public SharedStopwatch(StopwatchManager sWM, StopwatchExtended sW)
            {
                stopwatchManager = sWM;
                stopwatch = sW;
                sW.Start();
            }
            public void Dispose()
            {
                stopwatch.Stop();
            }
        }
    }
}
