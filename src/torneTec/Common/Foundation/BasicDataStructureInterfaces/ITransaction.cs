using System;

namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
  /// <summary>
  /// Transactions that group changes with optional undo, plus read and write locks for many
  /// readers.
  /// </summary>
  public interface ITransaction
  {
    /// <summary>
    /// Begins a transaction supporting undo/redo optionally
    /// </summary>
    /// <param name="undoRequested">True if undo/redo shall be supported, else False</param>
    void BeginTransaction(Boolean undoRequested);
    /// <summary>
    /// Ends a transaction
    /// </summary>
    /// <returns>If undo/redo was requested, a corresponding IUndo object is returned</returns>
    IUndo EndTransaction();

    //////////////////////////////////////////////////
    // Read/Write Transactions for simultaneous readers
    // Read-Only Transactions
    ITransactionInstance BeginReadTransaction();
    /// <summary>
    /// Waits at most tS; returns false if no read lock was granted, and tI is then not to be ended.
    /// </summary>
    Boolean BeginReadTransaction(TimeSpan tS, out ITransactionInstance tI);
    void EndReadTransaction(ITransactionInstance tI);

    // Read-Write Transactions
    ITransactionInstance BeginWriteTransaction();
    /// <summary>
    /// Waits at most tS; returns false if no write lock was granted.
    /// </summary>
    Boolean BeginWriteTransaction(TimeSpan tS, out ITransactionInstance tI);
    void EndWriteTransaction(ITransactionInstance tI);
  }
}
