using System;
using System.Linq;
using System.IO;
using WindowsInstaller;
using System.Runtime.InteropServices;
using System.Threading;
using NLog;
using torneTec.SetupGen.Helpers.Logging;

namespace torneTec.SetupGen.Helpers.MsInstallerInterface
{
    /// <summary>
    /// Wraps one Windows Installer automation object and one database opened from it; both are
    /// released together in Dispose, after which every public operation throws
    /// ObjectDisposedException.
    /// </summary>
    public class MsInstallerConnector : IDisposable
    {
        private Installer m_MsInstaller;
        private FileInfo m_MsiFile;
        private Database m_MsInstallerDatabase;
        private MsiOpenDatabaseMode m_CnMsiDBOpenMode;

        public Installer MsInstaller {get { return m_MsInstaller; } }
        
        private void InitializeMsInstallerInterface()
        {
            Log.Logger.Trace("InitializeMsInstallerInterface");
            CheckDisposed();
            if (!MsInstallerInterfaceIsInitialized())
            {
                try
                {
                    Log.Logger.Trace("Creating _MSIExecute mutex");

                    // The global _MSIExecute mutex is held by the installer service while an
                    // installation runs, so acquiring it shows that no install is in progress.
                    Mutex msiExecuteMutex = new Mutex(false, "Global\\_MSIExecute");
                    Log.Logger.Trace("Time before wait: ({0})", DateTime.Now.ToString("HH:mm:ss.ffffff"));

                    int mutexWaitTimeMSec = 1000 * 5; // 5s

                    Log.Logger.Trace("Waiting {0} seconds for the MSI service to be ready.", mutexWaitTimeMSec / 1000); // 5s

                    // Waits at most 5000 ms; a false result means another process still owns the
                    // mutex and the service is treated as busy.
                    bool bMSIisReady = msiExecuteMutex.WaitOne(mutexWaitTimeMSec, false);

                    Log.Logger.Trace("Time after wait: ({0})", DateTime.Now.ToString("HH:mm:ss.ffffff"));

                    if (bMSIisReady)
                    {
                        // Released straight away because the mutex is only a readiness probe;
                        // holding it would block installations for the lifetime of this connector.
                        msiExecuteMutex.ReleaseMutex();
                    }
                    msiExecuteMutex.Close();

                    if (bMSIisReady)
                    {
                        Log.Logger.Trace("MSI is ready");
                    }
                    else
                    {
                        Log.Logger.Error("Timeout waiting for the MSI service to be ready.");
                        throw new MsiAccessException("Timeout waiting for the MSI service to be ready.");
                    }

                    // Created only after the readiness check, so a busy service fails before any
                    // COM object exists that would need releasing.
                    m_MsInstaller = (Installer)new MsInstallerAutomationComInterop();
                }
                catch (MsiAccessException)
                {
                    // Rethrown unchanged so the timeout exception is not wrapped again by the
                    // general handler below.
                    throw; // do not catch MsiAccessexceptions
                }
                catch (Exception e)
                {
                    Log.Logger.Error("Could not initialize MSI database interface, exception: \"{0}\".", e.Message);

                    throw new MsiAccessException("Could not initialize MSI database interface.", e);
                }
            }
        }

        private bool MsInstallerInterfaceIsInitialized()
        {
            return !(null == m_MsInstaller);
        }

        private void ReleaseMsInstallerInterface()
        {
            Log.Logger.Trace("ReleaseMsInstallerInterface");
            if (MsInstallerInterfaceIsInitialized())
            {
                int refCount = 0;

                try
                {
                    Log.Logger.Trace("Call FinalReleaseComObject");
                    // FinalReleaseComObject drops every runtime-callable-wrapper reference at
                    // once, so the COM object is freed deterministically rather than at garbage
                    // collection.
                    refCount = Marshal.IsComObject(m_MsInstaller) ? Marshal.FinalReleaseComObject(m_MsInstaller) : 0;
                    Log.Logger.Trace("FinalReleaseComObject returns {0}.", refCount);
                }
                catch (Exception e)
                {
                    Log.Logger.Error("Could not release MSI database interface for msi file \"{0}\", exception: \"{1}\"", MsiFile == null ? "unknown" : MsiFile.FullName, e.Message);

                    throw new MsiAccessException(string.Format("Could not release MSI database interface for msi file \"{0}\".", MsiFile == null ? "unknown" : MsiFile.FullName), e);
                }
                finally
                {
                    // Cleared even when the release throws, so a second call does not try to
                    // release the same wrapper again.
                    m_MsInstaller = null;
                }
            }
            else
            {
                Log.Logger.Trace("No need to release, because the MsInstaller is not initialized.");
            }
        }

