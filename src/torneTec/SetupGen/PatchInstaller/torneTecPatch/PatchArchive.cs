/*
 * Unpacks a combined patch archive. The file is scanned for a fixed byte prefix; the bytes before
 * it are written out as MergedPatchInstaller.exe and the bytes after it as sfxArchive.exe, and
 * that self-extracting archive is then run. ExtractAndUnpackPatchArchive checks its arguments,
 * then calls ExtractSelfExtractingArchiveAndPatchInstaller and DoSelfExtract in that order,
 * because the second runs the file written by the first. Every failure is logged and ends in an
 * exception, so the boolean result is true whenever the method returns.
 * LocalDeleteDirectoryRecursiveWrapper removes the temporary directory held in
 * PatchInstaller.TempExtractionDirectory.
 */
using System;
using System.Diagnostics;
using System.IO;
using torneTec.SetupGen.Helpers;
using torneTec.SetupGen.Helpers.Logging;
using torneTec.SetupGen.PatchInstaller.torneTecPatch.Exceptions;


namespace torneTec.SetupGen.PatchInstaller.torneTecPatch
{
  /// <summary>
  /// Patch archive handling: Extract and Unpack
  /// </summary>
  public static class PatchArchive
  {
    /// <summary>
    /// Extract the selfextracting archive-part from torneTec Patch Archive and execute it
    /// </summary>
    /// <param name="archiveFile"></param>
    /// <param name="destinationDirectory">Extract to this directory</param>
    /// <returns>false if extract fails</returns>
    public static bool ExtractAndUnpackPatchArchive(FileInfo archiveFile, DirectoryInfo destinationDirectory)
    {
      // Invalid arguments are logged as fatal and thrown; none of these checks returns false.
      if (null == archiveFile)
      {
        Log.Logger.Fatal("Parameter archiveFile must not be null.");

        throw new ArgumentNullException("archiveFile", "Parameter archiveFile must not be null.");
      }
      else if (false == archiveFile.Exists)
      {
        Log.Logger.Fatal("The archive file \"{0}\" does not exist.", archiveFile.FullName);

        throw new InvalidOperationException(String.Format("The archive file \"{0}\" does not exist.", archiveFile.FullName));
      }

      // The destination must exist and hold no files. GetFiles looks only at the top level, so
      // subdirectories do not count as content.
      if (null == destinationDirectory)
      {
        Log.Logger.Fatal("Parameter destinationDirectory must not be null.");

        throw new ArgumentNullException("destinationDirectory", "Parameter destinationDirectory must not be null.");
      }
      else if (false == destinationDirectory.Exists)
      {
        Log.Logger.Fatal("The destination directory \"{0}\" does not exist.", destinationDirectory.FullName);

        throw new InvalidOperationException(String.Format("The destination directory \"{0}\" does not exist.", destinationDirectory.FullName));
      }
      else if (0 < destinationDirectory.GetFiles().GetLength(0))
      {
        Log.Logger.Fatal("The destination directory \"{0}\" is not empty.", destinationDirectory.FullName);

        throw new InvalidOperationException(String.Format("The destination directory \"{0}\" is not empty.", destinationDirectory.FullName));
      }

      // Writes both parts into the destination and returns the self-extracting one, which
      // DoSelfExtract then runs.
      FileInfo selfExtractingFile = ExtractSelfExtractingArchiveAndPatchInstaller(archiveFile, destinationDirectory);

      DoSelfExtract(selfExtractingFile);

      // Reached only when both steps succeeded, because each failure throws.
      return true;
    }

