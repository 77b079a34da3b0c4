/*
 * Undoes or redoes a finished transaction, as returned by ITransaction.EndTransaction, and reports
 * success as a Boolean.
 */
using System;

namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
  public interface IUndo
  {
    Boolean Undo();
    Boolean Redo();
  }
}
