/*
 * Opens one MSI package read-only through an MsInstallerConnector and builds a feature store and a
 * property store over that same connector. It also reads two named byte blobs through
 * BinariesTableAccess. The constructor opens the connector first, then sets the installer's UI
 * level, then builds the stores. Any failure there disposes the connector and rethrows as
 * MsiAccessException. CloseMsiFile disposes the connector, which commits and releases the COM
 * objects, and Dispose runs it once and clears the references.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using torneTec.SetupGen.Helpers.MsInstallerInterface;
using WindowsInstaller;
using torneTec.SetupGen.Helpers.Logging;

namespace torneTec.SetupGen.Helpers.MsiFileAccess
{
    public class MsiFile : IDisposable
    {
        #region public properties
        public FileInfo FileInfo {get { return m_FileInfo; } }
        #endregion public properties

        #region protected properties
        protected MsInstallerConnector MsInstallerConnector { get { return m_MsInstallerConnector; } }
        protected bool MsiDatabaseIsInitialized()
        {
            // The connector's Dispose nulls its installer, so this turns false after CloseMsiFile.
            // A second close therefore only logs instead of disposing twice.
            return null != m_MsInstallerConnector && m_MsInstallerConnector.IsInitialized();
        }

        #endregion protected properties

        #region private memers

        private FileInfo m_FileInfo;
        private MsInstallerConnector m_MsInstallerConnector;

        private MsiFeatureStore m_MsiFeatures;

        public MsiFeatureStore MsiFeatures
        {
            get { return m_MsiFeatures; }
        }

        private MsiPropertyStore m_MsiPropertyStore;

        public MsiPropertyStore MsiPropertyStore
        {
            get { return m_MsiPropertyStore; }
        }

        #endregion private memers

        #region constructors

        public MsiFile(string fileName)
        {
            try
            {
                m_FileInfo = new FileInfo(fileName);

                // The single-argument constructor opens the database read-only. It throws
                // MsiAccessException if the file is missing or if the installer mutex cannot be
                // taken within five seconds.
                m_MsInstallerConnector = new MsInstallerConnector(FileInfo);

                m_MsInstallerConnector.MsInstaller.UILevel = MsiUILevel.msiUILevelBasic;

                m_MsInstallerConnector.MsInstaller.UILevel = MsiUILevel.msiUILevelHideCancel; 

                // Both stores receive the same connector, so they read through the one open
                // database that CloseMsiFile later releases.
                m_MsiFeatures = new MsiFeatureStore(MsInstallerConnector);
                m_MsiPropertyStore = new MsiPropertyStore(MsInstallerConnector);
            }
            catch(Exception e)
            {
                m_MsiFeatures = null;
                m_MsiPropertyStore = null;
                
                // m_MsInstallerConnector is still null if the connector's own constructor threw,
                // so the check skips Dispose in that case.
                try
                {
                    if (MsiDatabaseIsInitialized())
                    {
                        m_MsInstallerConnector.Dispose();
                    }
                }
                finally
                {
                    // Because this runs in finally, the fields are cleared and the
                    // MsiAccessException is thrown even when Dispose fails. That exception then
                    // replaces the one from Dispose.
                    m_MsInstallerConnector = null;
                    m_FileInfo = null;

                    Log.Logger.Error("Can't get the needed information from MSI file: \"{0}\", exception: \"{1}\".", fileName, e.Message);

                    throw new MsiAccessException(string.Format("Can't get the needed information from MSI file: \"{0}\".", fileName), e);
                }
            }
        }

        /// <summary>
        /// Leaves every field null, so MsiDatabaseIsInitialized returns false: both Get methods
        /// throw and CloseMsiFile only logs.
        /// </summary>
        protected MsiFile()
        {
        }

        #endregion constructors

        #region public methods
        public Byte[] GetPackageDbData()
        {
            byte[] nuPkgData = null;

            // Reading after CloseMsiFile lands in the else branch and throws rather than returning
            // null.
            if (MsiDatabaseIsInitialized())
            {
                nuPkgData = BinariesTableAccess.GetBinaryData(MsInstallerConnector, "CumulativePackageDB");
            }
            else
            {
                throw new MsiAccessException(string.Format("The msi database interface is not initialized. Can't read the packageDB from file \"{0}\".", (FileInfo == null ? "unknown" : FileInfo.FullName)));
            }

            return nuPkgData;
        }

        public Byte[] GetActionDbData()
        {
            byte[] actionDbData = null;

            if (MsiDatabaseIsInitialized())
            {
                actionDbData = BinariesTableAccess.GetBinaryData(MsInstallerConnector, "Dialogs");
            }
            else
            {
                throw new MsiAccessException(string.Format("The msi database interface is not initialized. Can't read the actionDB from file \"{0}\".", (FileInfo == null ? "unknown" : FileInfo.FullName)));
            }

            return actionDbData;
        }

        public void CloseMsiFile()
        {
            if (MsiDatabaseIsInitialized())
            {
                Log.Logger.Trace("Closing the msi database interface for file \"{0}\".", m_FileInfo == null ? "unknown" : m_FileInfo.FullName);

                // The connector commits its database before releasing it and the installer COM
                // object.
                m_MsInstallerConnector.Dispose();
            }
            else
            {
                 Log.Logger.Trace("Can't close the msi database interface for file \"{0}\". Not initialized.", m_FileInfo == null ? "unknown" : m_FileInfo.FullName);
            }
        }
        #endregion public methods

        #region IDisposable
        /// <summary>
        /// Checks the dispose state of this object.
        /// </summary>
        /// <exception cref="System.ObjectDisposedException">If the object was disposed.</exception>
        protected void CheckDisposed()
        {
            if (disposed)
                throw new ObjectDisposedException(this.GetType().FullName);
        }

        #region IDisposable Member
        private bool disposed;
        /// <summary>
        /// disposed is set in finally, so the object counts as disposed even when CloseMsiFile
        /// throws, and a later call returns at once.
        /// </summary>
        public void Dispose()
        {
            if (disposed)
                return;

            try
            {
                CloseMsiFile();
            }
            catch (Exception e)
            {
                Log.Logger.Error("Error disposing the MsiFile object for msi file \"{0}\". Exception: \"{1}\".", m_FileInfo == null ? "unknown" : m_FileInfo.FullName, e.Message);
                // The full stack trace is logged before the exception is rethrown to the caller.
                Log.Logger.Fatal("Stack trace: {0}", Log.FullStackTrace(e));
                throw e;
            }
            finally
            {
                m_MsiFeatures = null;
                m_MsInstallerConnector = null;
                m_FileInfo = null;

                disposed = true;
            }
        }
        #endregion
        #endregion
    }
}
