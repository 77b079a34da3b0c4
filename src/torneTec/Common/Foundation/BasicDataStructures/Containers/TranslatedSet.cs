using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Misc;

namespace torneTec.Common.Foundation.BasicDataStructures.Containers
{
    /// <summary>
    /// Shows a set of R as a set of T, translating elements in both directions; reading and writing
    /// may go to different underlying sets.
    /// </summary>
    public class TranslatedSet<T, R> : SetBase<T>
    {
        #region construction and disposal stuff

        public TranslatedSet(FunctorO<R, T, bool> convertTo, Functor<R, T> convertFrom, Set<R> baseSet)
            : this(convertTo, convertFrom, baseSet, baseSet)
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="convertTo">Übersetzt ein Objekt vom Typ T in ein Objekt vom Typ R
        /// und gibt false zurück, falls keine Übersetzung möglich ist.</param>
        /// <param name="convertFrom">Übersetzt ein Objekt vom Typ R in ein Objekt vom Typ T.</param>
        /// <param name="baseReadSet">ReadSet aus dem die Elemente stammen.</param>
        /// <param name="baseChangeSet">ChangeSet in das Objekte abgelegt werden bzw. aus dem sie gelöscht werden. Darf null sein.</param>
        public TranslatedSet(FunctorO<R, T, bool> convertTo, Functor<R, T> convertFrom, IReadSet<R> baseReadSet, IChangeSet<R> baseChangeSet )
        {
            this.convertTo = convertTo;
            this.convertFrom = convertFrom;
            this.baseReadSet = baseReadSet;
            this.baseChangeSet = baseChangeSet;
            // The change event is tied to the base set only while someone listens, so this view
            // keeps no subscription when unused.
            if( baseReadSet != null )
            {
                ChangedWrapper.ConnectFunctor = obj => baseReadSet.Changed += BaseReadSetEventHandler;
                ChangedWrapper.UnConnectFunctor = obj => baseReadSet.Changed -= BaseReadSetEventHandler;
            }
        }
        #endregion
        private FunctorO<R, T, bool> convertTo;
        private Functor<R, T> convertFrom;

        /// <summary>
        /// Das Set aus dem die Werte stammen. Jede Zugehörigkeitsauskunft wird mit Hilfe von convertTo
        /// übersetzt und dann an dieses Set weitergeleitet.
        /// </summary>
        private IReadSet<R> baseReadSet;
        /// <summary>
        /// Das ChangeSet in das Objekte abgelegt bzw. aus dem diese gelöscht werden
        /// </summary>
        private IChangeSet<R> baseChangeSet;

        /// <summary>
        /// Any base change is forwarded without details, since the R items are not translated into
        /// T here.
        /// </summary>
        private void BaseReadSetEventHandler(IReadSet<R> rS, ReadSetChangedEventArgs<R> e)
        {
            RaiseEvent(null);
        }
        #region IRWSetImplementation<T> Members

        /// <summary>
        /// Uses the base count directly, so it is correct only if convertFrom maps distinct R
        /// values to distinct T values.
        /// </summary>
        public override long Count
        {
            get
            {
                if( baseReadSet == null )
                    return 0;
                else
                    return baseReadSet.Count;
            }
        }

        public override bool IsIn(T t)
        {
            IReadSet<R> baseSet = this.baseReadSet;
            R r;
            // Items that cannot be translated are never members.
            if( baseSet == null || !convertTo(out r, t) )
                return false;
            return baseSet.IsIn(r);
        }

        public override IEnumerator<T> GetEnumerator()
        {
            IReadSet<R> baseSet = this.baseReadSet;
            if( baseSet != null )
                foreach( R r in baseSet )
                    yield return convertFrom(r);
        }

        public override void ForceAdd(T t)
        {
            IChangeSet<R> baseSet = baseChangeSet;
            R r;
            // Items that cannot be translated are silently dropped.
            if( baseSet != null && convertTo(out r, t) )
                baseSet.Add(r);
        }

        public override void ClearHelper()
        {
            IChangeSet<R> baseSet = baseChangeSet;
            if( baseSet != null )
                baseSet.Clear();
        }

        public override bool AddHelper(T t)
        {
            IChangeSet<R> baseSet = baseChangeSet;
            R r;
            if( baseSet != null && convertTo(out r, t) )
                baseSet.Add(r);
            // Always reports success, even when nothing was added or the item was already present.
            return true;
        }

        public override bool RemoveHelper(T t)
        {
            IChangeSet<R> baseSet = baseChangeSet;
            R r;
            if( baseSet != null && convertTo(out r, t) )
                baseSet.Remove(r);
            // Always reports success, even when nothing was removed.
            return true;
        }

        #endregion
    }
}
