/*
 * Opens manifest resources embedded in the assembly that defines ResFinder, looking each one up by
 * the given name prefixed with ResFinder's namespace and a dot.
 */
using System.IO;
using System.Reflection;
namespace DevExpress.Printing {
	public class ResFinder {
		static string Namespace { get { return typeof(ResFinder).Namespace; } }
		public static Assembly Assembly { get { return typeof(ResFinder).Assembly; } }
		public static Stream GetManifestResourceStream(string name) { return Assembly.GetManifestResourceStream(GetFullName(name)); }
		static string GetFullName(string name) { return Namespace + "." + name;}
	}
}
