using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Misc;

namespace torneTec.Common.Foundation.BasicDataStructures.Property
{
	/// <summary>
	/// Construction: the property holds a reference on the function and the inner property, and
	/// listens to the inner property while it has listeners itself.
	/// </summary>
	public partial class ConcatPropertyFunction<T, M, R>
	{
		public ConcatPropertyFunction(IFunction<M, R> func, IProperty<T, M> prop)
		{
			DisposableBase.ReplaceAndReferenceCount(ref m_Function, func);
			DisposableBase.ReplaceAndReferenceCount(ref m_Property, prop);
			if (prop != null)
				ChangedWrapper.SetConnectFunctors(delegate(object o) { prop.Changed += RaiseEvent; },
				                                  delegate(object o) { prop.Changed -= RaiseEvent; });
		}
	}
}
