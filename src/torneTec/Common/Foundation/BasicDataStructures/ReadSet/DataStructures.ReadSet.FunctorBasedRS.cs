using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures;
using torneTec.Common.Foundation.BasicDataStructures.Containers;
using torneTec.Common.Foundation.BasicDataStructures.SingleLinkedCollections;

namespace torneTec.Common.Foundation.BasicDataStructures.ReadSet {
    /// <summary>
    /// Realizes a ReadSet by implementing the counting, containment and enumeration
    /// functionalities by given functors.
    /// </summary>
    public class FunctorBasedReadSet<T>: BasicReadSet<T> {
        /// <summary>
        /// Count, containment and enumeration are independent functors, so keeping them consistent
        /// with each other is up to the caller.
        /// </summary>
        private Functor<long> m_CountFunctor;
        private Functor<IEnumerator<T> > m_ElementsFunctor;
        private Functor<T,bool> m_IsInFunctor;

        public FunctorBasedReadSet(Functor<long> countFunctor, 
          Functor<IEnumerator<T> > elementsFunctor, 
          Functor<T,bool> isInFunctor) {
            m_CountFunctor		= countFunctor;
            m_ElementsFunctor	= elementsFunctor;
            m_IsInFunctor		= isInFunctor;
        }

        #region IReadSet-Members
        public override long Count {
            get {
                // The count is recomputed on every access.
                return m_CountFunctor.Invoke();
            }
        }

        public override bool IsIn(T t) {
            return m_IsInFunctor.Invoke(t);
        }

        public override IEnumerator<T> GetEnumerator() {
            return m_ElementsFunctor.Invoke();
        }

        #endregion // IReadSet-Members
    }

    /// <summary>
    /// Provides a readset that converts the elements using fromConverter before 
    /// checking whether a element is contained. Moreover, the enumeration is
    /// done via the elements used in the base set. <b>Important:</b>: Several
    /// conversion do not provide an inverse mapping. Therefore, for a valid bijective
    /// conversion, containment does not necessarily imply occurence during enumeration.
    /// On the other hand, elements that are obtained via enumeration are guaranteed to
    /// be in the readset. This does not imply two correctly implemented conversion
    /// readsets having the same base set deliver the same elements. It depends if
    /// fromConverter inverts the mapping of toConverter.<p/>
    /// Containment check is done
    /// by convertinf the element and checking if it is contained in the BaseSet.<p/>
    /// </summary>
    public class ConversionReadSet<T,R>: BasicReadSet<T> {
        private FunctorO<T,R,bool> toConverter;
        private FunctorO<R,T,bool> fromConverter;
        private IReadSet<R> baseSet;

        /// <summary>
        /// Base set changes are forwarded with null arguments, since the element details are in
        /// terms of R, not T.
        /// </summary>
        private void RaiseTranslatedEvent(IReadSet<R> rS, ReadSetChangedEventArgs<R> eA) { 
            RaiseEvent(null);
        }

        public IReadSet<R> BaseSet {
            get { 
                return baseSet;
            }
            set { 
                baseSet = value;
            }
        }

        public FunctorO<T,R,bool> ToConverter {
            get { 
                return toConverter;
            }
            set { 
                toConverter = value;
            }
        }

        public FunctorO<R,T,bool> FromConverter {
            get { 
                return fromConverter;
            }
            set { 
                fromConverter = value;
            }
        }

        public ConversionReadSet(IReadSet<R> baseSet, 
          FunctorO<T,R,bool> toConverter, 
          FunctorO<R,T,bool> fromConverter) { 
            this.toConverter   = toConverter;
            this.fromConverter = fromConverter;
            this.baseSet       = baseSet;
            // The base set is read through the property at connect and unconnect time. If BaseSet
            // is replaced while connected, the unsubscribe goes to the new set and the old
            // subscription remains.
            ChangedWrapper.ConnectFunctor = delegate { 
                BaseSet.Changed += RaiseTranslatedEvent;
            };
            ChangedWrapper.UnConnectFunctor = delegate {
                BaseSet.Changed -= RaiseTranslatedEvent;
            };
       }

        #region IReadSet Members

        /// <summary>
        /// This is the base set count, even when toConverter rejects elements, so it can exceed the
        /// number actually enumerated.
        /// </summary>
        public override long Count {
            get { 
                return BaseSet.Count;
            }
        }

        public override bool IsIn(T t) {
            R tR;
            // A value that fromConverter rejects is reported as not contained, without the base
            // set being consulted.
            if (!fromConverter.Invoke(out tR, t))
                return false;
            return BaseSet.IsIn(tR);
        }
        #endregion

        #region IEnumerable<T> Members

        /// <summary>
        /// Lazy, so the base set is read on each enumeration. Elements that toConverter rejects are
        /// skipped without notice.
        /// </summary>
        public override IEnumerator<T> GetEnumerator() {
            foreach (R r in BaseSet) { 
                T t;
                if (toConverter.Invoke(out t, r))
                    yield return t;
            }
        }
        #endregion

    }
}
