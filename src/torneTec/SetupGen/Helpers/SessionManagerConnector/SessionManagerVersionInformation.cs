/*
 * Reads the installed version of the Session Manager product from Windows Installer by its product
 * code and checks it against a minimum. GetSessionManagerVersion turns the product's version
 * string into an MsiVersion and wraps any failure in MsiHelperException.
 * CheckValidSessionManagerVersion calls it and compares the result with the caller's minimum, or
 * with SmMinVersion when none is given.
 */
using System;
using torneTec.SetupGen.Helpers.Logging;

namespace torneTec.SetupGen.Helpers.SessionManagerConnector
{
    /// <summary>
    ///     Static wrapper class for version compatibility check
    /// </summary>
    public static class SessionManagerVersionInformation
    {
        #region Constants

        /// <summary>
        ///     Session Manager Installation Guid
        /// </summary>
        private const string SessionManagerArpGuid = "{D71E17C0-D641-4A0F-9AA3-2DFD600CB15D}";

        /// <summary>
        /// Minimum used when CheckValidSessionManagerVersion receives a null or empty argument.
        /// </summary>
        public const string SmMinVersion = "3.3.1.0";

        #endregion

        #region Methods

        /// <summary>
        ///     Get the installed Version of the torneTec Session Manager
        /// </summary>
        /// <returns>Installed version</returns>
        public static MsiVersion GetSessionManagerVersion()
        {
            try
            {
                // A null or empty result skips parsing and yields the parameterless MsiVersion.
                string installedSmVersion = Msi.GetInstalledProductVersion(SessionManagerArpGuid);

                //parse msi version
                MsiVersion version = !string.IsNullOrEmpty(installedSmVersion)
                    ? new MsiVersion(installedSmVersion)
                    : new MsiVersion();

                return version;
            }
            catch (Exception smEx)
            {
                string message = string.Format("Can't get installed version of \"{0}\". Exception: \"{1}\".",
                    "torneTec Session Manager", smEx.Message);
                Log.Logger.Error(message);
                // The original exception survives only as its message inside the new exception's
                // text.
                throw new MsiHelperException(message);
            }
        }

        /// <summary>
        ///     Checks for a valid torneTec Session Manager version
        /// </summary>
        /// <returns>valid version installed</returns>
        public static bool CheckValidSessionManagerVersion(string minimumVersion)
        {
            Log.Logger.Trace("Checking installed Session Manager version");

            bool isVersionOk = true;
            //get the installed version
            MsiVersion smVersion = GetSessionManagerVersion();

            MsiVersion minVersion;
            // Exceptions from GetSessionManagerVersion or from building minVersion are not caught
            // here and reach the caller.
            if (string.IsNullOrEmpty(minimumVersion))
            {
                minVersion = new MsiVersion(SmMinVersion);
            }
            else
            {
                minVersion = new MsiVersion(minimumVersion);
            }

            // Only a strictly lower installed version fails; a version equal to the minimum
            // passes.
            if (smVersion.CompareTo(minVersion) < 0)
            {
                Log.Logger.Warn(
                    "The installed torneTec Installation Manager version \"{0}\" does not support Installation Information API. Install latest version of Installation Manager first.",
                    smVersion.ToString());
                isVersionOk = false;
            }
            return isVersionOk;
        }

        #endregion
    }
}