    /// <summary>
    /// Returns selfExtractingArchive-FileInfo
    /// Extract archive-part of archiveFile to destinationDirectory
    /// </summary>
    /// <param name="archiveFile"></param>
    /// <param name="destinationDirectory"></param>
    /// <returns>selfExtractingArchive-FileInfo</returns>
    private static FileInfo ExtractSelfExtractingArchiveAndPatchInstaller(FileInfo archiveFile, DirectoryInfo destinationDirectory)
    {
      // The output names are fixed, and FileMode.Create below overwrites files with these names;
      // the empty-directory check keeps such files from existing beforehand.
      string destinationSelfExtractingFile = Filesystem.EndWithPathSeperator(destinationDirectory.FullName) + "sfxArchive.exe";
      string destinationPatchInstallerFile = Filesystem.EndWithPathSeperator(destinationDirectory.FullName) + "MergedPatchInstaller.exe";

      try
      {
        // The prefix search reads 128 KiB per step, and the copy steps move 1 MiB at a time.
        const int BUFFER_SIZE = 128 * 1024;
        const int COPY_BUFFER_SIZE = 1024 * 1024;

        // Holds the archive offset just past the prefix. A value of 0 doubles as "not found",
        // which works because a match always yields at least the prefix length.
        long indexOfSelfExtractFilePrefix = 0; // Position after matched Prefix chunk

        // find prefix
        using (FileStream fsSource = new FileStream(archiveFile.FullName, FileMode.Open, FileAccess.Read))
        {
          // The buffer is larger than BUFFER_SIZE by the prefix length. This lets a prefix that
          // straddles two reads still be matched: after each scan the last prefix-length-minus-one
          // bytes are moved to the front of the buffer.
          byte[] buffer = new byte[BUFFER_SIZE + Constants.PatchArchiveSelfExtractingArchivePrefix.Length];
          // File offset of buffer[0].
          long totalBytesBuffered = 0;

          long bytesRead = fsSource.Read(buffer, 0, buffer.Length);

          // The scan limit, bytesRead - (length - 1), means only positions where the whole prefix
          // fits inside the data read are compared.
          while (0L != bytesRead)
          {
            // find self extract prefix in buffer
            for (int i = 0; i < bytesRead - (Constants.PatchArchiveSelfExtractingArchivePrefix.Length - 1); ++i)
            {
              int j = 0;
              for (; j < Constants.PatchArchiveSelfExtractingArchivePrefix.Length; ++j)
              {
                if (buffer[i + j] != Constants.PatchArchiveSelfExtractingArchivePrefix[j])
                {
                  break;
                }
              }

              if (Constants.PatchArchiveSelfExtractingArchivePrefix.Length == j)
              {
                // Example: with an 8-byte prefix found at buffer index 10 after one refill, the
                // result is 131073 + 10 + 8 = 131091, the first byte of the self-extracting
                // archive.
                indexOfSelfExtractFilePrefix = totalBytesBuffered + i + Constants.PatchArchiveSelfExtractingArchivePrefix.Length;
                break;
              }
            }
            
            // Leaves the read loop once a match has been recorded.
            if (0 != indexOfSelfExtractFilePrefix)
              break;
            
            // move buffer n bytes to the left, read next chunk
            Array.Copy(buffer, BUFFER_SIZE + 1, buffer, 0, Constants.PatchArchiveSelfExtractingArchivePrefix.Length - 1);
            // The carry-over keeps length - 1 bytes, so buffer[0] advances by buffer.Length -
            // (length - 1) = BUFFER_SIZE + 1. With an 8-byte prefix that is a 131080-byte buffer,
            // 7 carried bytes and 131073 new bytes read after them.
            totalBytesBuffered += BUFFER_SIZE + 1;
            bytesRead = fsSource.Read(buffer, Constants.PatchArchiveSelfExtractingArchivePrefix.Length - 1, BUFFER_SIZE + 1);

            // At end of file the carried bytes have already been scanned, so the search ends
            // without a match.
            if (0L == bytesRead)
              break; // EOF

            // Adds the carried bytes so the next scan covers them together with the new data.
            bytesRead += (Constants.PatchArchiveSelfExtractingArchivePrefix.Length - 1);
          }
        }

        // The prefix never appeared, so the archive cannot be split.
        if (0 == indexOfSelfExtractFilePrefix)
        {
          Log.Logger.Fatal("The separator prefix for the self extracting archive was not found in file \"{0}\".", archiveFile);

          throw new PatchArchiveExtractException(String.Format("The separator prefix for the self extracting archive was not found in file \"{0}\".", archiveFile));
        }

        try
        {
          // extract inner selfextract file
          using (FileStream fsSource = new FileStream(archiveFile.FullName, FileMode.Open, FileAccess.Read))
          {
            //  position at start of self extract archive
            fsSource.Seek(indexOfSelfExtractFilePrefix, SeekOrigin.Begin);

            using (BinaryReader br = new BinaryReader(fsSource))
            {
              using (FileStream fsDest = new FileStream(destinationSelfExtractingFile, FileMode.Create, FileAccess.Write))
              {
                using (BinaryWriter bw = new BinaryWriter(fsDest))
                {
                  // ReadBytes returns an empty array only at end of stream, which ends the copy
                  // loop.
                  byte[] chunk;

                  // chunk-copy self extract archive
                  while (0 != (chunk = br.ReadBytes(COPY_BUFFER_SIZE)).Length)
                  {
                    bw.Write(chunk);
                  }
                }
              }

              // After copying to the end of the stream, the position must equal the length; any
              // other value means the source was not read through.
              if (!(fsSource.Position == fsSource.Length))
              {
                Log.Logger.Fatal("Extracting the self extracting archive: could not read to the end of file \"{0}\". Read position: \"{1}\", length: \"{2}\" ",
                                 fsSource.Name, fsSource.Position, fsSource.Length);

                throw new PatchArchiveExtractException(String.Format("Extracting the self extracting archive: could not read to the end of file \"{0}\". " +
                                                                     "Read position: \"{1}\", length: \"{2}\" ",
                                                                      fsSource.Name, fsSource.Position, fsSource.Length));
              }
            }
          }

          // extract torneTec SetupGen Patch Installer Tool
          using (FileStream fsSource = new FileStream(archiveFile.FullName, FileMode.Open, FileAccess.Read))
          {
            // position at patchInstaller-part start
            fsSource.Seek(0, SeekOrigin.Begin);

            // The prefix starts at indexOfSelfExtractFilePrefix minus its length. Every byte from
            // offset 0 up to that point belongs to the installer.
            int remaining = (int)indexOfSelfExtractFilePrefix - Constants.PatchArchiveSelfExtractingArchivePrefix.Length;
            using (BinaryReader br = new BinaryReader(fsSource))
            {
              using (FileStream fsDest = new FileStream(destinationPatchInstallerFile, FileMode.Create, FileAccess.Write))
              {
                using (BinaryWriter bw = new BinaryWriter(fsDest))
                {
                  byte[] chunk = br.ReadBytes(COPY_BUFFER_SIZE);
                  
                  // The first chunk must be non-empty and contain either all remaining bytes or a
                  // full 1 MiB block; anything shorter means the file ended early. When remaining
                  // is 0, no condition holds and an empty installer file is written.
                  if (0 == chunk.Length || (COPY_BUFFER_SIZE > remaining && chunk.Length < remaining) || (COPY_BUFFER_SIZE <= remaining && chunk.Length != COPY_BUFFER_SIZE))
                  {
                    Log.Logger.Fatal("Read block to short ({0}) while copying the PatchInstaller \"{1}\". Bytes left to copy: {2}", chunk.Length, destinationPatchInstallerFile, remaining);
                    throw new PatchArchiveExtractException(String.Format("Read block to short ({0}) while copying the PatchInstaller \"{1}\". Bytes left to copy: {2}", chunk.Length, destinationPatchInstallerFile, remaining));
                  }

                  // Example: with remaining at 2,500,000, two full 1,048,576-byte chunks are
                  // written, leaving 402,848. Only those 402,848 bytes of the third chunk are then
                  // written, so the output stops where the prefix begins.
                  while (0 != chunk.Length && 0 < remaining)
                  {
                    // chunk-copy patchInstaller 
                    if (chunk.Length <= remaining)
                    {
                      bw.Write(chunk);
                      remaining -= chunk.Length;
                      chunk = br.ReadBytes(COPY_BUFFER_SIZE);
                    }
                    else
                    {
                      bw.Write(chunk, 0, remaining);
                      remaining = 0;
                    }
                  }
                }
              }
            }
          }

          // Only the self-extracting archive is returned; the installer file is left in the
          // destination.
          FileInfo selfExtractingArchiveFileInfo = new FileInfo(destinationSelfExtractingFile);
          return selfExtractingArchiveFileInfo;
        }
        catch (PatchArchiveExtractException)
        {
          // nothing to do, just forward exception.
          throw;
        }
        catch (Exception ex)
        {
          // Other errors while writing are logged together with their stack trace, then wrapped
          // with both output paths and the original as inner exception. A
          // PatchArchiveExtractException thrown above passes through unwrapped.
          Log.Logger.Fatal(
            "Error writing the self extracting archive \"{0}\" or the torneTec Setup \"{1}\" to directory \"{2}\". Exception: {3}.",
            destinationSelfExtractingFile, destinationPatchInstallerFile, destinationDirectory.FullName, ex.Message);

          Log.Logger.Trace(Log.FullStackTrace(ex));

          throw new PatchArchiveExtractException(String.Format(
            "Error writing the self extracting archive \"{0}\" or the torneTec Setup \"{1}\" to directory \"{2}\".",
            destinationSelfExtractingFile, destinationPatchInstallerFile, destinationDirectory.FullName),
                      ex);
        }
      }
      catch (PatchArchiveExtractException)
      {
        // nothing to do, just forward exception.
        throw;
      }
      catch (Exception ex)
      {
        // Applies the same rule to errors outside the writing block, such as opening the archive
        // for the prefix search, and adds the source file to the message.
        Log.Logger.Fatal("Error extracting the self extracting archive \"{0}\" or the torneTec Setup \"{1}\" from file \"{2}\" to directory \"{3}\". Exception: {4}.",
                         destinationSelfExtractingFile, destinationPatchInstallerFile, archiveFile.FullName, destinationDirectory.FullName, ex.Message);
        Log.Logger.Trace(Log.FullStackTrace(ex));

        throw new PatchArchiveExtractException(String.Format("Error extracting the self extracting archive \"{0}\" or the torneTec Setup \"{1}\" from file \"{2}\" to directory \"{3}\".",
                                                             destinationSelfExtractingFile,
                                                             destinationPatchInstallerFile,
                                                             archiveFile.FullName,
                                                             destinationDirectory.FullName),
                                               ex);
      }
    }

