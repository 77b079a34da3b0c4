/*
 * Stores values under non-null keys in a hashtable and finds a key from its value; a null key is
 * ignored on set and yields null on get.
 */
using System.Collections;
using System.ComponentModel.Design;

namespace DevExpress.Serialization.Services {
	public class SDictionaryService : IDictionaryService {
		// Keeps a table of key-value pairs.
		private Hashtable table = new Hashtable();
		#region IDictionaryService Members

		public void SetValue(object key, object val) {
			if (key != null) {
				table[key] = val;
			}
		}

		public object GetValue(object key) {
			if (key != null)
				return table[key];
			return null;
		}

		public object GetKey(object val) {
			foreach (DictionaryEntry entry in table) {
				// This uses reference identity, so an equal but distinct object is not matched,
				// and the first hit in hashtable order is returned.
				if (entry.Value == val)
					return entry.Key;
			}
			return null;
		}

		#endregion
	}
}
