/*
 * Keeps a set whose changes all go through abstract helper methods that subclasses implement, and
 * can record those changes so they can be undone. The public Add, Remove, Toggle and Clear methods
 * call the matching helper. While a transaction begun with undo requested is open, each call also
 * appends an entry to a RecordChangesImpl log. EndTransaction raises the change event, detaches
 * the log and returns it as IUndo. Undo replays the log's entries backwards and Redo replays them
 * forwards, both through the set's public methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.ReadSet;

namespace torneTec.Common.Foundation.BasicDataStructures.Containers
{
  /// <summary>
  /// A very versatile class to deal with Sets.
  /// It supports transparent handling of well-definded other data structures.
  /// </summary>
  public abstract class SetBase<T> : BasicReadSet<T>, 
    torneTec.Common.Foundation.BasicDataStructureInterfaces.IChangeSet<T>
  {
    /// <summary>
    /// The open undo log. It is null when no undo was requested, and every public mutator checks it
    /// before recording.
    /// </summary>
    RecordChangesImpl m_RecordChanges;

    protected RecordChangesImpl RecordChanges
    {
      get { return m_RecordChanges; }
      set { m_RecordChanges = value; }
    }

    public SetBase()
    {
    }

    public abstract void ForceAdd(T t);

    /// <summary>
    /// A null sequence is ignored. Otherwise each element goes to the abstract single-element
    /// ForceAdd, and nothing is recorded in the undo log.
    /// </summary>
    public virtual void ForceAdd(IEnumerable<T> eN)
    {
      if (eN == null)
        return;
      foreach (T t in eN)
        ForceAdd(t);
    }

    /// <summary>
    /// Requesting undo creates a fresh log and drops any log from an earlier transaction that was
    /// never ended. Without undo the field is left as it is.
    /// </summary>
    public virtual void BeginTransaction(bool undoRequested)
    {
      if (undoRequested)
        m_RecordChanges = new RecordChangesImpl(this);
      return;
    }

    /// <summary>
    /// Raises the change event whether or not a log exists. It returns null when undo was not
    /// requested, and clears the field so that later changes are not recorded.
    /// </summary>
    public virtual IUndo EndTransaction()
    {
      RaiseEvent(null);
      IUndo uo = m_RecordChanges;
      m_RecordChanges = null;
      return uo;
    }


    public new ITransactionInstance BeginReadTransaction()
    {
      throw new System.NotImplementedException();
    }

    public new bool BeginReadTransaction(TimeSpan tS, out ITransactionInstance tI)
    {
      throw new System.NotImplementedException();
    }

    public new void EndReadTransaction(ITransactionInstance tI)
    {
      throw new System.NotImplementedException();
    }

    public new ITransactionInstance BeginWriteTransaction()
    {
      throw new System.NotImplementedException();
    }

    public new bool BeginWriteTransaction(TimeSpan tS, out ITransactionInstance tI)
    {
      throw new System.NotImplementedException();
    }

    public new void EndWriteTransaction(ITransactionInstance tI)
    {
      throw new System.NotImplementedException();
    }

    public virtual void Clear()
    {
      // The ChangeClear snapshot copies the current elements, so it must be built before
      // ClearHelper empties the set.
      if (m_RecordChanges != null)
        m_RecordChanges.Add(new RecordChangesImpl.ChangeClear(this));
      ClearHelper();
    }

    public virtual void Add(T t)
    {
      // An entry is recorded only when AddHelper returns true, so a call the helper reports as
      // having no effect leaves no entry.
      if (AddHelper(t) &&
        (m_RecordChanges != null))
        m_RecordChanges.Add(new RecordChangesImpl.ChangeAdd(t));
    }

    public virtual void Add(IEnumerable<T> eN)
    {
      foreach (T t in eN)
      {
        Add(t);
      }
    }

    public virtual void Remove(T t)
    {
      if (RemoveHelper(t) &&
        (m_RecordChanges != null))
        m_RecordChanges.Add(new RecordChangesImpl.ChangeRemove(t));
    }

    public virtual void Remove(IEnumerable<T> eN)
    {
      foreach (T t in eN)
      {
        Remove(t);
      }
    }

    /// <summary>
    /// Records the opposite of the element's previous state. For example, toggling 5 in {5} finds 5
    /// present, removes it and records ChangeRemove(5).
    /// </summary>
    public virtual void Toggle(T t)
    {
      bool notIn = ToggleHelper(t);
      if (m_RecordChanges != null)
      {
        if (notIn)
          m_RecordChanges.Add(new RecordChangesImpl.ChangeAdd(t));
        else
          m_RecordChanges.Add(new RecordChangesImpl.ChangeRemove(t));
      }
    }

    public virtual void Toggle(IEnumerable<T> eN)
    {
      foreach (T t in eN)
      {
        Toggle(t);
      }
    }

    /// <summary>
    /// Goes through the helpers directly, so nothing is logged and each helper result is discarded.
    /// </summary>
    public virtual void AddHelper(IEnumerable<T> eN)
    {
      foreach (T t in eN)
      {
        AddHelper(t);
      }
    }

    public virtual void RemoveHelper(IEnumerable<T> eN)
    {
      foreach (T t in eN)
      {
        RemoveHelper(t);
      }
    }

    /// <summary>
    /// Returns true when the element was absent and has now been added, and false when it was
    /// present and has been removed.
    /// </summary>
    public virtual bool ToggleHelper(T t)
    {
      bool notIn = ! IsIn(t);
      if (notIn)
        AddHelper(t);
      else
        RemoveHelper(t);
      return notIn;
    }

    public virtual void ToggleHelper(IEnumerable<T> eN)
    {
      foreach (T t in eN)
      {
        ToggleHelper(t);
      }
    }

    public abstract void ClearHelper();
    public abstract bool AddHelper(T t);
    public abstract bool RemoveHelper(T t);

    /// <summary>
    /// Ordered log of set operations bound to one set, handed out as IUndo by EndTransaction.
    /// </summary>
    protected class RecordChangesImpl :
      Misc.DisposableBase, IUndo
    {
      SetBase<T> m_Set;
      List<ISetUndo> m_Operations;

      public RecordChangesImpl(SetBase<T> set)
      {
        m_Set = set;
        m_Operations = new List<ISetUndo>();
      }

      public void Add(ISetUndo sU)
      {
        m_Operations.Add(sU);
      }

      /// <summary>
      /// Walks the log newest first. After Add(1) then Remove(1), Undo re-adds 1 and then removes
      /// it, leaving the set as it was before the transaction. It always returns true.
      /// </summary>
      public bool Undo()
      {
        for (int i = m_Operations.Count - 1; i >= 0; i--)
        {
          m_Operations[i].Undo(m_Set);
        }
        return true;
      }

      /// <summary>
      /// Replays entries oldest first, in their original order.
      /// </summary>
      public bool Redo()
      {
        foreach (ISetUndo sU in m_Operations)
        {
          sU.Redo(m_Set);
        }
        return true;
      }



      public class ChangeAdd : ISetUndo
      {
        T m_Value;

        public ChangeAdd(T t)
          : base()
        {
          m_Value = t;
        }

        #region ISetUndo Members

        public bool Undo(SetBase<T> set)
        {
          set.Remove(m_Value);
          return true;
        }

        public bool Redo(SetBase<T> set)
        {
          set.Add(m_Value);
          return true;
        }

        #endregion
      }

      public class ChangeRemove : ISetUndo
      {
        T m_Value;

        public ChangeRemove(T t)
          : base()
        {
          m_Value = t;
        }

        #region ISetUndo Members

        public bool Undo(SetBase<T> set)
        {
          set.Add(m_Value);
          return true;
        }

        public bool Redo(SetBase<T> set)
        {
          set.Remove(m_Value);
          return true;
        }

        #endregion
      }

      /// <summary>
      /// Holds a copy of the elements taken at construction. Undo re-adds each of them, and Redo
      /// clears the set again.
      /// </summary>
      public class ChangeClear : ISetUndo
      {
        List<T> m_Values;

        public ChangeClear(IEnumerable<T> values)
          : base()
        {
          m_Values = new List<T>(values);
        }

        #region ISetUndo Members

        public bool Undo(SetBase<T> set)
        {
          foreach (T t in m_Values)
          {
            set.Add(t);
          }
          return true;
        }

        public bool Redo(SetBase<T> set)
        {
          set.Clear();
          return true;
        }
        #endregion
      }

      public interface ISetUndo
      {
        bool Undo(SetBase<T> set);
        bool Redo(SetBase<T> set);
      }
    }
  }

}
