/*
 * Holds a write transaction for the life of a using block: a constructor begins it and Dispose
 * ends it once.
 */
using System;

using torneTec.Common.Foundation.BasicDataStructureInterfaces;
namespace torneTec.Common.Foundation.BasicDataStructures.Transaction {
    public class WriteTransactionScope:IDisposable {
	  private ITransaction m_Transaction;
	  private ITransactionInstance m_TransactionInstance;
	  public WriteTransactionScope(ITransaction trans) { 
		m_Transaction = trans;
		if (m_Transaction != null) { 
		  m_TransactionInstance = m_Transaction.BeginWriteTransaction();
		}
	  }

	  /// <summary>
	  /// Unlike the other constructor, this one needs a non-null transaction and throws if writing
	  /// cannot begin within maxWait.
	  /// </summary>
	  public WriteTransactionScope(ITransaction trans, TimeSpan maxWait) {
		m_Transaction = trans;
		if (!trans.BeginWriteTransaction(maxWait, out m_TransactionInstance))
		  throw new Exception("Write transaction could not be begun");
	  }

	  #region IDisposable-Member
	  public void Dispose() {
		// Clearing m_Transaction under the lock makes any later Dispose a no-op.
		lock(this) { 
		  if (m_Transaction != null) { 
			m_Transaction.EndWriteTransaction(m_TransactionInstance);
			m_Transaction = null;
		  }
		}
	}
	  #endregion


    }
}
