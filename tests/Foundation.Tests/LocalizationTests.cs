/*
 * Checks that a localization XML file, run through the simple interpreter's localization commands,
 * fills the lookups behind Localization.LocalizeDefault and Localization.Localize. It also checks
 * that namespaced message handlers and message templates behave as expected. The file test writes
 * the XML to a unique temp file, interprets it and deletes it before asserting, so the lookups
 * must come from state kept after interpretation. Interpret and Refused give the other tests a
 * fresh interpreter with the localization commands added.
 */
using System.Collections.Generic;
using System.IO;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Function;
using torneTec.Common.Foundation.BasicDataStructures.MessageHandling;
using torneTec.Common.Foundation.BasicDataStructures.Misc;
using torneTec.Common.Foundation.BasicDataStructures.SimpleInterpreter;
using torneTec.Common.Foundation.FundamentalTypes;
using Xunit;

namespace Foundation.Tests
{
    // The type whose embedded resources (LocalizationStrings.resx) the localization file names.
    public class LocalizationStrings { }

    // localization and message handling
    [Collection("Localization")]
    public class LocalizationTests
    {
        /// <summary>
        /// Defines resource manager rm and localizes greetings.hello through rm only for static
        /// environment Greetings. It also gives greetings.bye a fixed text that its argument
        /// follows, gives greetings.ok an icon and adds a property dictionary with an Identity
        /// default.
        /// </summary>
        const string LocalizationXml = @"<Sequence>
  <DefineResourceManager Name='rm' ResourcesTypeName='Foundation.Tests.LocalizationStrings, Foundation.Tests'/>
  <Localize text='greetings.hello' staticEnv='Greetings' ResourceManager='rm'>greeting</Localize>
  <Localize text='greetings.bye'>Bye </Localize>
  <Localize1 Object='greetings.ok' Icon='ok.ico'/>
  <SetPropLocalizationDictionary Property='GreetingsTip' DefaultLocalization='Identity'/>
</Sequence>";

        [Fact]
        public void LocalizationFileAndResourceManagerFeedLocalize()
        {
            LocalizationImpl.Initialize();
            // The random part of the name keeps repeated or parallel runs from sharing a file, and
            // the finally block deletes it even if interpretation throws.
            string file = Path.Combine(Path.GetTempPath(), "greetings-" + Path.GetRandomFileName() + "-Localization.xml");
            File.WriteAllText(file, LocalizationXml);
            try { LocalizationImpl.InterpretLocalizationFile(new FileInfo(file)); }
            finally { File.Delete(file); }
            // With static environment Greetings, the resource lookup gives Guten Tag whatever the
            // dynamic environment is.
            Assert.Equal("Guten Tag", Localization.LocalizeDefault("greetings.hello", "Greetings", "anyDyn"));
            // Another static environment finds no entry, and the key itself comes back unchanged.
            Assert.Equal("greetings.hello", Localization.LocalizeDefault("greetings.hello", "other", null));
            // The fixed text Bye followed by the argument 3 gives Bye 3.
            Assert.Equal("Bye 3", Localization.LocalizeDefault("greetings.bye", "Greetings", null, 3));
            Assert.Equal("ok.ico", Localization.Localize("greetings.ok", null, null, Localization.IconProperty));
            var o = new object();
            // The Identity default returns the very object passed in, so Assert.Same holds.
            Assert.Same(o, Localization.Localize(o, null, null, "GreetingsTip"));
            // The finally block already deleted the file, so interpreting a missing file must
            // return quietly rather than throw.
            LocalizationImpl.InterpretLocalizationFile(new FileInfo(file));   // gone: nothing happens
            Refused("<DefineResourceManager Name='x'/>");   // ResourcesTypeName missing
        }

        static object Interpret(string xml)
        {
            var sI = new SimpleInterpreter();
            LocalizationImpl.AddLocalizationCommands(sI);
            return sI.InterpretXMLString(xml);
        }

        // The interpreter wraps the command's own exception.
        static void Refused(string xml)
        {
            // ThrowsAny accepts whatever wrapper is thrown, but the inner exception must be
            // exactly ExceptionBase.
            Assert.IsType<ExceptionBase>(Assert.ThrowsAny<System.Exception>(() => Interpret(xml)).InnerException);
        }

        [Fact]
        public void MessagesReachTheHandlersOfTheirNamespace()
        {
            var seen = new List<string>();
            var sNMH = new SimpleNamespacedMessageHandling();
            // Records namespace, label and the first argument's Second, so the expected strings
            // show which namespace reached the handler.
            sNMH.SetInfoFunctor((ns, label, args) => seen.Add(ns + ":" + label + "=" + args[0].Second));
            // Peeking yields null, so Trace receives a null context, which the trace functor logs
            // as True.
            sNMH.SetPeekContextFunctor((ns, label, args) => null);
            sNMH.SetTraceFunctor((ns, label, args, context) => seen.Add("trace " + label + " " + (context == null)));
            IMessageHandling mh = sNMH.CreateMessageHandling("Setup");
            mh.Info("copied", new Pair<string, object>("file", "a.txt"));
            mh.Trace("step");
            mh.CreateContext("none");   // no handler: dropped
            // Only the Info and Trace calls are recorded, in the order they were made.
            Assert.Equal(new[] { "Setup:copied=a.txt", "trace step True" }, seen);
        }

        [Fact]
        public void MessageTemplateFillsNamedArguments()
        {
            var args = new SimpleFunction<string, object>(n => n == "name" ? "Ann" : "?");
            // %name% is filled from args and %% becomes a single percent sign, so the output reads
            // 100% done.
            var t = (IFunctor<IFunction<string, object>, object>)Interpret("<MessageTemplate Text='Hello %name%, 100%% done!'/>");
            Assert.Equal("Hello Ann, 100% done!", t.Apply(args));
            // A lone percent sign with no closing one makes the template fail.
            Refused("<MessageTemplate Text='50% off'/>");
        }
    }
}
