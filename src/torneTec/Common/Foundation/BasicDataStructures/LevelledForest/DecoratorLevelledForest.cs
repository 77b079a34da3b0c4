/*
 * Levelled forest that forwards every structure query, whether top nodes, children or leaf tests,
 * single or batched, to a wrapped forest and keeps no nodes of its own.
 */
using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.FundamentalTypes;
using torneTec.Common.Foundation.BasicDataStructures.Misc;
using torneTec.Common.Foundation.BasicDataStructures.Containers;
using torneTec.Common.Foundation.BasicDataStructures.Enumerator;

namespace torneTec.Common.Foundation.BasicDataStructures.LevelledForest
{
	public class DecoratorLevelledForest<T> : BasicLevelledForest<T>
	{
		private ILevelledForest<T> m_Decorated;
		public ILevelledForest<T> Decorated
		{
			get { return m_Decorated; }
			private set { m_Decorated = value; }
		}

		/// <summary>
		/// The decorated forest is stored as given; a null value fails only on the first query.
		/// </summary>
		public DecoratorLevelledForest(ILevelledForest<T> decorated)
			: base()
		{
			m_Decorated = decorated;
		}
		#region ILevelledForest<T> Members

		public override IEnumerable<T> TopNodes
		{
			get
			{
				return m_Decorated.TopNodes;
			}
			// Top nodes come only from the wrapped forest, so setting them here throws
			// NotImplementedException.
			set { throw new System.NotImplementedException(); }
		}


		public override IEnumerable<T> Children(int level, T t)
		{
			return m_Decorated.Children(level, t);
		}

		public override IEnumerable<IEnumerable<T>> Children(IEnumerable<Pair<int, T>> eN)
		{
			return m_Decorated.Children(eN);
		}

		public override bool IsLeaf(int level, T t)
		{
			return m_Decorated.IsLeaf(level, t);
		}

		public override IEnumerable<bool> IsLeaf(IEnumerable<Pair<int, T>> eN)
		{
			return m_Decorated.IsLeaf(eN);
		}


		#endregion


		/// <summary>
		/// After disposal the wrapped forest is null, so any later query throws
		/// NullReferenceException; ChangedWrapper is disposed here directly.
		/// </summary>
		public override void Dispose()
		{
			Decorated = null;
			ChangedWrapper.Dispose();
		}
	}
}
