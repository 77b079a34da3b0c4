/*
 * Produces random identifiers: a new GUID as 32 hex digits without hyphens.
 */
using System;
namespace DevExpress.Printing.Core.Native {
	public class IdGenerator{
		const string GuidFormat = "N";
		public static string GenerateRandomId() {
			return Guid.NewGuid().ToString(GuidFormat);
		}
	}
}
