/*
 * Adds typed access for commands that work on elements of type T. Each Get* method interprets the
 * node via GetValue and hands the result to the matching overridable ConvertTo* method.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;

using torneTec.Common.Foundation.BasicDataStructureInterfaces;


namespace torneTec.Common.Foundation.BasicDataStructures.SimpleInterpreter
{
    public abstract class SimpleInterpreterGenericCommandBase<T> : SimpleInterpreterCommandBase
    {
        public SimpleInterpreterGenericCommandBase(string dynEnv, SimpleInterpreter sI)
            : base(dynEnv, sI)
        {

        }

        #region Tree access

        /// <summary>
        /// Uses as, so a value of another type yields null rather than an error; the comparer and
        /// read-set conversions behave the same way.
        /// </summary>
        public virtual IChangeSet<T> ConvertToIChangeSet(XmlNode node, object o)
        {
            return o as IChangeSet<T>;
        }
        public virtual IEnumerable<T> ConvertToIEnumerable(XmlNode node, object o)
        {
            return SimpleInterpreter.ConvertToIEnumerable<T>(node, o);

        }
        public virtual IEqualityComparer<T> ConvertToIEqualityComparer(XmlNode node, object o)
        {
            return o as IEqualityComparer<T>;
        }
        public virtual IForest<T> ConvertToIForest(XmlNode node, object o)
        {
            return SimpleInterpreter.ConvertToIForest<T>(node, o);
        }
        public virtual IReadSet<T> ConvertToIReadSet(XmlNode node, object o)
        {
            return o as IReadSet<T>;
        }
        /// <summary>
        /// Unlike the other conversions this is a cast, so a mismatched value throws, and null
        /// throws when T is a value type.
        /// </summary>
        public virtual T ConvertToTypedValue(XmlNode node, object o)
        {
            return (T)o;
        }
        public virtual IChangeSet<T> GetIChangeSet(XmlNode node)
        {
            object o = GetValue(node);
            return ConvertToIChangeSet(node, o);
        }
        public virtual IEnumerable<T> GetIEnumerable(XmlNode node)
        {
            object o = GetValue(node);
            return ConvertToIEnumerable(node, o);
        }
        public virtual IEqualityComparer<T> GetIEqualityComparer(XmlNode node)
        {
            object o = GetValue(node);
            return ConvertToIEqualityComparer(node, o);
        }
        public virtual IForest<T> GetIForest(XmlNode node)
        {
            object o = GetValue(node);
            return ConvertToIForest(node, o);
        }
        public virtual IReadSet<T> GetIReadSet(XmlNode node)
        {
            object o = GetValue(node);
            return ConvertToIReadSet(node, o);
        }
        /// <summary>
        /// For example, with T as int and a node that evaluates to a boxed 3, this returns 3, while
        /// a node that yields a string throws.
        /// </summary>
        public virtual T GetTypedValue(XmlNode node)
        {
            object o = GetValue(node);
            return ConvertToTypedValue(node, o);
        }
        #endregion
    }
}
