/*
 * Presents a filtered view of another levelled forest: top nodes and children are read from the
 * wrapped forest and kept only where the filter accepts the pair of level and node, top nodes
 * being level 0 and children one level below their parent. The filter comes either from a plain
 * functor or from the getter function of a property, and a missing filter accepts everything.
 * Changing the forest or the filter raises a change event with null.
 */
#region Using directives

using System.Collections.Generic;

using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures;
using torneTec.Common.Foundation.BasicDataStructures.Containers;
using torneTec.Common.Foundation.FundamentalTypes;
using torneTec.Common.Foundation.BasicDataStructures.Misc;

#endregion

namespace torneTec.Common.Foundation.BasicDataStructures.LevelledForest
{
    public partial class FilteredLevelledForest<T> : BasicLevelledForest<T>
    {
        private ILevelledForest<T> forest;
        private IProperty<Pair<int, T>, bool> filterProperty;
        /// <summary>
        /// The test actually run; always non-null once SetFilterPrivate has run, since null becomes
        /// accept-all.
        /// </summary>
        private Functor<Pair<int, T>, bool> filterFunctor;

        private void PropertyEventHandler(
            object sender, PropertyChangedEventArgs<Pair<int, T>, bool> eA)
        {
            this.RaiseEvent(null);
        }

        /// <summary>
        /// Null filter becomes an accept-all functor so FilterEnumerable never invokes null.
        /// </summary>
        private void SetFilterPrivate(Functor<Pair<int, T>, bool> filter)
        {
            if (filter == null)
                filter = (param0 => { return true; });

            filterFunctor = filter;
        }

        private void SetFilterPrivate(IProperty<Pair<int, T>, bool> fP)
        {
            // Disconnects the wrapper before the property is swapped, then takes the property's
            // getter as the filter; a null property or getter gives accept-all.
            ChangedWrapper.Disconnect();
            DisposableBase.ReplaceAndReferenceCount(ref filterProperty, fP);

            Functor<Pair<int, T>, bool> f = null;
            if (fP != null)
            {
                IFunction<Pair<int, T>, bool> gF = fP.GetterFunction;
                if (gF != null)
                    f = gF.Apply;
            }

            SetFilterPrivate(f);
        }

        public ILevelledForest<T> Forest
        {
            get
            {
                return forest;
            }
            set
            {
                // Same disconnect-then-replace order as for the filter property, followed by a
                // change event since every node may now differ.
                ChangedWrapper.Disconnect();
                DisposableBase.ReplaceAndReferenceCount(ref forest, value);
                this.RaiseEvent(null);
            }
        }

        /// <summary>
        /// Reads filterFunctor per item while iterating, so a filter change during an iteration
        /// applies to the items not yet reached.
        /// </summary>
        private IEnumerable<T> FilterEnumerable(IEnumerable<T> eN, int level)
        {
            foreach (T l in eN)
            {
                if (this.filterFunctor.Invoke(new Pair<int, T>(level, l)))
                    yield return l;
            }
        }

        public void SetFilter(IProperty<Pair<int, T>, bool> fP)
        {
            SetFilterPrivate(fP);
            this.RaiseEvent(null);
        }

        public void SetFilter(Functor<Pair<int, T>, bool> filter)
        {
            // Clears any filter property first, releasing it and setting accept-all, then installs
            // the functor over that default.
            SetFilterPrivate((IProperty<Pair<int, T>, bool>)null);
            SetFilterPrivate(filter);
            this.RaiseEvent(null);
        }

        public FilteredLevelledForest(ILevelledForest<T> forest, IProperty<Pair<int, T>, bool> filterProperty)
            : base()
        {
            // Connect functors go in before Forest and SetFilter run, as both setters disconnect
            // the wrapper.
            ChangedWrapper.ConnectFunctor = new VoidFunctor<object>(Connect);
            ChangedWrapper.UnConnectFunctor = new VoidFunctor<object>(UnConnect);

            this.Forest = forest;
            SetFilter(filterProperty);
        }

        public override IEnumerable<T> TopNodes
        {
            get
            {
                return FilterEnumerable(Forest.TopNodes, 0);
            }
            set { throw new System.NotImplementedException(); }
        }

        public override IEnumerable<T> Children(int level, T t)
        {
            // Children sit one level below their parent, so the filter sees level+1 for them.
            return FilterEnumerable(Forest.Children(level, t), level + 1);
        }
    }
}
