using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Enumerable;

namespace torneTec.Common.Foundation.BasicDataStructures.Misc {
	/// <summary>
	/// Static helpers for copying, creating and deleting files and folders; each step is logged
	/// through the given steerer, and most failures return null or false rather than throwing.
	/// </summary>
	public static class FileHelper {

		public static FileInfo CopyFile(ISteerer steerer, FileInfo fI, DirectoryInfo dI) {
			return CopyFile(steerer, fI, dI, null);
		}

		/// <summary>
		/// Keeps the source file name and puts the copy under dI; a null file yields null without
		/// logging.
		/// </summary>
		public static FileInfo CopyFile(ISteerer steerer, FileInfo fI, DirectoryInfo dI, Functor<ISteerer, FileInfo, bool> filterFileFunctor) {
			if(fI == null) {
				return null;
			}
			FileInfo cfI = CreateFileInfo(steerer, dI, fI.Name);
			return CopyFileWithRename(steerer, fI, cfI, filterFileFunctor);
		}

		public static FileInfo CopyFileWithRename(ISteerer steerer, FileInfo sourceFile, FileInfo targetFile) {
			if(sourceFile == null || targetFile == null) {
				steerer.Info("File not copied, because source or target is null", sourceFile, targetFile);
				return null;
			}
			if(!sourceFile.Exists) {
				steerer.Info("File not copied, because source file does not exist", sourceFile, targetFile);
				return null;
			}
			// The source checks above repeat inside the filtered overload, so a missing source is
			// logged twice, once as info and once as error.
			return (CopyFileWithRename(steerer, sourceFile, targetFile, null));
		}

		public static FileInfo CopyFileWithRename(ISteerer steerer, FileInfo sourceFile, DirectoryInfo targetDir, string fileName) {
			FileInfo targetFile = CreateFileInfo(steerer, targetDir, fileName);
			FileInfo result = CopyFileWithRename(steerer, sourceFile, targetFile);
			return (result);
		}

		/// <summary>
		/// CopyFile
		/// Takes the quibble out of copying a file
		/// </summary>
		/// <param name="sourceFile">
		/// Source file to be copies
		/// </param>
		/// <param name="targetFile">
		/// target full file to copy to (full path also with name to copy to)
		/// </param>
		/// <returns>
		/// FileInfo to the file they copied
		/// </returns>
		public static FileInfo CopyFileWithRename(ISteerer steerer, FileInfo sourceFile, FileInfo targetFile, Functor<ISteerer, FileInfo, bool> filterFileFunctor) {
			if(sourceFile == null || targetFile == null) {
				steerer.Info("File not copied, because source or target is null", sourceFile, targetFile);
				return null;
			}
			// The filter is asked before the existence check, so a suppressed file is never
			// touched on disk.
			if(filterFileFunctor != null && !filterFileFunctor.Invoke(steerer, sourceFile)) {
				steerer.Trace("Copying of file suppressed by filter", sourceFile, filterFileFunctor);
				return null;
			}
			steerer.Trace("Copy file", sourceFile, targetFile);
			if(!sourceFile.Exists) {
				steerer.Error("File to copy does not exist", sourceFile, targetFile);
				return null;
			}

			// test target file existence and state
			DirectoryInfo targetDir = targetFile.Directory;
			// Creates missing parent folders recursively so CopyTo does not fail on a fresh target
			// path.
			CreateDirectory(steerer, targetDir); // in case target dir does not exist - make it

			// Refresh is needed because a FileInfo caches its state from when it was built, and
			// the target may have changed since.
			targetFile.Refresh();
			if(targetFile.Exists) {
				// Overwriting a read-only file throws, so the flag is cleared first.
				targetFile.IsReadOnly = false;
			}

			try {
				// The path is rebuilt from the directory and the name, which gives the same file
				// as targetFile.FullName.
				FileInfo resultFile = sourceFile.CopyTo(targetDir.FullName + "\\" + targetFile.Name, true);
				return (resultFile);
			} catch(Exception e) {
				steerer.Error("Failed to copy file", sourceFile, targetFile, e);
				return null;
			}
		}
		//
		// Copy Directory

		public static void CopyDirectory(ISteerer steerer, DirectoryInfo from, DirectoryInfo to) {
			CopyDirectory(steerer, from, to, null, null);
		}

