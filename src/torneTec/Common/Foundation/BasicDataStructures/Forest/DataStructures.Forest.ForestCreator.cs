/*
 * Builds derived IForest views on top of FunctorBasedForest: a forest whose top nodes are the
 * elements of a read set, a forest that hides the children of nodes failing a boolean property,
 * and a forest that inserts group nodes among each node's children. Each result works out its
 * nodes lazily through functors that query the source on every call. Change notifications are
 * forwarded by subscribing to the sources' events in the ChangedWrapper connect functor and
 * unsubscribing in the unconnect functor.
 */
using System;
using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.FundamentalTypes;
using torneTec.Common.Foundation.BasicDataStructures;
using torneTec.Common.Foundation.BasicDataStructures.Containers;

namespace torneTec.Common.Foundation.BasicDataStructures.Forest {
    public static class ForestCreator {
	  // creates a forest that consists of a single level, where the element in the set are the parentless ines

	  public static IForest<T> CreateFromSet<T>(IReadSet<T> rS) {
		// nested as closure here, since it is not for use other than for the return type
		FunctorBasedForest<T> forest = new FunctorBasedForest<T>(new Functor<IEnumerable<T>>(delegate {
		  return rS;
		}));
		// The handler is held in a local so that the unconnect functor removes the same delegate
		// instance that the connect functor added.
		VoidFunctor<IReadSet<T>, ReadSetChangedEventArgs<T>> readSetEventHandler = delegate(IReadSet<T> sender, ReadSetChangedEventArgs<T> e) {
		  forest.RaiseEvent(null);
		};
		forest.ChangedWrapper.ConnectFunctor = delegate {
		  rS.Changed += readSetEventHandler;
		};
		forest.ChangedWrapper.UnConnectFunctor = delegate {
		  rS.Changed -= readSetEventHandler;
		};
		return forest;
	  }

	  public static IForest<T> CreateRestrictedForest<T>(IForest<T> baseForest, IProperty<T,bool> restrictProp, bool invert) {
		// nested as closure here, since it is not for use other than for the return type
		FunctorBasedForest<T> fBF = new FunctorBasedForest<T>(new Functor<IEnumerable<T>>(delegate {
		  return baseForest.TopNodes;
		}));
		IFunction<T,bool> restrictFunction = restrictProp.GetterFunction;
		// A node keeps its base children only when the property, after optional inversion, is
		// true. For example, with invert set, a node whose property reads false keeps its
		// children, and one reading true gets an empty sequence. Top nodes are never filtered.
		fBF.ChildNodesFunctor = new Functor<T,IEnumerable<T>>(delegate(T t) {
		  bool resV = restrictFunction.Apply(t);
		  if (invert)
			resV = !resV;
		  if (resV) {
			return baseForest.Children(t);
		  }

		  return Enumerable.EmptyEnumerable<T>.Create();

		});
		VoidFunctor<object,PropertyChangedEventArgs<T,bool> > propChangedEventHandler = 
		  delegate(object sender, PropertyChangedEventArgs<T,bool> pEA) {
		  fBF.RaiseEvent(null);
		};
		fBF.ChangedWrapper.ConnectFunctor = delegate {
		  // Base forest events pass through to RaiseEvent unchanged, while property changes are
		  // reduced to an event with null arguments.
		  baseForest.Changed += fBF.RaiseEvent;
		  restrictProp.Changed += propChangedEventHandler;
		};
		fBF.ChangedWrapper.UnConnectFunctor = delegate {
		  baseForest.Changed -= fBF.RaiseEvent;
		  restrictProp.Changed -= propChangedEventHandler;
		};
		return fBF;
	  }

	  private static IList<T> NewGenericIList<T,R>(R r) {
		return new List<T>();
	  }

