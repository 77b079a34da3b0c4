/*
 * Represents one lookup entry, a value with its display text, serializable through data contracts
 * and XtraSerializable, with equality over both fields.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

using DevExpress.Utils;
using DevExpress.Utils.Serializing;

namespace DevExpress.XtraReports.Parameters
{
    [DataContract]
    [TypeConverter("DevExpress.XtraReports.Design.LookUpValueConverter,DevExpress.Utils.v12.1.UI")]
    public class LookUpValue
    {
        public const string ValuePropertyName = "Value";
        public const string DescriptionPropertyName = "Description";

        [DataMember]
        [XtraSerializableProperty]
        public object Value { get; set; }
        [XtraSerializableProperty]
        [DataMember]
        public string Description { get; set; }
        
        public LookUpValue() { }
        public LookUpValue(object value, string description)
        {
            Value = value;
            Description = description;
        }
        public override bool Equals(object obj)
        {
            var lookUpValue = obj as LookUpValue;
            // Description uses ordinal string equality and Value uses object.Equals, so two null
            // values match, and an instance of a derived type can equal a base instance.
            return lookUpValue != null && lookUpValue.Description == Description && object.Equals(lookUpValue.Value, Value);
        }
        public override int GetHashCode()
        {
            // Hashes the same two fields as Equals; both are settable, so change them only while
            // the item is outside hash-based sets.
            return HashCodeHelper.CalcHashCode(Value, Description);
        }
    }
}
