/*
 * Adapts a non-generic IEnumerable to IEnumerable<T>. Create maps a null source to an empty
 * sequence, and the typed GetEnumerator wraps each enumeration of the source in a
 * WrapTypelessEnumerator<T>.
 */
namespace torneTec.Common.Foundation.BasicDataStructures.Enumerable
{
  using System.Collections.Generic;
  using System.Collections;

  using torneTec.Common.Foundation.BasicDataStructures.Enumerator;
  using torneTec.Common.Foundation.BasicDataStructures.Misc;

  /// <summary>
  /// Typlose IEnumerables werden hiermit in typbehaftete gewrapped
  /// </summary>
  /// <typeparam name="T"></typeparam>
  public class WrapTypelessEnumerable<T> : DisposableBase, IEnumerable<T>
  {
    public static IEnumerable<T> Create(IEnumerable eN)
    {
      if (eN == null) return new EmptyEnumerable<T>();
      return new WrapTypelessEnumerable<T>(eN);
    }

    /// <summary>
    /// There is no null check here; a null source fails only once GetEnumerator is called.
    /// </summary>
    public WrapTypelessEnumerable(IEnumerable eN)
    {
      m_Enumerable = eN;
    }

    public IEnumerator<T> GetEnumerator()
    {
      return new WrapTypelessEnumerator<T>(m_Enumerable.GetEnumerator());
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      // The untyped path returns the source enumerator unwrapped.
      return m_Enumerable.GetEnumerator();
    }


    public override void Dispose()
    {
      base.Dispose();
      m_Enumerable = null;
    }

    private IEnumerable m_Enumerable;
  }
}
