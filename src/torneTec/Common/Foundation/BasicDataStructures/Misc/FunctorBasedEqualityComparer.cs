/*
 * Makes an IEqualityComparer<T> from two delegates, so that dictionaries and sets can use custom
 * equality without a dedicated comparer class. The two functors must agree: items that
 * equalsFunctor treats as equal have to get the same hash code, or lookups will miss.
 */
using System.Collections.Generic;

namespace torneTec.Common.Foundation.BasicDataStructures.Misc
{
	public class
		FunctorBasedEqualityComparer<T> : IEqualityComparer<T>
	{
		private BasicDataStructureInterfaces.Functor<T, T, bool>
			equalsFunctor;
		private BasicDataStructureInterfaces.Functor<T, int>
			hashCodeFunctor;
		
		public FunctorBasedEqualityComparer(
			BasicDataStructureInterfaces.Functor<T, T, bool>
			equalsFunctor,
			BasicDataStructureInterfaces.Functor<T, int> hashCodeFunctor)
		{
			this.equalsFunctor = equalsFunctor;
			this.hashCodeFunctor = hashCodeFunctor;
		}


		public bool Equals(T x, T y)
		{
			return equalsFunctor(x, y);
		}

		public int GetHashCode(T obj)
		{
			return hashCodeFunctor(obj);
		}
	}
}