		/// <summary>
		/// CopyDirectory
		/// </summary>
		/// <param name="from">
		/// DirectoryInfo of source directory
		/// </param>
		/// <param name="to">
		/// DirectoryInfo of copied directory
		/// </param>
		/// <param name="filterDirFunctor">
		/// Used to avoid copying sub directories.
		/// If null all sub directories are copied.
		/// </param>
		/// <param name="filterFileFunctor">
		/// Used to avoid copying files.
		/// If null all files are copied.
		/// </param>
		/// <remarks>
		/// called recursively
		/// </remarks>
		public static void CopyDirectory(ISteerer steerer, DirectoryInfo from, DirectoryInfo to, Functor<ISteerer, DirectoryInfo, bool> filterDirFunctor, Functor<ISteerer, FileInfo, bool> filterFileFunctor) {
			if(from == null || to == null) {
				return;
			}
			if(!from.Exists) {
				return;
			}

			// The filter is also applied to the top directory itself, so rejecting the root copies
			// nothing.
			if(filterDirFunctor != null && !filterDirFunctor.Invoke(steerer, from)) {
				steerer.Trace("Copying of directory suppressed by filter", from, filterDirFunctor);
				return;
			}

			CreateDirectory(steerer, to);

			//Now Create all of the directories
			foreach(DirectoryInfo subdi in from.GetDirectories()) {
				try {
					CopyDirectory(steerer, subdi, CreateDirectoryInfo(steerer, to, subdi.Name), filterDirFunctor, filterFileFunctor);
				} catch(Exception e) {
					steerer.Error("Could not copy directory", subdi, to, e);
				}
			}

			//copy all the files
			foreach(FileInfo fi in from.GetFiles()) {
				try {
					// CopyFile logs and returns null on copy errors, so this catch mainly sees
					// exceptions from the filter or from building the path.
					CopyFile(steerer, fi, to, filterFileFunctor);
				} catch(Exception e) {
					steerer.Error("Could not copy file", fi, to, e);
				}
			}

		}

		/// <summary>
		/// Returns true when there was nothing to delete (null or missing), and false only when the
		/// delete itself failed.
		/// </summary>
		public static bool DeleteFile(ISteerer steerer, FileInfo fI) {
			if(fI != null && fI.Exists) {
				steerer.Trace("DeleteFile", fI);
				try {
					// Delete throws on read-only files, so the flag is cleared first.
					fI.IsReadOnly = false;
					fI.Delete();
					return (true);
				} catch(Exception e) {
					steerer.Error("File was not deleted", e);
					return (false);
				}
			}
			return (true);
		}

		public static bool DeleteDirectory(ISteerer steerer, DirectoryInfo dI) {
			if(dI != null && dI.Exists) {
				steerer.Trace("DeleteDirectory", dI);
				try {
					// Recursive delete; read-only files inside are not cleared and may make this
					// fail.
					dI.Delete(true);
					return (true);
				} catch(Exception e) {
					steerer.Error("Directory was not deleted", e);
					return (false);
				}
			}
			return (true);
		}

		/// <summary>
		/// Creates missing ancestors first by recursion, which ends at the root, whose Parent is
		/// null; that null case logs an error and returns.
		/// </summary>
		public static void CreateDirectory(ISteerer steerer, DirectoryInfo dI) {
			if(dI == null) {
				steerer.Error("Cannot create null directory");
				return;
			}
			// Refresh so that a cached Exists value does not skip creating the folder or try to
			// create it twice.
			dI.Refresh();
			if(dI.Exists) {
				return;
			}

			DirectoryInfo parentDI = dI.Parent;
			CreateDirectory(steerer, parentDI); // ensure that parent exists

			try {
				dI.Create();
				dI.Refresh();
				steerer.Trace("Created directory", dI);
			} catch(Exception e) {
				steerer.Error("Could not create directory", dI, e);
			}
		}

		/// <summary>
		/// All names but the last are sub folders under dI, for example (d, "a", "b", "f.txt")
		/// gives d\a\b/f.txt. The sub folders are not created because forceExist is false. Needs at
		/// least one name.
		/// </summary>
		public static FileInfo CreateFileInfo(ISteerer steerer, DirectoryInfo dI, params string[] hierFileName) {
			if(hierFileName.Length > 1) {
				string[] subDirNames = new string[hierFileName.Length - 1];
				for(int i = 0; i < subDirNames.Length; i++) {
					subDirNames[i] = hierFileName[i];
				}
				dI = FileHelper.CreateDirectoryInfo(steerer, false, dI, subDirNames);
			}
			if(dI == null) {
				// With no base directory, the name is resolved against the current working
				// directory.
				return (new FileInfo(hierFileName[hierFileName.Length - 1]));
			}
			return (new FileInfo(dI.FullName + "/" + hierFileName[hierFileName.Length - 1]));
		}

