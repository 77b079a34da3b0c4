using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using torneTec.SetupGen.Helpers.Logging;
using System.Text.RegularExpressions;

namespace torneTec.SetupGen.Helpers.Arp
{
    /// <summary>
    /// Helper class to store product code- patch guid pairs.
    /// Example: string: "({01FF3CA8-1B43-43F4-82B9-C1476AE81D85},{DAB70E7A-7EF1-4D72-A246-EDC725335213})" 
    /// </summary>
    public class MsiProductCodePatchGuidPair
    {
        /// <summary>
        /// Both parts are stored exactly as given or as matched, braces included, with no case
        /// normalization.
        /// </summary>
        private string m_ProductCode;
        public string ProductCode
        {
            get { return m_ProductCode; }
            // The setter is only accesible inside this class.
            private set { m_ProductCode = value; }
        }

        private string m_PatchGuid;
        public string PatchGuid
        {
            get { return m_PatchGuid; }
            // The setter is only accesible inside this class.
            private set { m_PatchGuid = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MsiProductCodePatchGuidPair" /> class.
        /// </summary>
        /// <param name="productCode">Product code string.</param>
        /// <param name="patchGuid">Patch guid string.</param>
        /// <exception cref="System.ArgumentNullException">productCode
        /// or
        /// patchGuid</exception>
        public MsiProductCodePatchGuidPair(string productCode, string patchGuid)
        {
            // Both arguments must be non-empty; their format is not checked here, unlike in the
            // combined-string constructor.
            if (string.IsNullOrEmpty(productCode) == true)
            {
                Log.Logger.Fatal("Parameter productCode must not be empty.");
                throw new ArgumentNullException("productCode", "Parameter productCode must not be empty.");
            }
            if (string.IsNullOrEmpty(patchGuid) == true)
            {
                Log.Logger.Fatal("Parameter patchGuid must not be empty.");
                throw new ArgumentNullException("patchGuid", "Parameter patchGuid must not be empty.");
            }

            ProductCode = productCode;
            PatchGuid = patchGuid;
        }

        public MsiProductCodePatchGuidPair(string combined)
        {
            if (combined == null || combined.Length == 0)
            {
                Log.Logger.Fatal("Parameter combined must not be empty.");
                throw new ArgumentNullException("combined", "Parameter combined must not be empty.");
            }
            try
            {
                // Finds the first "({guid},{guid})" anywhere in the string; any text before or
                // after the match is ignored. A non-match throws, but that exception is caught
                // below and wrapped again, so callers always get an InvalidOperationException.
                Match m = Regex.Match(combined,
                @"\((?<ProductCode>\{[0-9a-fA-F]{8}(-[0-9a-fA-F]{4}){3}-([0-9a-fA-F]){12}\}),(?<PatchGuid>\{[0-9a-fA-F]{8}(-[0-9a-fA-F]{4}){3}-([0-9a-fA-F]){12}\})\)");

                if (m.Success == true)
                {
                    this.ProductCode = m.Groups["ProductCode"].Captures[0].ToString();
                    this.PatchGuid = m.Groups["PatchGuid"].Captures[0].ToString();
                }
                else
                {
                    Log.Logger.Fatal("Wrong format of combined product code and patch guid in string \"{0}\".", combined);
                    throw new InvalidOperationException(string.Format("Wrong format of combined product code and patch guid in string \"{0}\".", combined));
                }
            }
            catch (Exception ex)
            {
                Log.Logger.Fatal("Error extracting product code and patch guid from combined string \"{0}\". Exception: \"{1}\".", combined, ex.Message);
                throw new InvalidOperationException(string.Format("Error extracting product code and patch guid from combined string \"{0}\".", combined), ex);
            }
        }

        /// <summary>
        /// Prevents a default instance of the <see cref="MsiProductCodePatchGuidPair" /> class from being created.
        /// </summary>
        private MsiProductCodePatchGuidPair()
        {
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance in the merged format.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance in the merged format.
        /// Example: "({526B802A-348F-4364-AD48-D2CA94D3B855},{BCA61F47-D207-4D4E-AF58-BF7AC22D92F0})"
        /// </returns>
        public override string ToString()
        {
            // Produces the same "(product,patch)" form that the parsing constructor accepts, so a
            // pair survives a round trip through its string.
            StringBuilder sb = new StringBuilder("(");
            sb.Append(ProductCode);
            sb.Append(",");
            sb.Append(PatchGuid);
            sb.Append(")");
            return sb.ToString();
        }

        public static MsiProductCodePatchGuidPair FromString(string combined)
        {
            return new MsiProductCodePatchGuidPair(combined);
        }

        /// <summary>
        /// Parses the tag's content for msi product code/patch guid pairs.
        /// </summary>
        /// <returns>List of <code>MsiProductCodePatchGuidPair</code> instances.</returns>
        public static IList<MsiProductCodePatchGuidPair> GetListFromString(string combined)
        {
            if (string.IsNullOrEmpty(combined) == true)
            {
                Log.Logger.Fatal("Parameter combined must not be empty.");
                throw new ArgumentNullException("combined", "Parameter combined must not be empty.");
            }

            List<MsiProductCodePatchGuidPair> list = new List<MsiProductCodePatchGuidPair>();
            // Unlike the constructor, text that does not match is skipped silently. A non-empty
            // input with no valid pairs gives an empty list rather than an error.
            MatchCollection matches = Regex.Matches(combined, @"\((?<ProductCode>\{[0-9a-fA-F]{8}(-[0-9a-fA-F]{4}){3}-([0-9a-fA-F]){12}\}),(?<PatchGuid>\{[0-9a-fA-F]{8}(-[0-9a-fA-F]{4}){3}-([0-9a-fA-F]){12}\})\)");
            foreach (Match m in matches)
            {
                string productCode = m.Groups["ProductCode"].Captures[0].ToString();
                string patchGuid = m.Groups["PatchGuid"].Captures[0].ToString();
                Log.Logger.Trace("productCode: {0} patchGuid: {1}", productCode, patchGuid);
                list.Add(new MsiProductCodePatchGuidPair(productCode, patchGuid)); ;                        
            }
            return list;
        }

    }

    
}
