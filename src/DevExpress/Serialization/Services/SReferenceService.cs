/*
 * Maps every component in the designer host's container, and the objects reachable from it through
 * read-only Content-visible properties, to dotted names and back. The table is built lazily on the
 * first IReferenceService call. After that, add and remove events only queue components, and the
 * next call replays those queues. Rename events clear cached names so they are recomputed from the
 * site. Dispose unhooks the events and empties every list.
 */
using System;
using System.CodeDom;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace DevExpress.Serialization.Services {
	// This is much simpler that the default, and doesn't support 'disconnected'
	// component style serialization (components with no site can't be references).
	//
	public class SReferenceService : IReferenceService, IDisposable {
		/// <summary>
		/// Until the first full build, add and remove events are ignored, because that build reads
		/// the container as it is at that moment.
		/// </summary>
		bool initialized = false;
		/// <summary>
		/// Holds every holder in creation order, including several for one object reached by
		/// different paths; name lookup and enumeration scan this list.
		/// </summary>
		ArrayList referenceList;
		/// <summary>
		/// Keeps only the first holder created for each object, used when looking up by object.
		/// </summary>
		Dictionary<object, ReferenceHolder> referenceDict;
		IDesignerHost designerHost;
		ArrayList addedComponents = new ArrayList();
		ArrayList removedComponents = new ArrayList();

		public SReferenceService(IDesignerHost designerHost) {
			this.designerHost = designerHost;
			this.referenceList = new ArrayList();
			this.referenceDict = new Dictionary<object, ReferenceHolder>();

			// Without a change service the table is built once and never updated afterwards.
			IComponentChangeService cs = designerHost.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
			if (cs != null) {
				cs.ComponentAdded += new ComponentEventHandler(OnComponentAdd);
				cs.ComponentRemoved += new ComponentEventHandler(OnComponentRemove);
				cs.ComponentRename += new ComponentRenameEventHandler(OnComponentRename);
			}
		}

		public void Dispose() {
			IComponentChangeService cs = designerHost.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
			if (cs != null) {
				// A new delegate for the same method and target compares equal, so this
				// unsubscribes the handlers added in the constructor.
				cs.ComponentAdded -= new ComponentEventHandler(OnComponentAdd);
				cs.ComponentRemoved -= new ComponentEventHandler(OnComponentRemove);
				cs.ComponentRename -= new ComponentRenameEventHandler(OnComponentRename);
			}

			this.referenceList.Clear();
			this.referenceDict.Clear();
			this.addedComponents.Clear();
			this.removedComponents.Clear();
		}
		private void RemoveReferences(IComponent component) {
			// this is pretty inefficient, but you better not be adding and removing
			// components while in the middle of serialization.
			int count = referenceList.Count;
			// Walking backwards means RemoveAt does not shift entries that have not yet been
			// visited.
			for (int i = count - 1; i >= 0; i--) {
				ReferenceHolder rh = (ReferenceHolder)referenceList[i];
				if (rh.SitedComponent == component) {
					referenceList.RemoveAt(i);
					bool contains = false;
					try {
						contains = referenceDict.ContainsKey(rh.Reference);
					} catch { }
					if (contains) {
						referenceDict.Remove(rh.Reference);
					}
				}
			}
		}

		/// <summary>
		/// Starts with an empty trailing path so the root holder's name is just the site name.
		/// </summary>
		private void CreateReferences(IComponent component) {
			CreateReferences(string.Empty, component, component);
		}

		/// <summary>
		/// Recurses through read-only Content properties. For example, a component sited as
		/// "report1" with such a property "Bands" yields holders named "report1" and
		/// "report1.Bands", and deeper objects extend the path. A property getter that throws skips
		/// only that branch. Every holder keeps the root component so that names and owners resolve
		/// through it.
		/// </summary>
		private void CreateReferences(string trailingName, object reference, IComponent sitedComponent) {
			if (reference == null) {
				return;
			}
			// This check runs in debug builds only; otherwise a site-less component is recorded
			// and fails only when its name is read.
			System.Diagnostics.Debug.Assert(sitedComponent.Site != null, "No site on component " + reference.GetType().Name + ". What are you doing serializing this?");
			ReferenceHolder rh = new ReferenceHolder(trailingName, reference, sitedComponent);
			referenceList.Add(rh);
			if (!referenceDict.ContainsKey(reference))
				referenceDict.Add(reference, rh);

			// We also need to create references for everything on component.
			PropertyDescriptorCollection col = TypeDescriptor.GetProperties(reference, new Attribute[] { DesignerSerializationVisibilityAttribute.Content });

			for (int i = 0; i < col.Count; i++) {
				// Writable Content properties are not descended into.
				if (col[i].IsReadOnly) {
					try {
						string name = col[i].Name;
						CreateReferences(trailingName + "." + name, col[i].GetValue(reference), sitedComponent);
					}
					catch { }
				}
			}
		}

		private void EnsureReferences() {
			if (!this.initialized) {

				ComponentCollection components = designerHost.Container.Components;

				foreach (IComponent comp in components) {
					CreateReferences(comp);
				}
				this.initialized = true;
			} else {
				// Additions are applied before removals, and each handler drops the component from
				// the opposite queue, so the latest event for a component decides its fate.
				if (addedComponents.Count > 0) {
					foreach (IComponent comp in addedComponents) {
						// Clearing first prevents doubled holders when a component was queued more
						// than once.
						RemoveReferences(comp);
						CreateReferences(comp);
					}
					addedComponents.Clear();
				}
				if (removedComponents.Count > 0) {
					foreach (IComponent comp in removedComponents) {
						RemoveReferences(comp);
					}
					removedComponents.Clear();
				}
			}
		}

		/// <summary>
		/// Events before initialization are dropped, since the first build reads the container
		/// directly.
		/// </summary>
		private void OnComponentAdd(object sender, ComponentEventArgs e) {
			if (this.initialized) {
			   addedComponents.Add(e.Component);
			   removedComponents.Remove(e.Component);
			}
		}

		private void OnComponentRemove(object sender, ComponentEventArgs e) {
			if (this.initialized) {
				removedComponents.Add(e.Component);
				addedComponents.Remove(e.Component);
			}
		}

		/// <summary>
		/// Only cached names are cleared; Name rebuilds them from the new site name on its next
		/// read.
		/// </summary>
		private void OnComponentRename(object sender, ComponentRenameEventArgs e) {
			foreach (ReferenceHolder rh in referenceList) {
				if (rh.SitedComponent == e.Component) {
					rh.ResetName();
				}
			}
		}

		#region IReferenceService Members

		/// <summary>
		/// For a nested property object this returns the root component that owns it. An unknown
		/// reference yields null, while a null reference throws from Dictionary.TryGetValue.
		/// </summary>
		IComponent IReferenceService.GetComponent(object reference) {
			EnsureReferences();
			ReferenceHolder rh;
			if (!referenceDict.TryGetValue(reference, out rh))
				return null;

			return rh.SitedComponent;
		}

		string IReferenceService.GetName(object reference) {
			EnsureReferences();
			ReferenceHolder rh;
			if (!referenceDict.TryGetValue(reference, out rh))
				return null;
			return rh.Name;
		}

		/// <summary>
		/// Does a linear, case-insensitive invariant comparison where the first match in list order
		/// wins, so "REPORT1.bands" finds "report1.Bands".
		/// </summary>
		object IReferenceService.GetReference(string name) {
			EnsureReferences();
			int count = referenceList.Count;
			for (int i = 0; i < count; i++) {
				ReferenceHolder rh = (ReferenceHolder)referenceList[i];
				if (string.Compare(rh.Name, name, true, CultureInfo.InvariantCulture) == 0) {
					return rh.Reference;
				}
			}

			return null;
		}

		/// <summary>
		/// An object reached through several paths appears once per holder.
		/// </summary>
		object[] IReferenceService.GetReferences() {
			EnsureReferences();
			int count = referenceList.Count;
			object[] result = new object[count];
			for (int i = 0; i < count; i++) {
				result[i] = ((ReferenceHolder)referenceList[i]).Reference;
			}
			return result;
		}

		object[] IReferenceService.GetReferences(Type baseType) {
			EnsureReferences();
			int count = referenceList.Count;
			ArrayList refList = new ArrayList();
			for (int i = 0; i < count; i++) {
				object reference = ((ReferenceHolder)referenceList[i]).Reference;
				// Filters by runtime type, so subclasses and implementers of baseType are
				// included.
				if (baseType.IsAssignableFrom(reference.GetType())) {
					refList.Add(reference);
				}
			}

			object[] result = new object[refList.Count];
			refList.CopyTo(result, 0);
			return result;
		}
		#endregion

		#region class ReferenceHolder
		/// <summary>
		/// Pairs a tracked object with its root component and the property path from that root.
		/// </summary>
		private class ReferenceHolder {
			private string trailingName;
			private object reference;
			private IComponent sitedComponent;
			private string fullName;

			public ReferenceHolder(string trailingName, object reference, IComponent sitedComponent) {
				this.trailingName = trailingName;
				this.reference = reference;
				this.sitedComponent = sitedComponent;
			}

			#region Property Name
			public string Name {
				get {
					if (this.fullName == null) {
						// Reads the site name on first access and caches the result until
						// ResetName.
						fullName = sitedComponent.Site.Name + trailingName;
					}
					return fullName;
				}
			}
			#endregion

			#region Property Reference
			public object Reference {
				get {

					return reference;
				}
			}
			#endregion

			#region Property SitedComponent
			public IComponent SitedComponent {
				get {
					return this.sitedComponent;
				}
			}
			#endregion

			public void ResetName() {
				fullName = null;
			}
		}
		#endregion
	}
}
