/*
 * Abstract base for the past/future containers. Derived classes implement Add, Move, the counts
 * and the indexer, while this class routes Changed subscriptions to ChangedWrapper and raises
 * through it with this as sender.
 */
namespace torneTec.Common.Foundation.BasicDataStructures.Containers
{
  using System;
  using System.Linq;
  using System.Text;

  using torneTec.Common.Foundation.BasicDataStructureInterfaces;
  using torneTec.Common.Foundation.BasicDataStructures.Misc;

  public abstract class ForwardBackwardBase<T> : IForwardBackward<T>
  {
    public EventWrapper<object, ForwardBackwardChangedEventArgs<T>> ChangedWrapper;

    public virtual event VoidFunctor<object, ForwardBackwardChangedEventArgs<T>> Changed
    {
      add
      {
        ChangedWrapper.Event += value;
      }
      remove
      {
        ChangedWrapper.Event -= value;
      }
    }

    /// <summary>
    /// ForwardBackward passes null here, so its handlers receive null event args.
    /// </summary>
    public virtual void RaiseEvent(ForwardBackwardChangedEventArgs<T> eA)
    {
      ChangedWrapper.RaiseEvent(this, eA);
    }

    /// <summary>
    /// The passed sender is ignored; the event always goes out with this as sender.
    /// </summary>
    public virtual void RaiseEvent(Object sender, ForwardBackwardChangedEventArgs<T> eA)
    {
      RaiseEvent(eA);
    }

    public abstract void Add(T v);

    public abstract int BackwardCount { get; }

    public abstract int ForwardCount { get; }

    public abstract T this[int i] { get; }

    public abstract void Move(int i);

    /// <summary>
    /// Example output: ForwardBackward(Backward=2, Forward=1).
    /// </summary>
    override public string ToString()
    {
      StringBuilder sB = new StringBuilder();
      sB.Append("ForwardBackward(Backward=");
      sB.Append(BackwardCount);
      sB.Append(", Forward=");
      sB.Append(ForwardCount);
      sB.Append(")");
      return sB.ToString();
    }
  }
}
