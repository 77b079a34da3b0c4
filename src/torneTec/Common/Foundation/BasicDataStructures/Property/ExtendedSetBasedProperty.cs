/*
 * Maps each input through a functor to a key and returns one of two configured results, depending
 * on whether that key is in a read-only set. Every setter raises a change event. The property also
 * listens to the set's Changed event, so changes to set membership reach listeners too. The
 * constructor fills the fields through the setters and then installs Apply as the getter.
 */
using torneTec.Common.Foundation.BasicDataStructureInterfaces; 

namespace torneTec.Common.Foundation.BasicDataStructures.Property {
    /// <summary>This property uses a Set to decide, if the value is in this set or not.
    /// In case it is in value 1 is returned, in case it is not, value 2 is returned.
    /// </summary>
    public class ExtendedSetBasedProperty<T, M, R> : SimpleProperty<T, R> {

        private Functor<T, M> m_Functor = null;
        private IReadSet<M> m_Set = null;
        private R m_InSetValue;
        private R m_NotInSetValue;

        public Functor<T, M> Functor {
	        get {
		        return m_Functor;
	        }
	        set {
		        m_Functor = value;
		        RaiseEvent(null);
	        }
        }

        public IReadSet<M> Set {
	        get {
		        return m_Set;
	        }
	        set {
		        // Detach from the old set before replacing it, so later changes to that set no
		        // longer raise events on this property.
		        if (m_Set != null)
			        m_Set.Changed -= SetChangedEventHandler;
		        Misc.DisposableBase.ReplaceAndReferenceCount(ref m_Set, value);
		        if (m_Set != null)
			        m_Set.Changed += SetChangedEventHandler;
		        RaiseEvent(null);
	        }
        }

        public R InSetValue {
	        get {
		        return m_InSetValue;
	        }
	        set {
		        m_InSetValue = value;
		        RaiseEvent(null);
	        }
        }

        public R NotInSetValue {
	        get {
		        return m_NotInSetValue;
	        }
	        set {
		        m_NotInSetValue = value;
		        RaiseEvent(null);
	        }
        }

        private void SetChangedEventHandler(IReadSet<M> rS, ReadSetChangedEventArgs<M> eA) {
	        RaiseEvent(null);
        }

        public ExtendedSetBasedProperty(Functor<T, M> f, IReadSet<M> set, R inSetValue, R notInSetValue) {
	        this.Functor = f;
	        Set = set;
	        InSetValue = inSetValue;
	        NotInSetValue = notInSetValue;

	        SetGetterFunction(new Functor<T, R>(Apply));
        }

        public R Apply(T t) {
            // A null set makes every input yield NotInSetValue, and the functor is only invoked
            // when a set exists. Example: with the set {4, 8}, a functor x -> 2x and input 2, the
            // key 4 is found and InSetValue is returned.
            if (m_Set != null && m_Set.IsIn(this.Functor.Invoke(t))) {
		        return m_InSetValue;
	        }
	        return m_NotInSetValue;
        }

        public override void Dispose() {
            this.Functor = null;
	        // Assigning null through the Set setter also unsubscribes SetChangedEventHandler from
	        // the current set.
	        Set = null;
	        InSetValue = default(R);
	        NotInSetValue = default(R);

	        base.Dispose();
        }
    }
} // namespace torneTec.Common.Foundation.BasicDataStructures.Property
