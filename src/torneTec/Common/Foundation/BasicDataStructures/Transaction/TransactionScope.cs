/*
 * Begins an optional transaction when the scope is built and ends it on dispose, for use in a
 * using block; null makes both steps do nothing.
 */
using System;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Misc;



namespace torneTec.Common.Foundation.BasicDataStructures.Transaction
{
  public class TransactionScope : IDisposable
  {
    private ITransaction m_Transaction;
    public TransactionScope(ITransaction trans)
    {
      m_Transaction = trans;
      if (m_Transaction != null)
      {
        m_Transaction.BeginTransaction(false);
      }
    }

    #region IDisposable Members
    public void Dispose()
    {
      if (m_Transaction != null)
      {
        m_Transaction.EndTransaction();
        // Clearing the field makes a repeated Dispose do nothing.
        m_Transaction = null;
      }
    }

    #endregion
  }
}
