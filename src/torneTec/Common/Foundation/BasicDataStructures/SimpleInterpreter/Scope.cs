namespace torneTec.Common.Foundation.BasicDataStructures.SimpleInterpreter {
using torneTec.Common.Foundation.BasicDataStructures.Containers;
using System;

	/// <summary>
	/// Variables live in a chain of scopes; lookups and assignments fall through to the parent when
	/// the name is not held locally, and the scope without a parent acts as the global one.
	/// </summary>
	public class Scope {
		private Scope m_Parent;
		public Scope Parent {
			get {
				return m_Parent;
			}
		}

		private ExtendedDictionary<Object, Object> m_Variables;

		public Scope(Scope parent) {
			m_Parent = parent;
			m_Variables = new ExtendedDictionary<Object, Object>();
		}

		/// <summary>
		/// Create variable name in current scope
		/// </summary>
		/// <param name="name"></param>
		/// <param name="value"></param>
		public void Create(Object name, Object value) {
			if(name == null) {
				return;
			}
			m_Variables[name] = value;
		}

		/// <summary>
		/// Remove variable from Current scope (name == null: failing silently)
		/// </summary>
		/// <param name="name"></param>
		public void Remove(Object name) {
			if(name == null) {
				return;
			}
			m_Variables.Remove(name);
		}

		/// <summary>
		/// Assign to variable name (may have to be created in some outer scope) (name == null: failing silently)
		/// </summary>
		/// <param name="name"></param>
		/// <param name="value"></param>
		public void Assign(Object name, Object value) {
			if(name == null) {
				return;
			}
			// At the outermost scope an assignment to an unknown name creates it there, so
			// assigning never fails for lack of a declaration.
			if(m_Parent == null) {
				m_Variables[name] = value;
				return;
			}
			if(m_Variables.ContainsKey(name)) {
				m_Variables[name] = value;
				return;
			}
			// A name held in no inner scope is passed outward, so an inner scope only gains a
			// variable through Create.
			m_Parent.Assign(name, value);
		}

		/// <summary>
		/// Read variable (name == null: returns null)
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public Object Contents(Object name) {
			if(name == null) {
				return null;
			}
			// The outermost scope answers through the dictionary indexer even for unknown names,
			// so what a missing variable reads as depends on ExtendedDictionary.
			if(m_Parent == null) {
				return m_Variables[name];
			}
			if(m_Variables.ContainsKey(name)) {
				return m_Variables[name];
			}
			return m_Parent.Contents(name);
		}

	}
}
