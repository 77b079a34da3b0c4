/*
 * Lookup value collection that adds AddRange, which appends the items in enumeration order through
 * the ordinary Add.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;


namespace DevExpress.XtraReports.Parameters
{
	public class LookUpValueCollection : Collection<LookUpValue>
	{
		public void AddRange(IEnumerable<LookUpValue> values)
		{
			foreach (var lookUpValue in values)
			{
				Add(lookUpValue);
			}
		}
	}
}