        public FileInfo MsiFile
        {
            get { return m_MsiFile; }
            private set { m_MsiFile = value; }
        }

        public Database MsInstallerDatabase
        {
            get { return m_MsInstallerDatabase; }
            private set { m_MsInstallerDatabase = value; }
        }

        public MsiOpenDatabaseMode cnMsiDBOpenMode
        {
            get { return m_CnMsiDBOpenMode; }
            private set { m_CnMsiDBOpenMode = value; }
        }

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MsInstallerConnector"/> class. and opens the database read-only.
        /// </summary>
        /// <param name="msiFile">The msi file.</param>
        /// <exception cref="System.ArgumentNullException">If the msiFile is null</exception>
        /// <exception cref="MsiAccessException">If the msiFile or the database could not be accessed.</exception>
        public MsInstallerConnector(FileInfo msiFile)
            : this(msiFile, false)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MsInstallerConnector" /> class.
        /// </summary>
        /// <param name="msiFile">The msi file.</param>
        /// <param name="readWrite">if set to <c>true</c> [read write].</param>
        /// <exception cref="System.ArgumentNullException">msiFile, "Msi file info is empty."</exception>
        /// <exception cref="MsiAccessException">MSI file \  + msiFile.Name +  \  '"' doesn't exist.</exception>
        public MsInstallerConnector(FileInfo msiFile, bool readWrite)
        {
            // The checks run before the installer object is created, so bad arguments never leave
            // a COM object behind.
            if (null == msiFile)
            {
                throw new ArgumentNullException("msiFile", "MSI file info is empty.");
            }

            if(!msiFile.Exists)
            {
                throw new MsiAccessException("MSI file \"" + msiFile.Name + "\" doesn't exist.");   
            }

            InitializeMsInstallerInterface();

            // Transact mode keeps changes pending until Commit, which Dispose always calls;
            // read-only mode is the default so plain reads cannot alter the package.
            MsiOpenDatabaseMode openMode = false == readWrite ? MsiOpenDatabaseMode.msiOpenDatabaseModeReadOnly : MsiOpenDatabaseMode.msiOpenDatabaseModeTransact;

            cnMsiDBOpenMode = openMode; 

            try
            {
                MsInstallerDatabase = m_MsInstaller.OpenDatabase(msiFile.FullName, openMode);
            }
            catch (Exception e)
            {
                // The installer object is released here because the constructor throws and Dispose
                // will never be called on this instance.
                ReleaseMsInstallerInterface();
                MsInstallerDatabase = null;

                Log.Logger.Error("Could not initialize database connector on MSI file \"{0}\", exception: \"{1}\".", msiFile.FullName, e.Message);

                throw new MsiAccessException(string.Format("Could not initialize database connector on MSI file \"{0}\".", msiFile.FullName), e);
            }

            // Set only after the database opened, so a null MsiFile is used as "unknown" in error
            // messages.
            MsiFile = msiFile;
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="MsInstallerConnector"/> class.
        /// </summary>
        private MsInstallerConnector()
        {
        }

        #endregion Constructors

        #region Public Methods

        public bool IsInitialized()
        {
            return !(null == m_MsInstaller);
        }

        /// <summary>
        /// Verifies the format of the table.
        /// </summary>
        /// <param name="tableDefinition">The table definition.</param>
        /// <exception cref="MsiTableNotFoundException">If the table is not found in the msi file.</exception>
        /// <exception cref="MsiAccessException">Thrown if the table format does not match the table definition.</exception>
        /// <exception cref="InvalidOperationException">If the MsInstaller Connector is not correcly initialized.</exception>
        /// <exception cref="ObjectDisposedException">If the object was disposed.</exception>
        public void VerifyTableFormat(MsInstallerDbTableDefinition tableDefinition)
        {
            // The table name is wrapped in backquotes so that names that clash with SQL keywords
            // still parse.
            String sSQLSelectTable = @"SELECT * FROM `" + tableDefinition.TableName + @"`";
            View viewTable = null;
            View viewTableDef = null;
            
            bool bFormatIsOK = true;

            if (false == IsInitialized())
            {
                throw new InvalidOperationException("MsInstallerDbConnector is not initialized");

            }

            CheckDisposed();

            Record recordView = null;
            bool bTableExists = false;

            try
            {
                // The _Tables system table lists every table in the database; its first field
                // holds the table name.
                viewTable = MsInstallerDatabase.OpenView(@"SELECT * FROM `_Tables`");

                viewTable.Execute();

                recordView = viewTable.Fetch();

                // The loop stops at the first match, so the last fetched record may still be
                // non-null and is released in finally.
                while (!bTableExists && null != recordView)
                {
                    string tableNameFromDb = recordView[1];

                    if (tableDefinition.TableName == tableNameFromDb)
                    {
                        bTableExists = true;
                    }

                    recordView = viewTable.Fetch();
                }
            }
            catch (Exception e)
            {
                Log.Logger.Error("Error checking MSI file \"{0}\" for table \"{1}\", exception: \"{2}\".", MsiFile.FullName, tableDefinition.TableName, e.Message);

                throw new MsiAccessException(string.Format("Error checking MSI file \"{0}\" for table \"{1}\".", MsiFile.FullName, tableDefinition.TableName), e);
            }
            finally
            {
                if (recordView != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(recordView)) System.Runtime.InteropServices.Marshal.FinalReleaseComObject(recordView);
                    recordView = null;
                }

                if (viewTable != null)
                {
                    viewTable.Close();
                    if (System.Runtime.InteropServices.Marshal.IsComObject(viewTable)) System.Runtime.InteropServices.Marshal.FinalReleaseComObject(viewTable);
                    viewTable = null;
                }
            }

            // Checked after the views are released so that a missing table throws its own
            // exception type instead of being wrapped as an access error.
            if (!bTableExists)
            {
                throw new MsiTableNotFoundException(string.Format("Table \"{0}\" could not be found in MSI file \"{1}\".", tableDefinition.TableName, MsiFile.FullName));
            }

            Record namesRecord = null;
            Record typesRecord = null;
            int lNumColumns = 0;

            try
            {
                viewTableDef = MsInstallerDatabase.OpenView(sSQLSelectTable);

                viewTableDef.Execute();

                namesRecord = viewTableDef[MsiColumnInfo.msiColumnInfoNames];
                typesRecord = viewTableDef[MsiColumnInfo.msiColumnInfoTypes];

                // Column counts are compared before the per-column loop, which stops the loop
                // indexing past the definition's arrays when the database has fewer columns.
                if (tableDefinition.TableNumColumns != namesRecord.FieldCount || tableDefinition.TableNumColumns != typesRecord.FieldCount)
                {
                    bFormatIsOK = false;
                }

                for (; bFormatIsOK && tableDefinition.TableNumColumns > lNumColumns; lNumColumns++)
                {
                    // Record fields are 1-based while the definition arrays are 0-based, so column
                    // 0 of the definition is compared with field 1.
                    if (tableDefinition.TableColumnNames[lNumColumns] != namesRecord[(int)(lNumColumns + 1)] || tableDefinition.TableColumnTypes[lNumColumns] != typesRecord[(int)(lNumColumns + 1)])
                    {
                        bFormatIsOK = false;
                    }
                }
            }
            catch (System.SystemException e)
            {
                Log.Logger.Error("Could not verify the format of the table \"{0}\" in MSI file: \"{1}\", exception: \"{2}\".", tableDefinition.TableName, MsiFile.FullName, e.Message);

                throw new MsiAccessException(string.Format("Could not verify the format of the table \"{0}\" in MSI file: \"{1}\".", tableDefinition.TableName, MsiFile.FullName), e);
            }
            finally
            {
                if (namesRecord != null)
                {
                    if (Marshal.IsComObject(namesRecord)) Marshal.FinalReleaseComObject(namesRecord);
                    namesRecord = null;
                }

                if (typesRecord != null)
                {
                    if (Marshal.IsComObject(typesRecord)) Marshal.FinalReleaseComObject(typesRecord);
                    typesRecord = null;
                }

                if (viewTableDef != null)
                {
                    viewTableDef.Close();
                    if (System.Runtime.InteropServices.Marshal.IsComObject(viewTableDef)) System.Runtime.InteropServices.Marshal.FinalReleaseComObject(viewTableDef);
                    viewTableDef = null;
                }
            }

            // lNumColumns reaches TableNumColumns only when every column matched; an early
            // mismatch leaves it short, and either condition means a wrong format.
            if (tableDefinition.TableNumColumns != lNumColumns || !bFormatIsOK)
            {
                throw new MsiAccessException("Table \"" + tableDefinition.TableName + "\" in MSI file: \"" + MsiFile.FullName + "\" does not have the expected format.");
            }
        }

