/*
 * Static float comparisons, each wrapping the matching operator. The explicit casts force both
 * operands to single precision first. With a NaN operand every method returns false except
 * AreNotEqual, which returns true.
 */
using DevExpress.Printing;
namespace DevExpress.XtraPrinting.Native {
	public class SingleComparer {
		public static bool AreEqual(float x, float y) {
			return (float)x == (float)y;
		}
		public static bool AreNotEqual(float x, float y) {
			return (float)x != (float)y;
		}
		public static bool Less(float x, float y) {
			return (float)x < (float)y;
		}
		public static bool LessOrEqual(float x, float y) {
			return (float)x <= (float)y;
		}
		public static bool Greater(float x, float y) {
			return (float)x > (float)y;
		}
		public static bool GreaterOrEqual(float x, float y) {
			return (float)x >= (float)y;
		}
	}
}
