/*
 * Merges property descriptors that share a display name into one descriptor per name. Properties
 * with a null or empty display name are dropped. Most groups collapse to their first member. A
 * group of two or three whose names include a "!" entry and a "!Key" entry instead becomes an
 * AggregatedPropertyDescriptor: the value property's behavior with the "!" property's type.
 */
namespace DevExpress.XtraReports.Native.Data {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using DevExpress.Data.Browsing;

    class PropertyAggregator {
        DataContext dataContext;
        /// <summary>
        /// Without a DataContext, no data browser lookup happens, so a value property missing from
        /// the group cannot be found.
        /// </summary>
        public static PropertyDescriptor[] Aggregate(ICollection properties) {
            return new PropertyAggregator().Aggregate(properties, null, string.Empty);
        }
        public PropertyAggregator(DataContext dataContext) {
            this.dataContext = dataContext;
        }
        public PropertyAggregator() {
        }
        /// <summary>
        /// Groups by DisplayName, then reduces each group with GetProperty. The output has one
        /// entry per distinct non-empty display name, in the dictionary's enumeration order.
        /// </summary>
        public PropertyDescriptor[] Aggregate(ICollection properties, object dataSource, string dataMember) {
            Dictionary<string, List<PropertyDescriptor>> props = new Dictionary<string, List<PropertyDescriptor>>();
            foreach(PropertyDescriptor pd in properties) {
                if(!string.IsNullOrEmpty(pd.DisplayName)) {
                    List<PropertyDescriptor> values;
                    if(!props.TryGetValue(pd.DisplayName, out values)) {
                        values = new List<PropertyDescriptor>();
                        props.Add(pd.DisplayName, values);
                    }
                    values.Add(pd);
                }
            }
            var list = new List<PropertyDescriptor>();
            foreach(var pair in props.Values) {
                list.Add(GetProperty(pair, dataSource, dataMember));
            }
            return list.ToArray();
        }
        PropertyDescriptor GetProperty(List<PropertyDescriptor> list, object dataSource, string dataMember) {
            // Example: a group named "Status", "Status!" and "Status!Key" gives base name
            // "Status". That member is found in the group and wrapped with the type of "Status!".
            // "Status!Key" never matches the first Find, because it ends in "y".
            if(list.Count == 2 || list.Count == 3) {
                PropertyDescriptor properteyText = list.Find(prop => prop.Name.EndsWith("!"));
                PropertyDescriptor properteyNameText = list.Find(prop => prop.Name.EndsWith("!Key"));
                if(properteyText != null && properteyNameText != null) {
                    // TrimEnd strips every trailing '!', so "A!!" also yields "A".
                    string propName = properteyText.Name.TrimEnd(new char[] { '!' });
                    PropertyDescriptor properteyValue = list.Find(prop => prop.Name == propName);
                    if(properteyValue == null && dataContext != null) {
                        // For a group of just "X!" and "X!Key", the value property "X" is looked
                        // up through the data browser for the given source and member.
                        DataBrowser dataBrowser = dataContext.GetDataBrowser(dataSource, dataMember, true);
                        if(dataBrowser != null)
                            properteyValue = dataBrowser.FindItemProperty(propName, true);
                    }
                    if(properteyValue != null)
                        return new Data.AggregatedPropertyDescriptor(properteyValue, properteyText.PropertyType);
                }
            }
            // Fallback when the group has another size, lacks either marker, or no value property
            // is found.
            return list[0];
        }
    }
}
