// Stand-in for the report wizard's client contracts of the third-party reporting library (not served here), written
// from the calls in src/DevExpress/Data/XtraReports: the data contracts (data source, table, column infos, report
// model), the service contract with its Begin/End pairs, the event-based client contract, the client base that ends an
// asynchronous call and raises the matching completed event, and the client factory base.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Threading;
using DevExpress.Data.Utils.ServiceModel;
using DevExpress.Data.XtraReports.DataProviders;
using DevExpress.Data.XtraReports.ServiceModel.DataContracts;
using DevExpress.Data.XtraReports.Wizard;

namespace DevExpress.Data.XtraReports.DataProviders {
	[DataContract]
	public class EntityInfo<TName> {
		[DataMember]
		public TName Name { get; set; }
		[DataMember]
		public string DisplayName { get; set; }
	}
	[DataContract]
	public class TableInfoName : ICloneable {
		[DataMember]
		public string Name { get; set; }
		public object Clone() {
			return new TableInfoName { Name = Name };
		}
	}
	[DataContract]
	public class ColumnInfo : EntityInfo<string> { }
	[DataContract]
	public class DataSourceInfo : EntityInfo<string> { }
}
namespace DevExpress.Data.XtraReports.Wizard {
	public interface IColumnInfoCache {
		IEnumerable<ColumnInfo> Columns { get; set; }
	}
	[Flags]
	public enum SummaryOptionFlags { None = 0 }
	public class SummaryOptions {
		public SummaryOptions(SummaryOptionFlags flags) { Flags = flags; }
		public SummaryOptionFlags Flags { get; private set; }
	}
	[DataContract]
	public class ReportModel { }
}
namespace DevExpress.Data.XtraReports.ServiceModel {
	[ServiceContract]
	public interface IAsyncReportWizardService {
		[OperationContract(AsyncPattern = true)]
		IAsyncResult BeginGetDataSources(AsyncCallback callback, object asyncState);
		IEnumerable<DataSourceInfo> EndGetDataSources(IAsyncResult result);
		[OperationContract(AsyncPattern = true)]
		IAsyncResult BeginGetTables(string dataSourceName, AsyncCallback callback, object asyncState);
		IEnumerable<TableInfo> EndGetTables(IAsyncResult result);
		[OperationContract(AsyncPattern = true)]
		IAsyncResult BeginGetViews(string dataSourceName, AsyncCallback callback, object asyncState);
		IEnumerable<TableInfo> EndGetViews(IAsyncResult result);
		[OperationContract(AsyncPattern = true)]
		IAsyncResult BeginGetColumns(string dataSourceName, TableInfoName dataMemberName, AsyncCallback callback, object asyncState);
		IEnumerable<ColumnInfo> EndGetColumns(IAsyncResult result);
		[OperationContract(AsyncPattern = true)]
		IAsyncResult BeginAddNewReport(ReportModel model, AsyncCallback callback, object asyncState);
		string EndAddNewReport(IAsyncResult result);
		[OperationContract(AsyncPattern = true)]
		IAsyncResult BeginGetDataSourceDisplayName(string dataSourceName, string dataMember, AsyncCallback callback, object asyncState);
		string EndGetDataSourceDisplayName(IAsyncResult result);
		[OperationContract(AsyncPattern = true)]
		IAsyncResult BeginGetItemProperties(string dataSourceName, string dataMember, AsyncCallback callback, object asyncState);
		PropertyDescriptorProxy[] EndGetItemProperties(IAsyncResult result);
		[OperationContract(AsyncPattern = true)]
		IAsyncResult BeginGetListItemProperties(string dataSourceName, string dataMember, AsyncCallback callback, object asyncState);
		PropertyDescriptorProxy[] EndGetListItemProperties(IAsyncResult result);
	}

	public interface IReportWizardServiceClient {
		void GetDataSourcesAsync(object asyncState);
		event EventHandler<ScalarOperationCompletedEventArgs<IEnumerable<DataSourceInfo>>> GetDataSourcesCompleted;
		void GetTablesAsync(string dataSourceName, object asyncState);
		event EventHandler<ScalarOperationCompletedEventArgs<IEnumerable<TableInfo>>> GetTablesCompleted;
		void GetViewsAsync(string dataSourceName, object asyncState);
		event EventHandler<ScalarOperationCompletedEventArgs<IEnumerable<TableInfo>>> GetViewsCompleted;
		void GetColumnsAsync(string dataSourceName, TableInfoName dataMemberName, object asyncState);
		event EventHandler<ScalarOperationCompletedEventArgs<IEnumerable<ColumnInfo>>> GetColumnsCompleted;
		void AddNewReportAsync(ReportModel model, object asyncState);
		event EventHandler<ScalarOperationCompletedEventArgs<string>> AddNewReportCompleted;
		void GetDataSourceDisplayNameAsync(string dataSourceName, string dataMember, object asyncState);
		event EventHandler<ScalarOperationCompletedEventArgs<string>> GetDataSourceDisplayNameCompleted;
		void GetItemPropertiesAsync(string dataSourceName, string dataMember, object asyncState);
		event EventHandler<ScalarOperationCompletedEventArgs<PropertyDescriptorProxy[]>> GetItemPropertiesCompleted;
		void GetListItemPropertiesAsync(string dataSourceName, string dataMember, object asyncState);
		event EventHandler<ScalarOperationCompletedEventArgs<PropertyDescriptorProxy[]>> GetListItemPropertiesCompleted;
	}
}
namespace DevExpress.Data.Utils.ServiceModel {
	public class ScalarOperationCompletedEventArgs<T> : AsyncCompletedEventArgs {
		readonly T result;
		public ScalarOperationCompletedEventArgs(T result, Exception error, bool cancelled, object userState)
			: base(error, cancelled, userState) {
			this.result = result;
		}
		public T Result { get { return result; } }
	}

	/// <summary>
	/// Ends an asynchronous channel call and raises the completed event on the synchronization context the client was
	/// created on (directly when there is none); a failing End call is reported as the event's Error.
	/// </summary>
	public abstract class ServiceClientBase {
		readonly object channel;
		readonly SynchronizationContext syncContext;
		protected ServiceClientBase(object channel) {
			if(channel == null) throw new ArgumentNullException("channel");
			this.channel = channel;
			this.syncContext = SynchronizationContext.Current;
		}
		protected object Channel { get { return channel; } }
		protected void EndScalarOperation<T>(IAsyncResult ar, Func<IAsyncResult, T> endOperation, Func<EventHandler<ScalarOperationCompletedEventArgs<T>>> getHandler) {
			T result = default(T);
			Exception error = null;
			try {
				result = endOperation(ar);
			} catch(Exception e) {
				error = e;
			}
			var args = new ScalarOperationCompletedEventArgs<T>(result, error, false, ar.AsyncState);
			SendOrPostCallback raise = delegate {
				EventHandler<ScalarOperationCompletedEventArgs<T>> handler = getHandler();
				if(handler != null)
					handler(this, args);
			};
			if(syncContext != null)
				syncContext.Post(raise, null);
			else
				raise(null);
		}
	}

	public abstract class ServiceClientFactory<TClient, TChannel> {
		protected abstract TClient CreateClient(TChannel channel);
	}
}
