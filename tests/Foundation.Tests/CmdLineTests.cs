/*
 * Tests parsing of command-line arguments into a steerer. A Cmd subclass declares the count, name,
 * verbose and dir options with defaults, and keeps the help text when help is shown. The first
 * test shows a value from the arguments winning over the XML file named after the command in the
 * program's base folder, and a value from that file winning over the default. The theory checks
 * that wrong arguments throw with a matching message.
 */
using System;
using System.IO;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Steerer;
using Xunit;

namespace Foundation.Tests
{
    // command-line arguments into a steerer
    public class CmdLineTests
    {
        class Cmd : CmdLineArgsBase
        {
            public string Help;
            /// <summary>
            /// The base gets null, then the command name, version and description. The name decides
            /// which settings file is read, here fdtcmd.CmdLineArgs.xml.
            /// </summary>
            public Cmd(string name) : base(null, name, "1.2", "tests")
            {
                AddOptionalIntArgument("count", "how many", 1);
                AddOptionalStringArgument("name", "who", "nobody");
                AddOptionalBoolArgument("verbose", "talk", false);
                AddOptionalExistingDirectoryArgument("dir", "where", null);
            }
            /// <summary>
            /// Keeps the help text built from the steerer before the base shows help.
            /// </summary>
            public override ISteerer ShowHelp(ISteerer s) { Help = CmdLineArgsInterpreter.CommandHelp(s); return base.ShowHelp(s); }
        }

        /// <summary>
        /// xUnit builds a new instance for each test, so the steerer service point is filled before
        /// every test.
        /// </summary>
        public CmdLineTests() { SimpleSteerer.FillISteererServicePoint(); }

        [Fact]
        public void ArgumentsOverTheFileBesideTheProgramOverDefaultsAndHelp()
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "fdtcmd.CmdLineArgs.xml");
            // The file alternates names and typed values, setting name to fromFile and count to 7.
            File.WriteAllText(file, "<Steerer><String>name</String><String>fromFile</String><String>count</String><Int>7</Int></Steerer>");
            try
            {
                var cmd = new Cmd("fdtcmd");
                // Options may start with - or /. The count of 3 from the arguments beats the
                // file's 7, name comes from the file, and help defaults to false.
                ISteerer s = cmd.ParseCmdLineArguments(new SimpleSteerer(), new[] { "-count", "3", "/verbose", "true", "-dir", "." });
                Assert.Equal(3, s.Query("count"));
                Assert.Equal("fromFile", s.Query("name"));
                Assert.Equal(true, s.Query("verbose"));
                Assert.Equal(false, s.Query("help"));
                Assert.True(((DirectoryInfo)s.Query("dir")).Exists);
                // With -help, parsing returns null after ShowHelp. The help text shows count with
                // the file's 7 in parentheses and lists help among the options.
                Assert.Null(cmd.ParseCmdLineArguments(new SimpleSteerer(), new[] { "-help" }));
                Assert.StartsWith("fdtcmd 1.2: tests\n", cmd.Help);
                Assert.Contains("-count (7)   how many", cmd.Help);
                Assert.Contains("-help    Help for this command", cmd.Help);
            }
            finally { File.Delete(file); }
        }

        /// <summary>
        /// Each case pairs part of the expected error message with the arguments: an unknown
        /// option, an option with no value, an argument without a leading dash, a missing
        /// directory, and a value that is not a number.
        /// </summary>
        [Theory]
        [InlineData("is not supported", "-nope")]
        [InlineData("requires a value", "-count")]
        [InlineData("should start with", "count")]
        [InlineData("does not exist", "-dir", "/no/such/dir")]
        [InlineData("format", "-count", "x")]
        public void WrongArgumentsAreRefused(string message, params string[] args)
        {
            var e = Assert.ThrowsAny<Exception>(() => new Cmd("nofile").ParseCmdLineArguments(new SimpleSteerer(), args));
            Assert.Contains(message, e.Message);
        }
    }
}
