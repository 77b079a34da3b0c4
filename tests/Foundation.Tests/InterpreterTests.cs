/*
 * Runs whole XML scripts through SimpleInterpreter after registering its command families, then
 * reads the script's variables back to check what each command did. The first fact makes a
 * temporary include file, a temporary folder and a loopback listener that plays a minimal SMTP
 * server. It puts their paths and port into the script placeholders and finally checks the text
 * the server received. The second fact sends errors to a steerer's error functor, checks that a
 * parse failure surfaces as an interpreter exception carrying the XML call stack, and shows how
 * far Let and Proc variables reach.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Containers;
using torneTec.Common.Foundation.BasicDataStructures.ITypeImpl;
using torneTec.Common.Foundation.BasicDataStructures.Misc;
using torneTec.Common.Foundation.BasicDataStructures.SignalChain;
using torneTec.Common.Foundation.BasicDataStructures.SimpleInterpreter;
using torneTec.Common.Foundation.BasicDataStructures.Steerer;
using torneTec.Common.Foundation.FundamentalTypes;
using torneTec.Common.Foundation.GraphAlgorithms.SimpleInterpreter;
using Xunit;

namespace Foundation.Tests
{
    // the XML script interpreter and its command families
    public class InterpreterTests
    {
        /// <summary>
        /// INCLUDE, FOLDER and PORT are placeholders, replaced before the script runs. The For loop
        /// leaves total at 6, which is 1+2+3, so End is not included. The While stops once n equals
        /// 3. twice, called through Expr with y bound to 21 by the Let, gives 42. Since total is 6,
        /// the If picks its first branch, yes.
        /// </summary>
        const string Script = @"<Sequence>
  <Create VariableName='total'><Int>0</Int></Create>
  <For VariableName='i' Start='1' End='4'><Assign><String>total</String><Sum><Variable VariableName='total'/><Variable VariableName='i'/></Sum></Assign></For>
  <Create VariableName='n'><Int>0</Int></Create>
  <While><Equal Unequal='true'><Variable VariableName='n'/><Int>3</Int></Equal><Assign><String>n</String><Sum><Variable VariableName='n'/><Int>1</Int></Sum></Assign></While>
  <Create VariableName='twice'><Proc><Sum><Variable VariableName='x'/><Variable VariableName='x'/></Sum><String>x</String></Proc></Create>
  <Create VariableName='answer'><Let><Expr><Variable VariableName='twice'/><Variable VariableName='y'/></Expr><Int Name='y'>21</Int></Let></Create>
  <Create VariableName='six'><If><Equal><Variable VariableName='total'/><Int>6</Int></Equal><String>yes</String><String>no</String></If></Create>
  <Include File='INCLUDE'/>
  <Include Path='FOLDER'/>
  <Create VariableName='echo'><Execute Command='/bin/echo' Arguments='hello script'/></Create>
  <Create VariableName='pwd'><Execute Command='/bin/pwd' WorkingDirectory='FOLDER'/></Create>
  <Create VariableName='queried'><QuerySteerer><Steerer><String>k</String><Int>5</Int></Steerer><String>k</String></QuerySteerer></Create>
  <Create VariableName='forest'><CreateFunctorBasedForest><StringList Role='TopNodesFunctor' Implementation='Constant'><String>r</String></StringList><Variable Role='ChildNodesFunctor' VariableName='children'/></CreateFunctorBasedForest></Create>
  <Create VariableName='visited'><DepthFirstSearchDetermineVisitedNodes><Variable Role='Forest' VariableName='forest'/></DepthFirstSearchDetermineVisitedNodes></Create>
  <Create VariableName='set'><CreateSet><String Role='Element'>extra</String><Variable Role='Elements' VariableName='visited'/></CreateSet></Create>
  <ManipulateSet><Variable Role='Set' VariableName='set'/><String Role='RemoveElement'>r</String></ManipulateSet>
  <Create VariableName='chain'><CreateForestBasedSignalChain><Variable VariableName='forest'/></CreateForestBasedSignalChain></Create>
  <Create VariableName='toBool3'><CreateBoolToBool3Converter Invert='true'/></Create>
  <Create VariableName='dict'><Construct Type='torneTec.Common.Foundation.BasicDataStructures.Containers.ExtendedDictionary`2[[System.String, mscorlib],[System.Int32, mscorlib]], torneTec.Common.Foundation'/></Create>
  <SetProperty ConstantValue='7'><Variable Role='Property' VariableName='dict'/><String Role='Element'>a</String></SetProperty>
  <Create VariableName='hasA'><CallMethod Method='ContainsKey'><Variable VariableName='dict'/><String>a</String></CallMethod></Create>
  <Localize text='script.greeting' staticEnv='Script'>Hallo </Localize>
  <AddCategories><String>General</String></AddCategories>
  <Create VariableName='mail'><MailMessage><String Role='To'>someone@example.org</String><String Role='Subject'>Script mail</String><String Role='Body'>mail body</String>
    <Construct Type='System.Net.Mail.SmtpClient, System' Role='SmtpClient'><String>127.0.0.1</String><Int>PORT</Int></Construct></MailMessage></Create>
</Sequence>";

        [Fact]
        public void ScriptRunsFlowCommandFamiliesExecuteAndMail()
        {
            // The script relies on these process-wide registrations, so they are made before any
            // interpreter is built.
            SimpleSteerer.FillISteererServicePoint();
            SimpleType.RegisterStandardTypes();
            Initialization.InitializeBasicArithmetic();
            LocalizationImpl.Initialize();
            var sI = new SimpleInterpreter();
            Functor<string, string> same = n => n;
            // Each family adds its tags to sI. same, the identity on strings, is handed to every
            // family that takes a functor.
            ForestCommands.AddCommands<string>(sI, same);
            BasicCommands<string>.AddCommands("", sI, same);
            SetCommands<string>.AddCommands("", sI, same);
            SignalChainCommands.AddCommands<string>(sI, same);
            FunctorCommands.AddCommands(sI, same);
            PropertyCommands.AddCommands<string, int>(sI, same);
            LocalizationImpl.AddLocalizationCommands(sI);
            var pm = new PropertyManager<string>(null, null);
            pm.AddInterpreterCommands(sI);
            // The script's CreateFunctorBasedForest reads this variable by name: r has the
            // children c1 and c2, and every other node has none.
            sI.CreateVariable("children", (Functor<string, IEnumerable<string>>)(x => x == "r" ? new[] { "c1", "c2" } : new string[0]));

            string include = Path.GetTempFileName();
            File.WriteAllText(include, "<Create VariableName='included'><String>yes</String></Create>");
            // The random folder name keeps runs apart. a.xml is the file that Include
            // Path='FOLDER' runs.
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            File.WriteAllText(Path.Combine(folder, "a.xml"), "<Create VariableName='fromFolder'><String>yes</String></Create>");
            // Port 0 lets the system pick a free port. The actual port is read from LocalEndpoint
            // and written into the script. Smtp runs on its own task so that sending the mail can
            // talk to it while the script runs.
            var smtp = new TcpListener(IPAddress.Loopback, 0);
            smtp.Start();
            Task<string> received = Task.Run(() => Smtp(smtp));
            try
            {
                // The finally block deletes the temporary file and folder and stops the listener
                // even if the script throws.
                sI.InterpretXMLString(Script.Replace("INCLUDE", include).Replace("FOLDER", folder).Replace("PORT", ((IPEndPoint)smtp.LocalEndpoint).Port.ToString()));
            }
            finally { File.Delete(include); Directory.Delete(folder, true); smtp.Stop(); }

            object V(string name) => sI.VariableContents(name);
            Assert.Equal(6, V("total"));
            Assert.Equal(3, V("n"));
            Assert.Equal(42, V("answer"));
            Assert.Equal("yes", V("six"));
            Assert.Equal("yes", V("included"));
            Assert.Equal("yes", V("fromFolder"));
            var echo = (Triple<int, string, string>)V("echo");
            Assert.Equal(0, echo.First);
            Assert.Equal("hello script", echo.Second.Trim());
            // pwd runs with the folder as its working directory, so its output is the folder path.
            Assert.Equal(folder, ((Triple<int, string, string>)V("pwd")).Second.Trim());
            Assert.Equal(5, V("queried"));
            // The order of visited is not fixed, hence OrderBy. The set is the visited nodes plus
            // extra, minus r, which ManipulateSet removes.
            Assert.Equal(new[] { "c1", "c2", "r" }, ((IEnumerable<string>)V("visited")).OrderBy(x => x));
            Assert.Equal(new[] { "c1", "c2", "extra" }, ((IEnumerable<string>)V("set")).OrderBy(x => x));
            Assert.Equal(new[] { "r" }, ((ForestBasedSignalChain<string>)V("chain")).BlocksOfColumn(0));
            // Invert='true' makes false map to a true Bool3.
            Assert.True(((Functor<bool, Bool3>)V("toBool3"))(false).IsTrue);
            Assert.Equal(7, ((ExtendedDictionary<string, int>)V("dict"))["a"]);
            Assert.Equal(true, V("hasA"));
            Assert.Equal("Hallo Welt", Localization.Localize("script.greeting", "Script", null, Localization.TextProperty, "Welt"));
            // AddCategories with one name leaves exactly one top node in the property manager's
            // complete forest.
            Assert.Single(pm.GetCompleteForest().TopNodes);
            // Result blocks until Smtp returns, which happens after QUIT or when the client closes
            // the connection.
            string mail = received.Result;
            Assert.Contains("RCPT TO:<someone@example.org>", mail);
            Assert.Contains("Subject: Script mail", mail);
            Assert.Contains("mail body", mail);
        }

        [Fact]
        public void ErrorsGoToTheSteererFailuresCarryTheCallStackAndScopesEnd()
        {
            var errors = new List<string>();
            var sI = new SimpleInterpreter { Steerer = new SimpleSteerer { ErrorFunctor = (p, n, a) => errors.Add(n) } };
            // None of these four commands throws. Each one reports to ErrorFunctor, and the script
            // as a whole yields null.
            Assert.Null(sI.InterpretXMLString("<Sequence><NoSuchTag/><Construct Type='No.Such.Type'/><QuerySteerer><Null/></QuerySteerer><Execute/></Sequence>"));
            // Each reported name has the form "... = message". Splitting on '=' and trimming
            // leaves the message, in the order the commands ran.
            Assert.Equal(new[] { "No functor for tag", "No type of this name", "Need 2 children", "No command specified" }, errors.Select(n => n.Split('=')[1].Trim()));
            // The FormatException from parsing "x" comes wrapped. CallStack lists the innermost
            // element first, up to the document node.
            var e = Assert.Throws<SimpleInterpreter.Exception>(() => sI.InterpretXMLString("<Sequence><Int>x</Int></Sequence>"));
            Assert.IsType<FormatException>(e.InnerException);
            Assert.Equal(new[] { "Int", "Sequence", "#document" }, e.CallStack.Select(n => n.LocalName));
            // a Let variable ends with the Let; a Proc argument not passed reads as null
            Assert.Null(sI.InterpretXMLString("<Sequence><Let><Variable VariableName='y'/><Int Name='y'>1</Int></Let><Variable VariableName='y'/></Sequence>"));
            // The Proc declares the arguments a and b but gets only 1, so b reads as null.
            Assert.Null(sI.InterpretXMLString("<Expr><Proc><Variable VariableName='b'/><String>a</String><String>b</String></Proc><Int>1</Int></Expr>"));
        }

        // Just enough SMTP for one message; returns what the client sent.
        static string Smtp(TcpListener l)
        {
            // Accepts one client and replies 250 to every line except two. DATA gets 354, and the
            // lines that follow are collected up to a lone dot. QUIT gets 221 and ends the loop.
            using (var c = l.AcceptTcpClient())
            {
                var s = c.GetStream();
                var r = new StreamReader(s);
                var w = new StreamWriter(s) { AutoFlush = true, NewLine = "\r\n" };
                var got = new StringBuilder();
                w.WriteLine("220 localhost");
                for (string line; (line = r.ReadLine()) != null;)
                {
                    got.AppendLine(line);
                    if (line.StartsWith("DATA"))
                    {
                        w.WriteLine("354 go on");
                        while ((line = r.ReadLine()) != null && line != ".") got.AppendLine(line);
                    }
                    // After DATA, line is the closing "."; it is neither null nor QUIT, so the 250
                    // below serves as the reply to the end of the message. A null line means the
                    // client closed the connection.
                    if (line == null || line.StartsWith("QUIT")) { w.WriteLine("221 bye"); break; }
                    w.WriteLine("250 ok");
                }
                return got.ToString();
            }
        }
    }
}
