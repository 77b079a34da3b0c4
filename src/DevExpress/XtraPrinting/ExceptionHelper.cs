/*
 * Helpers that always throw InvalidOperationException. The generic forms declare a return type T
 * so a caller can use them in return or expression position, though they never return. Overloads
 * without a message pass an empty string.
 */
using System;

namespace DevExpress.XtraPrinting {
	public static class ExceptionHelper {
		public static void ThrowInvalidOperationException(string message) {
			ThrowInvalidOperationException<object>(message);
		}
		public static void ThrowInvalidOperationException() {
			ThrowInvalidOperationException<object>(string.Empty);
		}
		public static T ThrowInvalidOperationException<T>(string message) {
			throw new InvalidOperationException(message);
		}
		public static T ThrowInvalidOperationException<T>() {
			return ThrowInvalidOperationException<T>(string.Empty);
		}
	}
}
