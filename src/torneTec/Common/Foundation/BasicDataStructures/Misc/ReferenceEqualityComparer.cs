namespace torneTec.Common.Foundation.BasicDataStructures.Misc
{
  using System;
  using System.Collections.Generic;

  /// <summary>
  /// Dsieser Vergleicher vergleicht immer auf Referenzgleichheit. Damit entsteht ein normales Dictionary abstrahiert zu dem IDictionary mit Referenzvergleich
  /// </summary>
  /// <typeparam name="T"></typeparam>
  public class ReferenceEqualityComparer<T> : IEqualityComparer<T>
  {

    public bool Equals(T x, T y)
    {
      return Object.ReferenceEquals(x, y);
    }

    /// <summary>
    /// Equals compares references but this hash uses the object's own GetHashCode, so it only fits
    /// types whose hash stays the same while they are in use.
    /// </summary>
    public int GetHashCode(T obj)
    {
      // Null gets a fixed hash so null keys can still be hashed.
      if (obj == null) return 11;
      return 13 * obj.GetHashCode() + obj.GetType().GetHashCode();
    }

  }
}
