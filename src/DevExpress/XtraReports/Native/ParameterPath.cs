/*
 * Holds a Parameter together with a path string. Both are set once in the constructor and are
 * readable only through getters.
 */
namespace DevExpress.XtraReports.Native {
	using DevExpress.XtraReports.Parameters;

	public class ParameterPath {
		readonly Parameter parameter;
		readonly string path;

		public ParameterPath(Parameter parameter, string path) {
			this.parameter = parameter;
			this.path = path;
		}

		public Parameter Parameter {
			get { return parameter; }
		}

		public string Path {
			get { return path; }
		}
	}
}
