/*
 * Produces report component names by removing an "xr" prefix and lowercasing the letter after it,
 * and falls back to the base name otherwise.
 */
using System;
using DevExpress.Serialization.Services;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel.Design;

namespace DevExpress.XtraReports.Serialization {
	public class XRNameCreationService : SNameCreationService {
		public XRNameCreationService(IDesignerHost host) : base(host) {
		}

		protected override string GetValidName(string typeName) {
			string validName = base.GetValidName(typeName);
			// At least three characters are needed so that one remains after stripping two; for
			// example, a base name "xrLabel" becomes "label".
			if (validName.Length >= 3) {
				string xrStr = typeName.Substring(0, 2);
				if (string.Compare(xrStr, "xr", true) == 0) {
					string modifiedName = validName;
					modifiedName = modifiedName.Substring(2);
					modifiedName = modifiedName.Substring(0, 1).ToLower() + modifiedName.Substring(1);
					// If the shortened name fails the base character check, the unmodified base
					// name is returned.
					if (!SNameCreationService.HasWrongCharacters(modifiedName))
						return modifiedName;
				}
			}
			return validName;
		}
	}
}
