namespace torneTec.Common.Foundation.BasicDataStructures.Containers
{
  using torneTec.Common.Foundation.BasicDataStructureInterfaces;
  using System;
  using System.Collections.Generic;

  /// <summary>
  /// LinkedList implements a Singly Linked List of T.
  /// </summary>
  /// <typeparam name="T"></typeparam>
  public sealed class LinkedList<T>
  {
    #region Public properties
    /// <summary>
    /// The Tail is the remainder of the list after this node.
    /// </summary>
    public LinkedList<T> Tail
    {
      get
      {
        return m_Tail;
      }
      set
      {
        m_Tail = value;
      }
    }

    /// <summary>
    /// The Payload is a normal Mutable value.
    /// </summary>
    public T Payload
    {
      get
      {
        return m_Payload;
      }
      set
      {
        m_Payload = value;
      }
    }
    #endregion

    #region Private Data Members
    /// <summary>
    /// The data value of this node in the list
    /// </summary>
    private T m_Payload;
    /// <summary>
    /// The next node in the list (last value in the list is terminated with a null value for m_Tail
    /// </summary>
    private LinkedList<T> m_Tail;
    #endregion

    #region Constructors
    /// <summary>
    /// Basic (No Tail) Constructor
    /// </summary>
    /// <param name="payload">the item in the list being created</param>
    public LinkedList(T payload)
      : this(payload, null)
    {
    }

    /// <summary>
    /// Create a node given the value to assign to the payload of the created
    /// node and a linked list which will be assigned to the tail of the new
    /// node.
    /// </summary>
    /// <param name="payload">the item in the list being created</param>
    /// <param name="tail">the remainder of the list</param>
    public LinkedList(T payload, LinkedList<T> tail)
    {
      Payload = payload;
      Tail = tail;
    }
    #endregion

    #region Static Methods
    /// <summary>
    /// Extended Equals takes parameterized equals operations.
    /// </summary>
    /// <param name="l1">Element of the first linked list</param>
    /// <param name="l2">Element of the second linked list</param>
    /// <param name="equalsFunctor">Functor that is used to determine if two elements of T are "equal"</param>
    /// <returns>bool, true if equal</returns>
    public static bool ExtendedEquals(LinkedList<T> l1, LinkedList<T> l2, Functor<T, T, bool> equalsFunctor)
    {
      // Two references to the same node, or two nulls, are equal without calling the functor, so a
      // shared tail ends the walk early.
      if ( ReferenceEquals(l1, l2) )
      {
        return true;
      }

      // Lists of different length end up here: the shorter one reaches null while the other still
      // has nodes, so the result is false.
      if ( l1 == null || l2 == null )
      {
        return false;
      }

      bool payloadsEqual = equalsFunctor(l1.Payload, l2.Payload);

      if ( !payloadsEqual )
      {
        return false;
      }

      // This recursion is one stack frame per node, so a very long list can overflow the stack.
      return ExtendedEquals(l1.Tail, l2.Tail, equalsFunctor);
    }
    #endregion

    #region Equality Comparer
    /// <summary>
    /// U is the type the comparer is declared over. Values of U that are not LinkedList&lt;T&gt;
    /// become null under 'as', so any two such values compare equal.
    /// </summary>
    public class ExtendedEqualityComparer<U> : IEqualityComparer<U>
    {
      #region Default Functors
      private static Functor<T, T, bool> s_DefaultEqualsFunctor = ((t1, t2) => object.Equals(t1, t2));
      /// <summary>
      /// A null payload hashes to 13 so that it still adds to the list hash. The default equality,
      /// object.Equals, treats two nulls as equal, which keeps the two functors in step.
      /// </summary>
      private static Functor<T, int> s_DefaultHashFunctor = ((t) => (t == null) ? 13 : t.GetHashCode());
      #endregion

      #region Constructor
      /// <summary>
      /// Either functor may be null and is then replaced by the default. A custom equality should
      /// be paired with a hash that agrees with it.
      /// </summary>
      public ExtendedEqualityComparer(Functor<T, T, bool> equalsFunctor, Functor<T, int> hashFunctor)
      {
        if ( equalsFunctor == null )
        {
          equalsFunctor = s_DefaultEqualsFunctor;
        }
        if ( hashFunctor == null )
        {
          hashFunctor = s_DefaultHashFunctor;
        }

        // Store the functors.
        m_EqualsFunctor = equalsFunctor;
        m_HashFunctor = hashFunctor;
      }
      #endregion

