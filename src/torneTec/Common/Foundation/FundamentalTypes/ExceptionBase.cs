using System;

namespace torneTec.Common.Foundation.FundamentalTypes
{
    /// <summary>
    /// Exception that carries the objects involved in the failure besides its message.
    /// </summary>
    [Serializable]
    public class ExceptionBase : Exception
    {
        private readonly object[] m_Details;

        public ExceptionBase(string msg, Exception inner, params object[] details)
            : base(msg, inner)
        {
            m_Details = details ?? new object[0];
        }

        public object[] Details
        {
            get { return m_Details; }
        }
    }
}
