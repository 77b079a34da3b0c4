using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using System.Threading.Tasks;
using DevExpress.Data.Utils.ServiceModel;
using DevExpress.Data.XtraReports.DataProviders;
using DevExpress.Data.XtraReports.ServiceModel;
using DevExpress.Data.XtraReports.ServiceModel.DataContracts;
using DevExpress.Data.XtraReports.Wizard;
using DevExpress.Serialization.Services;
using Xunit;

namespace DevExpress.Printing.Tests
{
    // H report wizard service client, J serialization services
    public class ServiceTests
    {
        class Channel : IAsyncReportWizardService
        {
            /// <summary>
            /// Counts BeginGetTables calls, so the test can tell channel hits from cache hits.
            /// </summary>
            public int TableCalls;
            public bool Fail;
            readonly TableInfo[] tables = { new TableInfo { Name = new TableInfoName { Name = "Orders" } } };
            /// <summary>
            /// Runs a finished task and invokes the callback before returning, so each Begin call
            /// has already completed when it returns.
            /// </summary>
            static IAsyncResult Complete(AsyncCallback callback, object asyncState)
            {
                Task<object> task = new Task<object>(s => null, asyncState);
                task.RunSynchronously();
                callback(task);
                return task;
            }
            public IAsyncResult BeginGetTables(string dataSourceName, AsyncCallback callback, object asyncState) { TableCalls++; return Complete(callback, asyncState); }
            /// <summary>
            /// Fail is read at End time, so setting it before a call makes that call end in an
            /// error.
            /// </summary>
            public IEnumerable<TableInfo> EndGetTables(IAsyncResult result) { if (Fail) throw new TimeoutException(); return tables; }
            public IAsyncResult BeginGetDataSources(AsyncCallback callback, object asyncState) { throw new NotImplementedException(); }
            public IEnumerable<DataSourceInfo> EndGetDataSources(IAsyncResult result) { throw new NotImplementedException(); }
            public IAsyncResult BeginGetViews(string dataSourceName, AsyncCallback callback, object asyncState) { throw new NotImplementedException(); }
            public IEnumerable<TableInfo> EndGetViews(IAsyncResult result) { throw new NotImplementedException(); }
            public IAsyncResult BeginGetColumns(string dataSourceName, TableInfoName dataMemberName, AsyncCallback callback, object asyncState) { throw new NotImplementedException(); }
            public IEnumerable<ColumnInfo> EndGetColumns(IAsyncResult result) { throw new NotImplementedException(); }
            public IAsyncResult BeginAddNewReport(ReportModel model, AsyncCallback callback, object asyncState) { throw new NotImplementedException(); }
            public string EndAddNewReport(IAsyncResult result) { throw new NotImplementedException(); }
            public IAsyncResult BeginGetDataSourceDisplayName(string dataSourceName, string dataMember, AsyncCallback callback, object asyncState) { throw new NotImplementedException(); }
            public string EndGetDataSourceDisplayName(IAsyncResult result) { throw new NotImplementedException(); }
            public IAsyncResult BeginGetItemProperties(string dataSourceName, string dataMember, AsyncCallback callback, object asyncState) { throw new NotImplementedException(); }
            public PropertyDescriptorProxy[] EndGetItemProperties(IAsyncResult result) { throw new NotImplementedException(); }
            public IAsyncResult BeginGetListItemProperties(string dataSourceName, string dataMember, AsyncCallback callback, object asyncState) { throw new NotImplementedException(); }
            public PropertyDescriptorProxy[] EndGetListItemProperties(IAsyncResult result) { throw new NotImplementedException(); }
        }

        [Fact]
        public void CachingClientCachesOnlySuccessfulTableLists()
        {
            // Leaves the test thread with no synchronization context while the client raises its
            // completion events.
            SynchronizationContext.SetSynchronizationContext(null);
            Channel channel = new Channel();
            CachingReportWizardServiceClient client = new CachingReportWizardServiceClient(new ReportWizardServiceClient(channel));
            List<ScalarOperationCompletedEventArgs<IEnumerable<TableInfo>>> results = new List<ScalarOperationCompletedEventArgs<IEnumerable<TableInfo>>>();
            // Checks that the sender is the caching client, not the wrapped one.
            client.GetTablesCompleted += (s, e) => { Assert.Same(client, s); results.Add(e); };
            channel.Fail = true;
            // The failed call reaches the channel, and its error is not cached.
            client.GetTablesAsync("ds", "s0");
            channel.Fail = false;
            client.GetTablesAsync("ds", "s1");
            // Served from the cache, so the channel count stays at 2.
            client.GetTablesAsync("ds", "s2");
            Assert.Equal(2, channel.TableCalls);
            Assert.IsType<TimeoutException>(results[0].Error);
            Assert.Null(results[0].Result);
            // Each user state comes back with its own result, cached or not.
            Assert.Equal(new object[] { "s0", "s1", "s2" }, results.ConvertAll(r => r.UserState));
            // The cached call returns the same list instance as the call that filled the cache.
            Assert.Same(results[1].Result, results[2].Result);
            Assert.Equal("Orders", ((TableInfo[])results[2].Result)[0].Name.Name);
        }