      #region Data Members

      private Functor<T, T, bool> m_EqualsFunctor;
      private Functor<T, int> m_HashFunctor;

      #endregion

      public bool Equals(U x, U y)
      {
        LinkedList<T> l1 = x as LinkedList<T>;
        LinkedList<T> l2 = y as LinkedList<T>;

        return LinkedList<T>.ExtendedEquals(l1, l2, m_EqualsFunctor);
      }

      public int GetHashCode(U obj)
      {
        // A null key hashes to 0, while a LinkedList node holding a null payload hashes through
        // the payload functor, so the two are kept apart.
        if ( obj == null )
        {
          return 0;
        }

        LinkedList<T> l = obj as LinkedList<T>;
        if ( l == null )
        {
          // Objects that are not lists fall back to their own hash.
          return obj.GetHashCode();
        }

        return l.ExtendedHash(m_HashFunctor);
      }
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Calculate a hash value for this list given a specific hash functor.
    /// </summary>
    /// <param name="hashFunctor">the functor to use to calculate hash values for the elements.</param>
    /// <returns></returns>
    public int ExtendedHash(Functor<T, int> hashFunctor)
    {
      // The hash is built from the last node back to the first: h = payload + 11 * hash(tail). For
      // payload hashes 1, 2, 3 this gives 1 + 11 * (2 + 11 * 3) = 386, so order matters. Sums past
      // int range wrap, since the code runs unchecked by default. Like equality, this recurses
      // once per node.
      int payloadHash = hashFunctor(this.Payload);
      LinkedList<T> t = this.Tail;
      if ( t == null )
      {
        return payloadHash;
      }
      int tHash = t.ExtendedHash(hashFunctor);
      int hash = 11 * tHash + payloadHash; // 11 is arbitrary prime number.
      return hash;
    }

    /// <summary>
    /// ToString overriden to provide a string representation of the payload itself.
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
      if ( Payload == null )
      {
        return string.Empty;
      }
      else
      {
        return Payload.ToString();
      }
    }

    /// <summary>
    /// Create a parameterized ToString for the LinkedList
    /// </summary>
    /// <param name="payloadStringFct">Functor used to convert each element into a string</param>
    /// <param name="separator">Separator string used to combine the individual elements of the list</param>
    /// <param name="rootHasSeparator">Is the root element of the list seperated from its payload with the separator string?</param>
    /// <param name="rootFirst">Does root come before first or after?</param>
    /// <returns></returns>
    public string ToString(Functor<T, string> payloadStringFct, string separator, bool rootHasSeparator, bool rootFirst)
    {
      if ( payloadStringFct == null )
      {
        // With no functor given, a null payload prints as an empty string.
        payloadStringFct = ((t) => (t == null) ? string.Empty : t.ToString());
      }

      string rootString = payloadStringFct(this.Payload);
      LinkedList<T> tail = this.Tail;
      if ( tail == null )
      {
        // The rootHasSeparator flag only affects the last node of the list. Every other node
        // always gets the separator.
        if ( rootHasSeparator )
        {
          return Combine(rootString, separator, rootFirst);
        }
        else
        {
          return rootString;
        }
      }

      rootString = Combine(rootString, separator, rootFirst);
      string tailString = tail.ToString(payloadStringFct, separator, rootHasSeparator, rootFirst);

      // With both flags false, payloads "a" "b" and separator "," give "a,b". With both true, the
      // result is ",b,a", in reverse order with a leading separator.
      return Combine(rootString, tailString, rootFirst);
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// Helper function for combining the string.
    /// </summary>
    /// <param name="s"></param>
    /// <param name="tailString"></param>
    /// <param name="rootFirst"></param>
    /// <returns></returns>
    private string Combine(string s, string tailString, bool rootFirst)
    {
      // With rootFirst true, the second argument is put before the first one.
      if ( rootFirst )
      {
        return tailString + s;
      }
      else
      {
        return s + tailString;
      }
    }
    #endregion
  }
}
