// Stand-in for the self-extracting archive sfxArchive.exe that a patch exe carries behind the installer
// (7-Zip style: `sfxArchive.exe x -y` extracts its files into the working folder, overwriting).
// It is a managed program, so Process.Start runs it under Mono.
//
// Payload format, appended to this program's own exe file:
//   [sfxArchive.exe][entry]*[payload length: Int64 LE][magic: 8 ASCII bytes "SFXPAYLD"]
//   entry = [name length: Int32 LE][name: UTF-8, a path relative to the working folder][data length: Int64 LE][data]
// "payload length" counts the bytes of all entries. tests/tools/MakePatch writes this format.
// Exit codes as 7-Zip: 0 ok, 2 fatal error (no or broken payload, write error), 7 command line error.
using System;
using System.IO;
using System.Text;

namespace SfxArchive
{
    public static class Program
    {
        public const string Magic = "SFXPAYLD";

        public static int Main(string[] args)
        {
            if (args.Length < 1 || args[0] != "x" || (args.Length > 1 && (args.Length > 2 || args[1] != "-y")))
            {
                Console.Error.WriteLine("Usage: sfxArchive.exe x -y   (extracts the appended files into the working folder)");
                return 7;
            }

            try
            {
                Extract(typeof(Program).Assembly.Location, Environment.CurrentDirectory);
                return 0;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("Error: " + ex.Message);
                return 2;
            }
        }

        /// <summary>Extracts the payload appended to archiveFile into destinationDirectory.</summary>
        public static void Extract(string archiveFile, string destinationDirectory)
        {
            using (FileStream fs = new FileStream(archiveFile, FileMode.Open, FileAccess.Read))
            using (BinaryReader br = new BinaryReader(fs))
            {
                if (fs.Length < 16)
                    throw new InvalidDataException("No payload found.");
                fs.Seek(-16, SeekOrigin.End);
                long payloadLength = br.ReadInt64();
                if (Encoding.ASCII.GetString(br.ReadBytes(8)) != Magic || payloadLength < 0 || payloadLength > fs.Length - 16)
                    throw new InvalidDataException("No payload found.");

                long end = fs.Length - 16;
                fs.Seek(end - payloadLength, SeekOrigin.Begin);
                while (fs.Position < end)
                {
                    string name = Encoding.UTF8.GetString(br.ReadBytes(br.ReadInt32()));
                    long length = br.ReadInt64();
                    if (length < 0 || length > end - fs.Position)
                        throw new InvalidDataException("Broken payload entry \"" + name + "\".");

                    string path = Path.Combine(destinationDirectory, name.Replace('\\', Path.DirectorySeparatorChar));
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    Console.WriteLine("Extracting  " + name);
                    using (FileStream output = new FileStream(path, FileMode.Create, FileAccess.Write))
                    {
                        byte[] buffer = new byte[81920];
                        while (length > 0)
                        {
                            int read = fs.Read(buffer, 0, (int)Math.Min(buffer.Length, length));
                            if (read <= 0)
                                throw new InvalidDataException("Broken payload entry \"" + name + "\".");
                            output.Write(buffer, 0, read);
                            length -= read;
                        }
                    }
                }
            }
        }
    }
}
