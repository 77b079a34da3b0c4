/*
 * Gives C# late-bound access to the Windows Installer automation objects (installer, session,
 * database, view, record, summary information and UI preview), plus the integer enumerations their
 * calls take and return. Each interface is ComImport and InterfaceIsIDispatch, so a call is routed
 * through IDispatch by the DispId on the member, not by its name or its place in the declaration.
 * A database is read with Installer.OpenDatabase, then Database.OpenView with SQL, then
 * View.Execute with an optional parameter Record, then Fetch until it returns null, then Close.
 * Changes made in transact mode reach the file only after Database.Commit.
 */
namespace WindowsInstaller
{

    /// <summary>
    /// Dispatch interface over one running install session: its property table, run modes, folder
    /// paths, actions, conditions, messages, and feature and component states. A COM property that
    /// takes an argument is declared here as a SpecialName get_/set_ method pair that shares one
    /// DispId. Only the declared halves can be called through this interface, so SourcePath, for
    /// instance, has no setter.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImport()]
    [global::System.Runtime.InteropServices.Guid("000C109E-0000-0000-C000-000000000046")]
    [global::System.Runtime.InteropServices.TypeLibType(global::System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [global::System.Runtime.InteropServices.InterfaceType(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    public interface Session
    {
        /// <summary>
        /// The installer object behind this session, the same Installer interface that creates
        /// records and opens databases.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(1)]
        Installer Installer
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispId(1)]
            [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// IndexerName makes this indexer the C# property named Property, so session["NAME"] reads
        /// or writes the installer property NAME. The getter and setter both go through DispId 2
        /// and pass the name as a BSTR.
        /// </summary>
        [global::System.Runtime.CompilerServices.IndexerName("Property")]
        [global::System.Runtime.InteropServices.DispId(2)]
        string this[[global::System.Runtime.InteropServices.In()]
        [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
        string Name]
        {
            // A property that was never set reads as an empty string rather than null.
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispId(2)]
            [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            // Setting a property to an empty string removes it from the session's property table,
            // so it reads back as empty.
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispId(2)]
            [param: global::System.Runtime.InteropServices.In()]
            [param: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// Numeric language identifier of the session.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(3)]
        int Language
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispId(3)]
            get;
        }

        /// <summary>
        /// Mode is a parameterized COM property, so reading it takes the MsiRunMode flag to test
        /// and returns whether that mode is currently on.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Runtime.InteropServices.DispId(4)]
        bool get_Mode([global::System.Runtime.InteropServices.In()]
        MsiRunMode Flag);

        /// <summary>
        /// Writes one run mode and shares DispId 4 with get_Mode; the flag comes first and the new
        /// value second. The installer accepts changes to only a few modes, such as
        /// msiRunModeRebootAtEnd, and a call for another mode fails.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Runtime.InteropServices.DispId(4)]
        void set_Mode([global::System.Runtime.InteropServices.In()]
        MsiRunMode Flag, [global::System.Runtime.InteropServices.In()]
        bool p1);

        /// <summary>
        /// The database this session is running, the same Database interface that OpenView is
        /// called on.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(5)]
        Database Database
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispId(5)]
            [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Resolved source path for a folder key. The path is resolved by the installer's directory
        /// actions, so a call made before they have run can fail.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Runtime.InteropServices.DispId(6)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
        string get_SourcePath([global::System.Runtime.InteropServices.In()]
        [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
        string Folder);

        /// <summary>
        /// Resolved target path for a folder key; like get_SourcePath, it depends on the directory
        /// actions having run first.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Runtime.InteropServices.DispId(7)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
        string get_TargetPath([global::System.Runtime.InteropServices.In()]
        [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
        string Folder);

        /// <summary>
        /// Redirects a folder to a new target path and shares DispId 7 with get_TargetPath; the
        /// folder key comes first and the path second. Folders nested under it follow the new
        /// location.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Runtime.InteropServices.DispId(7)]
        void set_TargetPath([global::System.Runtime.InteropServices.In()]
        [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
        string Folder, [global::System.Runtime.InteropServices.In()]
        [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
        string p1);

        /// <summary>
        /// Runs one named action now, outside any sequence. The outcome comes back as a status
        /// value that the caller has to check, for example against msiDoActionStatusFailure (3).
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(8)]
        WindowsInstaller.MsiDoActionStatus DoAction([global::System.Runtime.InteropServices.In()]
        [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
        string Action);

        /// <summary>
        /// Runs the actions listed in a sequence table in their sequence order. Mode is marshalled
        /// as a VARIANT, and because it is Optional, a C# caller with nothing to pass hands in
        /// Type.Missing, which reaches COM as a missing argument.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(9)]
        WindowsInstaller.MsiDoActionStatus Sequence([global::System.Runtime.InteropServices.In()]
        [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
        string Table, [global::System.Runtime.InteropServices.In()]
        [global::System.Runtime.InteropServices.Optional()]
        [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)]
        object Mode);

        /// <summary>
        /// Evaluates a conditional expression against the session's state. There are four possible
        /// results, so treating any nonzero result as true would also count None (2), an empty
        /// expression, and Error (3), an unparsable one, as true.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(10)]
        WindowsInstaller.MsiEvaluateCondition EvaluateCondition([global::System.Runtime.InteropServices.In()]
        [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
        string Expression);

        /// <summary>
        /// Uses the record's field 0 as a template, replacing [1], [2] and so on with field values
        /// and [NAME] with property values. For example, field 0 "Dir: [1]" with field 1 "C:\App"
        /// yields "Dir: C:\App".
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(11)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
        string FormatRecord([global::System.Runtime.InteropServices.In()]
        [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        WindowsInstaller.Record Record);

        /// <summary>
        /// Hands the record to the installer's message handling as the given kind and returns the
        /// answer. For a message with buttons, the result names the chosen one, e.g.
        /// msiMessageStatusRetry (4); -1 marks an error.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(12)]
        WindowsInstaller.MsiMessageStatus Message([global::System.Runtime.InteropServices.In()]
        WindowsInstaller.MsiMessageType Kind, [global::System.Runtime.InteropServices.In()]
        [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        WindowsInstaller.Record Record);

        /// <summary>
        /// State of the feature as it was installed before this session changes anything.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Runtime.InteropServices.DispId(13)]
        WindowsInstaller.MsiInstallState get_FeatureCurrentState([global::System.Runtime.InteropServices.In()]
        [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
        string Feature);

        /// <summary>
        /// State this session has been asked to bring the feature to; shares DispId 14 with
        /// set_FeatureRequestState.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Runtime.InteropServices.DispId(14)]
        WindowsInstaller.MsiInstallState get_FeatureRequestState([global::System.Runtime.InteropServices.In()]
        [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
        string Feature);

        /// <summary>
        /// Requests a new state for the feature, with the feature name first and the state second.
        /// The installed state changes only when the install actions later run.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Runtime.InteropServices.DispId(14)]
        void set_FeatureRequestState([global::System.Runtime.InteropServices.In()]
        [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
        string Feature, [global::System.Runtime.InteropServices.In()]
        WindowsInstaller.MsiInstallState p1);

        /// <summary>
        /// Returns a bit mask rather than an MsiInstallState: bit n is set when state n is allowed.
        /// So Local (3) shows as 1 &lt;&lt; 3 = 8, and Local plus Source (4) gives 8 + 16 = 24.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Runtime.InteropServices.DispId(15)]
        int get_FeatureValidStates([global::System.Runtime.InteropServices.In()]
        [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
        string Feature);

        /// <summary>
        /// Disk cost of the feature in the given State. CostTree chooses whether the figure covers
        /// the feature alone, its children as well, or its parents as well. The number is in
        /// 512-byte units, so 2048 means 1 MiB.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Runtime.InteropServices.DispId(16)]
        int get_FeatureCost([global::System.Runtime.InteropServices.In()]
        [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
        string Feature, [global::System.Runtime.InteropServices.In()]
        WindowsInstaller.MsiCostTree CostTree, [global::System.Runtime.InteropServices.In()]
        WindowsInstaller.MsiInstallState State);

        /// <summary>
        /// State of the component as installed before this session.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Runtime.InteropServices.DispId(17)]
        WindowsInstaller.MsiInstallState get_ComponentCurrentState([global::System.Runtime.InteropServices.In()]
        [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
        string Component);

        /// <summary>
        /// State requested for the component in this session; shares DispId 18 with
        /// set_ComponentRequestState.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Runtime.InteropServices.DispId(18)]
        WindowsInstaller.MsiInstallState get_ComponentRequestState([global::System.Runtime.InteropServices.In()]
        [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
        string Component);

        /// <summary>
        /// Requests a state for one component, with the component name first and the state second.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Runtime.InteropServices.DispId(18)]
        void set_ComponentRequestState([global::System.Runtime.InteropServices.In()]
        [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
        string Component, [global::System.Runtime.InteropServices.In()]
        WindowsInstaller.MsiInstallState p1);

        /// <summary>
        /// Sets the session's install level, after which feature selections are recomputed against
        /// the new level.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(19)]
        void SetInstallLevel([global::System.Runtime.InteropServices.In()]
        int Level);

        /// <summary>
        /// True when the target volumes have enough space for the current feature and component
        /// selection.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(20)]
        bool VerifyDiskSpace
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispId(20)]
            get;
        }

        /// <summary>
        /// Reads a property of the product the session installs, by name, through DispId 21; unlike
        /// the Property indexer, it has no setter.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Runtime.InteropServices.DispId(21)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
        string get_ProductProperty([global::System.Runtime.InteropServices.In()]
        [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
        string Property);

        /// <summary>
        /// Information about a named feature, returned as a FeatureInfo. That interface declares no
        /// members here, so the object can only be passed on or reached by late binding.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Runtime.InteropServices.DispId(22)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        WindowsInstaller.FeatureInfo get_FeatureInfo([global::System.Runtime.InteropServices.In()]
        [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
        string Feature);

        /// <summary>
        /// Per-volume costs of a component in the given State, returned as a RecordList. That
        /// interface declares no members here, so its records are reached only through late
        /// binding.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Runtime.InteropServices.DispId(23)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        WindowsInstaller.RecordList get_ComponentCosts([global::System.Runtime.InteropServices.In()]
        [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
        string Component, [global::System.Runtime.InteropServices.In()]
        WindowsInstaller.MsiInstallState State);
    }

    /// <summary>
    /// Read-only COM collection of strings that can be walked with foreach through GetEnumerator
    /// and read by index.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImport()]
    [global::System.Runtime.InteropServices.Guid("000C1095-0000-0000-C000-000000000046")]
    [global::System.Runtime.InteropServices.TypeLibType(global::System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [global::System.Runtime.InteropServices.InterfaceType(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    public interface StringList : global::System.Collections.IEnumerable
    {
        /// <summary>
        /// DispId -4 is the standard DISPID_NEWENUM. The custom marshaler turns the IEnumVARIANT
        /// that COM returns into an IEnumerator, and new hides IEnumerable.GetEnumerator so foreach
        /// on a StringList binds here.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(-4)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, Cus" +
            "tomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3" +
            "a")]
        new global::System.Collections.IEnumerator GetEnumerator();

        /// <summary>
        /// Default member at DispId 0, returning the string at Index.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(0)]
        string this[int Index]
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispId(0)]
            [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// Number of strings in the list.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(1)]
        int Count
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispId(1)]
            get;
        }

    }

    /// <summary>
    /// Summary information stream of a database or package, addressed by numeric property id.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImport()]
    [global::System.Runtime.InteropServices.Guid("000C109B-0000-0000-C000-000000000046")]
    [global::System.Runtime.InteropServices.TypeLibType(global::System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [global::System.Runtime.InteropServices.InterfaceType(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    public interface SummaryInfo
    {
        /// <summary>
        /// Reads or writes one summary property. The value is an object marshalled as a VARIANT
        /// because the stream holds strings, integers and file times, and a change stays in memory
        /// until Persist.
        /// </summary>
        [global::System.Runtime.CompilerServices.IndexerName("Property")]
        [global::System.Runtime.InteropServices.DispId(1)]
        object this[[global::System.Runtime.InteropServices.In()]
        int Pid]
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispId(1)]
            [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)]
            get;
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispId(1)]
            [param: global::System.Runtime.InteropServices.In()]
            [param: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)]
            set;
        }

        /// <summary>
        /// Number of properties currently present in the summary information.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(2)]
        int PropertyCount
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispId(2)]
            get;
        }

        /// <summary>
        /// Writes changed properties back into the stream. For a database opened in transact mode,
        /// Database.Commit is still needed before they reach the file.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(3)]
        void Persist();
    }

    /// <summary>
    /// Dispatch interface that displays the authored dialogs and billboards of a database for
    /// preview.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImport()]
    [global::System.Runtime.InteropServices.Guid("000C109A-0000-0000-C000-000000000046")]
    [global::System.Runtime.InteropServices.TypeLibType(global::System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [global::System.Runtime.InteropServices.InterfaceType(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    public interface UIPreview
    {
        /// <summary>
        /// Property values used while previewing, read and written by name, so conditions and text
        /// in the previewed dialogs can be tried with different values.
        /// </summary>
        [global::System.Runtime.CompilerServices.IndexerName("Property")]
        [global::System.Runtime.InteropServices.DispId(1)]
        string this[[global::System.Runtime.InteropServices.In()]
        [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
        string Name]
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispId(1)]
            [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispId(1)]
            [param: global::System.Runtime.InteropServices.In()]
            [param: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// Shows the dialog named by a key of the Dialog table.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(2)]
        void ViewDialog([global::System.Runtime.InteropServices.In()]
        [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
        string Dialog);

        /// <summary>
        /// Shows the named billboard in the billboard control named Control of the dialog being
        /// previewed, so ViewDialog has to show that dialog first.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(3)]
        void ViewBillboard([global::System.Runtime.InteropServices.In()]
        [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
        string Control, [global::System.Runtime.InteropServices.In()]
        [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
        string Billboard);
    }

    /// <summary>
    /// Result of Database.OpenView: a prepared SQL query that is run with Execute, walked with
    /// Fetch, changed row by row with Modify and released with Close. Calls go by DispId, so Close
    /// (4) and the ColumnInfo indexer (5) work although they are declared in the other order.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImport()]
    [global::System.Runtime.InteropServices.Guid("000C109C-0000-0000-C000-000000000046")]
    [global::System.Runtime.InteropServices.TypeLibType(global::System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [global::System.Runtime.InteropServices.InterfaceType(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    public interface View
    {
        /// <summary>
        /// Runs the query, filling the ? markers of the SQL in order from fields 1 upward of
        /// Params. For "SELECT `Value` FROM `Property` WHERE `Property` = ?", a record whose field
        /// 1 is "ProductName" selects that one row. A null Params suits a query without markers.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(1)]
        void Execute([global::System.Runtime.InteropServices.In()]
        [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        WindowsInstaller.Record Params = null);

        /// <summary>
        /// Returns the next row as a Record, or null after the last row, so a read loop calls it
        /// until null.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(2)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        WindowsInstaller.Record Fetch();

        /// <summary>
        /// Applies Mode to Record. Most modes act on a row returned by Fetch, while Insert, Assign,
        /// Merge and ValidateNew can also take a record built with Installer.CreateRecord.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(3)]
        void Modify([global::System.Runtime.InteropServices.In()]
        WindowsInstaller.MsiViewModify Mode,
        [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        WindowsInstaller.Record Record);

        /// <summary>
        /// Describes the query's columns as a Record with one field per column, holding either the
        /// names or the type codes, as chosen by Info.
        /// </summary>
        [global::System.Runtime.CompilerServices.IndexerName("ColumnInfo")]
        [global::System.Runtime.InteropServices.DispId(5)]
        WindowsInstaller.Record this[[global::System.Runtime.InteropServices.In()]
        WindowsInstaller.MsiColumnInfo Info]
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispId(5)]
            [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Releases the result set; the view can then be executed again, for example with new
        /// parameters.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(4)]
        void Close();

        /// <summary>
        /// Reports what the last failed Validate mode of Modify found, naming the column at fault.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(6)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetError();
    }

    /// <summary>
    /// Dispatch interface of the installer automation object: the root from which databases and
    /// records are created.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImport()]
    [global::System.Runtime.InteropServices.Guid("000C1090-0000-0000-C000-000000000046")]
    [global::System.Runtime.InteropServices.TypeLibType(global::System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [global::System.Runtime.InteropServices.InterfaceType(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    public interface Installer
    {
        /// <summary>
        /// User interface level used by later installer calls; MsiUILevel values combine one base
        /// level with option bits.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(6)]
        WindowsInstaller.MsiUILevel UILevel
        {
            // Reads the level currently set: a base level with option bits ORed in.
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispId(6)]
            get;
            // Affects installer calls made after the set; the combination in the enum's example is
            // 3 | 32 = 35.
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispId(6)]
            [param: global::System.Runtime.InteropServices.In()]
            set;
        }

        /// <summary>
        /// Creates an empty record with the given number of fields (fields are 1-based).
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(1)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        WindowsInstaller.Record CreateRecord([global::System.Runtime.InteropServices.In()]
        int Count);

        /// <summary>
        /// Opens the database file; changes made in transact mode are written only by
        /// Database.Commit.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(4)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        WindowsInstaller.Database OpenDatabase([global::System.Runtime.InteropServices.In()]
        [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
        string DatabasePath, [global::System.Runtime.InteropServices.In()]
        WindowsInstaller.MsiOpenDatabaseMode OpenMode);
    }

    /// <summary>
    /// Dispatch interface over an open installer database.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImport()]
    [global::System.Runtime.InteropServices.Guid("000C109D-0000-0000-C000-000000000046")]
    [global::System.Runtime.InteropServices.TypeLibType(global::System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [global::System.Runtime.InteropServices.InterfaceType(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    public interface Database
    {
        /// <summary>
        /// Prepares a query; the returned view runs it with Execute.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(3)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        WindowsInstaller.View OpenView([global::System.Runtime.InteropServices.In()]
        [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
        string Sql);

        /// <summary>
        /// Writes the pending changes of a database opened in transact mode to its file.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(4)]
        void Commit();
    }

    /// <summary>
    /// Dispatch interface over one record: a row of a view or a parameter list. Fields are
    /// numbered from 1; field 0 is the format field.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImport()]
    [global::System.Runtime.InteropServices.Guid("000C1093-0000-0000-C000-000000000046")]
    [global::System.Runtime.InteropServices.TypeLibType(global::System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [global::System.Runtime.InteropServices.InterfaceType(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    public interface Record
    {
        /// <summary>
        /// Default member: the field as a string, the same value as get_StringData/set_StringData.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(1)]
        string this[[global::System.Runtime.InteropServices.In()]
        int Field]
        {
            // Reading a field that holds no value returns an empty string.
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispId(1)]
            [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            // Writing field 0 changes the template that Session.FormatRecord formats.
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispId(1)]
            [param: global::System.Runtime.InteropServices.In()]
            [param: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// The StringData property takes the field number, so it is split into a get_ and set_
        /// pair that share DispId 1.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Runtime.InteropServices.DispId(1)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
        string get_StringData([global::System.Runtime.InteropServices.In()]
        int Field);

        /// <summary>
        /// Setter half of StringData; the field number comes first and the value second.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Runtime.InteropServices.DispId(1)]
        void set_StringData([global::System.Runtime.InteropServices.In()]
        int Field, [global::System.Runtime.InteropServices.In()]
        [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
        string p1);

        /// <summary>
        /// The field as an integer.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Runtime.InteropServices.DispId(2)]
        int get_IntegerData([global::System.Runtime.InteropServices.In()]
        int Field);

        /// <summary>
        /// Reads up to Length units of the stream held in the field; with msiReadStreamBytes each
        /// character of the result holds one byte.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(4)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
        string ReadStream([global::System.Runtime.InteropServices.In()]
        int Field, [global::System.Runtime.InteropServices.In()]
        int Length, [global::System.Runtime.InteropServices.In()]
        WindowsInstaller.MsiReadStream Format);

        /// <summary>
        /// Size of the field's data; for a stream field the length of the stream in bytes.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Runtime.InteropServices.DispId(5)]
        int get_DataSize([global::System.Runtime.InteropServices.In()]
        int Field);

        /// <summary>
        /// Number of fields, not counting field 0.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(0)]
        int FieldCount
        {
            // A record from CreateRecord(4) reports 4 here, even while its fields are empty.
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispId(0)]
            get;
        }
    }

    /// <summary>
    /// A read-only COM collection of records.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImport()]
    [global::System.Runtime.InteropServices.Guid("000C1096-0000-0000-C000-000000000046")]
    [global::System.Runtime.InteropServices.TypeLibType(global::System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [global::System.Runtime.InteropServices.InterfaceType(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    public interface RecordList
    {
    }

    /// <summary>
    /// Dispatch interface over the information of one feature.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImport()]
    [global::System.Runtime.InteropServices.Guid("000C109F-0000-0000-C000-000000000046")]
    [global::System.Runtime.InteropServices.TypeLibType(global::System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [global::System.Runtime.InteropServices.InterfaceType(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    public interface FeatureInfo
    {
    }

    /// <summary>
    /// Mode argument of Installer.OpenDatabase.
    /// </summary>
    public enum MsiOpenDatabaseMode
    {
        /// <summary>
        /// Opens without write access, so changes cannot be committed.
        /// </summary>
        msiOpenDatabaseModeReadOnly = 0,
        /// <summary>
        /// Changes are held until Database.Commit; releasing the database without Commit discards
        /// them.
        /// </summary>
        msiOpenDatabaseModeTransact = 1
    }

    /// <summary>
    /// Mode argument of View.Modify; the value crosses COM as a plain integer.
    /// </summary>
    public enum MsiViewModify
    {
        /// <summary>
        /// Finds the row by the primary key values in the record and refreshes the record from it
        /// without moving the fetch position; the query has to select every primary key column.
        /// </summary>
        msiViewModifySeek = -1,
        /// <summary>
        /// Re-reads a fetched record from the table.
        /// </summary>
        msiViewModifyRefresh = 0,
        /// <summary>
        /// Adds the row; fails if a row with the same primary key exists.
        /// </summary>
        msiViewModifyInsert = 1,
        /// <summary>
        /// Writes changed non-key fields of a fetched row.
        /// </summary>
        msiViewModifyUpdate = 2,
        /// <summary>
        /// Inserts the row if its key is absent, otherwise updates it.
        /// </summary>
        msiViewModifyAssign = 3,
        /// <summary>
        /// Updates the row and may change its primary key, as a delete followed by an insert.
        /// </summary>
        msiViewModifyReplace = 4,
        /// <summary>
        /// Inserts the row if absent; fails if a row with that key holds different data.
        /// </summary>
        msiViewModifyMerge = 5,
        /// <summary>
        /// Removes a fetched row from the table.
        /// </summary>
        msiViewModifyDelete = 6,
        /// <summary>
        /// Inserts a row that lives only in memory and is not saved with the database.
        /// </summary>
        msiViewModifyInsertTemporary = 7,
        /// <summary>
        /// Checks a fetched record's fields; details come from View.GetError.
        /// </summary>
        msiViewModifyValidate = 8,
        /// <summary>
        /// Checks a new record, including that its primary key is unique.
        /// </summary>
        msiViewModifyValidateNew = 9,
        /// <summary>
        /// Checks the individual fields of a fetched or new record.
        /// </summary>
        msiViewModifyValidateField = 10,
        /// <summary>
        /// Checks whether a fetched row may be deleted.
        /// </summary>
        msiViewModifyValidateDelete = 11
    }

    /// <summary>
    /// Chooses what View's ColumnInfo indexer returns.
    /// </summary>
    public enum MsiColumnInfo
    {
        /// <summary>
        /// One field per column holding the column name.
        /// </summary>
        msiColumnInfoNames = 0,
        /// <summary>
        /// One field per column holding a type code: a letter for the kind plus a size, in upper
        /// case when the column accepts null. For example, "i2" is a non-null 2-byte integer and
        /// "s72" a non-null string of up to 72 characters.
        /// </summary>
        msiColumnInfoTypes = 1
    }

    /// <summary>
    /// Format argument of Record.ReadStream; only the byte-per-character mode is declared.
    /// </summary>
    public enum MsiReadStream
    {
        msiReadStreamBytes = 1
    }

    /// <summary>
    /// One base level combined with option bits, e.g. msiUILevelBasic | msiUILevelHideCancel.
    /// </summary>
    public enum MsiUILevel
    {
        /// <summary>
        /// Base level: simple progress and error handling without the full dialogs.
        /// </summary>
        msiUILevelBasic = 3,
        /// <summary>
        /// An option bit, not a level of its own: ORed with a base level, Basic | HideCancel is 3 |
        /// 32 = 35, which hides the Cancel button.
        /// </summary>
        msiUILevelHideCancel = 32
    }

    /// <summary>
    /// Flag passed to Session.get_Mode and set_Mode. The values are mode numbers, not bit masks, so
    /// they are not combined and each call addresses one mode.
    /// </summary>
    public enum MsiRunMode
    {
        /// <summary>
        /// An administrative install is running.
        /// </summary>
        msiRunModeAdmin = 0,
        /// <summary>
        /// The product is being advertised rather than installed.
        /// </summary>
        msiRunModeAdvertise = 1,
        /// <summary>
        /// An installed product is being maintained.
        /// </summary>
        msiRunModeMaintenance = 2,
        /// <summary>
        /// Rollback is enabled.
        /// </summary>
        msiRunModeRollbackEnabled = 3,
        /// <summary>
        /// Logging is active.
        /// </summary>
        msiRunModeLogEnabled = 4,
        msiRunModeOperations = 5,
        /// <summary>
        /// A reboot is needed at the end of the install; one of the modes set_Mode can change.
        /// </summary>
        msiRunModeRebootAtEnd = 6,
        /// <summary>
        /// A reboot is needed before the install can go on; also settable through set_Mode.
        /// </summary>
        msiRunModeRebootNow = 7,
        msiRunModeCabinet = 8,
        /// <summary>
        /// Source files are addressed by short file names.
        /// </summary>
        msiRunModeSourceShortNames = 9,
        /// <summary>
        /// Target files are addressed by short file names.
        /// </summary>
        msiRunModeTargetShortNames = 10,
        msiRunModeWindows9x = 12,
        msiRunModeZawEnabled = 13,
        /// <summary>
        /// A deferred action is running from the install script.
        /// </summary>
        msiRunModeScheduled = 16,
        /// <summary>
        /// A rollback action is running.
        /// </summary>
        msiRunModeRollback = 17,
        /// <summary>
        /// A commit action is running.
        /// </summary>
        msiRunModeCommit = 18
    }

    /// <summary>
    /// Status returned by Session.DoAction and Session.Sequence.
    /// </summary>
    public enum MsiDoActionStatus
    {
        /// <summary>
        /// No action was taken.
        /// </summary>
        msiDoActionStatusNoAction = 0,
        /// <summary>
        /// The action completed.
        /// </summary>
        msiDoActionStatusSuccess = 1,
        /// <summary>
        /// The user cancelled.
        /// </summary>
        msiDoActionStatusUserExit = 2,
        /// <summary>
        /// The action failed fatally.
        /// </summary>
        msiDoActionStatusFailure = 3,
        /// <summary>
        /// The install was suspended, to be resumed later.
        /// </summary>
        msiDoActionStatusSuspend = 4,
        /// <summary>
        /// The remaining actions are skipped; this is not an error.
        /// </summary>
        msiDoActionStatusFinished = 5,
        /// <summary>
        /// The action was called in a state where it cannot run.
        /// </summary>
        msiDoActionStatusWrongState = 6,
        /// <summary>
        /// The action's data was invalid.
        /// </summary>
        msiDoActionStatusBadActionData = 7
    }

    /// <summary>
    /// Result of Session.EvaluateCondition.
    /// </summary>
    public enum MsiEvaluateCondition
    {
        msiEvaluateConditionFalse = 0,
        msiEvaluateConditionTrue = 1,
        /// <summary>
        /// No expression was given.
        /// </summary>
        msiEvaluateConditionNone = 2,
        /// <summary>
        /// The expression has a syntax error.
        /// </summary>
        msiEvaluateConditionError = 3
    }

    /// <summary>
    /// Answer returned by Session.Message.
    /// </summary>
    public enum MsiMessageStatus
    {
        /// <summary>
        /// The message could not be handled.
        /// </summary>
        msiMessageStatusError = -1,
        /// <summary>
        /// The handler took no action.
        /// </summary>
        msiMessageStatusNone = 0,
        /// <summary>
        /// Values 1 to 7 name the button the user chose.
        /// </summary>
        msiMessageStatusOk = 1,
        msiMessageStatusCancel = 2,
        msiMessageStatusAbort = 3,
        msiMessageStatusRetry = 4,
        msiMessageStatusIgnore = 5,
        msiMessageStatusYes = 6,
        msiMessageStatusNo = 7
    }

    /// <summary>
    /// Kind argument of Session.Message. The type sits in the high byte, e.g. Error is 1 &lt;&lt;
    /// 24 = 0x01000000, which leaves the lower bits free for button and icon flags ORed in by the
    /// caller.
    /// </summary>
    public enum MsiMessageType
    {
        /// <summary>
        /// A fatal error that ends the install.
        /// </summary>
        msiMessageTypeFatalExit = 0x00000000,
        msiMessageTypeError = 0x01000000,
        msiMessageTypeWarning = 0x02000000,
        msiMessageTypeUser = 0x03000000,
        msiMessageTypeInfo = 0x04000000,
        /// <summary>
        /// Lists files that are in use.
        /// </summary>
        msiMessageTypeFilesInUse = 0x05000000,
        /// <summary>
        /// Asks for the location of the source.
        /// </summary>
        msiMessageTypeResolveSource = 0x06000000,
        /// <summary>
        /// Reports insufficient disk space.
        /// </summary>
        msiMessageTypeOutOfDiskSpace = 0x07000000,
        /// <summary>
        /// An action is starting.
        /// </summary>
        msiMessageTypeActionStart = 0x08000000,
        /// <summary>
        /// Data for the running action.
        /// </summary>
        msiMessageTypeActionData = 0x09000000,
        /// <summary>
        /// A progress record whose fields describe the progress steps.
        /// </summary>
        msiMessageTypeProgress = 0x0A000000,
        /// <summary>
        /// Shared data such as the language or the caption.
        /// </summary>
        msiMessageTypeCommonData = 0x0B000000
    }

    /// <summary>
    /// State values used by the feature and component members of Session; negative values report a
    /// condition rather than a state.
    /// </summary>
    public enum MsiInstallState
    {
        /// <summary>
        /// The state is not used.
        /// </summary>
        msiInstallStateNotUsed = -7,
        /// <summary>
        /// The configuration data is corrupt.
        /// </summary>
        msiInstallStateBadConfig = -6,
        /// <summary>
        /// The install was suspended or left incomplete.
        /// </summary>
        msiInstallStateIncomplete = -5,
        /// <summary>
        /// The source is not available.
        /// </summary>
        msiInstallStateSourceAbsent = -4,
        /// <summary>
        /// An argument was invalid.
        /// </summary>
        msiInstallStateInvalidArg = -2,
        /// <summary>
        /// The state is unknown, or no action is requested.
        /// </summary>
        msiInstallStateUnknown = -1,
        /// <summary>
        /// Installed but damaged.
        /// </summary>
        msiInstallStateBroken = 0,
        /// <summary>
        /// Advertised and Removed share the value 1, so the two names compare equal and
        /// Enum.ToString on 1 may print either one; read it as Advertised for a current state and
        /// Removed for a requested state.
        /// </summary>
        msiInstallStateAdvertised = 1,
        msiInstallStateRemoved = 1,
        /// <summary>
        /// Not installed.
        /// </summary>
        msiInstallStateAbsent = 2,
        /// <summary>
        /// Installed on the local drive.
        /// </summary>
        msiInstallStateLocal = 3,
        /// <summary>
        /// Run from the source.
        /// </summary>
        msiInstallStateSource = 4,
        /// <summary>
        /// Placed at its default location.
        /// </summary>
        msiInstallStateDefault = 5
    }

    /// <summary>
    /// CostTree argument of Session.get_FeatureCost.
    /// </summary>
    public enum MsiCostTree
    {
        /// <summary>
        /// The feature alone.
        /// </summary>
        msiCostTreeSelfOnly = 0,
        /// <summary>
        /// The feature and its children.
        /// </summary>
        msiCostTreeChildren = 1,
        /// <summary>
        /// The feature and its parents.
        /// </summary>
        msiCostTreeParents = 2
    }
}
