/*
 * Carries a lookup's resolved data source together with its display and value member names.
 */
namespace DevExpress.XtraReports.Parameters
{
    public class LookUpDataInfo
    {
        public object DataSource { get; set; }
        public string DisplayMember { get; set; }
        public string ValueMember { get; set; }
    }
}