        public class Inner { }
        public class Panel : Component
        {
            readonly Inner inner = new Inner();
            /// <summary>
            /// Content visibility makes the reference service treat Inner as a named reference of
            /// its panel.
            /// </summary>
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
            public Inner Inner { get { return inner; } }
        }

        class ChangeService : IComponentChangeService
        {
            public event ComponentEventHandler ComponentAdded, ComponentAdding, ComponentRemoved, ComponentRemoving;
            public event ComponentChangedEventHandler ComponentChanged;
            public event ComponentChangingEventHandler ComponentChanging;
            public event ComponentRenameEventHandler ComponentRename;
            /// <summary>
            /// Raises the event directly, so the test controls when the reference service sees each
            /// change.
            /// </summary>
            public void Added(IComponent c) { ComponentAdded(this, new ComponentEventArgs(c)); }
            public void Removed(IComponent c) { ComponentRemoved(this, new ComponentEventArgs(c)); }
            public void Renamed(IComponent c, string oldName) { ComponentRename(this, new ComponentRenameEventArgs(c, oldName, c.Site.Name)); }
            public void OnComponentChanged(object component, MemberDescriptor member, object oldValue, object newValue) { }
            public void OnComponentChanging(object component, MemberDescriptor member) { }
        }

        // A designer host answering only Container and the change service.
        class HostProxy : RealProxy
        {
            readonly IContainer container;
            readonly IComponentChangeService changes;
            /// <summary>
            /// The proxy presents IDesignerHost, so its transparent proxy can be cast to that
            /// interface.
            /// </summary>
            public HostProxy(IContainer container, IComponentChangeService changes) : base(typeof(IDesignerHost))
            {
                this.container = container;
                this.changes = changes;
            }
            public override IMessage Invoke(IMessage msg)
            {
                IMethodCallMessage call = (IMethodCallMessage)msg;
                // Only get_Container and GetService for the change service return a value; every
                // other call, including other service requests, returns null.
                object result = call.MethodName == "get_Container" ? container
                    : call.MethodName == "GetService" && (Type)call.Args[0] == typeof(IComponentChangeService) ? changes : null;
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }

        [Fact]
        public void ReferenceServiceNamesComponentsAndTheirContent()
        {
            Container container = new Container();
            ChangeService changes = new ChangeService();
            Panel panel = new Panel(), other = new Panel();
            container.Add(panel, "panel1");
            IReferenceService refs = new SReferenceService((IDesignerHost)new HostProxy(container, changes).GetTransparentProxy());
            // A content object is named after its owner: the component name, a dot, then the
            // property name.
            Assert.Equal("panel1.Inner", refs.GetName(panel.Inner));
            // Lookup by name ignores case.
            Assert.Same(panel.Inner, refs.GetReference("PANEL1.inner"));
            // The owning component is found from its content object.
            Assert.Same(panel, refs.GetComponent(panel.Inner));

            container.Add(other, "panel2");
            changes.Added(other);
            // After the added event, the new panel is counted too.
            Assert.Equal(2, refs.GetReferences(typeof(Panel)).Length);
            panel.Site.Name = "main";
            changes.Renamed(panel, "panel1");
            Assert.Equal("main", refs.GetName(panel));
            // After the rename event, both the panel and its content are reported under the new
            // name.
            Assert.Equal("main.Inner", refs.GetName(panel.Inner));
            container.Remove(other);
            changes.Removed(other);
            // Once removed, the panel's content has no name.
            Assert.Null(refs.GetName(other.Inner));

            SDictionaryService dictionary = new SDictionaryService();
            dictionary.SetValue(null, "ignored");
            dictionary.SetValue("k", other);
            // GetKey is a reverse lookup from a stored value to its key.
            Assert.Equal("k", dictionary.GetKey(other));
            // A value that was never stored gives null.
            Assert.Null(dictionary.GetKey(new Panel()));
        }
    }
}