        /// <summary>
        /// Return false to stop the iteration early; the remaining rows are not fetched.
        /// </summary>
        public delegate bool ReadRow(Record rowRecord);

        /// <summary>
        /// Executes the given database query and iterates through all the resulting database records. Each record is given to a function for reading into data structures.
        /// The execution of the query is interrupted if the read function returns <code>false</code>. Otherwise the query is iterated until all resulting records were processed.
        /// </summary>
        /// <param name="sqlSelectCommand">The SQL command string.</param>
        /// <param name="sqlSelectCommandParameters">The parameters to be applied to the <c>sqlSelectCommand</c> parameter</param>
        /// <param name="readRow">The row read function that is called for each row in the query result set until <code>false</code> is returned from the function.</param>
        /// <exception cref="MsiTableNotFoundException">If the table is not found in the msi file.</exception>
        /// <exception cref="MsiAccessException">If the sql select command contains wrong syntax or the table could not be read.</exception>
        /// <exception cref="InvalidOperationException">If the MsInstaller Connector is not correcly initialized.</exception>
        /// <exception cref="ObjectDisposedException">If the object was disposed.</exception>
        public void ReadTable(MsInstallerDbTableDefinition tableDefinition, string sqlSelectCommand, Record sqlSelectCommandParameters, ReadRow readRow)
        {
            View view = null;
            Record rowRecord = null;

            if (false == IsInitialized())
            {
                throw new InvalidOperationException("MsInstallerDbConnector is not initialized");

            }

            CheckDisposed();

            try
            {
                // A null table definition skips the format check and runs the query unverified.
                if (null != tableDefinition)
                {
                    VerifyTableFormat(tableDefinition);
                }

                view = MsInstallerDatabase.OpenView(sqlSelectCommand);

                view.Execute(sqlSelectCommandParameters);

                rowRecord = view.Fetch();

                while (null != rowRecord)
                {
                    if (false == readRow(rowRecord))
                    {
                        break;
                    }

                    rowRecord = view.Fetch();
                }
            }
            catch (MsiTableNotFoundException)
            {
                throw;
            }
            catch (Exception e)
            {
                Log.Logger.Error("Could not read from MSI table in file \"{0}\", exception: \"{1}\".", MsiFile.FullName, e.Message);

                throw new MsiAccessException(string.Format("Could not read from MSI table in file \"{0}\".", MsiFile.FullName), e);
            }
            finally
            {
                // Non-null only when the callback stopped the loop early; after a full iteration
                // Fetch has returned null.
                if (rowRecord != null)
                {
                    if (Marshal.IsComObject(rowRecord)) Marshal.FinalReleaseComObject(rowRecord);
                    rowRecord = null;
                }

                if (view != null)
                {
                    // Closing the view before releasing it ends the query so the database is not
                    // left with an open cursor.
                    view.Close();
                    if (Marshal.IsComObject(view)) Marshal.FinalReleaseComObject(view);
                    view = null;
                }
            }
        }

