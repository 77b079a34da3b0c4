/*
 * Builds the text shown by page-info fields: user name, date, page number, page total, number of
 * total, and upper- or lower-case Roman page numbers. Each kind formats its value with the user's
 * format string or a default, passing textValue as the next argument, and falls back to the bare
 * value if formatting throws.
 */
namespace DevExpress.XtraPrinting.Native {
	using System;

	public static class PageInfoHelper {
		/// <summary>
		/// The default "{0:D}" gives the current culture's long date pattern.
		/// </summary>
		static string GetDateFormat(string userFormat) {
			return (string.IsNullOrEmpty(userFormat)) ? "{0:D}" : userFormat;
		}
		static string GetPageNumFormat(string userFormat) {
			return (string.IsNullOrEmpty(userFormat)) ? "{0}" : userFormat;
		}
		static string GetLongPageNumFormat(string userFormat) {
			return (string.IsNullOrEmpty(userFormat)) ? "{0}/{1}" : userFormat;
		}
		public static string GetPageInfoText(int pageCount, int pageNumber, PageInfo pageInfo, string userFormat, string textValue, DateTime dateTime) {
			// Only the UserName and None cases read stringFormat; the others pick their own
			// default through the helpers above when userFormat is empty.
			string stringFormat = userFormat.Length > 0 ? userFormat : GetStringFormat(pageInfo);
			string pageInfoText = string.Empty;
			switch(pageInfo) {
				case PageInfo.UserName:
					try {
						pageInfoText = string.Format(stringFormat, PrintingSystemBase.UserName, textValue);
					} catch { pageInfoText = PrintingSystemBase.UserName; }
					break;
				case PageInfo.DateTime:
					try {
						pageInfoText = string.Format(GetDateFormat(userFormat), dateTime, textValue);
					} catch { pageInfoText = string.Format("{0:D}", dateTime); }
					break;
				case PageInfo.Number:
					try {
						pageInfoText = string.Format(GetPageNumFormat(userFormat), pageNumber, textValue);
					} catch { pageInfoText = string.Format("{0}", pageNumber); }
					break;
				case PageInfo.Total:
					try {
						pageInfoText = string.Format(GetPageNumFormat(userFormat), pageCount, textValue);
					} catch { pageInfoText = string.Format("{0}", pageCount); }
					break;
				// With no user format, page 3 of 10 gives "3/10"; textValue is argument {2} here.
				case PageInfo.NumberOfTotal:
					try {
						pageInfoText = string.Format(GetLongPageNumFormat(userFormat), pageNumber, pageCount, textValue);
					} catch { pageInfoText = string.Format("{0}/{1}", pageNumber, pageCount); }
					break;
				case PageInfo.RomHiNumber: {
						string romValue = PSConvert.ToRomanString(pageNumber);
						try {
							pageInfoText = string.Format(GetPageNumFormat(userFormat), romValue, textValue);
						} catch { pageInfoText = romValue; }
						break;
					}
				case PageInfo.RomLowNumber: {
						string romValue = PSConvert.ToRomanString(pageNumber).ToLower();
						try {
							pageInfoText = string.Format(GetPageNumFormat(userFormat), romValue, textValue);
						} catch { pageInfoText = romValue; }
						break;
					}
				// None returns the format itself: the user's text as written, or empty because
				// GetStringFormat has no default for None.
				case PageInfo.None:
					pageInfoText = stringFormat;
					break;
			}
			return pageInfoText;
		}
		static string GetStringFormat(PageInfo pageInfo) {
			if(pageInfo.Equals(PageInfo.DateTime))
				return "D";
			else if(pageInfo.Equals(PageInfo.Number))
				return "{0}";
			else if(pageInfo.Equals(PageInfo.NumberOfTotal))
				return "{0}/{1}";
			else if(pageInfo.Equals(PageInfo.UserName))
				return "{0}";
			else
				return "";
		}
	}
}
