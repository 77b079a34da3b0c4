// Makes a patch exe for runs and tests:
//   [installer exe][38-byte ASCII marker][sfxArchive.exe][payload][payload length: Int64 LE]["SFXPAYLD"]
// The marker is PatchInstaller's Constants.PatchArchiveSelfExtractingArchivePrefix; the payload format is
// described at the top of stubs/SfxArchive/SfxArchive.cs (entries named by their file names).
// Usage: mono MakePatch.exe <installer.exe> <output.exe> <payload file>...
// (sfxArchive.exe is taken from beside MakePatch.exe.)
using System;
using System.IO;
using System.Text;

namespace MakePatch
{
    public static class Program
    {
        public static readonly byte[] Marker = Encoding.ASCII.GetBytes(new Guid("622853BA-68E3-4922-9DA9-626AE94C24AE").ToString("P").ToUpper());

        public static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.Error.WriteLine("Usage: MakePatch.exe <installer.exe> <output.exe> <payload file>...");
                return 1;
            }
            string sfxArchive = Path.Combine(Path.GetDirectoryName(typeof(Program).Assembly.Location), "sfxArchive.exe");
            string[] payloadFiles = new string[args.Length - 2];
            Array.Copy(args, 2, payloadFiles, 0, payloadFiles.Length);
            Make(args[0], sfxArchive, args[1], payloadFiles);
            return 0;
        }

        /// <summary>Writes outputFile from the installer, the marker, sfxArchive and the payload files.</summary>
        public static void Make(string installerFile, string sfxArchiveFile, string outputFile, params string[] payloadFiles)
        {
            using (FileStream fs = new FileStream(outputFile, FileMode.Create, FileAccess.Write))
            using (BinaryWriter bw = new BinaryWriter(fs))
            {
                bw.Write(File.ReadAllBytes(installerFile));
                bw.Write(Marker);
                bw.Write(File.ReadAllBytes(sfxArchiveFile));

                long payloadStart = fs.Position;
                foreach (string file in payloadFiles)
                {
                    byte[] name = Encoding.UTF8.GetBytes(Path.GetFileName(file));
                    byte[] data = File.ReadAllBytes(file);
                    bw.Write(name.Length);
                    bw.Write(name);
                    bw.Write((long)data.Length);
                    bw.Write(data);
                }
                bw.Write(fs.Position - payloadStart);
                bw.Write(Encoding.ASCII.GetBytes("SFXPAYLD"));
            }
        }
    }
}
