/*
 * Shows a levelled forest, whose children depend on a node's depth, as an ordinary forest of R
 * values that each pack a depth and a node. Top nodes are encoded at level 0, and Children decodes
 * its argument, asks the levelled forest for that level's children and encodes them one level
 * deeper. Every change in the levelled forest is forwarded as an event with null arguments.
 */
using System.Collections.Generic;
using System.Collections;
using torneTec.Common.Foundation.BasicDataStructures.Misc;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.Base;
using torneTec.Common.Foundation.FundamentalTypes;
using torneTec.Common.Foundation.TraceSourceClasses;

namespace torneTec.Common.Foundation.BasicDataStructures.Forest
{
    public class LevelledForestForest<T, R> : BasicForest<R>
    {
        public static Pair<int, T> DefaultEncode(int level, T v)
        {
            return new Pair<int, T>(level, v);
        }

        /// <summary>
        /// Inverse of DefaultEncode: returns the level and passes the node out.
        /// </summary>
        public static int DefaultDecode(out T v, Pair<int, T> p)
        {
            v = p.Second;
            return p.First;
        }

        public LevelledForestForest(ILevelledForest<T> levelledForest,
                                    Functor<int, T, R> encodeFunctor,
                                    FunctorO<T, R, int> decodeFunctor) :
            base(() => { },
                 () => { })
        {
            this.levelledForest = levelledForest;
            this.encodeFunctor = encodeFunctor;
            this.decodeFunctor = decodeFunctor;
            ChangedWrapper.ConnectFunctor = o => 
            {
                Trace.OverrideOrUpdateTraceSourceLevel(TraceClass);
                levelledForest.Changed += LevelledForestEventHandler; 
            };
            ChangedWrapper.UnConnectFunctor = o => { levelledForest.Changed -= LevelledForestEventHandler; };
        }

        private ILevelledForest<T> levelledForest;

        private Functor<int, T, R> encodeFunctor;

        private FunctorO<T, R, int> decodeFunctor;

        private void LevelledForestEventHandler(ILevelledForest<T> sender, LevelledForestChangedEventArgs<T> e)
        {
            // Null arguments carry no detail; AsyncCacheForest's handler, for one, treats them as
            // changed top nodes and clears its whole child cache.
            RaiseEvent(null);
        }

        public override IEnumerable<R> TopNodes
        {
            get
            {
                // Lazy: the levelled forest is read when the sequence is enumerated, not when the
                // property is read.
                foreach (T node in levelledForest.TopNodes)
                {
                    yield return encodeFunctor(0, node);
                }
            }
            set
            {
                base.TopNodes = value;
            }
        }

        public override IEnumerable<R> Children(R r)
        {
            T t;
            int level = decodeFunctor(out t, r);
            IEnumerable<T> children = levelledForest.Children(level, t);
            // E.g. an r that decodes to (2, x) yields the level-2 children of x, each encoded with
            // level 3.
            int nextLevel = level + 1;
            foreach (T child in children)
            {
                yield return encodeFunctor(nextLevel, child);
            }
        }

        /// <summary>
        /// Drops the references and disposes ChangedWrapper, so a later TopNodes or Children
        /// enumeration throws.
        /// </summary>
        public override void Dispose()
        {
            levelledForest = null;
            encodeFunctor = null;
            decodeFunctor = null;
            ChangedWrapper.Dispose();
        }
    }
}
