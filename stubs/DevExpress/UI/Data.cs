// Stand-in for the data library's filtering types (DevExpress.Data.Filtering and .Helpers) that the tree
// list's fields and interfaces name, and the namespaces the UI fragments import from it. No logic rests on
// them in the UI fragments.
namespace DevExpress.Data.Filtering {
	/// <summary>A filter criterion.</summary>
	public abstract class CriteriaOperator { }
}
namespace DevExpress.Data.Filtering.Helpers {
	/// <summary>Data access an expression evaluator reads values through.</summary>
	public interface IEvaluatorDataAccess { }
}
namespace DevExpress.Data.Utils {
	/// <summary>Holds the namespace the wait form fragment imports.</summary>
	internal static class NamespaceHolder { }
}
