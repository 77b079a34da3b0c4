namespace torneTec.Common.Foundation.BasicDataStructures.Enumerable
{
  /// <summary>
  ///   A enumeratable implementation that represents a forest as a sequence.
  /// </summary>
  public class ForestBreadthFirstEnumerable<T> :
    Misc.DisposableBase,
    System.Collections.Generic.IEnumerable<T>
  {
    private BasicDataStructureInterfaces.IForest<T> m_Forest = null;
    /// <summary>
    /// Null means no explicit start nodes; both constructors pass it straight to the enumerator.
    /// </summary>
    private System.Collections.Generic.IEnumerable<T> m_StartNodes = null;

    /// <summary>
    /// Initializes a new instance of the ForestBreadthFirstEnumerable class.
    /// </summary>
    /// <param name="f">The forest to enumerable.</param>
    public ForestBreadthFirstEnumerable(BasicDataStructureInterfaces.IForest<T> f)
      : this(f, null)
    { }

    /// <summary>
    /// Initializes a new instance of the ForestBreadthFirstEnumerable class.
    /// </summary>
    /// <param name="f">The forest to enumerable.</param>
    /// <param name="startNodes">Enumerable all childen begining from startNodes.</param>
    public ForestBreadthFirstEnumerable(BasicDataStructureInterfaces.IForest<T> f,
                                        System.Collections.Generic.IEnumerable<T> startNodes)
    {
      // The forest is held by reference, not copied, so each enumeration sees the forest as it is
      // when GetEnumerator runs.
      m_Forest = f;
      m_StartNodes = startNodes;
    }

    #region IEnumerable<T> Members

    /// <see cref="IEnumerable{T}.GetEnumerator"/>
    public System.Collections.Generic.IEnumerator<T> GetEnumerator()
    {
      // Each call makes a fresh enumerator, so the sequence can be walked several times and by
      // several callers at once.
      return new Enumerator.ForestBreadthFirstEnumerator<T>(m_Forest, m_StartNodes);
    }

    #endregion

    #region IEnumerable Members

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    #endregion

    #region DisposableBase Members

    /// <see cref="DisposableBase.Dispose"/>
    public override void Dispose()
    {
      base.Dispose();
      // Only the forest is released; the start nodes stay referenced, and GetEnumerator after
      // Dispose passes a null forest.
      m_Forest = null;
    }
    #endregion
  }

} // namespace torneTec.Common.Foundation.BasicDataStructures.Enumerable