		public static DirectoryInfo CreateDirectoryInfo(ISteerer steerer, DirectoryInfo dI, params string[] dirNames) {
			return CreateDirectoryInfo(steerer, true, dI, dirNames);
		}

		public static DirectoryInfo CreateDirectoryInfo(ISteerer steerer, DirectoryInfo dI, IEnumerable<string> dirNames) {
			return CreateDirectoryInfo(steerer, true, dI, dirNames);
		}

		public static DirectoryInfo CreateDirectoryInfo(ISteerer steerer, bool forceExist, DirectoryInfo dI, params string[] dirNames) {
			return CreateDirectoryInfo(steerer, forceExist, dI, (IEnumerable<string>)dirNames);
		}

		/// <summary>
		/// CreateDirectoryInfo
		/// Used to create directory stuff like c:\temp\someotherdir
		/// Takes the quibble out of making a new directory - it builds a DirectoryInfo
		/// based upon the path (and dir string) that is passed in.
		/// </summary>
		/// <param name="dirNames">
		/// array of directories to be appended to the base directory
		/// </param>
		/// <returns>
		/// the DirectoryInfo to the destination directory - made if it does not exist and forceExist is set
		/// </returns>
		public static DirectoryInfo CreateDirectoryInfo(ISteerer steerer, bool forceExist, DirectoryInfo dI, IEnumerable<string> dirNames) {
			// With exactly one name it is appended directly. A null or empty name leaves dI
			// unchanged. With no base directory the name is taken as the whole path.
			if(CompareEnumerables.HasInRangeCountValues<string>(dirNames, 1, 1)) {
				if(dI != null) {
					dI.Refresh(); 
					string dirName = CompareEnumerables.AccessIndex<string>(dirNames, 0);
					if(dirName != null && dirName != "") {
						dI = new DirectoryInfo(dI.FullName +"\\" + dirName);
					}
				} else {
					dI = new DirectoryInfo(CompareEnumerables.AccessIndex<string>(dirNames, 0));
				}
			} else {
				// With several names, each one is appended in turn by recursion. Each of those
				// calls passes forceExist on. With no names, dI is
				// returned as it is.
				foreach(string dirName in dirNames) {
					dI = FileHelper.CreateDirectoryInfo(steerer, forceExist, dI, dirName);
				}
			}
			if(forceExist) {
				FileHelper.CreateDirectory(steerer, dI);
			}
			return (dI);
		}

		/// <summary>
		/// Checks if a directory has a sub directory of a given name pattern.
		/// </summary>
		/// <param name="dI">
		/// The existing directory that is the base
		/// </param>
		/// <param name="subDirPattern">
		/// The name pattern of the sub directory to check
		/// </param>
		/// <returns>
		/// true if directory has sub directories matching the given pattern
		/// </returns>
		public static bool DirectoryHasSubDirectory(ISteerer steerer, DirectoryInfo dI, string subDirPattern) {
			if(dI == null) {
				return (false);
			}
			// Only the direct children are matched, not deeper levels.
			DirectoryInfo[] subDis = dI.GetDirectories(subDirPattern, System.IO.SearchOption.TopDirectoryOnly);
			return (subDis.Length > 0);
		}

		public static DirectoryInfo ApplicationStartupDirectoryInfo(ISteerer steerer) {
			// The startup path is taken as a whole path, because the base is null.
			return FileHelper.CreateDirectoryInfo(steerer, null, Application.StartupPath);
		}

		public static string GetProgramVersion() {
			// GetEntryAssembly can be null when this runs from unmanaged hosts, and then this call
			// throws.
			System.Reflection.Assembly thisExe = System.Reflection.Assembly.GetEntryAssembly();
			System.String file = thisExe.Location;
			System.Diagnostics.FileVersionInfo fileVersion = System.Diagnostics.FileVersionInfo.GetVersionInfo(file);
			return fileVersion.FileVersion;
		}

		public static DirectoryInfo DirectoryInfoForEnvVar(ISteerer steerer, string envVar) {
			string dirName = Environment.GetEnvironmentVariable(envVar);
			if(dirName == null) {
				return null; // no such env var
			}
			DirectoryInfo dI = new DirectoryInfo(dirName);
			return (dI);
		}

		/// <returns>
		/// 32 for WOW64 architecture, 64 otherwise
		/// </returns>
		public static int GetBitArchitecture() {
			// Any value other than "x86", including a missing variable, is reported as 64.
			string bitArch = Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE");
			if(bitArch == "x86") {
				return (32);
			}
			return (64);
		}
	} // end of class FileHelper
} // end of namespace