        public enum ViewModifyAction
        {
            /// <summary>
            /// -99 is not an installer modify code; it marks "leave this row unchanged" and is
            /// never passed to View.Modify.
            /// </summary>
            msiViewModifyNone = -99,
            msiViewModifySeek = (int)MsiViewModify.msiViewModifySeek,
            msiViewModifyRefresh = (int)MsiViewModify.msiViewModifyRefresh,
            msiViewModifyInsert = (int)MsiViewModify.msiViewModifyInsert,
            msiViewModifyUpdate = (int)MsiViewModify.msiViewModifyUpdate,
            msiViewModifyAssign = (int)MsiViewModify.msiViewModifyAssign,
            msiViewModifyReplace = (int)MsiViewModify.msiViewModifyReplace,
            msiViewModifyMerge = (int)MsiViewModify.msiViewModifyMerge,
            msiViewModifyDelete = (int)MsiViewModify.msiViewModifyDelete,
            msiViewModifyInsertTemporary = (int)MsiViewModify.msiViewModifyInsertTemporary,
            msiViewModifyValidate = (int)MsiViewModify.msiViewModifyValidate,
            msiViewModifyValidateNew = (int)MsiViewModify.msiViewModifyValidateNew,
            msiViewModifyValidateField = (int)MsiViewModify.msiViewModifyValidateField,
            msiViewModifyValidateDelete = (int)MsiViewModify.msiViewModifyValidateDelete
        }

        /// <summary>
        /// The callback sets modifyAction for the row it was given; returning false stops the
        /// iteration, and that row's action is not applied.
        /// </summary>
        public delegate bool ModifyRow(Record rowRecord, out ViewModifyAction modifyAction);

