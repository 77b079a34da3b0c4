/*
 * Stores up to a fixed number of elements around a movable current position: entries before it are
 * the past, entries from it on the future. Positions run modulo twice the array size so that an
 * empty ring and a full ring stay distinguishable. Every state change happens under lock(this),
 * and Changed is raised after the lock is released.
 */
namespace torneTec.Common.Foundation.BasicDataStructures.Containers
{
  using System;
  using System.Collections.Generic;

  using torneTec.Common.Foundation.BasicDataStructures.Misc;

  /// <summary>
  /// <see cref="ForwardBackward{T}"/> ist ein Container fester Groesse, der Elemente entlang einer Zeitachse speichert.
  /// Negative Indizes bezeichnen Vergangenheitselemente (-1 ist das juengste), positive Indizes Zukunftselemente (1 ist das naechste).
  /// Add speichert ein neues Element an der aktuellen Position und verwirft dabei alle Zukunftselemente. Move verschiebt die aktuelle Position.
  /// Ist der Container voll, wird das aelteste Element ueberschrieben.
  /// </summary>
  public class ForwardBackward<T> : ForwardBackwardBase<T>
  {
    private IList<T> elements;
    /// <summary>
    /// currentIndex and firstElementIndex both lie in [0, 2*Size); only their difference and their
    /// value modulo Size are ever used.
    /// </summary>
    private int currentIndex;
    private int firstElementIndex;
    private int elementCount;

    /// <summary>
    /// size must be positive: with 0, every Add throws DivideByZeroException from Mod.
    /// </summary>
    public ForwardBackward(int size)
    {
      elements = new T[size];
      currentIndex = 0;
      firstElementIndex = 0;
      elementCount = 0;
    }

    private int Size
    {
      get { return elements.Count; }
    }

    

    private T GetElement(int i)
    {
      return elements[Mod(i, Size)];
    }

    private void SetElement(int i, T v)
    {
      elements[Mod(i, Size)] = v;
    }

    private int Mod(int i1, int i2)
    {
      int i3;
      i3 = i1 % i2;
      // C# % keeps the dividend's sign, so -1 % 3 is -1; adding i2 gives 2, the slot just before
      // slot 0.
      if (i3 < 0) i3 += i2;
      return i3;
    }

    private int Subtract(int i1, int i2)
    {
      int i3;
      int size2;
      size2 = 2 * Size;
      i3 = Mod(i1 - i2, size2);
      return i3;
    }

    private int Add(int i1, int i2)
    {
      int i3;
      int size2;
      size2 = 2 * Size;
      i3 = Mod(i1 + i2, size2);
      return i3;
    }

    public override void Add(T v)
    {
      lock (this)
      {
        // BackwardCount becomes the new count, so the future part is dropped before writing.
        // Example with size 3 holding a, b, c, currentIndex 3 and first 0: d goes to slot 0 over
        // a, currentIndex becomes 4 and first becomes 1, leaving b, c, d.
        elementCount = BackwardCount;
        SetElement(currentIndex, v);
        currentIndex = Add(currentIndex, 1);
        if (elementCount == Size)
          firstElementIndex = Add(firstElementIndex, 1);
        else
          elementCount++;
      }
      RaiseEvent(null);
    }

    public override int BackwardCount
    {
      get
      {
        int res;
        lock (this)
        {
          // The distance is 0 when the past is empty and Size when it is full, which a plain
          // modulo-Size counter could not tell apart.
          res = Math.Abs(Subtract(currentIndex, firstElementIndex));
        }
        return res;
      }
    }

    public override int ForwardCount
    {
      get
      {
        int res;
        lock (this)
        {
          res = elementCount - BackwardCount;
        }
        return res;
      }
    }

    public override T this[int i]
    {
      get
      {
        T res;
        lock (this)
        {
          // Index 1 reads the slot at currentIndex and -1 the slot before it, so no element 0
          // exists. Indices are taken modulo Size and are not compared with the counts.
          if (i == 0)
          {
            throw new Exception("Index must not be 0");
          }
          if (i > 0)
            i--;
          res = GetElement(currentIndex + i);
        }
        return res;
      }
    }

    public override void Move(int i)
    {
      lock (this)
      {
        if (i < 0)
        {
          if ((-i) > BackwardCount)
          {
            throw new Exception("Move index must not be smaller than BackwardCount");
          }
        }
        else
        {
          if (i > ForwardCount)
          {
            throw new Exception("Move index must not be greater than ForwardCount");
          }
        }
        // elementCount is left as it is, so a step back followed by a step forward restores the
        // future. Example: with 3 past and 0 future, Move(-2) leaves 1 past and 2 future.
        currentIndex = Add(currentIndex, i);
      } 
      RaiseEvent(null);
    }
  }
}
