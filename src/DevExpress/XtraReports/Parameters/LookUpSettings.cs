/*
 * Describes where a report parameter's lookup values come from and turns that description into a
 * list of values. LookUpSettings is the abstract base and links back to its Parameter.
 * DynamicListLookUpSettings names a data source, a data member and the value and display fields,
 * so they can be edited in the designer and serialized. LookUpHelper.GetLookUpValues returns the
 * stored list of static settings as is. For dynamic settings it walks the bound list through a
 * DataContext and pairs each row's value field with its display field.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using DevExpress.Data;
using DevExpress.Data.Browsing;
using DevExpress.Data.Design;
using DevExpress.Data.Helpers;
using DevExpress.Printing;
using ResFinder = DevExpress.Printing.ResFinder;
using DevExpress.Utils;
using DevExpress.Utils.Serializing;
using System.Runtime.Serialization;
using DevExpress.XtraReports.Design;
using DevExpress.XtraReports.Native;

namespace DevExpress.XtraReports.Parameters
{
    public abstract class LookUpSettings
    {
        protected LookUpSettings() {}
        /// <summary>
        /// Does nothing in the base class; derived settings can override it to adapt to the
        /// parameter's type.
        /// </summary>
        protected internal virtual void SyncParameterType(Type type) { }

        /// <summary>
        /// Kept out of the property grid, IntelliSense and designer serialization.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Parameter Parameter { get; set; }
    }

    /// <summary>
    /// Lookup settings read from bound data: DataSource with DataMember selects the list, and
    /// ValueMember and DisplayMember name the fields read from each row.
    /// </summary>
    [DXDisplayName(typeof(ResFinder), "PropertyNamesRes", "DevExpress.XtraReports.Parameters.DynamicListLookUpSettings")]
    public class DynamicListLookUpSettings : LookUpSettings, IDataContainer
    {
        [DXDisplayName(typeof(ResFinder), "PropertyNamesRes", "DevExpress.XtraReports.Parameters.DynamicListLookUpSettings.DataSource")]
        [TypeConverter(typeof(DataSourceConverter))]
        [XtraSerializableProperty(XtraSerializationVisibility.Reference)]
        [Editor("DevExpress.XtraReports.Design.DataSourceEditor,DevExpress.XtraReports.v12.1.Extensions", typeof(UITypeEditor))]
        public object DataSource { get; set; }

        [DXDisplayName(typeof(ResFinder), "PropertyNamesRes", "DevExpress.XtraReports.Parameters.DynamicListLookUpSettings.DataAdapter")]
        [TypeConverter("DevExpress.XtraReports.Design.DataAdapterConverter,DevExpress.XtraReports.v12.1.Extensions")]
        [XtraSerializableProperty(XtraSerializationVisibility.Reference)]
        [Editor("DevExpress.XtraReports.Design.DataAdapterEditor,DevExpress.XtraReports.v12.1.Extensions", typeof(UITypeEditor))]
        public object DataAdapter { get; set; }
        
        /// <summary>
        /// DefaultValue only marks "" as the default for the designer and the serializer; the
        /// property itself starts out null.
        /// </summary>
        [DXDisplayName(typeof(ResFinder), "PropertyNamesRes", "DevExpress.XtraReports.Parameters.DynamicListLookUpSettings.DataMember")]
        [DefaultValue("")]
        [Editor("DevExpress.XtraReports.Design.DataContainerDataMemberEditor,DevExpress.XtraReports.v12.1.Extensions", typeof(UITypeEditor))]
        [TypeConverter("DevExpress.XtraReports.Design.DataMemberTypeConverter,DevExpress.XtraReports.v12.1.Extensions")]
        [XtraSerializableProperty]
        public string DataMember { get; set; }
        
        [DXDisplayName(typeof(ResFinder), "PropertyNamesRes", "DevExpress.XtraReports.Parameters.DynamicListLookUpSettings.ValueMember")]
        [TypeConverter("DevExpress.XtraReports.Design.FieldNameConverter,DevExpress.XtraReports.v12.1.Extensions")]
        [DefaultValue("")]
        [Editor("DevExpress.XtraReports.Design.DataContainerFieldNameEditor,DevExpress.XtraReports.v12.1.Extensions", typeof(UITypeEditor))]
        [XtraSerializableProperty]
        public string ValueMember { get; set; }

        [DXDisplayName(typeof(ResFinder), "PropertyNamesRes", "DevExpress.XtraReports.Parameters.DynamicListLookUpSettings.DisplayMember")]
        [TypeConverter("DevExpress.XtraReports.Design.FieldNameConverter,DevExpress.XtraReports.v12.1.Extensions")]
        [DefaultValue("")]
        [Editor("DevExpress.XtraReports.Design.DataContainerFieldNameEditor,DevExpress.XtraReports.v12.1.Extensions", typeof(UITypeEditor))]
        [XtraSerializableProperty]
        public string DisplayMember { get; set; }

        #region IDataContainer Members
        /// <summary>
        /// Both IDataContainer methods return DataSource unchanged, so the effective source and the
        /// serializable source are the same object, and DataAdapter plays no part.
        /// </summary>
        object IDataContainer.GetEffectiveDataSource() {
            return DataSource;
        }
        object IDataContainer.GetSerializableDataSource() {
            return DataSource;
        }
        #endregion
    }
    public static class LookUpHelper
    {
        const char separator = '.';
        /// <summary>
        /// Narrows DataSource to the list named by DataMember through MasterDetailHelper, and
        /// copies the display and value member names unchanged.
        /// </summary>
        public static LookUpDataInfo GetCorrectedLookUpDataInfo(DynamicListLookUpSettings dynamicListLookUpSettings)
        {
            return new LookUpDataInfo
                        {
                            DataSource = MasterDetailHelper.GetDataSource(dynamicListLookUpSettings.DataSource, dynamicListLookUpSettings.DataMember),
                            DisplayMember = dynamicListLookUpSettings.DisplayMember,
                            ValueMember = dynamicListLookUpSettings.ValueMember
                        };
        }
        /// <summary>
        /// Returns null for settings that are neither static nor dynamic, and for dynamic settings
        /// whose source does not resolve to a list browser with a list.
        /// </summary>
        public static LookUpValueCollection GetLookUpValues(LookUpSettings lookUpSettings)
        {
            var staticLookUpSettings = lookUpSettings as StaticListLookUpSettings;
            if (staticLookUpSettings != null)
                return staticLookUpSettings.LookUpValues;
            var dynamicLookUpSettings = lookUpSettings as DynamicListLookUpSettings;
            if (dynamicLookUpSettings != null)
            {
                var correctedLookUpDataInfo = GetCorrectedLookUpDataInfo(dynamicLookUpSettings);
                var lookUpValues = new LookUpValueCollection();
                // The context is disposed on every exit from this block, including the early null
                // return.
                using (var dataContext = new DataContext())
                {
                    var listBrowser = dataContext[correctedLookUpDataInfo.DataSource] as ListBrowser;
                    if (listBrowser == null || listBrowser.List == null)
                        return null;
                    var descriptionDataBrowser = dataContext[correctedLookUpDataInfo.DataSource, correctedLookUpDataInfo.DisplayMember];
                    var valueDataBrowser = dataContext[correctedLookUpDataInfo.DataSource, correctedLookUpDataInfo.ValueMember];
                    // Only the list browser's Position moves, and the member browsers from the
                    // same context are read after each move, so row i's value is paired with row
                    // i's description. An empty list yields an empty collection, not null.
                    for (int i = 0; i < listBrowser.Count; i++)
                    {
                        listBrowser.Position = i;
                        // Description keeps only string display values; any other type becomes
                        // null, while Value is stored as is.
                        lookUpValues.Add(new LookUpValue { Value = valueDataBrowser.Current, Description = descriptionDataBrowser.Current as string });
                    }
                }
                return lookUpValues;
            }
            return null;
        }
    }
}
