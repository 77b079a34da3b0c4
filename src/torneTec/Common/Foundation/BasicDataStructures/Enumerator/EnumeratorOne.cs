namespace torneTec.Common.Foundation.BasicDataStructures.Enumerator
{
  /// <summary>
  ///   This class wraps an enumerable that consists of exactly one childen.
  /// @ingroup BasicDataStructureEnumeratorTypes
  /// </summary>
  public class EnumeratorOne<T> :
    Misc.DisposableBase,
    System.Collections.Generic.IEnumerator<T>
  {
    /// <summary>
    /// Initializes a new instance of the EnumeratorOne class.
    /// </summary>
    /// <param name="v">The single enumerable childen.</param>
    public EnumeratorOne(T v)
    {
      // The first MoveNext returns true and every later one false, so the single value is yielded
      // exactly once until Reset.
      m_Value = v;
      m_BeforeStart = true;
    }
    #region IEnumerator<T> Members

    public T Current
    {
      // Not guarded by position: returns the value even before MoveNext or after the end, and
      // default(T) after Dispose.
      get { return m_Value; }
    }

    #endregion

    #region IEnumerator Members

    object System.Collections.IEnumerator.Current
    {
      get { return m_Value; }
    }

    public bool MoveNext()
    {
      // Reading and clearing the flag together makes the first call true and all later calls
      // false.
      bool returnValue = m_BeforeStart;
      m_BeforeStart = false;
      return returnValue;
    }

    public void Reset()
    {
      m_BeforeStart = true;
    }

    #endregion
    #region DisposableBase Members
    /// <summary>
    ///   Releases all managed and unmanaged resources used by an
    ///   instance of this class.
    /// </summary>
    public override void Dispose()
    {
      base.Dispose();
      // Drops the reference so the wrapped value can be collected while this enumerator is still
      // reachable.
      m_Value = default(T);
    }
    #endregion

    private T m_Value;
    private bool m_BeforeStart;
  }

} // namespace torneTec.Common.Foundation.BasicDataStructures.Enumerator
