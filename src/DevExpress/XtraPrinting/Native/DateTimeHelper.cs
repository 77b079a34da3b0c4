/*
 * Returns the current local date and time through static properties that forward to DateTime,
 * giving one place that reads the clock.
 */
using System;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.DB.Helpers;
using DevExpress.Utils;
using DevExpress.Data.Utils;
using DevExpress.Xpo.DB.Exceptions;
using DevExpress.Data.Filtering;

namespace DevExpress.XtraPrinting.Native {
	public class DateTimeHelper {
		public static DateTime Now { get { return DateTime.Now; } }
		public static DateTime Today { get { return DateTime.Today; } }
	}
}
