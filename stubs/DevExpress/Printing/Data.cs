// Stand-in for the data core of the third-party printing/reporting library (not served here), written from the
// calls in src/DevExpress/Data: the real-time source's command processor contract, event args, property snapshots,
// sort state and the indexed queue (QueueWithIndexing) RealTimeQueue runs on, the StartSendingCommand that
// RealTimeQueue's file lacks, a weak ListChanged handler, Extents, the data-container contract and the master-detail
// list helper.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Data.Access;

namespace DevExpress.Data {
	/// <summary>Visitor over the queued real-time commands: Add merges into the output queue, Accept replays.</summary>
	interface IRealTimeCommandProcessor {
		void Accept(NopCommand command);
		void Accept(RealTimeListChangedCommand command);
		void Accept(AddIndexCommand command);
		void Accept(ApplySortCommand command);
		void Accept(RemoveIndexCommand command);
		void Accept(RemoveSortCommand command);
		void Accept(StopSendingCommand command);
		void Accept(StartSendingCommand command);
		void Add(ResetCommand command);
		void Add(ItemAddedCommand command);
		void Add(ItemDeletedCommand command);
		void Add(ItemMovedCommand command);
		void Add(ItemChangedCommand command);
		void Add(PropertyDescriptorAddedCommand command);
		void Add(PropertyDescriptorDeletedCommand command);
		void Add(PropertyDescriptorChangedCommand command);
		void Add(StopSendingCommand command);
		void Add(StartSendingCommand command);
		void Cancel(ItemAddedCommand command, int indexOfCommand);
	}

	/// <summary>The marker that tells the UI that sending resumes (counterpart of StopSendingCommand).</summary>
	class StartSendingCommand : RealTimeCommand {
		internal StartSendingEventArgs Args { get { return args as StartSendingEventArgs; } }

		internal StartSendingCommand() : base(new StartSendingEventArgs(null), false) { }

		internal override void Accept(IRealTimeCommandProcessor processor) {
			if(processor == null) return;
			processor.Accept(this);
		}
		internal override void Add(IRealTimeCommandProcessor processor) {
			if(processor == null) return;
			processor.Add(this);
		}
	}

	public class RealTimeCommandEventArgs : EventArgs {
		public RealTimeCommandEventArgs(object sender) {
			Sender = sender;
		}
		public object Sender { get; private set; }
		public Exception Error { get; set; }
	}
	public class RealTimeListChangeEventArgs : RealTimeCommandEventArgs {
		public RealTimeListChangeEventArgs(object sender, ListChangedEventArgs standartArgs) : base(sender) {
			StandartArgs = standartArgs;
		}
		public ListChangedEventArgs StandartArgs { get; set; }
		public SortState SortState { get; set; }
		public RealTimeProxyForObject[] Components { get; set; }
		public long NewIndexId { get; set; }
		public long OldIndexId { get; set; }
	}
	public class AddIndexEventArgs : RealTimeCommandEventArgs {
		public AddIndexEventArgs(object sender, PropertyDescriptor property) : base(sender) { Property = property; }
		public PropertyDescriptor Property { get; private set; }
	}
	public class RemoveIndexEventArgs : RealTimeCommandEventArgs {
		public RemoveIndexEventArgs(object sender, PropertyDescriptor property) : base(sender) { Property = property; }
		public PropertyDescriptor Property { get; private set; }
	}
	public class ApplySortEventArgs : RealTimeCommandEventArgs {
		public ApplySortEventArgs(object sender, PropertyDescriptor property, ListSortDirection direction) : base(sender) {
			Property = property;
			Direction = direction;
		}
		public PropertyDescriptor Property { get; private set; }
		public ListSortDirection Direction { get; private set; }
	}
	public class RemoveSortEventArgs : RealTimeCommandEventArgs {
		public RemoveSortEventArgs(object sender) : base(sender) { }
	}
	public class StopSendingEventArgs : RealTimeCommandEventArgs {
		public StopSendingEventArgs(object sender) : base(sender) { }
	}
	public class StartSendingEventArgs : RealTimeCommandEventArgs {
		public StartSendingEventArgs(object sender) : base(sender) { }
	}

	/// <summary>The sort of a binding list at the moment a change was taken.</summary>
	public class SortState {
		public SortState(IBindingList list) {
			if(list != null && list.SupportsSorting && list.IsSorted) {
				Property = list.SortProperty;
				Direction = list.SortDirection;
			}
		}
		public PropertyDescriptor Property { get; private set; }
		public ListSortDirection Direction { get; private set; }
	}

