using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Misc;

namespace torneTec.Common.Foundation.BasicDataStructures.SignalChain
{
    /// <summary>
    /// The Changed event of DecoratorSignalChain: changes of the decorated chain are passed on
    /// while someone listens.
    /// </summary>
    public partial class DecoratorSignalChain<T>
    {
        public event VoidFunctor<ISignalChain<T>, SignalChainChangedEventArgs<T>> Changed
        {
            add { m_Changed.Event += value; }
            remove { m_Changed.Event -= value; }
        }

        /// <summary>
        /// Detaches from the old chain before the new one is decorated; listeners stay subscribed.
        /// </summary>
        private void SetDecorated(ISignalChain<T> value)
        {
            m_Changed.ClearConnectionFunctors();
            m_Decorated = value;
            if (value != null)
            {
                m_Changed.SetConnectFunctors(delegate(object o) { value.Changed += RaiseEvent; },
                                             delegate(object o) { value.Changed -= RaiseEvent; });
            }
        }
    }
}
