/*
 * A serializable copy of a property descriptor's descriptive values, so property metadata can
 * cross a service boundary. CreateFrom takes a snapshot of any IPropertyDescriptor. This includes
 * its ToString text, which this proxy then returns in place of computing one.
 */
using System.Runtime.Serialization;
using DevExpress.Data.Browsing.Design;

namespace DevExpress.Data.XtraReports.ServiceModel.DataContracts {
    [DataContract]
    public class PropertyDescriptorProxy : IPropertyDescriptor {
        [DataMember]
        public string DisplayName { get; set; }
        [DataMember]
        public bool IsComplex { get; set; }
        [DataMember]
        public bool IsListType { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string ToStringValue { get; set; }
        [DataMember]
        public TypeSpecifics Specifics { get; set; }
        public PropertyDescriptorProxy() { }
        public PropertyDescriptorProxy(TypeSpecifics specifics) {
            Specifics = specifics;
        }
        /// <summary>
        /// Copies values once. Later changes to the source are not seen. The source's ToString
        /// result is kept in ToStringValue, so it survives serialization.
        /// </summary>
        public static PropertyDescriptorProxy CreateFrom(IPropertyDescriptor from) {
            return new PropertyDescriptorProxy() 
            { 
                DisplayName = from.DisplayName,
                IsComplex = from.IsComplex,
                IsListType = from.IsListType,
                Specifics = from.Specifics,
                Name = from.Name,
                ToStringValue = from.ToString()
            };
        }
        /// <summary>
        /// Returns null for a proxy built with either constructor until ToStringValue is set.
        /// </summary>
        public override string ToString() {
            return ToStringValue;
        }
    }
}
