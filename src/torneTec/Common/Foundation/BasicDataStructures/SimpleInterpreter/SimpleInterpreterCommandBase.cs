/*
 * Base for groups of interpreter commands bound to one SimpleInterpreter. AddCommand registers
 * XML-node handlers under a name, which is first passed through NameTranslator when one is set.
 * The Get* helpers evaluate a node with the interpreter and convert the result through overridable
 * ConvertTo* methods. Sender and event args are read from the interpreter's current scope.
 */
using System;
using System.Xml;

using torneTec.Common.Foundation.BasicDataStructureInterfaces;


namespace torneTec.Common.Foundation.BasicDataStructures.SimpleInterpreter
{
    public abstract class SimpleInterpreterCommandBase
    {
        private string m_DynEnv;
        private SimpleInterpreter m_SimpleInterpreter;
        #region NameTranslator


        Functor<string, string> m_NameTranslator = null;
        public Functor<string, string> NameTranslator
        {
            get
            {
                return m_NameTranslator;
            }
            set
            {
                m_NameTranslator = value;
            }
        }
        #endregion
        public string DynamicEnv
        {
            get
            {
                return m_DynEnv;
            }
        }
        /// <summary>
        /// Reads the node's DynamicEnvironment attribute through the interpreter, passing this
        /// command's DynamicEnv as the default.
        /// </summary>
        public string GetDynEnv(XmlNode node)
        {
            return m_SimpleInterpreter.GetStringAttribute(node, "DynamicEnvironment", DynamicEnv);

        }
        public SimpleInterpreter SimpleInterpreter
        {
            get
            {
                return m_SimpleInterpreter;
            }
        }
        public SimpleInterpreterCommandBase(string dynEnv, SimpleInterpreter sI)
        {
            m_DynEnv = dynEnv;
            m_SimpleInterpreter = sI;
        }
        public object GetSender()
        {
            return GetSender(null);
        }
        /// <summary>
        /// The node is not used; the value is whatever the current scope holds under "sender".
        /// </summary>
        public object GetSender(XmlNode node)
        {
            object result = m_SimpleInterpreter.CurrentScope.Contents("sender");
            return result;
        }
        /// <summary>
        /// Yields null when the scope entry is missing or is not an EventArgs.
        /// </summary>
        public EventArgs GetEventArgs(XmlNode node)
        {
            EventArgs result = m_SimpleInterpreter.CurrentScope.Contents("EventArgs") as EventArgs;
            return result;
        }
        public virtual void AddCommand(string name, Functor<XmlNode, object> f)
        {
            // The field is read once, so the null check and the call use the same translator.
            Functor<string, string> nT = m_NameTranslator;
            if (nT != null)
                name = nT(name);
            m_SimpleInterpreter.AddInterpreterFunctor(name, f);
        }
        public virtual void AddCommand(string name, Functor<XmlNode, SimpleInterpreter, object> f)
        {
            // Wraps f so it receives this command's interpreter, and routes through the other
            // overload so the name is translated as well.
            Functor<XmlNode, object> f1 = delegate(XmlNode node) { return f(node, this.m_SimpleInterpreter); };
            AddCommand(name, f1);
        }
        /// <summary>
        /// Null becomes false; any other value that is not a bool makes the cast throw
        /// InvalidCastException.
        /// </summary>
        public virtual bool ConvertToBool(XmlNode node, object o)
        {
            if (o == null)
                return false;
            else
                return (bool)o;
        }
        public virtual string ConvertToString(XmlNode node, object o)
        {
            return SimpleInterpreter.ConvertToString(o);
        }
        public virtual bool ConvertToTimeSpan(XmlNode node, object o, ref TimeSpan tS)
        {
            return SimpleInterpreter.ConvertToTimeSpan(node, o, ref tS);

        }
        #region Tree access

        /// <summary>
        /// Evaluates the node, then converts it, so overriding ConvertToBool changes GetBool too.
        /// </summary>
        public virtual bool GetBool(XmlNode node)
        {
            object o = GetValue(node);
            return ConvertToBool(node, o);
        }
        public virtual string GetString(XmlNode node)
        {
            object o = GetValue(node);
            return ConvertToString(node, o);
        }

        public virtual object GetValue(XmlNode node)
        {
            return Interpret(node);
        }
        public virtual string GetRole(XmlNode node)
        {
            return SimpleInterpreter.GetRoleAttribute(node);
        }
        public virtual bool GetBoolAttribute(XmlNode node, string name, bool defaultValue)
        {
            return SimpleInterpreter.GetBoolAttribute(node, name, defaultValue);
        }
        public virtual object Interpret(XmlNode node)
        {
            return m_SimpleInterpreter.Interpret(node);
        }
        #endregion
    }
}