    /// <summary>
    /// Execute self extract-file
    /// </summary>
    /// <param name="selfExtractingFile">self extracting file</param>
    private static void DoSelfExtract(FileInfo selfExtractingFile)
    {
      try
      {
        string StdOut;
        // Runs the archive with the arguments " x -y"; a nonzero return value counts as failure.
        if (0 != Execute.ExecuteCommandEx(selfExtractingFile, " x -y", true, out StdOut))
        {
          Log.Logger.Error("Cannot extract the MSI patch files from self extracting archive \"{0}\".", selfExtractingFile.FullName);
          throw new PatchArchiveExtractException(String.Format("Can't extract the MSI patch files from self extracting archive \"{0}\".", selfExtractingFile.FullName));
        }
      }
      catch (Exception ex)
      {
        // This handler also catches the exception thrown just above, so every failure reaches the
        // caller as this generic exception, without the original as inner exception.
        Log.Logger.Fatal("Error executing the self extracting archive \"{0}\". Exception: \"{1}\".", selfExtractingFile, ex.Message);
        Log.Logger.Trace(Log.FullStackTrace(ex));

        throw new PatchArchiveExtractException(String.Format("Error executing the self extracting archive \"{0}\".", selfExtractingFile));
      }
    }

    /// <summary>
    /// Wrapper function for deleting tmpdir
    /// </summary>
    public static void LocalDeleteDirectoryRecursiveWrapper()
    {
      // TempExtractionDirectory is static state owned by PatchInstaller; when it is null, the log
      // line prints an empty name.
      Log.Logger.Trace("Delete temporary folder \"{0}\".", (null != PatchInstaller.TempExtractionDirectory) ? PatchInstaller.TempExtractionDirectory.FullName : String.Empty);
      // Try to delete tmpdir
      if ((null != PatchInstaller.TempExtractionDirectory) && 
          (String.Empty != PatchInstaller.TempExtractionDirectory.FullName) && 
          PatchInstaller.TempExtractionDirectory.Exists)
      {
        // Deletes only when the directory is set, has a non-empty path and exists.
        Filesystem.DeleteDirectoryRecursive(PatchInstaller.TempExtractionDirectory);
      }
    }
    }
}
