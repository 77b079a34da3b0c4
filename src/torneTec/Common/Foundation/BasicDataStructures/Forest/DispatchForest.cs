/*
 * Presents the nodes of several forests as one forest. A dispatcher picks, per node, the forest
 * that answers for it, and each forest consulted is registered so that its changes are re-raised
 * here.
 */
namespace torneTec.Common.Foundation.BasicDataStructures.Forest
{
	using System;
	using System.Collections.Generic;
	using torneTec.Common.Foundation.BasicDataStructureInterfaces;
	using torneTec.Common.Foundation.BasicDataStructures.Containers;
	using torneTec.Common.Foundation.BasicDataStructures.Enumerable;

	public partial class DispatchForest<T> : BasicForest<T>
	{
		private Set<IForest<T>> m_DispatchedForests = new Set<IForest<T>>();

		private Functor<T, IForest<T>> m_Dispatcher;

		public DispatchForest(Functor<T, IForest<T>> dispatcher)
		{
			m_Dispatcher = dispatcher;
		}

		public override IEnumerable<T> Children(T t)
		{
			IForest<T> f = m_Dispatcher(t);
			// A node that the dispatcher maps to no forest has no children.
			if (f == null)
			{
				return new EmptyEnumerable<T>();
			}
			RegisterWithForest(f);
			return f.Children(t);
		}

		public override bool IsLeaf(T t)
		{
			IForest<T> f = m_Dispatcher(t);
			if (f == null)
			{
				return true;
			}
			RegisterWithForest(f);
			return f.IsLeaf(t);
		}

		public override void RaiseEvent(object sender, EventArgs e)
		{
			// Any change drops all registrations; forests are registered again on the next query
			// that reaches them.
			ReleaseForests();
			base.RaiseEvent(sender, e);
		}

		public override void Dispose()
		{
			ReleaseForests();
			base.Dispose();
		}
	}
}
