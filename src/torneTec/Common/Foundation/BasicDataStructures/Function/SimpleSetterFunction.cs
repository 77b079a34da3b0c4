using System;
using System.Collections.Generic;

using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.FundamentalTypes;
using torneTec.Common.Foundation.BasicDataStructures.Misc;

namespace torneTec.Common.Foundation.BasicDataStructures.Function
{
	/// <summary>
	/// The application of a <see cref="IEnumerable"/> is the <see cref="IEnumerable"/> of the applications
	/// for the <see cref="IEnumerable"/> elements.
	/// </summary>
	/// <typeparam name="T">Type for a domain element of this <see cref="IRelation"/>.</typeparam>
	/// <typeparam name="R">Type for the image element of this <see cref="IRelation"/>.</typeparam>
	public class SimpleSetterFunction<T, R> : SimpleFunction<T, R>
	{
		public SimpleSetterFunction(Functor<T, R> f)
			: base(f)
		{ }

		/// <summary>
		/// Computes eagerly into a new list, one Apply per element in input order. A null sequence
		/// throws, and an empty one gives an empty list.
		/// </summary>
		override public IEnumerable<R> Apply(IEnumerable<T> eN)
		{
			List<R> ret = new List<R>();
			foreach(T t in eN)
				ret.Add(Apply(t));

			return ret;
		}
	}
}
