/*
 * Null-safe equality test that relies on the first argument's Equals.
 */
namespace torneTec.Common.Foundation.BasicDataStructures.Misc
{
	public class Comparer
	{
		public static bool AreEqual<T>(T t1, T t2)
		{
			if (t1 == null)
				return t2 == null;
			return t1.Equals(t2);
		}
	}
}
