/*
 * Wraps another report wizard service client and remembers the lists of data sources, tables and
 * views after they load successfully, so repeated requests skip the server. A cache hit raises the
 * matching Completed event straight away, inside the Async call. A miss is passed on to the inner
 * client. For tables and views, the data source name travels with the caller's state, so the
 * completion handler can file the result under that name. Every inner completion event is
 * re-raised from this object, so subscribers see it as the sender. Other operations are passed
 * straight through, and no member of this class clears the caches.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using DevExpress.Data.Utils.ServiceModel;
using DevExpress.Data.XtraReports.Wizard;
using DevExpress.Data.XtraReports.DataProviders;
using DevExpress.Data.XtraReports.ServiceModel.DataContracts;
using DevExpress.Utils;

namespace DevExpress.Data.XtraReports.ServiceModel {
    public class CachingReportWizardServiceClient : IReportWizardServiceClient {
        /// <summary>
        /// Inner client that does the real work. Its events are wired once in the constructor and
        /// re-raised through RaiseEvent.
        /// </summary>
        readonly IReportWizardServiceClient client;
        /// <summary>
        /// Stays null until the first data source request succeeds. After that it answers every
        /// GetDataSourcesAsync call.
        /// </summary>
        DataSourceInfo[] cachedDataSources;
        /// <summary>
        /// Table lists keyed by data source name, using the default case-sensitive string
        /// comparison. A null name passed to GetTablesAsync makes TryGetValue throw
        /// ArgumentNullException.
        /// </summary>
        readonly Dictionary<string, TableInfo[]> cachedTables = new Dictionary<string, TableInfo[]>();
        readonly Dictionary<string, TableInfo[]> cachedViews = new Dictionary<string, TableInfo[]>();

        public CachingReportWizardServiceClient(IReportWizardServiceClient client) {
            Guard.ArgumentNotNull(client, "client");
            this.client = client;
            // Each handler subscribed here only forwards or caches, so callers subscribe to this
            // object's events, not to the inner client's.
            client.GetDataSourcesCompleted += client_GetDataSourcesCompleted;
            client.GetTablesCompleted += client_GetTablesCompleted;
            client.GetViewsCompleted += client_GetViewsCompleted;
            client.GetColumnsCompleted += client_GetColumnsCompleted;
            client.AddNewReportCompleted += client_AddNewReportCompleted;
            client.GetDataSourceDisplayNameCompleted += client_GetDataSourceDisplayNameCompleted;
            client.GetItemPropertiesCompleted += client_GetItemPropertiesCompleted;
            client.GetListItemPropertiesCompleted += client_GetListItemPropertiesCompleted;
        }

        void client_GetListItemPropertiesCompleted(object sender, ScalarOperationCompletedEventArgs<PropertyDescriptorProxy[]> e) {
            RaiseEvent(GetListItemPropertiesCompleted, e);
        }

        void client_GetItemPropertiesCompleted(object sender, ScalarOperationCompletedEventArgs<PropertyDescriptorProxy[]> e) {
            RaiseEvent(GetItemPropertiesCompleted, e);
        }

        void client_GetDataSourceDisplayNameCompleted(object sender, ScalarOperationCompletedEventArgs<string> e) {
            RaiseEvent(GetDataSourceDisplayNameCompleted, e);
        }

        void client_AddNewReportCompleted(object sender, ScalarOperationCompletedEventArgs<string> e) {
            RaiseEvent(AddNewReportCompleted, e);
        }

        void client_GetColumnsCompleted(object sender, ScalarOperationCompletedEventArgs<IEnumerable<ColumnInfo>> e) {
            RaiseEvent(GetColumnsCompleted, e);
        }

        void client_GetViewsCompleted(object sender, ScalarOperationCompletedEventArgs<IEnumerable<TableInfo>> e) {
            TablesOrViewsCompleted(cachedViews, GetViewsCompleted, e);
        }

        void client_GetTablesCompleted(object sender, ScalarOperationCompletedEventArgs<IEnumerable<TableInfo>> e) {
            TablesOrViewsCompleted(cachedTables, GetTablesCompleted, e);
        }
        /// <summary>
        /// Shared completion path for tables and views. The cache and the outer event are passed in
        /// so one routine serves both dictionaries.
        /// </summary>
        void TablesOrViewsCompleted(Dictionary<string, TableInfo[]> cache, EventHandler<ScalarOperationCompletedEventArgs<IEnumerable<TableInfo>>> eventHandler, ScalarOperationCompletedEventArgs<IEnumerable<TableInfo>> e) {
            // Precondition: the inner call was started by GetTablesAsync or GetViewsAsync, which
            // always pass an AsyncStateWrapper. Any other UserState makes this cast throw.
            AsyncStateWrapper wrapper = (AsyncStateWrapper)e.UserState;
            TableInfo[] result = null;
            // Failed or cancelled results are not stored, so the next request for the same name
            // goes to the server again.
            if(e.Error == null && !e.Cancelled) {
                result = e.Result.ToArray();
                // The array stored here is the same instance handed to every later cache hit, so a
                // subscriber that changes it changes what later callers get.
                cache[(string)wrapper.State] = result;
            }
            // Rebuilt arguments replace the wrapper with the caller's original state. The result
            // is null when the call failed or was cancelled.
            ScalarOperationCompletedEventArgs<IEnumerable<TableInfo>> eventArgs = new ScalarOperationCompletedEventArgs<IEnumerable<TableInfo>>(result,
                e.Error, e.Cancelled, wrapper.UserState);
            RaiseEvent(eventHandler, eventArgs);
        }

        /// <summary>
        /// Caches data sources only on success. The inner event arguments are forwarded unchanged,
        /// so the first caller gets the inner enumerable, not the cached array.
        /// </summary>
        void client_GetDataSourcesCompleted(object sender, ScalarOperationCompletedEventArgs<IEnumerable<DataSourceInfo>> e) {
            if(e.Error == null && !e.Cancelled) {
                cachedDataSources = e.Result.ToArray();
            }
            RaiseEvent(GetDataSourcesCompleted, e);
        }

        /// <summary>
        /// Raises an event with this object as sender. It does nothing when no handler is attached.
        /// </summary>
        void RaiseEvent<TEventArgs>(EventHandler<TEventArgs> eventHandler, TEventArgs eventArgs) where TEventArgs : EventArgs {
            if(eventHandler != null) {
                eventHandler(this, eventArgs);
            }
        }

        /// <summary>
        /// Once data sources are cached, the event fires before this method returns, with no error,
        /// not cancelled, and the caller's state.
        /// </summary>
        public void GetDataSourcesAsync(object asyncState) {
            if(cachedDataSources != null) {
                RaiseEvent(GetDataSourcesCompleted, new ScalarOperationCompletedEventArgs<IEnumerable<DataSourceInfo>>(cachedDataSources, null, false, asyncState));
            } else {
                client.GetDataSourcesAsync(asyncState);
            }
        }
        public event EventHandler<ScalarOperationCompletedEventArgs<IEnumerable<DataSourceInfo>>> GetDataSourcesCompleted;

        /// <summary>
        /// Example: the first call with "Sales" and state T sends a wrapper holding (T, "Sales").
        /// When it succeeds, the tables are cached under "Sales" and T is returned. A second call
        /// with "Sales" raises GetTablesCompleted at once with the cached array.
        /// </summary>
        public void GetTablesAsync(string dataSourceName, object asyncState) {
            TableInfo[] result = null;
            if(cachedTables.TryGetValue(dataSourceName, out result)) {
                RaiseEvent(GetTablesCompleted, new ScalarOperationCompletedEventArgs<IEnumerable<TableInfo>>(result, null, false, asyncState));
            } else {
                // The name goes into the wrapper because the completion event carries only
                // UserState, and the handler needs the name as the cache key.
                client.GetTablesAsync(dataSourceName, new AsyncStateWrapper(asyncState, dataSourceName));
            }
        }
        public event EventHandler<ScalarOperationCompletedEventArgs<IEnumerable<TableInfo>>> GetTablesCompleted;

        public void GetViewsAsync(string dataSourceName, object asyncState) {
            TableInfo[] result = null;
            if(cachedViews.TryGetValue(dataSourceName, out result)) {
                RaiseEvent(GetViewsCompleted, new ScalarOperationCompletedEventArgs<IEnumerable<TableInfo>>(result, null, false, asyncState));
            } else {
                client.GetViewsAsync(dataSourceName, new AsyncStateWrapper(asyncState, dataSourceName));
            }
        }
        public event EventHandler<ScalarOperationCompletedEventArgs<IEnumerable<TableInfo>>> GetViewsCompleted;

        /// <summary>
        /// Columns, new reports, display names and item properties are never cached. These calls
        /// and their events pass straight through.
        /// </summary>
        public void GetColumnsAsync(string dataSourceName, TableInfoName dataMemberName, object asyncState) {
            client.GetColumnsAsync(dataSourceName, dataMemberName, asyncState);
        }

        public event EventHandler<ScalarOperationCompletedEventArgs<IEnumerable<ColumnInfo>>> GetColumnsCompleted;

        public void AddNewReportAsync(ReportModel model, object asyncState) {
            client.AddNewReportAsync(model, asyncState);
        }

        public event EventHandler<ScalarOperationCompletedEventArgs<string>> AddNewReportCompleted;

        public void GetDataSourceDisplayNameAsync(string dataSourceName, string dataMember, object asyncState) {
            client.GetDataSourceDisplayNameAsync(dataSourceName, dataMember, asyncState);
        }

        public event EventHandler<ScalarOperationCompletedEventArgs<string>> GetDataSourceDisplayNameCompleted;

        public void GetItemPropertiesAsync(string dataSourceName, string dataMember, object asyncState) {
            client.GetItemPropertiesAsync(dataSourceName, dataMember, asyncState);
        }

        public event EventHandler<ScalarOperationCompletedEventArgs<PropertyDescriptorProxy[]>> GetItemPropertiesCompleted;

        public void GetListItemPropertiesAsync(string dataSourceName, string dataMember, object asyncState) {
            client.GetListItemPropertiesAsync(dataSourceName, dataMember, asyncState);
        }

        public event EventHandler<ScalarOperationCompletedEventArgs<PropertyDescriptorProxy[]>> GetListItemPropertiesCompleted;

        /// <summary>
        /// Pairs the caller's state with the data source name for the round trip through the inner
        /// client.
        /// </summary>
        class AsyncStateWrapper{
            public object UserState { get; private set; }
            public object State { get; private set; }
            public AsyncStateWrapper(object userState, object state) {
                UserState = userState;
                State = state;
            }
        }
    }
}