        /// <summary>
        /// Executes the given database query and iterates through all the resulting database records. Each record is given to a function for reading into data structures.
        /// The execution of the query is interrupted if the read function returns <code>false</code>. Otherwise the query is iterated until all resulting records were processed.
        /// </summary>
        /// <param name="sqlSelectCommand">The SQL command string.</param>
        /// <param name="sqlSelectCommandParameters">The parameters to be applied to the <c>sqlSelectCommand</c> parameter</param>
        /// <param name="modifyRow">The row modify function that is called for each row in the query result set until <code>false</code> is returned from the function.</param>
        /// <exception cref="MsiTableNotFoundException">If the table is not found in the msi file.</exception>
        /// <exception cref="MsiAccessException">If the sql select command contains wrong syntax or the table could not be read.</exception>
        /// <exception cref="InvalidOperationException">If the MsInstaller Connector is not correcly initialized.</exception>
        /// <exception cref="InvalidOperationException">Msi file is opened in read only mode.</exception>
        /// <exception cref="ObjectDisposedException">If the object was disposed.</exception>
        public void ModifyTable(MsInstallerDbTableDefinition tableDefinition, string sqlSelectCommand, Record sqlSelectCommandParameters, ModifyRow modifyRow)
        {
            View view = null;
            Record rowRecord = null;

            if (false == IsInitialized())
            {
                throw new InvalidOperationException("MsInstallerDbConnector is not initialized");

            }

            CheckDisposed();

            // Checked before the try so the read-only case throws InvalidOperationException rather
            // than being wrapped as MsiAccessException.
            if (MsiOpenDatabaseMode.msiOpenDatabaseModeReadOnly == cnMsiDBOpenMode)
            {
                throw new InvalidOperationException(string.Format("MsInstallerDbConnector is opened in read only mode. Can't modify table \"{0}\".", tableDefinition.TableName));
            }

            try
            {
                if (null != tableDefinition)
                {
                    VerifyTableFormat(tableDefinition);
                }

                view = MsInstallerDatabase.OpenView(sqlSelectCommand);

                view.Execute(sqlSelectCommandParameters);

                ViewModifyAction viewModifyAction;

                rowRecord = view.Fetch();

                while (null != rowRecord)
                {
                    if (false == modifyRow(rowRecord, out viewModifyAction))
                    {
                        break;
                    }

                    if (ViewModifyAction.msiViewModifyNone != viewModifyAction)
                    {
                        // The action is applied to the record the callback has just changed,
                        // before the next Fetch replaces it.
                        view.Modify((MsiViewModify)viewModifyAction, rowRecord);
                    }

                    rowRecord = view.Fetch();
                }
            }
            catch (MsiTableNotFoundException)
            {
                throw;
            }
            catch (Exception e)
            {
                Log.Logger.Error("Could not read from MSI table in file \"{0}\", exception: \"{1}\".", MsiFile.FullName, e.Message);

                throw new MsiAccessException(string.Format("Could not read from MSI table in file \"{0}\".", MsiFile.FullName), e);
            }
            finally
            {
                if (rowRecord != null)
                {
                    if (Marshal.IsComObject(rowRecord)) Marshal.FinalReleaseComObject(rowRecord);
                    rowRecord = null;
                }

                if (view != null)
                {
                    view.Close();
                    if (Marshal.IsComObject(view)) Marshal.FinalReleaseComObject(view);
                    view = null;
                }
            }
        }
       
        #endregion Public Methods

        #region Myclasses IDisposable Member
        /// <summary>
        /// Checks the dispose state of this object.
        /// </summary>
        /// <exception cref="ObjectDisposedException">If the object was disposed.</exception>
        protected void CheckDisposed()
        {
            if (disposed)
                throw new ObjectDisposedException(this.GetType().FullName);
        }

        #region IDisposable Member
        private bool disposed;

        public void Dispose()
        {
            if (disposed)
                return;

            try
            {
                // In transact mode this writes all pending modifications to the file; without it
                // ModifyTable changes would be lost when the database is released.
                MsInstallerDatabase.Commit();
                if (System.Runtime.InteropServices.Marshal.IsComObject(m_MsInstallerDatabase)) System.Runtime.InteropServices.Marshal.FinalReleaseComObject(m_MsInstallerDatabase);

                /* Commit mechanics verification:
                 * commit has to be performed here. MSDN dokumentation say "This commit is not necessary in Windows Installer 1.0 and 1.1, "
                 * But in V2.0 we want to be sure that we will see the changes in the file. Therefore, we force a commit. It's save and not harmful, even not in 1.1
                 */
            }
            finally
            {
                // Runs even when Commit throws, so the installer object is always released and the
                // object is always marked disposed.
                MsInstallerDatabase = null;
                ReleaseMsInstallerInterface();
                MsiFile = null;

                disposed = true;
            }
        }
        #endregion
        #endregion
    }
}
