/*
 * Provides ISteerer's short trace, info, warning, error and query calls by forwarding each one to
 * an abstract overload, with this steerer passed as the parent. Subclasses therefore implement
 * only the five abstract methods.
 */
using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;

namespace torneTec.Common.Foundation.BasicDataStructures.Steerer
{
    public abstract class SteererBase : ISteerer 
    {
        #region interfaces Members

        public void Trace(string name, params object[] args)
        {
            this.Trace(this, name, args);
        }

        public void Info(string name, params object[] args)
        {
            this.Info(this, name, args);
        }

        public void Warning(string name, params object[] args)
        {
            this.Warning(this, name, args);
        }

        public void Error(string name, params object[] args)
        {
            this.Error(this, name, args);
        }

        /// <summary>
        /// The params array is passed on as the ICollection argument, so Query and QueryValue reach
        /// the same abstract method.
        /// </summary>
        public object Query(string name, params object[] args)
        {
            return QueryValue(this, name, args);
        }

        public object QueryValue(string name, System.Collections.ICollection args)
        {
            return QueryValue(this, name, args);
        }

        /// <summary>
        /// The short overloads above pass the steerer itself as parentSteerer; outside callers may
        /// pass another steerer to act on its behalf.
        /// </summary>
        public abstract void Trace(ISteerer parentSteerer, string name, params object[] args);

        public abstract void Info(ISteerer parentSteerer, string name, params object[] args);

        public abstract void Warning(ISteerer parentSteerer, string name, params object[] args);

        public abstract void Error(ISteerer parentSteerer, string name, params object[] args);

        public abstract object QueryValue(ISteerer parentSteerer, string name, System.Collections.ICollection args);

        #endregion
    }
}