	  /// <summary>
	  /// Partitions elems by group key in one pass. Elements whose key equals default(R) under
	  /// groupEquality stay ungrouped. The iterator yields one group node per key, in order of
	  /// first appearance, then the ungrouped elements in their original order. For example, keys
	  /// a, null, b, a give group a (1st and 4th), group b (3rd), then the 2nd element. Nothing
	  /// runs until the result is enumerated.
	  /// </summary>
	  private static IEnumerable<T> CreateGroupedChildren<T,R>(T parent, IEnumerable<T> elems, 
		Functor<T,R> groupFunctor,
		IEqualityComparer<R> groupEquality,
		Functor<T,IEnumerable<T>,R,T> createGroupInstanceFunctor) {
		IList<T> topLevelElems = new List<T>();
		IList<R> groupOrder = new List<R>();
		ExtendedDictionary<R,IList<T>> grpComponents = new ExtendedDictionary<R,IList<T>> (groupEquality);
		// An unseen key falls back to NewGenericIList, which ignores the key and returns an empty
		// list; the loop relies on CacheCaculatedValue keeping that list under the key so later
		// lookups return the filled list.
		grpComponents.SetDefaultFunction(NewGenericIList<T,R>);
		grpComponents.CacheCaculatedValue = true;
		foreach (T t in elems) {
		  R groupProperty = groupFunctor.Invoke(t);
		  if (groupEquality.Equals(groupProperty, default(R))) {
			topLevelElems.Add(t);
			continue;
		  }
		  
		  IList<T> component = grpComponents[groupProperty];
		  // An empty list marks the key's first member, so each key enters groupOrder once, in
		  // first-seen order.
		  if (component.Count == 0) {
			groupOrder.Add(groupProperty);
		  }
		  component.Add(t);
		}
		foreach (R r in groupOrder) {
		  yield return createGroupInstanceFunctor.Invoke(parent,grpComponents[r],r);
		}
		foreach (T t in topLevelElems) {
		  yield return t;
		}
	  }

	  /// <summary>
	  /// Creates a group forest for freely defineable group instances.
	  /// </summary>
	  public static IForest<T> CreateGroupChildrenForest<T,R>(IForest<T> baseForest,
		IProperty<T,R> groupProperty, IEqualityComparer<R> groupEquality,
		Functor<T,IEnumerable<T>,R,T> createGroupInstanceFunctor,
		Functor<IForest<T>,T,IEnumerable<T>> groupInstanceChildrenFunctor,
		Functor<T,bool> isGroupInstanceFunctor) {
		// A null comparer falls back to R's default equality, which is used both for grouping and
		// for the default(R) test.
		if (groupEquality == null) {
		  groupEquality = EqualityComparer<R>.Default;
		}
		Functor<T,R> groupFunctor = new Functor<T,R>(groupProperty.GetterFunction.Apply);
		Functor<IEnumerable<T>> topNodesFunctor = new Functor<IEnumerable<T>>
		  (delegate {
			return CreateGroupedChildren(default(T), baseForest.TopNodes, 
			  groupFunctor, groupEquality, 
			  createGroupInstanceFunctor);
		});

		Functor<T,IEnumerable<T>> eFunctor = 
		  delegate (T parent) {
			// Nodes that isGroupInstanceFunctor recognises get their children from
			// groupInstanceChildrenFunctor. Any other node's base children are grouped again, so
			// grouping applies at every level, with default(T) as the parent for top nodes.
			return (isGroupInstanceFunctor.Invoke(parent)) ? (groupInstanceChildrenFunctor.Invoke(baseForest, parent)) :
			  CreateGroupedChildren(parent, baseForest.Children(parent),
			  groupFunctor,groupEquality,createGroupInstanceFunctor);
		  };
		FunctorBasedForest<T> forest = new FunctorBasedForest<T>(topNodesFunctor);
		forest.ChildNodesFunctor = eFunctor;
		VoidFunctor<IForest<T>,ForestChangedEventArgs<T> > forestChangedHandler = 
		  delegate(IForest<T> sender, ForestChangedEventArgs<T> eA) {
		    forest.RaiseEvent(null);
		};
		VoidFunctor<object,PropertyChangedEventArgs<T,R> > propertyChangedHandler = 
		  delegate(object sender, PropertyChangedEventArgs<T,R> eA) {
			forest.RaiseEvent(null);
		};
		forest.ChangedWrapper.ConnectFunctor = delegate {
		  baseForest.Changed += forestChangedHandler;
		  groupProperty.Changed += propertyChangedHandler;
		};
		forest.ChangedWrapper.UnConnectFunctor = delegate {
		  baseForest.Changed -= forestChangedHandler;
		  groupProperty.Changed -= propertyChangedHandler;
		};
		return forest;
	  }

    }
}
