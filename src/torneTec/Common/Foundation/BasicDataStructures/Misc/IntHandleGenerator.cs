/*
 * Hands out increasing integer handles, ignoring the argument; the first is 1.
 */
namespace torneTec.Common.Foundation.BasicDataStructures.Misc {
	public class IntHandleGenerator {
		public int m_Counter;
		public int Apply<T>(T t) {
			return ++m_Counter;
		}
	}
}
