/*
 * Covers text helpers: escaping for saved strings, reading properties from an MSI-style command
 * line, compacting large text, MSI error texts, and calls with a timeout.
 */
using System;
using System.Threading;
using torneTec.SetupGen.Helpers;
using torneTec.SetupGen.Helpers.Parser;
using torneTec.SetupGen.Helpers.WinErrors;
using Xunit;

namespace Helpers.Tests
{
    public class TextTests : TestEnv
    {
        [Fact]
        public void TextParserErrorTextAndTimeoutHelpers()
        {
            const string raw = "a&b <c>, d\r\ne";
            // The escaped form must contain no commas or newlines, and unescaping must restore the
            // input exactly; Parser's pair must do the same.
            string saved = Text.EscapeSaveString(raw);
            Assert.DoesNotContain(",", saved);
            Assert.DoesNotContain("\n", saved);
            Assert.Equal(raw, Text.UnescapeSaveString(saved));
            Assert.Equal(raw, Parser.UnescapeSaveString(Parser.EscapeSaveString(raw)));

            // A quoted value keeps its spaces without the quotes. A missing name, or an empty
            // quoted value, gives "".
            const string properties = "REINSTALL=ALL TARGETDIR=\"C:\\Program Files\\x y\" XDSBOOTSTRAP=2 DSBOOTSTRAP=1";
            Assert.Equal("C:\\Program Files\\x y", Parser.GetPropertyFromString("TARGETDIR", properties));
            Assert.Equal("ALL", Parser.GetPropertyFromString("REINSTALL", properties));
            Assert.Equal("", Parser.GetPropertyFromString("DSBOOTSTRAP", properties));
            Assert.Equal("", Parser.GetPropertyFromString("MISSING", properties));
            Assert.Equal("", Parser.GetPropertyFromString("EMPTY", "EMPTY=\"\" TARGETDIR=\"x\""));

            // 40000 characters plus a non-ASCII one must survive Compact and Expand unchanged.
            string big = new string('x', 40000) + "ü";
            Assert.Equal(big, Text.Expand(Text.Compact(big)));

            Assert.StartsWith("This action is only valid for products", Msi.MsiErrorMessage(WinError.ERROR_UNKNOWN_PRODUCT));
            Assert.Equal("Unknown error code.", Msi.MsiErrorMessage(WinError.ERROR_MsiApplyPatch_FAILED));

            int ran = 0;
            // The action runs once. A 200 ms limit on a ten-second sleep throws TimeoutException,
            // and an exception from the action itself reaches the caller.
            torneTec.SetupGen.Helpers.Threads.Timeout.CallWithTimeout(() => ran++, 5000);
            Assert.Equal(1, ran);
            Assert.Throws<TimeoutException>(() => torneTec.SetupGen.Helpers.Threads.Timeout.CallWithTimeout(() => Thread.Sleep(10000), 200));
            Assert.Throws<InvalidOperationException>(() => torneTec.SetupGen.Helpers.Threads.Timeout.CallWithTimeout(() => throw new InvalidOperationException(), 5000));
        }
    }
}