	/// <summary>
	/// A FIFO queue whose queued items can also be read and inserted by position (0 = the next to dequeue).
	/// Dequeue on an empty queue gives default(T).
	/// </summary>
	public class QueueWithIndexing<T> where T : class {
		T[] items;
		int head;
		int count;
		public QueueWithIndexing(int capacity) {
			items = new T[Math.Max(capacity, 4)];
		}
		public int Count { get { return count; } }
		public T this[int index] {
			get {
				if(index < 0 || index >= count) throw new ArgumentOutOfRangeException("index");
				return items[(head + index) % items.Length];
			}
		}
		public void Enqueue(T item) {
			InsertAt(count, item);
		}
		public T Dequeue() {
			if(count == 0) return default(T);
			T item = items[head];
			items[head] = default(T);
			head = (head + 1) % items.Length;
			count--;
			return item;
		}
		public void InsertAt(int index, T item) {
			if(index < 0 || index > count) throw new ArgumentOutOfRangeException("index");
			if(count == items.Length) {
				T[] grown = new T[items.Length * 2];
				for(int i = 0; i < count; i++)
					grown[i] = items[(head + i) % items.Length];
				items = grown;
				head = 0;
			}
			for(int i = count; i > index; i--)
				items[(head + i) % items.Length] = items[(head + i - 1) % items.Length];
			items[(head + index) % items.Length] = item;
			count++;
		}
	}

	public interface IDataContainer {
		object GetEffectiveDataSource();
		object GetSerializableDataSource();
	}
}
namespace DevExpress.Data.Access {
	/// <summary>Gives the properties a real-time source reports for a component.</summary>
	public class RealTimePropertyDescriptorCollection {
		readonly PropertyDescriptorCollection properties;
		public RealTimePropertyDescriptorCollection(PropertyDescriptorCollection properties) {
			this.properties = properties;
		}
		public PropertyDescriptorCollection GetPropertyDescriptorCollection(object component) {
			return properties ?? TypeDescriptor.GetProperties(component);
		}
	}
	/// <summary>A snapshot of a component's property values (all, or the one changed property), taken on the source thread.</summary>
	public class RealTimeProxyForObject {
		readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public RealTimeProxyForObject(object component, PropertyDescriptorCollection properties) {
			Component = component;
			foreach(PropertyDescriptor pd in properties)
				values[pd.Name] = pd.GetValue(component);
		}
		public RealTimeProxyForObject(object component, PropertyDescriptorCollection properties, PropertyDescriptor changedProperty) {
			Component = component;
			values[changedProperty.Name] = changedProperty.GetValue(component);
		}
		public object Component { get; private set; }
		public IDictionary<string, object> Values { get { return values; } }
	}
}
namespace DevExpress.Data.Utils {
	/// <summary>ListChanged subscription that does not keep its owner alive.</summary>
	public class ListChangedWeakEventHandler<TOwner> where TOwner : class {
		readonly WeakReference ownerRef;
		readonly Action<TOwner, object, ListChangedEventArgs> onEvent;
		public ListChangedWeakEventHandler(TOwner owner, Action<TOwner, object, ListChangedEventArgs> onEvent) {
			this.ownerRef = new WeakReference(owner);
			this.onEvent = onEvent;
			Handler = OnListChanged;
		}
		public ListChangedEventHandler Handler { get; private set; }
		void OnListChanged(object sender, ListChangedEventArgs e) {
			TOwner owner = ownerRef.Target as TOwner;
			if(owner != null)
				onEvent(owner, sender, e);
		}
	}
	public static class Extents {
		/// <summary>True when value lies strictly between the two bounds, in either order.</summary>
		public static bool BetweenInner(int value, int bound1, int bound2) {
			return Math.Min(bound1, bound2) < value && value < Math.Max(bound1, bound2);
		}
	}
}
namespace DevExpress.Data.Helpers {
	public static class MasterDetailHelper {
		/// <summary>The list a data member (a dotted path of list properties) names inside a data source.</summary>
		public static object GetDataSource(object dataSource, string dataMember) {
			if(dataSource == null || string.IsNullOrEmpty(dataMember))
				return dataSource;
			return ListBindingHelper.GetList(dataSource, dataMember);
		}
	}
}
namespace DevExpress.Data.Design { }
namespace DevExpress.Data.Filtering { }
namespace DevExpress.Xpo.DB { }
namespace DevExpress.Xpo.DB.Helpers { }
namespace DevExpress.Xpo.DB.Exceptions { }
namespace DevExpress.Office.History { }
