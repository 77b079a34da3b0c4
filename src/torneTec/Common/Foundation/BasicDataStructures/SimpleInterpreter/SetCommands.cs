/*
 * Registers two XML-driven interpreter commands for sets of T: one builds a new set and one
 * changes an existing one. Each handler walks the command node's children, sorts them by role into
 * the pieces it needs, and only then builds or changes the set, so the order of children in the
 * XML does not decide the order of operations. Values, enumerables, comparers and sets are read
 * through the generic command base's helpers.
 */
using System.Collections.Generic;
using System.Xml;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Containers;

namespace torneTec.Common.Foundation.BasicDataStructures.SimpleInterpreter
{
    /// <summary>
    /// Summary description for SetCommands.
    /// </summary>
    public class SetCommands<T> : SimpleInterpreterGenericCommandBase<T>
    {
        /// <summary>
        /// Builds a command object, gives it the name translator, and registers both commands on
        /// the interpreter in one call.
        /// </summary>
        public static void AddCommands(string dynEnv, SimpleInterpreter sI,
            Functor<string, string> nameTranslatorFunctor)
        {
            SetCommands<T> c = new SetCommands<T>(dynEnv, sI);
            c.NameTranslator = nameTranslatorFunctor;
            c.AddCommands();
        }

        public SetCommands(string dynEnv, SimpleInterpreter sI)
            : base(dynEnv, sI)
        {
        }

        public void AddCommands()
        {
            AddCommand("CreateSet", new Functor<XmlNode, object>(InterpretCreateSet));
            AddCommand("ManipulateSet", new Functor<XmlNode, object>(InterpretManipulateSet));
        }

        /// <summary>
        /// Children with roles other than EqualityComparer, Element or Elements, or with no role,
        /// are ignored; with several EqualityComparer children the last wins.
        /// </summary>
        public object InterpretCreateSet(XmlNode node)
        {
            IEqualityComparer<T> eQ = null;
            List<T> tL = new List<T>();
            List<IEnumerable<T>> eNs = new List<IEnumerable<T>>();

            foreach (XmlNode child in node.ChildNodes)
            {
                string role;

                if ((role = GetRole(child)) != null)
                {
                    switch (role)
                    {
                        case "EqualityComparer":
                            eQ = GetIEqualityComparer(child);
                            break;
                        case "Element":
                            tL.Add(GetTypedValue(child));
                            break;
                        case "Elements":
                            IEnumerable<T> eN = GetIEnumerable(child);
                            if (eN != null)
                                eNs.Add(eN);
                            break;
                    }
                }
            }

            // Single elements are added before the enumerables, each enumerable in document order.
            Set<T> s = new Set<T>(eQ);
            s.Add(tL);
            foreach (IEnumerable<T> eN in eNs)
                s.Add(eN);

            return s;
        }

        private void Manipulate(VoidFunctor<IEnumerable<T>> f, IEnumerable<IEnumerable<T>> eN)
        {
            foreach (IEnumerable<T> t in eN)
            {
                // Null enumerables, e.g. from an Add child whose value read as null, are skipped
                // instead of passed to the set.
                if (t != null)
                    f(t);
            }
        }

        public object InterpretManipulateSet(XmlNode node)
        {
            // The Clear attribute is the default; a Clear child overrides it, the last one
            // winning.
            bool c = GetBoolAttribute(node, "Clear", false);
            IChangeSet<T> s = null;

            List<IEnumerable<T>> tAdd = new List<IEnumerable<T>>();
            List<T> tAddElm = new List<T>();
            List<IEnumerable<T>> tTgl = new List<IEnumerable<T>>();
            List<T> tTglElm = new List<T>();
            List<IEnumerable<T>> tRmv = new List<IEnumerable<T>>();
            List<T> tRmvElm = new List<T>();

            foreach (XmlNode n in node.ChildNodes)
            {
                switch (GetRole(n))
                {
                    case "Set":
                        s = GetIChangeSet(n);
                        break;
                    case "Clear":
                        c = GetBool(n);
                        break;
                    case "Add":
                        tAdd.Add(GetIEnumerable(n));
                        break;
                    case "Remove":
                        tRmv.Add(GetIEnumerable(n));
                        break;
                    case "Toggle":
                        tTgl.Add(GetIEnumerable(n));
                        break;
                    case "AddElement":
                        tAddElm.Add(GetTypedValue(n));
                        break;
                    case "RemoveElement":
                        tRmvElm.Add(GetTypedValue(n));
                        break;
                    case "ToggleElement":
                        tTglElm.Add(GetTypedValue(n));
                        break;
                }
            }

            // Clear, adds, removes and toggles run in that fixed order inside one transaction, so
            // an element both added and removed ends removed, and an element toggled after being
            // added is removed again.
            s.BeginTransaction(false);
            
            try
            {
                if (c)
                    s.Clear();

                Manipulate(s.Add, tAdd);
                s.Add(tAddElm);

                Manipulate(s.Remove, tRmv);
                s.Remove(tRmvElm);

                Manipulate(s.Toggle, tTgl);
                s.Toggle(tTglElm);
            }
            finally
            {
                // Ends the transaction even if a change throws, so the set is not left inside an
                // open transaction.
                s.EndTransaction();
            }
            return s;
        }
    }
}
