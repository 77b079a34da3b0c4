/*
 * Answers TopNodes, Children and IsLeaf by calling delegates assigned to its properties, so a
 * levelled forest can be defined without a subclass. A delegate left null falls back: top nodes
 * and children become an EmptyEnumerable, and IsLeaf defers to BasicLevelledForest. The two Set
 * methods adapt delegates that take a Pair of level and node into the two-argument form.
 */
using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructures.LevelledForest;
using torneTec.Common.Foundation.FundamentalTypes;
using torneTec.Common.Foundation.BasicDataStructures.Enumerable;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;

namespace torneTec.Common.Foundation.BasicDataStructures.LevelledForest
{
  public class FunctorBasedLevelledForest<T> : BasicLevelledForest<T>
  {
    private Functor<IEnumerable<T>> topNodesFunctor;
    public Functor<IEnumerable<T>> TopNodesFunctor
    {
      get { return topNodesFunctor; }
      set { topNodesFunctor = value; }
    }

    private Functor<int,T,IEnumerable<T>> childrenFunctor;

    public Functor<int, T, IEnumerable<T>> ChildrenFunctor
    {
      get { return childrenFunctor; }
      set { childrenFunctor = value; }
    }

    public void SetChildrenFunctor(Functor<Pair<int,T>, IEnumerable<T>> f)
    {
      if (f == null)
      {
        ChildrenFunctor = null;
        return;
      }
      // Wraps f so each call packs level and node into a new Pair; for example, level 2 and node n
      // reach f as Pair(2, n).
      ChildrenFunctor = (level, t) => f(new Pair<int, T>(level, t));
    }

    private Functor<int, T, bool> isLeafFunctor;

    public Functor<int, T, bool> IsLeafFunctor
    {
      get { return isLeafFunctor; }
      set { isLeafFunctor = value; }
    }

    public void SetIsLeafFunctor(Functor<Pair<int,T>,bool> f)
    {
      if (f == null)
      {
        IsLeafFunctor = null;
        return;
      }
      // Assigns the field directly rather than through IsLeafFunctor; the result is the same,
      // since that setter only stores the value.
      isLeafFunctor = (level, t) => f(new Pair<int, T>(level, t));
    }
 
    public FunctorBasedLevelledForest()
    {
    }

    public override IEnumerable<T> TopNodes
    {
      get
      {
        // Reads the delegate into a local once, so the null check and the call use the same
        // instance even if the property is reassigned in between.
        Functor<IEnumerable<T>> topNodesFunctor = TopNodesFunctor;
        if (topNodesFunctor == null)
          return new EmptyEnumerable<T>();
        return topNodesFunctor();
      }
      set
      {
        // Replaces the delegate with one that returns the given enumerable, so later reads return
        // that same instance.
        this.topNodesFunctor = delegate() { return value; };
      }
    }

    public override IEnumerable<T> Children(int level, T t)
    {
      Functor<int, T, IEnumerable<T>> childrenFunctor = this.ChildrenFunctor;
      if (childrenFunctor == null)
        return new EmptyEnumerable<T>();
      return childrenFunctor(level, t);
    }

    public override bool IsLeaf(int level, T t)
    {
      Functor<int, T, bool> isLeafFunctor = this.IsLeafFunctor;
      // With no delegate set, leaf detection is left to the base class's rule.
      if (isLeafFunctor == null)
        return base.IsLeaf(level, t);
      return isLeafFunctor(level,t);
    }
  }
}
