/*
 * Fetches tables and then views for one data source through a single wizard client, one after the
 * other. It subscribes to the client's tables event and starts the tables request. When that
 * finishes, it stores Tables, subscribes to the views event and starts the views request with the
 * same user state. It raises GetTablesAndViewsCompleted once, either after views arrive or as soon
 * as either step reports an error or cancellation. dataSourceName is kept between the two steps,
 * so overlapping runs on one instance would share it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.Data.Utils.ServiceModel;
using DevExpress.Data.XtraReports.DataProviders;
using DevExpress.Data.XtraReports.ServiceModel;

namespace DevExpress.Data.XtraReports.Wizard {
	using DevExpress.Utils;

	class GetTablesAndViewsOperation {
		readonly IReportWizardServiceClient client;
		string dataSourceName;

		public IEnumerable<TableInfo> Tables { get; private set; }
		public IEnumerable<TableInfo> Views { get; private set; }

		public GetTablesAndViewsOperation(IReportWizardServiceClient client) {
			Guard.ArgumentNotNull(client, "client");
			this.client = client;
		}

		public void GetTablesAndViewsAsync(string dataSourceName, object asyncState) {
			this.dataSourceName = dataSourceName;
			// Subscribe before starting the request, so a fast completion is not missed.
			client.GetTablesCompleted += client_GetTablesCompleted;
			client.GetTablesAsync(dataSourceName, asyncState);
		}

		void client_GetTablesCompleted(object sender, ScalarOperationCompletedEventArgs<IEnumerable<TableInfo>> e) {
			// Unsubscribe first, so later requests on the shared client do not call back into this
			// operation.
			client.GetTablesCompleted -= client_GetTablesCompleted;
			if (ErrorOrCancelled(e))
				return;
			Tables = e.Result;
			client.GetViewsCompleted += client_GetViewsCompleted;
			// The views request reuses the user state from the tables result, so the final event
			// carries the caller's original asyncState.
			client.GetViewsAsync(dataSourceName, e.UserState);
		}

		void client_GetViewsCompleted(object sender, ScalarOperationCompletedEventArgs<IEnumerable<TableInfo>> e) {
			client.GetViewsCompleted -= client_GetViewsCompleted;
			if (ErrorOrCancelled(e))
				return;
			Views = e.Result;
			// The completion event passes the views' args. Callers read Tables and Views from this
			// object, not from the args.
			RaiseCompleted(e);
		}

		private bool ErrorOrCancelled(AsyncCompletedEventArgs e) {
			// On error or cancellation the failing step's args go out, and the remaining steps do
			// not run.
			if (e.Error != null || e.Cancelled) {
				RaiseCompleted(e);
				return true;
			}
			return false;
		}

		private void RaiseCompleted(AsyncCompletedEventArgs e) {
			if (GetTablesAndViewsCompleted != null)
				GetTablesAndViewsCompleted(this, e);
		}

		public event EventHandler<AsyncCompletedEventArgs> GetTablesAndViewsCompleted;
	}
}
