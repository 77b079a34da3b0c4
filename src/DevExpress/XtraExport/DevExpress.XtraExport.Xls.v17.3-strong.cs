/*
 * Declares shared export types that hold no logic: a contract for writing to an XmlWriter, two
 * plain structs of unsigned fields, OLE directory entry kinds, a progress event delegate and a
 * cell-kind enumeration.
 */
namespace DevExpress.XtraExport {
    using System;
    using System.Xml;
    using System.IO;
    using DevExpress.Office.History;
    using DevExpress.Utils;

    public interface IXmlWriteTo {
        void WriteTo(System.Xml.XmlWriter writer);
    }

    /// <summary>
    /// Marked non-CLS-compliant because its public fields use uint, which CLS-compliant languages
    /// need not support.
    /// </summary>
    [CLSCompliant(false)]
    public struct IdClust {
        public uint sGOwningSpIds;
        public uint spIdsUsed;
    }

    public enum OleDirEntryType {
        Invalid = 0,
        Storage = 1,
        Stream = 2,
        LockBytes = 3,
        Property = 4,
        Root = 5,
    }

    [CLSCompliant(false)]
    public struct OptData {
        public ushort options;
        public uint value;
        public int pdata;
    }

    public delegate void ProviderProgressEventHandler(object sender, ProviderProgressEventArgs e);

    /// <summary>
    /// Backed by byte rather than int, so each value fits in one byte.
    /// </summary>
    public enum XlsCellKind : byte {
        None = 0,
        Integer = 1,
        Double = 2,
        BoolAndBool = 3,
        String = 4,
    }
}
