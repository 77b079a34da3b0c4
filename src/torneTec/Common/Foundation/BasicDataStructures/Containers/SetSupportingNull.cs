/*
 * Keeps a set that accepts null by storing null's membership as a boolean flag and passing every
 * non-null value to an underlying set, which is written through ChangeSet and read through
 * ReadSet. Add, Remove and Toggle test for null first, then either change the flag or forward the
 * call. Count and IsIn combine the flag with ReadSet, and enumeration yields default(T) ahead of
 * the underlying members when the flag is set. Transaction calls go only to ChangeSet. Create
 * builds both roles from one Set, so reads see writes at once.
 */
using System;
using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Enumerator;
using torneTec.Common.Foundation.BasicDataStructures.ReadSet;

namespace torneTec.Common.Foundation.BasicDataStructures.Containers
{
  /// <summary>
  /// A IChangeSet, that allows to work with a set that is based on an equality comparer
  /// Null is completely allowed
  /// </summary>
  /// <typeparam name="T">the type of the members</typeparam>
  public class SetSupportingNull<T> : BasicReadSet<T>, IChangeSet<T>, ITransaction
  {
    private IReadSet<T> m_ReadSet;
    private IChangeSet<T> m_ChangeSet;

    /// <summary>
    /// Holds null's membership apart from the underlying set, which never receives null; Clear
    /// resets it too.
    /// </summary>
    private bool m_IsNullContained; // false if not contained, true if contained

    public static SetSupportingNull<T> Create(IEqualityComparer<T> eC)
    {
      Set<T> set = new Set<T>(eC);
      // The same Set object serves as reader and writer, so IsIn and Count see every change made
      // through ChangeSet.
      SetSupportingNull<T> rSSN = new SetSupportingNull<T>(set, set);

      return rSSN;
    }

    public IReadSet<T> ReadSet
    {
      get
      {
        return m_ReadSet;
      }
    }

    public IChangeSet<T> ChangeSet
    {
      get
      {
        return m_ChangeSet;
      }
    }

    /// <summary>
    /// Reads go to rS and writes go to cS; when they are different objects, Count, IsIn and
    /// enumeration reflect rS only.
    /// </summary>
    public SetSupportingNull(IReadSet<T> rS, IChangeSet<T> cS)
    {
      m_ReadSet = rS;
      m_ChangeSet = cS;
    }

    public void Clear()
    {
      m_IsNullContained = false;
      ChangeSet.Clear();
    }

    public void Add(T t)
    {
      // For a non-nullable value type T this test is always false, so every value goes to
      // ChangeSet.
      if (t == null)
      {
        m_IsNullContained = true;
      }
      else
      {
        ChangeSet.Add(t);
      }
    }

    /// <summary>
    /// Adds items one at a time through Add(T), so a null in eN sets the flag; how duplicates are
    /// handled is left to the underlying set.
    /// </summary>
    public void Add(IEnumerable<T> eN)
    {
      foreach (var v in eN)
      {
        Add(v);
      }
    }

    public void Remove(T t)
    {
      if (t == null)
      {
        m_IsNullContained = false;
      }
      else
      {
        ChangeSet.Remove(t);
      }
    }

    public void Remove(IEnumerable<T> eN)
    {
      foreach (var v in eN)
      {
        Remove(v);
      }
    }

    public void Toggle(T t)
    {
      if (t == null)
      {
        // Toggling null twice leaves it as it was, which matches what Toggle does for other
        // values.
        m_IsNullContained = !m_IsNullContained;
      }
      else
      {
        ChangeSet.Toggle(t);
      }
    }

    public void Toggle(IEnumerable<T> eN)
    {
      foreach (var v in eN)
      {
        Toggle(v);
      }
    }

    /// <summary>
    /// Only ChangeSet takes part in transactions; m_IsNullContained is not touched by these calls.
    /// </summary>
    public void BeginTransaction(bool undoRequested)
    {
      ChangeSet.BeginTransaction(undoRequested);
    }

    public IUndo EndTransaction()
    {
      return ChangeSet.EndTransaction();
    }

    public ITransactionInstance BeginReadTransaction()
    {
      return (ChangeSet as ITransaction).BeginReadTransaction();
    }

    public bool BeginReadTransaction(TimeSpan tS, out ITransactionInstance tI)
    {
      return (ChangeSet as ITransaction).BeginReadTransaction(tS, out tI);
    }

    public void EndReadTransaction(ITransactionInstance tI)
    {
      ChangeSet.EndReadTransaction(tI);
    }

    public ITransactionInstance BeginWriteTransaction()
    {
      return (ChangeSet as ITransaction).BeginWriteTransaction();
    }

    public bool BeginWriteTransaction(TimeSpan tS, out ITransactionInstance tI)
    {
      return (ChangeSet as ITransaction).BeginWriteTransaction(tS, out tI);
    }

    public void EndWriteTransaction(ITransactionInstance tI)
    {
      ChangeSet.EndWriteTransaction(tI);
    }

    public override long Count
    {
      get
      {
        // Example: three members in ReadSet plus a contained null gives 4.
        long realCount = ReadSet.Count;

        if (m_IsNullContained)
        {
          ++realCount;
        }

        return realCount;
      }
    }

    public override bool IsIn(T t)
    {
      if (t == null)
      {
        return m_IsNullContained;
      }
      else
      {
        return ReadSet.IsIn(t);
      }
    }

    private IEnumerator<T> GetEnumeratorWithNull()
    {
      // default(T) is null for reference and nullable types, so null comes first, before the
      // underlying members.
      yield return default(T);

      var underlyingEnum = ReadSet.GetEnumerator();

      while (underlyingEnum.MoveNext())
      {
        yield return underlyingEnum.Current;
      }
    }

    public override IEnumerator<T> GetEnumerator()
    {
      if (m_IsNullContained)
      {
        return GetEnumeratorWithNull();
      }
      else
      {
        return ReadSet.GetEnumerator();
      }
    }
  }
}
