/*
 * Scope for a read transaction: it begins in the constructor and ends in Dispose, so a using block
 * marks the read region.
 */
#region Using directives

using System;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Misc;

#endregion

namespace torneTec.Common.Foundation.BasicDataStructures.Transaction
{
    public class ReadTransactionScope : IDisposable
    {
        private ITransaction m_Transaction;
        private ITransactionInstance m_TransactionInstance;

        public ReadTransactionScope(ITransaction trans)
        {
            m_Transaction = trans;
            // A null transaction makes the scope do nothing, including in Dispose.
            if (m_Transaction != null)
                m_TransactionInstance = m_Transaction.BeginReadTransaction();
        }

        public ReadTransactionScope(ITransaction trans, TimeSpan maxWait)
        {
            m_Transaction = trans;

            // Throws when the read transaction cannot begin within maxWait, so no scope exists
            // that would end an unbegun transaction.
            if (!trans.BeginReadTransaction(maxWait, out m_TransactionInstance))
                throw new Exception("Read transaction could not be begun");
        }

        #region IDisposable Members

        public void Dispose()
        {
            // Clearing m_Transaction under the lock makes a second Dispose a no-op, so the read
            // transaction ends only once.
            lock (this)
            {
                if (m_Transaction != null)
                {
                    m_Transaction.EndReadTransaction(m_TransactionInstance);
                    m_Transaction = null;
                }
            }
        }
        #endregion
    }
}
