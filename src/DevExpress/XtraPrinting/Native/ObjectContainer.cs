/*
 * Stores disposable objects by key so that each key keeps one shared object. GetObject either
 * returns the object already stored for a key or stores the one it was given, disposing the extra
 * copy. Clear disposes all stored objects and then empties the store.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DevExpress.XtraPrinting.Native
{
	public class ObjectContainer
	{
		protected Dictionary<object, IDisposable> objects;
		protected virtual IEqualityComparer<object> EqualityComparer { get { return DefaultEqualityComparer.Instance; } }
		public int Count { get { return objects.Count; } }
		public ObjectContainer() {
			// EqualityComparer is virtual, so an override in a derived class is read here, before
			// the derived constructor body runs.
			objects = new Dictionary<object, IDisposable>(EqualityComparer);
		}
		protected IDisposable GetObject(object key, IDisposable obj) {
			if(obj == null)
				throw new ArgumentNullException("obj");
			if(key == null)
				throw new ArgumentNullException("key");
			IDisposable resObj;
			if(objects.TryGetValue(key, out resObj)) {
				// The offered object is disposed when it loses to an existing entry, unless it is
				// that same entry, so the caller must use the returned object.
				if(!EntryReferencesEquals(resObj, obj))
					obj.Dispose();
				return resObj;
			}
			objects.Add(key, obj);
			return obj;
		}
		public virtual void Clear() {
			foreach(IDisposable obj in objects.Values) {
				obj.Dispose();
			}
			objects.Clear();
		}
		protected virtual bool EntryReferencesEquals(IDisposable entry1, IDisposable entry2) {
			return object.ReferenceEquals(entry1, entry2);
		}
	}
}
