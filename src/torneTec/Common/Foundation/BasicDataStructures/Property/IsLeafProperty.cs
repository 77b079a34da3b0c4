/*
 * Reports for each node whether a forest treats it as a leaf, optionally inverted, and can pass
 * forest changes on as property change events.
 */
namespace torneTec.Common.Foundation.BasicDataStructures.Property
{
    using BasicDataStructureInterfaces;
    using BasicDataStructures.Containers;

    public class IsLeafProperty<T>
        : SimpleProperty<T, bool>
    {
        private IForest<T> m_Forest;
        public IForest<T> Forest { get { return m_Forest; } private set { m_Forest = value; } }

        private bool m_Invert;
        public bool Invert { get { return m_Invert; } set { m_Invert = value; } }

        public IsLeafProperty(IForest<T> f)
        {
            Forest = f;
            SetGetterFunction(new Functor<T, bool>(Apply));
        }

        public void ForestEventHandler(object sender, ForestChangedEventArgs<T> e)
        {
            SimplePropertyChangedEventArgs<T, bool> ev = new SimplePropertyChangedEventArgs<T, bool>();
            ev.SetAdditionalInformationChanged(new ExtendedDictionary<string, bool>());
            // When no forest event args are given, the event is raised without setting the changed
            // flag.
            if (e != null)
            {
                ev.SetChanged(e.ChildrenChanged);
            }
            RaiseEvent( ev);
        }

        public bool Apply(T t)
        {
            // Exclusive or with Invert: a leaf gives true normally and false when Invert is set.
            return Forest.IsLeaf(t)^Invert  ;
        }


        public override void Dispose()
        {
            Forest = null;

            base.Dispose();
        }
    }
}
