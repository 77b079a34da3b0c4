using System.Collections;
using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.FundamentalTypes;
using torneTec.Common.Foundation.BasicDataStructures.Misc;

namespace torneTec.Common.Foundation.BasicDataStructures.ReadSet
{
    /// <summary>
    /// This is a default implementation of the IReadSet<T> interface.
    /// Instead of maintaining a linear list of objects, the ReadSet determines containment of an object
    /// through the IsIn predicate. However, the caveat is to ensure that the set is countable.
    /// </summary>
    /// <typeparam name="T">The type of object that can be retained.</typeparam>
    public abstract class BasicReadSet<T> : DisposableBase, IReadSet<T>
    {
        /// <summary>
        /// Public so subclasses and callers can raise or inspect the Changed event; the Changed
        /// accessors below add and remove handlers through this wrapper.
        /// </summary>
        public EventWrapper<IReadSet<T>, ReadSetChangedEventArgs<T>> ChangedWrapper;

        /// <summary>
        /// Constructs a ReadSet.
        /// </summary>
        public BasicReadSet()
        {
            ChangedWrapper = new EventWrapper<IReadSet<T>, ReadSetChangedEventArgs<T>>();
        }


        #region IFunction<T,bool> implementation

        /// <summary>
        /// Must be finite: enumeration and Count are how callers walk the set, so a subclass must
        /// keep its predicate countable.
        /// </summary>
        public abstract long Count { get; }
        public abstract bool IsIn(T t);

        /// <summary>
        /// Default is the exact complement of IsIn; an override must keep IsNotIn(t) == !IsIn(t) or
        /// the relation methods disagree with it.
        /// </summary>
        public virtual bool IsNotIn(T t)
        {
            return !IsIn(t);
        }

        /// <summary>
        /// Determines if the given element is in the ReadSet.
        /// </summary>
        /// <param name="t">The element to check.</param>
        /// <returns>True, if the given element is in the ReadSet; false otherwise.</returns>
        public virtual bool Apply(T t)
        {
            return IsIn(t);
        }

        /// <summary>
        /// Applies the ReadSet to a sequence of elements.
        /// </summary>
        /// <param name="eN">A sequence of elements.</param>
        /// <returns>
        /// The sequence of booleans, each representing the predicate value of the corresponding element
        /// of the sequence eN.
        /// </returns>
        public virtual IEnumerable<bool> Apply(IEnumerable<T> eN)
        {
            // Lazy: nothing is evaluated until the result is enumerated, so membership is read at
            // enumeration time, not call time.
            foreach (T t in eN)
            {
                yield return Apply(t);
            }
        }
        #endregion

        #region IRelation<T, bool> implementation

        /// <summary>
        /// Returns whether the element t is associated to the boolean value t2.
        /// </summary>
        /// <param name="t1">The element to check.</param>
        /// <param name="t2">The boolean value to check.</param>
        /// <returns>
        /// Bool3.True if t1 is contained in the ReadSet and t2 is true, or t1 is not contained in the ReadSet and t2 is false.
        /// Bool3.False if t1 is contained in the ReadSet and t2 is false, or t1 is not contained in the ReadSet and t2 is true.
        /// </returns>
        public virtual Bool3 IsIn(T t1, bool t2)
        {
            // The set viewed as a relation pairs each element with exactly one boolean, so this
            // only ever yields True or False, never Unknown. Example: t in the set with t2 false
            // gives False.
            return new Bool3(Apply(t1) == t2);
        }


        /// <summary>
        /// Returns whether the pair v is in the association set of the readset.
        /// </summary>
        /// <param name="v">The Pair to check.</param>
        /// <returns>
        /// Bool3.True if t1 is contained in the ReadSet and t2 is true, or t1 is not contained in the ReadSet and t2 is false.
        /// Bool3.False if t1 is contained in the ReadSet and t2 is false, or t1 is not contained in the ReadSet and t2 is true.
        /// </returns>
        public virtual Bool3 IsIn(Pair<T, bool> v)
        {
            return IsIn(v.First, v.Second);
        }


        /// <summary>
        /// Returns an enumeration of generalized booleans.
        /// Element i of the result is the generalized boolean value of the association of the ith element of 
        /// the input enumeration.
        /// 
        /// The generalized boolean values may be anything from True, False or Unknown.
        /// </summary>
        /// <param name="eN">An arbitrary enumeration of Pairs of <T>, <bool>.</param>
        /// <returns>
        /// An enumeration of generalized booleans for each of the Pairs of <T>, <bool>.
        /// </returns>
        public virtual IEnumerable<Bool3> IsIn(IEnumerable<Pair<T, bool>> eN)
        {
            // Lazy like Apply(IEnumerable); each pair is checked when reached during enumeration.
            foreach (Pair<T, bool> p in eN)
            {
                yield return IsIn(p.First, p.Second);
            }
        }
        #endregion

        #region IRelation<T, bool> implementation

        /// <summary>
        /// Returns the domain of the ReadSet.
        /// </summary>
        public virtual IEnumerable<T> PreSet
        {
            get
            {
                // The domain is taken to be the set's own members, so enumerating PreSet
                // enumerates the set.
                return this;
            }
        }

        /// <summary>
        /// Returns the co-domain of the ReadSet.
        /// </summary>
        public virtual IEnumerable<bool> PostSet
        {
            get
            {
                // Returns null rather than an empty sequence; callers must check for null before
                // enumerating.
                return null;
            }
        }

        /// <summary>
        /// Returns the associations of a given element.
        /// </summary>
        /// <param name="t">The element for which the association should be determined.</param>
        /// <returns>
        /// An enumeration of booleans for the element t.
        /// </returns>
        public virtual IEnumerable<bool> GetRelatedForward(T t)
        {
            // Yields exactly one value per element, since membership is a function.
            yield return IsIn(t);
        }

        /// <summary>
        /// Returns reverse associations of a given co-domain elements.
        /// </summary>
        /// <param name="t">The element of the conodmain for which the association should be determined.</param>
        /// <returns>
        /// An enumeration of elements of the domain for the boolean t.
        /// </returns>
        public virtual IEnumerable<T> GetRelatedBackward(bool t)
        {
            // Only true maps back to the members; for false this returns null, not the complement,
            // because the non-members are not enumerable.
            return (t == true) ? this : null;
        }

        #endregion        

        public event VoidFunctor<IReadSet<T>, ReadSetChangedEventArgs<T>> Changed
        {
            add
            {
                ChangedWrapper.Event += value;
            }
            remove
            {
                ChangedWrapper.Event -= value;
            }
        }

        #region IEnumerable<T> Members

        public abstract IEnumerator<T> GetEnumerator();

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion

        /// <summary>
        /// Raises a ReadSet changed event to let interested parties know that the ReadSet has changed.
        /// </summary>
        /// <param name="e">The arguments to the event.</param>
        public void RaiseEvent(ReadSetChangedEventArgs<T> e)
        {
            // The set itself is passed as sender, so handlers get the IReadSet rather than the
            // wrapper.
            ChangedWrapper.RaiseEvent(this, e);
        }
    }
}
