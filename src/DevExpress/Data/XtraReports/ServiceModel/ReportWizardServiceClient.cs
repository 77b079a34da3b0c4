/*
 * Wraps an asynchronous report wizard service channel in an event-based client. Each request
 * method starts the channel's Begin call with a callback that, on completion, hands the matching
 * End method and the request's completion handler to EndScalarOperation in ServiceClientBase.
 * Every request has its own private handler field, exposed through an event with explicit
 * accessors, so the callback can read the field directly. The factory does not return this client
 * as is: it wraps each new client in a CachingReportWizardServiceClient.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using DevExpress.Data.Utils.ServiceModel;
using DevExpress.Data.XtraReports.ServiceModel.DataContracts;
using DevExpress.Data.XtraReports.Wizard;
using DevExpress.Data.XtraReports.DataProviders;

namespace DevExpress.Data.XtraReports.ServiceModel {
	public class ReportWizardServiceClient : ServiceClientBase, IReportWizardServiceClient {
		/// <summary>
		/// Re-types the base channel as the async wizard contract; the cast holds because the only
		/// constructor takes that type.
		/// </summary>
		protected new IAsyncReportWizardService Channel {
			get { return (IAsyncReportWizardService)base.Channel; }
		}
		public ReportWizardServiceClient(IAsyncReportWizardService channel)
			: base(channel) {
		}
		public void GetDataSourcesAsync(object asyncState) {
			// The callback runs when the service call finishes, possibly on another thread, and
			// routes the result through EndScalarOperation with EndGetDataSources.
			AsyncCallback callback = delegate(IAsyncResult ar) {
				// The handler is passed as a delegate that reads the field when it is called, not
				// when the request starts, so handlers added or removed in between are taken into
				// account.
				EndScalarOperation(ar, Channel.EndGetDataSources, delegate { return getDataSourcesCompleted; });
			};
			Channel.BeginGetDataSources(callback, asyncState);
		}
		private EventHandler<ScalarOperationCompletedEventArgs<IEnumerable<DataSourceInfo>>> getDataSourcesCompleted;
		/// <summary>
		/// Explicit accessors keep a private backing field that the completion callbacks can read.
		/// Callers subscribe here before calling GetDataSourcesAsync.
		/// </summary>
		public event EventHandler<ScalarOperationCompletedEventArgs<IEnumerable<DataSourceInfo>>> GetDataSourcesCompleted {
			add { getDataSourcesCompleted += value; }
			remove { getDataSourcesCompleted -= value; }
		}
		public void GetTablesAsync(string dataSourceName, object asyncState) {
			AsyncCallback callback = delegate(IAsyncResult ar) {
				EndScalarOperation(ar, Channel.EndGetTables, delegate { return getTablesCompleted; });
			};
			// asyncState is passed through the Begin call as the user state, so a caller can tell
			// concurrent requests apart.
			Channel.BeginGetTables(dataSourceName, callback, asyncState);
		}
		private EventHandler<ScalarOperationCompletedEventArgs<IEnumerable<TableInfo>>> getTablesCompleted;
		public event EventHandler<ScalarOperationCompletedEventArgs<IEnumerable<TableInfo>>> GetTablesCompleted {
			add { getTablesCompleted += value; }
			remove { getTablesCompleted -= value; }
		}
		public void GetViewsAsync(string dataSourceName, object asyncState) {
			AsyncCallback callback = delegate(IAsyncResult ar) {
				EndScalarOperation(ar, Channel.EndGetViews, delegate { return getViewsCompleted; });
			};
			// Completion goes to getViewsCompleted, which has the same handler type as the tables
			// request because views are also returned as TableInfo.
			Channel.BeginGetViews(dataSourceName, callback, asyncState);
		}
		public void GetColumnsAsync(string dataSourceName, TableInfoName dataMemberName, object asyncState) {
			AsyncCallback callback = delegate(IAsyncResult ar) {
				EndScalarOperation(ar, Channel.EndGetColumns, delegate { return getColumnsCompleted; });
			};
			// The data member is sent as a TableInfoName, not a string like the other requests, so
			// the table's full name object reaches the service.
			Channel.BeginGetColumns(dataSourceName, dataMemberName, callback, asyncState);
		}
		private EventHandler<ScalarOperationCompletedEventArgs<IEnumerable<TableInfo>>> getViewsCompleted;
		public event EventHandler<ScalarOperationCompletedEventArgs<IEnumerable<TableInfo>>> GetViewsCompleted {
			add { getViewsCompleted += value; }
			remove { getViewsCompleted -= value; }
		}
		private EventHandler<ScalarOperationCompletedEventArgs<IEnumerable<ColumnInfo>>> getColumnsCompleted;
		public event EventHandler<ScalarOperationCompletedEventArgs<IEnumerable<ColumnInfo>>> GetColumnsCompleted {
			add { getColumnsCompleted += value; }
			remove { getColumnsCompleted -= value; }
		}
		public void AddNewReportAsync(ReportModel model, object asyncState) {
			AsyncCallback callback = delegate(IAsyncResult ar) {
				EndScalarOperation(ar, Channel.EndAddNewReport, delegate { return addNewReportCompleted; });
			};
			Channel.BeginAddNewReport(model, callback, asyncState);
		}
		/// <summary>
		/// The add-report request completes with a string result rather than a collection.
		/// </summary>
		private EventHandler<ScalarOperationCompletedEventArgs<string>> addNewReportCompleted;
		public event EventHandler<ScalarOperationCompletedEventArgs<string>> AddNewReportCompleted {
			add { addNewReportCompleted += value; }
			remove { addNewReportCompleted -= value; }
		}
		public void GetDataSourceDisplayNameAsync(string dataSourceName, string dataMember, object asyncState) {
			AsyncCallback callback = delegate(IAsyncResult ar) {
				EndScalarOperation(ar, Channel.EndGetDataSourceDisplayName, delegate { return getDataSourceDisplayNameCompleted; });
			};
			Channel.BeginGetDataSourceDisplayName(dataSourceName, dataMember, callback, asyncState);
		}
		private EventHandler<ScalarOperationCompletedEventArgs<string>> getDataSourceDisplayNameCompleted;
		public event EventHandler<ScalarOperationCompletedEventArgs<string>> GetDataSourceDisplayNameCompleted {
			add { getDataSourceDisplayNameCompleted += value; }
			remove { getDataSourceDisplayNameCompleted -= value; }
		}
		public void GetItemPropertiesAsync(string dataSourceName, string dataMember, object asyncState) {
			AsyncCallback callback = delegate(IAsyncResult ar) {
				EndScalarOperation(ar, Channel.EndGetItemProperties, delegate { return getItemPropertiesCompleted; });
			};
			Channel.BeginGetItemProperties(dataSourceName, dataMember, callback, asyncState);
		}
		/// <summary>
		/// The item-properties and list-item-properties requests both return
		/// PropertyDescriptorProxy arrays but keep separate handlers, so each event carries only
		/// its own result.
		/// </summary>
		private EventHandler<ScalarOperationCompletedEventArgs<PropertyDescriptorProxy[]>> getItemPropertiesCompleted;
		public event EventHandler<ScalarOperationCompletedEventArgs<PropertyDescriptorProxy[]>> GetItemPropertiesCompleted {
			add { getItemPropertiesCompleted += value; }
			remove { getItemPropertiesCompleted -= value; }
		}
		public void GetListItemPropertiesAsync(string dataSourceName, string dataMember, object asyncState) {
			AsyncCallback callback = delegate(IAsyncResult ar) {
				EndScalarOperation(ar, Channel.EndGetListItemProperties, delegate { return getListItemPropertiesCompleted; });
			};
			Channel.BeginGetListItemProperties(dataSourceName, dataMember, callback, asyncState);
		}
		private EventHandler<ScalarOperationCompletedEventArgs<PropertyDescriptorProxy[]>> getListItemPropertiesCompleted;
		public event EventHandler<ScalarOperationCompletedEventArgs<PropertyDescriptorProxy[]>> GetListItemPropertiesCompleted {
			add { getListItemPropertiesCompleted += value; }
			remove { getListItemPropertiesCompleted -= value; }
		}
	}
	public class ReportWizardServiceClientFactory : ServiceClientFactory<IReportWizardServiceClient, IAsyncReportWizardService> {
		protected override IReportWizardServiceClient CreateClient(IAsyncReportWizardService channel) {
			// Every client this factory creates is wrapped in a CachingReportWizardServiceClient,
			// so callers go through that wrapper.
			return new CachingReportWizardServiceClient(new ReportWizardServiceClient(channel));
		}
	}
}
