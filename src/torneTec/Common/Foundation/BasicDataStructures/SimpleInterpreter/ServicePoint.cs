using System.IO;

namespace torneTec.Common.Foundation.BasicDataStructures.SimpleInterpreter
{
	/// <summary>
	/// Marshals by reference so other application domains can reach the interpreter; it shares a
	/// single static interpreter across all instances.
	/// </summary>
	public class ServicePoint : System.MarshalByRefObject
	{
		private static SimpleInterpreter s_CurrentInterpreter;
		public static SimpleInterpreter CurrentInterpreter
		{
			get { return ServicePoint.s_CurrentInterpreter; }
			set { ServicePoint.s_CurrentInterpreter = value; }
		}

		public object Interpret (string filePath)
		{
			// Returns null while no interpreter is set, instead of throwing.
			if (ServicePoint.CurrentInterpreter == null) return null;

			return ServicePoint.CurrentInterpreter.Interpret (filePath);
		}

		/// <summary>
		/// Liest den Stream s, interpretiert ihn und gibt das Ergebnis zurück.
		/// </summary>
		/// <param name="s">Der einzulesende Stream.</param>
		/// <returns>Das Ergebnis der Interpretation.</returns>
		public object Interpret (Stream s)
		{
			if( ServicePoint.CurrentInterpreter == null ) return null;
			return ServicePoint.CurrentInterpreter.Interpret( s );
		}
	}

}
