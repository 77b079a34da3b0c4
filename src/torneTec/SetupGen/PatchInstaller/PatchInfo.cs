/*
 * Loads and saves a patch description as XML through XmlSerializer, and matches each msi patch
 * file it lists to a file in an extraction directory. FromXmlFile deserializes the file and then
 * calls FillMsiPatchFilesOnDiskList. That call sets TemporaryDirectory and fills
 * MsiPatchFilesOnDisk, keyed by the description's own MsiPatchFile objects. FromXmlFile then
 * checks the required creator and Arp values. ToXmlFile writes an instance back out, using the
 * same namespace as the default one. Each failure path writes a log entry before it throws or
 * returns null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using torneTec.SetupGen.Helpers;
using torneTec.SetupGen.Helpers.Logging;
using torneTec.SetupGen.PatchInstaller.Exceptions;

namespace torneTec.SetupGen.PatchInstaller
{
    /// <summary>
    ///     Dictionary that contains all patchfiles on disk.
    /// </summary>
    public class PatchInfoMsiPatchFileList : Dictionary<PatchDescriptionPatchFilesMsiPatchFile, FileInfo>
    {
        /// <summary>
        ///     Default constructor with same functionality like the class that is extended here.
        /// </summary>
        public PatchInfoMsiPatchFileList() { }
    }

    public partial class PatchDescription
    {
        /// <summary>
        ///     Reads a patch description from an XML file and collects its msi patch files in the given directory.
        /// </summary>
        /// <param name="sourceFile">The XML file to read.</param>
        /// <param name="tempDirectory">The directory that contains the extracted patch files.</param>
        /// <returns>The patch description, or null if it is incomplete.</returns>
        public static PatchDescription FromXmlFile(FileInfo sourceFile, DirectoryInfo tempDirectory)
        {
            // Bad arguments throw instead of returning null, so a caller can tell a wrong call
            // apart from an incomplete description, which yields null.
            if (sourceFile == null)
            {
                Log.Logger.Fatal("Parameter sourceFile must not be null.");
                throw new ArgumentNullException("sourceFile", "Parameter sourceFile must not be null.");
            }
            if (!sourceFile.Exists)
            {
                Log.Logger.Fatal("File \"{0}\" does not exist.", sourceFile.FullName);
                throw new InvalidOperationException(string.Format("File \"{0}\" does not exist.", sourceFile.FullName));
            }

            PatchDescription patchDescription = null;
            try
            {
                using (StreamReader reader = new StreamReader(sourceFile.FullName))
                {
                    // The serializer uses the same default namespace as the XmlRoot attribute, so
                    // the elements of the file must be in that namespace to be read.
                    XmlSerializer serializer = new XmlSerializer(typeof(PatchDescription), "http://www.vendor.example/XML/PatchDescription");
                    patchDescription = (PatchDescription)serializer.Deserialize(reader);
                    // The file list is filled before the content checks below run. If any listed
                    // file is missing, the method returns null at once and the later checks are
                    // skipped.
                    if (!patchDescription.FillMsiPatchFilesOnDiskList(tempDirectory))
                    {
                        Log.Logger.Error("Error collecting all files from PatchInfo {0}, Version {1} in directory \"{2}\".",
                            patchDescription.PatchVersion.MainPatchGuid, patchDescription.PatchVersion.MainPatchVersion, tempDirectory);
                        return null;
                    }
                    reader.Close();
                    reader.Dispose();
                }
            }
            catch (Exception ex)
            {
                // Every exception from the block above ends up here and is rethrown as
                // PatchDescriptionInitializationException. This includes malformed XML and the
                // argument exceptions that FillMsiPatchFilesOnDiskList throws for a null or
                // missing tempDirectory. The caller sees only the file name; the reason and stack
                // trace go to the log.
                Log.Logger.Fatal("Can't deserialize the XML file \"{0}\". Reason: \"{1}\".", sourceFile.FullName, ex.Message);
                Log.Logger.Trace(Log.FullStackTrace(ex));
                throw new PatchDescriptionInitializationException(string.Format("Can't deserialize the XML file \"{0}\".", sourceFile.FullName));
            }

            // Unlike the block above, exceptions thrown here are caught at once and become a null
            // return. For example, a parsed file whose PatchCreatorVersion has no
            // IspBinaryFileVersion throws at the check below, gets logged, and yields null.
            try
            {
                // Only the first PatchCreatorVersion entry is validated; any further entries are
                // never inspected.
                if (patchDescription.PatchCreatorVersion == null || patchDescription.PatchCreatorVersion.Count < 1)
                {
                    throw new PatchDescriptionInitializationException(string.Format("Can't deserialize the XML file \"{0}\". Reason: PatchCreatorVersion information not found.", sourceFile.FullName));
                }
                if (string.IsNullOrEmpty(patchDescription.PatchCreatorVersion[0].DatabaseVersion))
                {
                    throw new PatchDescriptionInitializationException(string.Format("Can't deserialize the XML file \"{0}\". Reason: PatchCreatorVersion DatabaseVersion information not found.", sourceFile.FullName));
                }
                if (string.IsNullOrEmpty(patchDescription.PatchCreatorVersion[0].ExecutingVersion))
                {
                    throw new PatchDescriptionInitializationException(string.Format("Can't deserialize the XML file \"{0}\". Reason: PatchCreatorVersion ExecutingVersion information not found.", sourceFile.FullName));
                }
                if (string.IsNullOrEmpty(patchDescription.PatchCreatorVersion[0].IspBinaryFileVersion))
                {
                    throw new PatchDescriptionInitializationException(string.Format("Can't deserialize the XML file \"{0}\". Reason: PatchCreatorVersion IspBinaryFileVersion information not found.", sourceFile.FullName));
                }
                // When the Arp element is absent, the instance created in the constructor remains.
                // Its DisplayPostfix is then null, so this check fails cleanly instead of
                // dereferencing null.
                if (string.IsNullOrEmpty(patchDescription.Arp.DisplayPostfix))
                {
                    throw new PatchDescriptionInitializationException(string.Format("Can't deserialize the XML file \"{0}\". Reason: Arp DisplayPostfix information not found.", sourceFile.FullName));
                }
            }
            catch (Exception ex)
            {
                Log.Logger.Fatal("Can't deserialize the XML file \"{0}\". Reason: \"{1}\".", sourceFile.FullName, ex.Message);
                return null;
            }
            return patchDescription;
        }

        /// <summary>
        ///     Writes a patch description to an XML file.
        /// </summary>
        /// <param name="patchInfo">The patch description to write.</param>
        /// <param name="destinationFileName">The path of the XML file.</param>
        public static void ToXmlFile(PatchDescription patchInfo, string destinationFileName)
        {
            if (patchInfo == null)
            {
                Log.Logger.Fatal("patchInfo must not be null.");
                throw new ArgumentNullException("patchInfo", "patchInfo must not be null.");
            }
            if (destinationFileName == null)
            {
                Log.Logger.Fatal("destinationFileName must not be null.");
                throw new ArgumentNullException("destinationFileName", "destinationFileName must not be null.");
            }
            if (destinationFileName.Length == 0)
            {
                Log.Logger.Fatal("destinationFileName must not be empty.");
                throw new ArgumentException("destinationFileName must not be an empty string.", "destinationFileName");
            }

            try
            {
                // The writer creates the file or overwrites an existing one. The using block
                // closes it even when serialization throws.
                using (XmlTextWriter writer = new XmlTextWriter(destinationFileName, System.Text.Encoding.UTF8))
                {
                    writer.Formatting = Formatting.Indented;
                    XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
                    // Registering the namespace with an empty prefix makes it the default, so
                    // elements are written unprefixed, in the form FromXmlFile reads back.
                    namespaces.Add("", "http://www.vendor.example/XML/PatchDescription");
                    XmlSerializer serializer = new XmlSerializer(typeof(PatchDescription), "http://www.vendor.example/XML/PatchDescription");
                    serializer.Serialize(writer, patchInfo, namespaces);
                }
            }
            catch (Exception ex)
            {
                // As in FromXmlFile, the original exception text and stack trace go only to the
                // log. The caller receives a new exception that carries just the file name.
                Log.Logger.Fatal("Cannot serialize the XML file \"{0}\". Exception: \"{1}\".", destinationFileName, ex.Message);
                Log.Logger.Trace(Log.FullStackTrace(ex));
                throw new PatchDescriptionInitializationException(string.Format("Can't serialize into the XML file \"{0}\".", destinationFileName));
            }
        }

        /// <summary>
        ///     Collects all msi patch files of this description that exist in the given directory.
        /// </summary>
        /// <param name="sourceDir">The directory that contains the extracted patch files.</param>
        /// <returns>True if all files were found, otherwise false.</returns>
        public bool FillMsiPatchFilesOnDiskList(DirectoryInfo sourceDir)
        {
            if (sourceDir == null)
            {
                Log.Logger.Fatal("sourceDir must not be null.");
                throw new ArgumentNullException("sourceDir", "sourceDir must not be null.");
            }
            if (!sourceDir.Exists)
            {
                Log.Logger.Fatal("Directory \"{0}\" does not exist.", sourceDir);
                throw new ArgumentException(string.Format("Directory \"{0}\" does not exist.", sourceDir), "sourceDir");
            }

            // TemporaryDirectory is set before any file is checked, so it holds sourceDir even
            // when the method returns false.
            TemporaryDirectory = sourceDir;
            // The flag starts true and can only turn false. A description with no Patch or
            // MsiPatchFile entries therefore returns true and leaves the dictionary empty.
            bool allFilesFound = true;
            try
            {
                foreach (PatchDescriptionPatch patch in Patch)
                {
                    foreach (PatchDescriptionPatchFilesMsiPatchFile msiPatchFile in patch.Files.MsiPatchFile)
                    {
                        // The path is the directory path passed through
                        // Filesystem.EndWithPathSeperator, with FileName appended unchanged. A
                        // FileName that contains subfolders therefore resolves beneath sourceDir.
                        string filePath = Filesystem.EndWithPathSeperator(sourceDir.FullName) + msiPatchFile.FileName;
                        FileInfo fileInfo;
                        // The FileInfo constructor throws for a malformed path. That entry is
                        // counted as missing and the loop moves on to the next file.
                        try
                        {
                            fileInfo = new FileInfo(filePath);
                        }
                        catch (Exception ex)
                        {
                            Log.Logger.Error("Can't get info object for file \"{0}\". Exception: \"{1}\"", filePath, ex.Message);
                            Log.Logger.Trace(Log.FullStackTrace(ex));
                            allFilesFound = false;
                            continue;
                        }

                        // A missing file marks the result false but does not stop the loop, so
                        // every missing file gets its own log line.
                        if (!fileInfo.Exists)
                        {
                            Log.Logger.Error("File \"{0}\" does not exist.", fileInfo.FullName);
                            allFilesFound = false;
                        }
                        else
                        {
                            // Keys compare by reference, since the key class does not override
                            // Equals. The dictionary is never cleared, so a second call on the
                            // same instance throws on its first Add. That exception lands in the
                            // outer catch, returns false and skips the rest of the files.
                            MsiPatchFilesOnDisk.Add(msiPatchFile, fileInfo);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // This also covers a null Patch list or a null Files object. The
                // NullReferenceException ends the whole scan and returns false, not just the
                // current entry.
                Log.Logger.Error("Can't collect all msi patch files in directory \"{0}\". Exception: \"{1}\"", sourceDir.FullName, ex.Message);
                Log.Logger.Trace(Log.FullStackTrace(ex));
                allFilesFound = false;
            }
            return allFilesFound;
        }
    }
}
