/*
 * Internal event args for type changes that carry no data; only their arrival signals the change.
 */
using torneTec.Common.Foundation.FundamentalTypes;

using torneTec.Common.Foundation.BasicDataStructureInterfaces;

namespace torneTec.Common.Foundation.BasicDataStructures.ITypeImpl
{
	internal class SimpleITypeChangedEventArgs : ITypeChangedEventArgs
	{
		public SimpleITypeChangedEventArgs()
		{

		}
	}
}
