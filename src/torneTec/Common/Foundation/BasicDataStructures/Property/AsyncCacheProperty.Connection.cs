using System;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;

namespace torneTec.Common.Foundation.BasicDataStructures.Property
{
	/// <summary>
	/// The cached property is listened to only while this property has listeners.
	/// </summary>
	public partial class AsyncCacheProperty<T, R>
	{
		void ConnectToCachedProperty(Object sender) {
			cachedProperty.Changed += PropertyEventHandler;
		}

		void UnConnectFromCachedProperty(Object sender) {
			cachedProperty.Changed -= PropertyEventHandler;
		}
	}
}
