/*
 * Fills in empty Version attributes of Product elements in an InstallationSetInfo XML file and
 * writes the file back only if at least one was filled. Each new version is built from the
 * product's MajorVersion and MinorVersion attributes, then MaintenanceVersion unless it is empty
 * or "0", then the Version of the child node with the latest Date. Any exception, such as a
 * missing attribute or an unparsable date, is logged and turns the result into false.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;
using torneTec.SetupGen.Helpers.Logging;

namespace torneTec.SetupGen.Helpers.InstallationSetInstanceHelpers
{
    public class InstallationSetInstanceHelper
    {
        public bool WriteVersionStringForISIxml(string xmlISIFile)
        {
            bool ret = true;
            bool fileNeedsRewrite = false;
            string strLog = string.Empty;
            try
            {
                // load xml file...
                XmlDocument xDoc = new XmlDocument();
                strLog = string.Format("Loading InstallationSetInfo.xml file {0}", xmlISIFile); Log.Logger.Trace(strLog);
                xDoc.Load(xmlISIFile);

                // get all products
                XmlNodeList xNlistProducts = xDoc.GetElementsByTagName("Product");
                foreach (XmlNode productNode in xNlistProducts)
                {
                    // Products whose Version already has text are left untouched. A Product
                    // without a Version attribute throws here and ends the whole run with false.
                    if (string.IsNullOrEmpty(productNode.Attributes["Version"].InnerText))
                    {
                        fileNeedsRewrite = true;
                        // get attribute node
                        XmlAttribute productVersion = productNode.Attributes["Version"];
                        string Major = string.Empty;
                        string Minor = string.Empty;
                        string Maintenance = string.Empty;
                        string Build = string.Empty;
                        Major = productNode.Attributes["MajorVersion"].InnerText;
                        Minor = productNode.Attributes["MinorVersion"].InnerText;
                        Maintenance = productNode.Attributes["MaintenanceVersion"].InnerText;
                        Build = productNode.Attributes["BuildVersion"].InnerText;
                        Log.Logger.Trace("MajorVersion: {0}, MinorVersion: {1}, MaintenanceVersion: {2}, BuildVersion: {3}", Major, Minor, Maintenance, Build);
                        StringBuilder sbVersionString = new StringBuilder();
                        sbVersionString.Append(Major); sbVersionString.Append(".");
                        sbVersionString.Append(Minor);
                        if (!string.IsNullOrEmpty(Maintenance) && !Maintenance.Equals("0", StringComparison.OrdinalIgnoreCase))
                        {
                            sbVersionString.Append("."); sbVersionString.Append(Maintenance);
                        }
                        // create now attribute version with all buildinfos of installed features.
                        // get all features
                        XmlNodeList xNlistFeatures = productNode.ChildNodes;
                        // Parsing this threshold depends on the current culture. Only child nodes
                        // dated strictly after it count, and the Version of the latest one is
                        // appended after a dot.
                        DateTime threshold = DateTime.Parse("01.01.2000 00:00:00");
                        string strFeatureBuildInfo = string.Empty;
                        // Every child node must carry Date and Version attributes. A child without
                        // them, or with an unparsable Date, makes the method return false without
                        // saving.
                        foreach (XmlNode featureNode in xNlistFeatures)
                        {
                            string strFeatureDate = string.Empty;
                            strFeatureDate = featureNode.Attributes["Date"].InnerText;
                            DateTime dateFeature = DateTime.Parse(strFeatureDate);
                            // Only a strictly later date replaces the current pick, so when two
                            // children share the latest date the first one in document order wins.
                            if (0 < DateTime.Compare(dateFeature, threshold))
                            {
                                threshold = dateFeature;
                                strFeatureBuildInfo = featureNode.Attributes["Version"].InnerText;
                            }
                        } // END: foreach (XmlNode featureNode ...
                        // If no child is dated after the threshold, the version stays Major.Minor
                        // or Major.Minor.Maintenance.
                        if (!string.IsNullOrEmpty(strFeatureBuildInfo))
                        {
                            sbVersionString.Append("."); sbVersionString.Append(strFeatureBuildInfo);
                        }
                        productVersion.InnerText = sbVersionString.ToString();
                    }
                } // END: foreach (XmlNode productNode ...
                // Saving happens once, after all products are processed. If an exception occurs
                // earlier, changes made in memory are not saved.
                if (fileNeedsRewrite)
                    xDoc.Save(xmlISIFile);
            }
            catch (Exception ex)
            {
                strLog = string.Format("Exception while updating versionstring for InstallationSetInfo.xml file {0}. Reason: {1}", xmlISIFile, ex.Message); Log.Logger.Fatal(strLog);
                return false;
            }
            // ret is never changed, so any path that reaches this line returns true.
            return ret;
        }
    }
}
