/*
 * Runs programs written as XML by mapping each element's local name to a handler functor and
 * calling that handler on the element. Input from a file, string, stream or reader is loaded into
 * an XmlDocument and handed to Interpret(XmlNode). That method looks up the handler, keeps a stack
 * of the nodes being interpreted and wraps failures together with that stack; most handlers in
 * turn interpret their child nodes and read XML attributes through the attribute helpers.
 * Variables live in Scope objects on a scope stack whose bottom is a global scope, and loops, Let,
 * procedures and functors push a scope and pop it in a finally block. Diagnostics go to an
 * ISteerer, and command documentation is either registered with a handler or read from attributes
 * on the handler method.
 */
namespace torneTec.Common.Foundation.BasicDataStructures.SimpleInterpreter
{
    #region using section

    using System;
    using System.Xml;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Net.Mail;
    using System.Reflection;
    using System.Text;

    using torneTec.Common.Foundation.BasicDataStructureInterfaces;
    using torneTec.Common.Foundation.BasicDataStructures.Containers;
    using torneTec.Common.Foundation.BasicDataStructures.Steerer;
    using torneTec.Common.Foundation.BasicDataStructures.Misc;
    using torneTec.Common.Foundation.BasicDataStructures.Function;
    using torneTec.Common.Foundation.BasicDataStructures.Property;
    using torneTec.Common.Foundation.FundamentalTypes;
    using torneTec.Common.Foundation.BasicDataStructures.MessageHandling;

    #endregion using section

    /// <summary>
    /// Carry out actions according to input file in xml format.
    /// </summary>
    public class SimpleInterpreter : DisposableBase
    {
        #region private members

        /// <summary>
        /// Dictionary of interpret functions for openTestSuite Documents.
        /// </summary>
        private ExtendedDictionary<string, Functor<XmlNode, object>> m_InterpreterFunctors;

        /// <summary>
        /// Container for documented commands
        /// </summary>
        private ExtendedDictionary<string, DocumentedCommand> m_CommandDocumentation;

        /// <summary>
        /// Global scope for variables.
        /// </summary>
        private Scope m_GlobalScope;

        /// <summary>
        /// Stack of local scopes. Initially only the Global Scope.
        /// </summary>
        private Stack<Scope> m_ScopeStack;

        /// <summary>
        /// Stack of instruction sequence on evaluate stack.
        /// </summary>
        private Stack<XmlNode> m_CallStack;

        /// <summary>
        /// ISteerer for communication with client.
        /// </summary>
        private ISteerer m_Steerer;
    
        /// <summary>
        /// The context (file path) of the current interpretation.
        /// </summary>
        private string m_GlobalInterpretContext;

        #endregion private members
     
        #region public members
            
        /// <summary>
        /// Add interpreter functor for tag form node's name.
        /// </summary>
        /// <param name="name">Name of node (End-Node for closing tag).</param>
        /// <param name="f">Functor for interpreting subsequence.</param>
        public void AddInterpreterFunctor(string name, Functor<XmlNode, object> f)
        {
            // Registration is keyed by local name and replaces any earlier handler under that
            // name, so a caller can override a built-in command such as "Sequence" after
            // construction; Interpret finds handlers only through this table, so a name never
            // registered here cannot be run.
            m_InterpreterFunctors[name] = f;
        }

        /// <summary>
        /// Adds an interpreter functor associated with a documented command.
        /// </summary>
        /// <param name="name">Name of the command.</param>
        /// <param name="cmd">The command including documentation.</param>
        public void AddInterpreterFunctor(string name, DocumentedCommand cmd)
        {
            // The functor goes into the same table as undocumented handlers, so Interpret treats
            // both alike; the documentation is kept in a separate table, which
            // GetCommandDocumenation consults first and which takes precedence over any attributes
            // on the functor's method.
            this.AddInterpreterFunctor(name, cmd.CommandFunctor);
            this.m_CommandDocumentation[name] = cmd;
        }

        /// <summary>
        /// Returns an IEnumerable of the names of all the commands registered.
        /// </summary>
        /// <returns>An IEnumerable of the names of all the commands registered.</returns>
        public IEnumerable<string> GetRegisteredCommandNames()
        {
            // The keys cover every name registered by either overload, including the built-ins the
            // constructor adds, whether or not documentation exists for them; names overwritten by
            // a later registration appear once.
            return this.m_InterpreterFunctors.Keys;
        }

        /// <summary>
        /// Reads one attribute of type T from the method behind the functor;
        /// Attribute.GetCustomAttribute returns null when none is present and throws
        /// AmbiguousMatchException when more than one attribute of that type is found.
        /// </summary>
        private T GetCustomAttribute<T>(Functor<XmlNode, object> f) where T : Attribute
        {
            T a = (T)Attribute.GetCustomAttribute(f.Method, typeof(T));
            return a;
        }

        /// <summary>
        /// Collects the documentation attributes of the handler method in one pass: the
        /// single-valued ones are overwritten by any later match, while attributes derived from
        /// SICmdArgumentAttribute are appended to the caller's list in the order reflection returns
        /// them. The result is true only when a short description was found, because
        /// GetCommandDocumenation builds no DocumentedCommand without one.
        /// </summary>
        private bool GetAttributes(Functor<XmlNode, object> f, out SICmdShortDescriptionAttribute sD, out SICmdLongDescriptionAttribute lD,  IList<SICmdArgumentAttribute> args, out SICmdReturnAttribute rA, out SICmdIndexAttribute index)
        {
            sD = null;
            lD = null;
            rA = null;
            index = null;
            // Passing true also returns attributes inherited from overridden methods, so a handler
            // overridden in a subclass keeps the documentation of its base method.
            Attribute[] attribs = Attribute.GetCustomAttributes(f.Method, true);
            foreach(Attribute a in attribs)
            {
                // The description, index and return branches compare the exact runtime type, so an
                // attribute derived from one of those types is not picked up by them.
                Type t = a.GetType();
                if(t == typeof(SICmdShortDescriptionAttribute))
                {
                    sD = (SICmdShortDescriptionAttribute)a;
                }
                else if(t == typeof(SICmdLongDescriptionAttribute))
                {
                    lD = (SICmdLongDescriptionAttribute)a;
                }
                else if (t == typeof(SICmdIndexAttribute))
                {
                    index = (SICmdIndexAttribute)a;
                }
                else if(t == typeof(SICmdReturnAttribute))
                {
                    rA = (SICmdReturnAttribute)a;
                }
                else if(t.IsSubclassOf(typeof(SICmdArgumentAttribute)))
                {
                    args.Add((SICmdArgumentAttribute)a);
                }
            }           
            // The other out values may still be null when this returns true; the caller checks
            // each of them separately.
            return sD != null;
        }

        /// <summary>
        /// Returns a documentation for the command of the specified name.
        /// </summary>
        /// <param name="name">The command.</param>
        /// <returns>The command.</returns>
        public DocumentedCommand GetCommandDocumenation(string name)
        {
            // first check if the command has been registered with documentation
            DocumentedCommand dC = this.m_CommandDocumentation[name];
            // A null from the documentation table is treated as "not registered with
            // documentation", and the lookup falls back to reading attributes from the handler
            // method.
            if(dC != null)
            {
                return dC;
            }
            // if not check if functor exists
            Functor<XmlNode, object> f = this.m_InterpreterFunctors[name];
            // With no handler under this name there is nothing to describe, so null is returned;
            // the same happens for a name removed by overwriting with null.
            if(f == null)
            {
                return null;
            }
            // if functor exists, get the attributes for the functor
            List<SICmdArgumentAttribute> args = new List<SICmdArgumentAttribute>();
            SICmdShortDescriptionAttribute sD;
            SICmdLongDescriptionAttribute lD;
            SICmdReturnAttribute rA;
            SICmdIndexAttribute index;
            // The documentation is rebuilt on every call and not stored. When the handler method
            // carries no short description, for example the lambdas registered for
            // MessageTemplate, dC stays null and null is returned even though the command exists.
            if (this.GetAttributes(f, out sD, out lD, args, out rA, out index))
            {
                dC = new DocumentedCommand(sD.Description);
                if(lD != null)
                {
                    dC.LongDescription = lD.Description;
                }
                foreach(SICmdArgumentAttribute a in args)
                {
                    // Each collected argument attribute becomes one argument entry, carrying its
                    // attribute, role and order flags through unchanged.
                    dC.AddGeneralArgument(a.Type, a.Name, a.ShortDescription, a.LongDescription, a.IsAttribute, a.IsRole, a.IsOrderDependent);
                }
                if(rA != null)
                {
                    dC.SetReturn1(rA.Type, rA.ShortDescription, rA.LongDescription);
                }
                if(index != null)
                {
                    dC.AddIndex1(index.Index);
                }
            }
            return dC;
        }

        /// <summary>
        /// Create variable with name in current scope.
        /// </summary>
        /// <param name="name">Name of variable.</param>
        /// <param name="value">Value of newly created variable.</param>
        public void CreateVariable(object name, object value)
        {
            // Creates in the top scope of the stack, which may be a For, Let or procedure scope
            // rather than the global scope; the variable disappears when that scope is popped.
            m_ScopeStack.Peek().Create(name, value);
        }

        /// <summary>
        /// Assign value to variable with name.
        /// </summary>
        /// <remarks>
        /// Function searches for variable. If variable is not found in current scope enclosing scopes are searched.
        /// If variable is still not found it is created in outermost scope.
        /// </remarks>
        /// <param name="name">Name of variable.</param>
        /// <param name="value">Value to assign to variable.</param>
        public void AssignVariable(object name, object value)
        {
            // Only the top scope is addressed here; the search through enclosing scopes described
            // above happens inside Scope.Assign.
            m_ScopeStack.Peek().Assign(name, value);
        }

        /// <summary>
        /// Detach variable with given name in current scope.
        /// </summary>
        /// <remarks>
        /// Function searches for variable with given name. If found detaches the variable.
        /// </remarks>
        /// <param name="name">Name of variable to remove.</param>
        public void UnAssignVariable(object name)
        {
            // Removal goes through the top scope's Remove, which both InterpretAssign and
            // InterpretCreate use when they receive a name but no value child.
            m_ScopeStack.Peek().Remove(name);
        }

        /// <summary>
        /// Evaluate variable of given name.
        /// </summary>
        /// <param name="name">Name of variable to evaluate.</param>
        /// <returns>Value of variable.</returns>
        public object VariableContents(object name)
        {
            // Lookup starts at the top scope; what a missing name yields is decided by
            // Scope.Contents.
            return m_ScopeStack.Peek().Contents(name);
        }

        /// <summary>
        /// The current scope.
        /// </summary>
        public Scope CurrentScope
        {
            // Peek does not fail in normal use because the constructor pushes the global scope
            // first and PopScope refuses to remove the last entry.
            get { return m_ScopeStack.Peek(); }
        }

        /// <summary>
        /// Add a new scope to the scope stack with given outer scope.
        /// </summary>
        /// <param name="scope">Outer scope (see Scope constructor).</param>
        public void PushNewScope(Scope scope)
        {
            // The given scope is pushed as it is; its parent is whatever it was constructed with,
            // which is how InterpretFor and EvalBodyWithArgs choose what the pushed scope can see.
            m_ScopeStack.Push(scope);
        }

        /// <summary>
        /// Add a new default scope to the scope stack.
        /// </summary>
        public void PushNewScope()
        {
            // The new scope's parent is the global scope, not the current one, so variables of
            // enclosing local scopes are not visible inside it; InterpretVoidFunctor relies on
            // this overload.
            PushNewScope(new Scope(m_GlobalScope));
        }

        /// <summary>
        /// Remove current scope from scope stack.
        /// </summary>
        public void PopScope()
        {
            // The global scope at the bottom is never removed: with one entry left the call does
            // nothing, so an extra PopScope after balanced pushes leaves the stack at Count 1
            // instead of emptying it.
            if (m_ScopeStack.Count > 1)
            {
                m_ScopeStack.Pop();
            }
        }

        /// <summary>
        /// Every handler reports errors, warnings and traces through this steerer, and
        /// EvalInterpreterSteerer can replace it from inside a script.
        /// </summary>
        public ISteerer Steerer
        {
            get { return m_Steerer; }
            set
            {
                // A null assignment installs a new SimpleSteerer, so handlers call Steerer.Error
                // and the like without null checks; the constructor uses exactly this to set the
                // default.
                if (value == null)
                {
                    value = new SimpleSteerer();
                }
                m_Steerer = value;
            }
        }

        /// <summary>
        /// The global context is used when loading files.
        /// </summary>
        public string GlobalInterpretContext
        {
            // Holds the path of the file being run; Interpret(string) sets it for the duration of
            // one file and the "No functor for tag" error includes it.
            get { return m_GlobalInterpretContext; }
            set { m_GlobalInterpretContext = value; }
        }
        #endregion public members

        /// <summary>
        /// Construct a new SimpleInterpreter object with default functors.
        /// </summary>
        public SimpleInterpreter()
        {
            // The global scope has no parent and stays at the bottom of the scope stack for the
            // whole lifetime of the interpreter.
            this.m_GlobalScope = new Scope(null);
            this.m_ScopeStack = new Stack<Scope>();
            this.m_ScopeStack.Push(this.m_GlobalScope);
            this.m_CallStack = new Stack<XmlNode>();
            // Goes through the property setter, which replaces null with a SimpleSteerer, so a
            // steerer exists before any handler can run.
            this.Steerer = null;

            // Initialize Basic Interpreter
            this.m_InterpreterFunctors = new ExtendedDictionary<string, Functor<XmlNode, object>>();
            this.m_CommandDocumentation = new ExtendedDictionary<string, DocumentedCommand>();

            // Structure interpreters
            this.AddInterpreterFunctor("#document", InterpretSequence);
            this.AddInterpreterFunctor("xml", InterpretSequence);
            this.AddInterpreterFunctor("Sequence", InterpretSequence);
            this.AddInterpreterFunctor("Include", InterpretInclude);
            this.AddInterpreterFunctor("Array", InterpretArray);
            
            // Steerer interpreters
            this.AddInterpreterFunctor("Steerer", InterpretSteerer);

            // .NET capabilities
            this.AddInterpreterFunctor("Construct", InterpretConstruct);
            this.AddInterpreterFunctor("DirectoryInfo", InterpretDirectoryInfo);
            this.AddInterpreterFunctor("StringList", InterpretStringList);
            this.AddInterpreterFunctor("CallMethod", InterpretCallMethod);
            this.AddInterpreterFunctor("ApplyMethod", InterpretApplyMethod);
            this.AddInterpreterFunctor("Property", InterpretProperty);
            
            // Constants
            this.AddInterpreterFunctor("Null", InterpretGetNull);
            this.AddInterpreterFunctor("Bool", InterpretInnerAsBool);
            this.AddInterpreterFunctor("Int", InterpretInnerAsInt);
            this.AddInterpreterFunctor("String", InterpretInnerAsString);
            // InterpretNTuple returns a DocumentedCommand, so these two registrations go through
            // the overload that stores documentation as well as the functor.
            this.AddInterpreterFunctor("NTuple", InterpretNTuple<object>());
            this.AddInterpreterFunctor("StringNTuple", InterpretNTuple<string>());
            
            // Comparison
            this.AddInterpreterFunctor("Equal", InterpretEqual);
            
            // Arithmetic
            this.AddInterpreterFunctor("And", InterpretAnd);
            this.AddInterpreterFunctor("Or", InterpretOr);
            this.AddInterpreterFunctor("Sum", InterpretSum);
            this.AddInterpreterFunctor("Concat", InterpretConcat);
                
            //Evaluation
            this.AddInterpreterFunctor("Hold", InterpretHold);
            this.AddInterpreterFunctor("Eval", InterpretEval);

            // ProgramFlow
            this.AddInterpreterFunctor("If", InterpretIf);
            this.AddInterpreterFunctor("While", InterpretWhile);
            this.AddInterpreterFunctor("For", InterpretFor);
            
            // Variables
            this.AddInterpreterFunctor("Create", InterpretCreate);
            this.AddInterpreterFunctor("Assign", InterpretAssign);
            this.AddInterpreterFunctor("Variable", InterpretVariable);
            
            // Lambdas
            this.AddInterpreterFunctor("Let", InterpretLet);
            this.AddInterpreterFunctor("Expr", InterpretExpr);
            this.AddInterpreterFunctor("VoidFunctor", InterpretVoidFunctor);
            this.AddInterpreterFunctor("Proc", InterpretProc);
            
            // Debugging
            this.AddInterpreterFunctor("Debug", InterpretDebug);
            this.AddInterpreterFunctor("DebuggerBreak", InterpretDebuggerBreak);
            this.AddInterpreterFunctor("DebuggerInfo", InterpretDebuggerInfo);

            // Executing commands
            this.AddInterpreterFunctor("Execute", InterpretExecute);

            // ISteerer
            this.AddInterpreterFunctor("QuerySteerer", EvalQuerySteerer);
            this.AddInterpreterFunctor("QuerySteerer1", EvalQuerySteerer1);
            this.AddInterpreterFunctor("OutputToSteerer", EvalOutputToSteerer);
            this.AddInterpreterFunctor("InterpreterSteerer", EvalInterpreterSteerer);

            // Messages
            this.AddInterpreterFunctor("MailMessage", EvalMailMessage);
            string name = "MessageTemplate";
            // The lambdas capture this interpreter so MessageTemplate can call back into it; their
            // methods carry no SICmd attributes, so documentation lookups for them return null.
            Functor<XmlNode, object> f = (node) => MessageTemplate.InterpretMessageTemplate(node, this);
            this.AddInterpreterFunctor(name, f);
            name = "FormatArgTemplate";
            f = (node) => MessageTemplate.InterpretFormatArgTemplate(node, this);
            this.AddInterpreterFunctor(name, f);
        }

        /// <summary>
        /// Creates a TextReader from a Stream detecting the encoding.
        /// </summary>
        /// <param name="s">The Stream to read from.</param>
        /// <returns>A TextReader.</returns>
        public TextReader CreateTextReader(Stream s)
        {
            // Passing null makes the two-argument overload detect the encoding instead of forcing
            // one.
            return this.CreateTextReader(s, null);
        }

         /// <summary>
        /// Creates a TextReader from a Stream and Encoding.
        /// </summary>
        /// <param name="s">The Stream to read from.</param>
        /// <param name="enc">The Encoding.</param>
        /// <returns>A TextReader.</returns>
        public virtual TextReader CreateTextReader(Stream s, System.Text.Encoding enc)
        {
            StreamReader tR = null;
            // With no encoding, StreamReader detects UTF-8, UTF-16 or UTF-32 from a byte-order
            // mark and otherwise reads UTF-8; a given encoding is used as it is. The method is
            // virtual so subclasses can supply their own reader.
            if(enc == null)
            {
                tR = new StreamReader(s, true);
            }
            else
            {
                tR = new StreamReader(s, enc);
            }
            return tR;
        }

        /// <summary>
        /// Create an XmlReader from a TextReader.
        /// </summary>
        /// <param name="tR">The TextReader to read the XML from.</param>
        /// <returns>The XmlReader reading from the TextReader.</returns>
        public XmlReader CreateXmlReader(TextReader tR)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            // Comments are dropped while reading; otherwise each comment would become a "#comment"
            // child node, for which no handler is registered, and Interpret would report an error
            // for every one of them.
            settings.IgnoreComments = true;
            settings.IgnoreWhitespace = false;
            XmlReader xR = XmlReader.Create(tR, settings);
            return xR;
        }

        /// <summary>
        /// Creates an XmlReader from the data in a stream.
        /// </summary>
        /// <param name="s">The stream to create from.</param>
        /// <returns>An XmlReader.</returns>
        public XmlReader CreateXmlReader(Stream s)
        {
            // Null encoding again means automatic detection in CreateTextReader.
            return this.CreateXmlReader(s, null);
        }

        /// <summary>
        /// Creates an XmlReader from the data in a stream.
        /// </summary>
        /// <param name="s">The stream to create from.</param>
        /// <param name="enc">The encoding.</param>
        /// <returns>An XmlReader.</returns>
        public virtual XmlReader CreateXmlReader(Stream s, System.Text.Encoding enc)
        {
            // The chain is stream to text reader to XML reader, so an override of CreateTextReader
            // also changes how streams are read here.
            TextReader tR = this.CreateTextReader(s, enc);
            return CreateXmlReader(tR);
        }

        /// <summary>
        /// Interpret the file given with a filename.
        /// </summary>
        /// <param name="filePath">The filename.</param>
        /// <returns>The interpretation of the result of the xml file.</returns>
        public object Interpret(string filePath)
        {
            // The file is opened before the try block, so a failure to open it throws without
            // touching GlobalInterpretContext.
            Stream s = File.OpenRead(filePath);
            string oldFilePath = GlobalInterpretContext;
            try
            {
                // The file path becomes the context for the whole run, including nested Include
                // calls, and the finally block closes the stream and restores the caller's context
                // even when interpretation throws.
                GlobalInterpretContext = filePath;
                return Interpret(s);
            }
            finally
            {
                s.Close();
                GlobalInterpretContext = oldFilePath;
            }
        }

        /// <summary>
        /// Interpret the XML string given xmlString.
        /// </summary>
        /// <param name="xmlString">A string containing XML parsed according to xmlString.</param>
        /// <returns>The interpretation of the result of the xml.</returns>
        public object InterpretXMLString(string xmlString)
        {
            // The string is encoded as UTF-16 and decoded below with the same encoding, so its
            // characters come back unchanged before XML parsing.
            byte[] bytesBuffer = System.Text.Encoding.Unicode.GetBytes(xmlString);
            MemoryStream memoryStream = new MemoryStream(bytesBuffer);
            // The caller's context is saved and restored so that it is back in place afterwards,
            // even if an included file or a handler changed it during the run.
            string prevContext = GlobalInterpretContext;
            try
            {
                return Interpret(memoryStream, System.Text.Encoding.Unicode);
            }
            finally
            {
                GlobalInterpretContext = prevContext;
            }
        }

        /// <summary>
        /// Interpret the given stream.
        /// </summary>
        /// <param name="s">A Stream containing XMl parsed according to s.</param>
        /// <returns>The interpretation of the result of the xml file.</returns>
        public object Interpret(Stream s)
        {
            // Null encoding selects byte-order-mark detection.
            return this.Interpret(s, null);
        }

        /// <summary>
        /// Interpret the given stream.
        /// </summary>
        /// <param name="s">A Stream containing XMl parsed according to s.</param>
        /// <param name="enc">The encoding.</param>
        /// <returns>The interpretation of the result of the xml file.</returns>
        public object Interpret(Stream s, System.Text.Encoding enc)
        {
            // The reader is not closed here; Interpret(string) closes the stream it opened, and
            // callers passing their own stream keep ownership of it.
            XmlReader inputReader = this.CreateXmlReader(s, enc);
            object res = Interpret(inputReader);
            return res;
        }

        /// <summary>
        /// Interpret the given TextReader.
        /// </summary>
        /// <param name="tR">The TextReader.</param>
        /// <returns>The interpretation of the result of the xml istr.</returns>
        public object Interpret(TextReader tR)
        {
            // Only the XML reader is created here; the text reader stays owned by the caller.
            XmlReader inputReader = this.CreateXmlReader(tR);
            object res = Interpret(inputReader);
            return res;
        }

        /// <summary>
        /// Interpret the given XmlReader.
        /// </summary>
        /// <param name="xR">The XmlReader.</param>
        /// <returns>The interpretation of the result of the xml stream.</returns>
        public object Interpret(XmlReader xR)
        {
            XmlDocument inputDoc = new XmlDocument();
            // The whole input is loaded first, so malformed XML throws before any handler runs.
            // The document node itself is then interpreted: "#document" maps to InterpretSequence,
            // which runs the declaration (giving null) and then the root element, so the root
            // element's result is returned.
            inputDoc.Load(xR);
            return Interpret(inputDoc);
        }

        /// <summary>
        /// Interpret a node as a procedure and call it with the given arguments.
        /// </summary>
        /// <param name="proc">XmlNode that is interpreted to a procedure functor.</param>
        /// <param name="args">The arguments passed to the procedure.</param>
        /// <returns>The result of the procedure call.</returns>
        public object Apply(XmlNode proc, List<object> args)
        {
            // proc is interpreted first, typically a Proc element, and must yield a
            // Functor<List<object>, object>; anything else is reported to the steerer and null is
            // returned without a call.
            object o = Interpret(proc);
            Functor<List<object>, object> p = o as Functor<List<object>, object>;
            if (p == null)
            {
                this.Steerer.Error("SimpleInterpreter_Apply= Proc could not be interpreted as functor", proc, args);
                return null;
            }
            return p(args);
        }

        /// <summary>
        /// Interpret XmlNode node.
        /// </summary>
        /// <param name="node">XmlNode containing a commmand which can be interpretated.</param>
        /// <returns>A new object of type dependent on node.</returns>
        /// <exception cref="System.Exception">Rethrows any exception throw by executing the node.</exception>
        public object Interpret(XmlNode node)
        {
            // A null node is reported and yields null instead of throwing, which InterpretWhile
            // meets when it has no body child.
            if (node == null)
            {
                this.Steerer.Error("SimpleInterpreter_Interpret= Node to interpret is null");
                return null;
            }
            // Dispatch uses only the local name, so <x:Sum> and <Sum> reach the same handler
            // regardless of namespace; unknown names are reported with the file context and yield
            // null.
            Functor<XmlNode, object> interpreter = this.m_InterpreterFunctors[node.LocalName];
            if (interpreter == null)
            {
                this.Steerer.Error("SimpleInterpreter_Interpret= No functor for tag", node, node.LocalName, this.GlobalInterpretContext);
                return null;
            }
            // The node stays on the call stack while its handler runs, with nested calls pushed
            // above it, so at any failure the stack holds the chain from the innermost node out to
            // the document.
            this.m_CallStack.Push(node);
            try
            {
                return interpreter(node);
            }
            catch (Exception e)
            {
                // Exception here is the nested SimpleInterpreter.Exception: one already built by
                // an inner call passes through unchanged, so only the innermost failing node wraps
                // the error and the recorded call stack is the deepest one.
                throw e;
            }
            catch (System.Exception e)
            {
                // Any other exception is wrapped with the interpreter, its current scope and a
                // snapshot of the call stack; Stack.ToArray lists the innermost node first and the
                // document node last.
                throw new Exception(e, this, this.m_CallStack.ToArray());
            }
            finally
            {
                // Popping in finally keeps the call stack balanced on both normal return and
                // exceptions, so a caught failure does not leave stale nodes behind.
                this.m_CallStack.Pop();
            }
        }

        /// <summary>
        /// Interpret all children of a node.
        /// </summary>
        /// <param name="node">XmlNode of the commands to interpret.</param>
        /// <returns>An new object[] of variable Length.</returns>
        public object[] GetInterpretAllChildren(XmlNode node)
        {
            // Starting at index 0 interprets every child.
            return GetInterpretAllChildren(node, 0);
        }

        /// <summary>
        /// Interpret all children of a node starting from a specifid child.
        /// </summary>
        /// <param name="node">XmlNode of the commmands to interpret.</param>
        /// <param name="start">Index of first child to interpret.</param>
        /// <returns>A new object[] of variable Length.</returns>
        public object[] GetInterpretAllChildren(XmlNode node, int start)
        {
            List<object> args = new List<object>();
            // The first start children are skipped without being interpreted, so their side
            // effects do not happen; for example start = 1 with children A, B, C interprets only B
            // and C.
            foreach (XmlNode child in node.ChildNodes)
            {
                if (start > 0)
                {
                    start--;
                    continue;
                }
                object o = Interpret(child);
                // Children named Ignore are interpreted for their side effects but their results
                // are left out, so with children Int, Ignore, Int the array has length 2 and
                // indices no longer match child positions.
                if (child.LocalName != "Ignore")
                {
                    args.Add(o);
                }
            }
            object[] res = new object[args.Count];
            args.CopyTo(res);
            return res;
        }

        /// <summary>
        /// Folds the children left to right into an accumulator: each child is interpreted,
        /// combined with the current value, and checkStop is asked after every step whether to
        /// stop, so later children are never interpreted. A null node returns start unchanged, and
        /// a null checkStop interprets all children; InterpretAnd and InterpretOr use this for
        /// short-circuit evaluation.
        /// </summary>
        public object InterpretCombineChildrenBinaryLazy(XmlNode node, object start, Functor<object, object, object> combineFct, Functor<object, bool> checkStop)
        {
            if (node == null)
            {
            return start;
            }
            foreach (XmlNode child in node.ChildNodes)
            {
                object o = Interpret(child);
                start = combineFct(start, o);
                if( (checkStop != null) && checkStop(start) )
                {
                    break;
                }
            }
            return start;
        }

        #region Structure

         /// <summary>
        /// Interpret all children and return them in an array object[].
        /// </summary>
        /// <param name="node">XmlNode of all children to interpret.</param>
        /// <returns>An object[] of variable length.</returns>
        [SICmdShortDescription("Interpret all children and return as Array")]
        [SICmdLongDescription("Interpret all the children consequtively and return them stored in an Array")]
        [SICmdReturn(typeof(Array), "Array of interpreted children")]
        [SICmdIndex(".NET", "Construct")]
        public object InterpretArray(XmlNode node)
        {
            // The array follows child order with Ignore children removed, so callers indexing it
            // count only the kept children.
            return this.GetInterpretAllChildren(node);
        }

        [SICmdReturn(typeof(ISteerer), "Created ISteerer")]
        [SICmdLongDescription("Create an ISteerer instance based on the interpreted children." +
            "One base steerer can be specified by role BaseSteerer. Any number of key/value pairs can be specified. " +
            "One child is interpreted as key the next child is interpreted as value.")]
        [SICmdMultiRole("Steerer", typeof(ISteerer), "ISteerer used when Creator is 'CombineSteerers'")]
        [SICmdMultiArgument("Creator", typeof(String), "Describes way, how to create new ISteerer(CombineSteerers, FromComplexFunctors, FromFunctors, FromNamedFunctors, FromElements)")]
        [SICmdIndex(".NET", "Construct", "ISteerer")]
        [SICmdShortDescription("Create an ISteerer instance")]
        [SICmdMultiRole("Functor", typeof(Functor<ISteerer, string, System.Collections.ICollection, object>), "Functor used when Creator is 'FromFunctors'")]
        [SICmdMultiRole("ComplexFunctor", typeof(Functor<ISteerer, string, System.Collections.ICollection, NTuple<object>>), "Functor used when Createor is 'FromComplexFunctors'")]
        [SICmdMultiRole(null, typeof(object), "Name or value used when Creator is 'FromElements' (the default) or 'FromNamedFunctors'")]
        [SICmdRole("BaseSteerer", typeof(ISteerer), "ISteerer instance used as base for new ISteerer instance")]
        public object InterpretSteerer(XmlNode node)
        {
            // Children without a Role become plain elements for FromElements or FromNamedFunctors,
            // and role children are sorted into the lists below. Every child is interpreted,
            // including those with an unknown role, whose result is then dropped.
            List<object> args = new List<object>();
            List<Functor<ISteerer, string, System.Collections.ICollection, object>> functors = new List<Functor<ISteerer, string, System.Collections.ICollection, object>>();
            List<Functor<ISteerer, string, System.Collections.ICollection, NTuple<object>>> complexFunctors = new List<Functor<ISteerer, string, System.Collections.ICollection, NTuple<object>>>();

            // The interpreter's own steerer is the base unless a BaseSteerer child replaces it; a
            // BaseSteerer child that is not an ISteerer leaves null as the base.
            ISteerer baseSteerer = this.Steerer;
            List<ISteerer> steerers = new List<ISteerer>();
            string creator = GetStringAttribute(node, "Creator", "FromElements");
            foreach (XmlNode child in node.ChildNodes)
            {
                string childRole = GetRoleAttribute(child);
                object childObject = this.Interpret(child);
                if(childRole == null)
                {
                    args.Add(childObject);
                    continue;
                }
                switch(childRole)
                {
                    case "BaseSteerer":
                        baseSteerer = childObject as ISteerer;
                        break;
                    case "Steerer":
                        steerers.Add(childObject as ISteerer);
                        break;
                    case "Creator":
                        {
                            // A Creator child overrides the attribute, and with several such
                            // children the last one wins.
                            creator = ConvertToString(childObject);
                            break;
                        }
                    case "Functor":
                        {
                            functors.Add(childObject as Functor<ISteerer, string, System.Collections.ICollection, object>);
                            break;
                        }
                    case "ComplexFunctor":
                        {
                            complexFunctors.Add(childObject as Functor<ISteerer, string, System.Collections.ICollection, NTuple<object>>);
                            break;
                        }
                }
            }
            ISteerer res = null;
            switch (creator)
            {
                case "FromElements":
                // An unknown Creator value falls into the same branch as "FromElements", so a
                // misspelt creator silently builds from the plain elements.
                default:
                    {
                        res = ISteererServicePoint.CreateFromElements1(baseSteerer, args);
                        break;
                    }
                case "CombineSteerers":
                    {
                        res = ISteererServicePoint.CombineSteerers1(baseSteerer, steerers);
                        break;
                    }
                case "FromComplexFunctors":
                    {
                        res = ISteererServicePoint.CreateFromComplexFunctors1(baseSteerer, complexFunctors);
                        break;
                    }
                case "FromFunctors":
                    {
                        res = ISteererServicePoint.CreateFromFunctors1(baseSteerer, functors);
                        break;
                    }
                case "FromNamedFunctors":
                    {
                        res = ISteererServicePoint.CreateFromNamedFunctors1(baseSteerer, args);
                        break;
                    }
            }
            return res;
        }

        /// <summary>
        /// Include and interpret another xml file.
        /// </summary>
        /// <param name="node">XmlNode singular command with attribute file(only the filename without full path).</param>
        /// <returns>Result of the interpregtation of the xml file.</returns>
        [SICmdArgument("File", typeof(string), "Name of file to include (no path)", null)]
        [SICmdMultiArgument("Path", typeof(System.IO.DirectoryInfo), "Directory to search in for file (can also be a String)")]
        [SICmdArgument("FilePattern", typeof(string), "File pattern for files to load")]
        [SICmdArgument("MaxFiles", typeof(int), "Maximal number of files to load (default is infinity)")]
        [SICmdArgument("SearchOption", typeof(System.IO.SearchOption), "Search option for files from specified directories (default is SearchOption.TopDirectoryOnly)")]
        [SICmdShortDescription("Include and interpret another XML file")]
        [SICmdIndex("File", "Programflow")]
        public object InterpretInclude(XmlNode node)
        {
            // Files from the File attribute come first, then File-role children, and all of them
            // are loaded before any directory is searched.
            List<System.IO.FileInfo> fileInfos = new List<System.IO.FileInfo>();
            string filename = GetStringAttribute(node, "File", null);
            if(filename != null)
            {
                fileInfos.Add(new System.IO.FileInfo(filename));
            }
            List<System.IO.DirectoryInfo> dirs = new List<System.IO.DirectoryInfo>();
            string dirName = GetStringAttribute(node, "Path", null);
            if(dirName != null)
            {
                dirs.Add(new System.IO.DirectoryInfo(dirName));
            }
            string filePattern = GetStringAttribute(node, "FilePattern", null);
            // maxCount is one budget shared by explicit files and directory searches: with
            // MaxFiles=3, one existing File and a directory holding five matches, the file is
            // loaded and then two directory files.
            int maxCount = GetIntAttribute(node, "MaxFiles", int.MaxValue);
            SearchOption searchOption = this.GetEnumAttribute<SearchOption>(node, "SearchOption", SearchOption.TopDirectoryOnly);
            foreach (XmlNode child in node.ChildNodes)
            {
                object childObj = Interpret(child);
                string role = GetRoleAttribute(child);
                // Handled roles end with continue; a child with no role, an unknown role, or a
                // File role whose value is not a FileInfo falls through to the warning below and
                // is otherwise ignored.
                if(role != null)
                {
                    switch(role)
                    {
                        case "File":
                            {
                                System.IO.FileInfo childFilename = childObj as System.IO.FileInfo;
                                if(childFilename != null)
                                {
                                    fileInfos.Add(childFilename);
                                    continue;
                                }
                                break;
                            }
                        case "FilePattern":
                            {
                                filePattern = childObj as String;
                                continue;
                            }
                        case "Path":
                            {
                                System.IO.DirectoryInfo info = childObj as System.IO.DirectoryInfo;
                                if(info != null)
                                {
                                    dirs.Add(info);
                                    continue;
                                }
                                // A Path child that is not a DirectoryInfo is taken as a directory
                                // name through as String.
                                dirs.Add(new System.IO.DirectoryInfo(childObj as String));
                                continue;
                            }
                        case "MaxFiles":
                            {
                                // MaxFiles and SearchOption children are direct casts, so they
                                // must yield a boxed int and a SearchOption value respectively.
                                maxCount = (int)childObj;
                                continue;
                            }
                        case "SearchOption":
                            {
                                searchOption = (SearchOption)childObj;
                                continue;
                            }
                    }
                }
                this.Steerer.Warning("SimpleInterpreter_InterpretInclude= Argument ignored", node, child, childObj);
            }
            object lastResult = null;
            foreach(System.IO.FileInfo info in fileInfos)
            {
                // Missing files produce a warning and are skipped without using up the budget.
                if((info == null) || (!info.Exists) )
                {
                    this.Steerer.Warning("SimpleInterpreter_InterpretInclude= File does not exist", node, info);
                    continue;
                }
                // Each file runs through Interpret(string), which sets GlobalInterpretContext to
                // that file and shares this interpreter's scope stack, so variables an included
                // file creates in the current scope remain after it returns.
                lastResult = this.Interpret(info.FullName);
                maxCount--;
                if(maxCount <= 0)
                {
                    break;
                }
            }
            foreach(System.IO.DirectoryInfo info in dirs)
            {
                if ((info == null) || (!info.Exists))
                {
                    // Missing directories are skipped silently, unlike missing files.
                    continue;
                }
                // Checked before listing, so once the budget is used up later directories are not
                // enumerated at all.
                if (maxCount <= 0)
                {
                    break;
                }
                // Without a FilePattern every file matches; with the default TopDirectoryOnly,
                // subdirectories are not searched.
                FileInfo[] files = info.GetFiles(filePattern ?? "*", searchOption);
                foreach (System.IO.FileInfo f in files)
                {
                    lastResult = this.Interpret(f.FullName);
                    maxCount--;
                    if (maxCount <= 0)
                    {
                        break;
                    }
                }
            }
            // Only the last included file's result is returned, and null when nothing was loaded.
            return lastResult;
        }

        #endregion Structure

        #region Program Flow
        
        /// <summary>
        /// Interpret all children and return last result.
        /// </summary>
        /// <param name="node">XmlNode all children to interpret.</param>
        /// <returns>Object result of interpretation of last command.</returns>
        [SICmdIndex("Programflow")]
        [SICmdLongDescription("Interpret all children consequtively and return the result of the interpretation of the last child")]
        [SICmdShortDescription("Interpret all children consequitively and return last result")]
        public object InterpretSequence(XmlNode node)
        {
            // An element without children yields null, which is also what the XML declaration
            // contributes when the document runs as a sequence.
            object lastObj = null;
            foreach (XmlNode child in node.ChildNodes)
            {
                lastObj = Interpret(child);
            }
            return lastObj;
        }

        #endregion

        #region Dot Net capabilities

        /// <summary>
        /// Construct .Net object.
        /// </summary>
        /// <param name="node">
        /// XmlNode with xml attribute Type specifying .Net type and containing all constructor nodes.
        /// </param>
        /// <returns>New .Net object of type specified in Type.</returns>
        [SICmdAttribute("Type", typeof(string), "Full name of type to construct")]
        [SICmdIndex(".NET", "Construct")]
        [SICmdLongDescription("Construct a .NET object of type specified by attribute 'Type' using the interpreted children as arguments")]
        [SICmdShortDescription("Construct a .NET object")]
        public object InterpretConstruct(XmlNode node)
        {
            // The Type attribute is resolved by Type.GetType, which finds types in mscorlib and
            // the calling assembly by namespace-qualified name and types elsewhere only by
            // assembly-qualified name.
            XmlNode XmlTypeName = node.Attributes.GetNamedItem("Type");
            if (XmlTypeName == null)
            {
                this.Steerer.Error("SimpleInterpreter_InterpretConstruct= No typename", node);
                return null;
            }
            Type objType = System.Type.GetType(XmlTypeName.InnerText);
            if(objType == null)
            {
                this.Steerer.Error("SimpleInterpreter_InterpretConstruct= No type of this name", node, XmlTypeName.InnerText);
                return null;
            }
            object[] args = GetInterpretAllChildren(node);
            Type[] tArgs = new Type[args.Length];
            int index = 0;
            // Every child must yield a non-null value because its runtime type selects the
            // constructor; an interpreted Int child contributes Int32.
            foreach(object o in args)
            {
                tArgs[index] = o.GetType();
                index++;
            }
            // GetConstructor matches public instance constructors by parameter types; children
            // String and Int select a (string, int) constructor, and no match is reported with the
            // type list.
            System.Reflection.ConstructorInfo ci = objType.GetConstructor(tArgs);
            if(ci == null)
            {
                this.Steerer.Error("SimpleInterpreter_InterpretConstruct= No constructor found", node, objType, tArgs);
                return null;
            }
            object res = ci.Invoke(args);
            return res;
        }

        [SICmdArgument("BaseDir", typeof(System.IO.DirectoryInfo), "Base directory for directory to be constructed", null)]
        [SICmdAttribute("ForceExists", typeof(bool), "If true force existence of directory (default is false)")]
        [SICmdShortDescription("Create a DirectoryInfo instance")]
        [SICmdIndex(".NET", "Construct")]
        [SICmdLongDescription("With argument 'BaseDir' it is possible to specify a base directory. With children with no role it is possible to specify further names of subdirectories. The command returns the directory specified by the concatenation of the base directory and all the names.")]
        [SICmdReturn(typeof(System.IO.DirectoryInfo), "Created DirectoryInfo")]
        public object InterpretDirectoryInfo(XmlNode node)
        {
            // ForceExists is read here and only passed on to FileHelper.
            bool forceExists = GetBoolAttribute(node, "ForceExists", false);
            System.IO.DirectoryInfo baseDir = null;
            string baseName = GetStringAttribute(node, "BaseDir", null);
            if(baseName != null)
            {
                baseDir = new System.IO.DirectoryInfo(baseName);
            }
            List<string> args = new List<string>();
            foreach(XmlNode child in node.ChildNodes)
            {
                object name = Interpret(child);
                string role = GetRoleAttribute(child);
                // A switch on a null role reaches default, so children without a role supply name
                // parts; a BaseDir child replaces the attribute's directory.
                switch(role)
                {
                    case "BaseDir":
                        baseDir = name as System.IO.DirectoryInfo;
                        break;
                    default:
                        if(name != null)
                        {
                            // Null results are skipped and the rest are stringified, so an Int
                            // child 2 contributes the name "2".
                            args.Add(name.ToString());
                        }
                        break;
                }
            }
            string[] names = new string[args.Count];
            args.CopyTo(names);
            // FileHelper receives the base directory, which may be null, and the name parts in
            // child order.
            return FileHelper.CreateDirectoryInfo(this.Steerer, forceExists, baseDir, names);
        }

        /// <summary>
        /// Construct a list of string values
        /// </summary>
        /// <remarks>
        /// The ToString() function is called for all non null values to add it to the list.
        /// </remarks>
        /// <param name="node">The XmlNode witht the execution tree.</param>
        /// <returns>A list of string.</returns>
        [SICmdShortDescription("Construct a List<String>")]
        [SICmdLongDescription("Interpret all children, convert the returned values to String and return them all in a List<String> instance.")]
        [SICmdReturn(typeof(List<string>), "List with String representation of all children")]
        [SICmdIndex(".NET", "Construct")]
        public object InterpretStringList(XmlNode node)
        {
            List<string> args = new List<string>();
            object[] obs = this.GetInterpretAllChildren(node);
            foreach (object o in obs)
            {
                // Null children are dropped, so the list can be shorter than the number of
                // children.
                if (o == null) { continue; }
                args.Add(o.ToString());
            }
            return args;
        }

        /// <summary>
        /// Call  method on .Net object.
        /// </summary>
        /// <param name="node">XmlNode contans attribute method and child objectName and arguments.</param>
        /// <returns>Result of the call to the method.</returns>
        [SICmdShortDescription("Call a method on a .NET object and return result")]
        [SICmdLongDescription("Attribute method specifies the name of the method to call. The first child is interpreted as the object on which the method is called. All further children are interpreted as argument to the method call.")]
        [SICmdAttribute("Method", typeof(string), "Name of method to call")]
        [SICmdIndex(".NET")]
        public object InterpretCallMethod(XmlNode node)
        {
            // false returns the method's own result.
            return InterpretMethodCall(node, false);
        }

        /// <summary>
        /// "Call  method on .Net object.
        /// </summary>
        /// <param name="node">XmlNode contans attribute method and child objectName and arguments.</param>
        /// <returns>The object on which the method was called.</returns>
        [SICmdShortDescription("Call a method on a .NET object and return object on which method was called")]
        [SICmdLongDescription("Attribute method specifies the name of the method to call. The first child is interpreted as the object on which the method is called. All further children are interpreted as argument to the method call.")]
        [SICmdAttribute("Method", typeof(string), "Name of method to call")]
        [SICmdIndex(".NET")]
        public object InterpretApplyMethod(XmlNode node)
        {
            // true returns the target object, so consecutive ApplyMethod calls can act on the same
            // instance.
            return InterpretMethodCall(node, true);
        }

        /// <summary>
        /// Shared by CallMethod and ApplyMethod: the first child is the target object, the
        /// remaining children the arguments and the Method attribute the method name. returnSender
        /// chooses between returning the method's result and the target itself.
        /// </summary>
        public object InterpretMethodCall(XmlNode node, bool returnSender)
        {
            XmlNode xMethod = node.Attributes.GetNamedItem("Method");
            IEnumerator e = node.ChildNodes.GetEnumerator();
            if (!e.MoveNext())
            {
                // With no child there is no target, which is reported and yields null.
                this.Steerer.Error("SimpleInterpreter_InterpretMethodCall= No object", node, returnSender);
                return null;
            }
            XmlNode sender = (XmlNode)e.Current;
            object o = Interpret(sender);
            if(o == null)
            {
                this.Steerer.Error("SimpleInterpreter_InterpretMethodCall= object is null", node);
                return null;
            }
            // Start index 1 skips the target child, which was already interpreted above;
            // interpreting it again would repeat its side effects.
            object[] args = GetInterpretAllChildren(node, 1);
            Type t = o.GetType();
            // InvokeMember looks up the method by name and by the runtime types of the arguments;
            // no matching method makes it throw, and Interpret wraps that exception with the call
            // stack.
            object res = t.InvokeMember(xMethod.InnerText, BindingFlags.InvokeMethod, null, o, args);
            if(returnSender)
            {
                return o;
            }
            return res;
        }

        /// <summary>
        /// Get/Set property value from/to .Net object.
        /// </summary>
        /// <param name="node">
        /// The xml attribute PropertyName specifies property local name of .NET object and child Node containg object to retrieve. 
        /// </param>
        /// <returns>Property value.</returns>
        [SICmdShortDescription("Get or set value of a .NET property")]
        [SICmdLongDescription("The first child is interpreted as object from which a property is got or set. Attribute 'PropertyName' describes the name of the property to get or to set. If there are more than 1 child, the property is set to the second child, otherwise it is got. ")]
        [SICmdAttribute("PropertyName", typeof(string), "Name of property to get or set")]
        [SICmdIndex(".NET")]
        public object InterpretProperty(XmlNode node)
        {
            // All children are interpreted first; args[0] is the target and args[1], when present,
            // the new value, while further children are interpreted but not used.
            string prop = GetStringAttribute(node, "PropertyName", null);
            object[] args = GetInterpretAllChildren(node);
            if(args.Length < 1)
            {
                this.Steerer.Error("SimpleInterpreter_InterpretProperty= No object", node);
                return null;
            }
            object o = args[0];
            if(o == null)
            {
                this.Steerer.Error("SimpleInterpreter_InterpretProperty= Null reference", node);
                return null;
            }
            Type objType = o.GetType();
            // The property is looked up by exact name among the target's public properties; an
            // unknown name is reported and yields null.
            PropertyInfo info = objType.GetProperty(prop);
            if(info == null)
            {
                this.Steerer.Error("SimpleInterpreter_InterpretProperty= No property of this name", node, prop);
                return null;
            }
            object res = null;
            // One child reads the value; two or more write args[1] and return that written value
            // rather than reading it back.
            if(args.Length == 1)
            {
                res = info.GetValue(o, null);
            }
            else
            {
                res = args[1];
                info.SetValue(o, res, null);
            }
            return res;
        }

        #endregion
        #region Values

        /// <summary>
        /// Get null value.
        /// </summary>
        /// <param name="node">XmlNode rest of command.</param>
        /// <returns>Object value null.</returns>
        [SICmdShortDescription("Return null value")]
        [SICmdReturn(typeof(object), "Value null")]
        [SICmdIndex(".NET", "Construct")]
        public object InterpretGetNull(XmlNode node)
        {
            return null;
        }

        /// <summary>
        /// Convert node text to bool.
        /// </summary>
        /// <param name="node">Inner text of node represents bool value.</param>
        /// <returns>Value of inner text of node.</returns>
        [SICmdShortDescription("Convert inner text of tag to bool")]
        [SICmdReturn(typeof(bool), "Inner text as bool")]
        [SICmdIndex(".NET", "Construct")]
        public object InterpretInnerAsBool(XmlNode node)
        {
            // Boolean.Parse accepts "true" or "false" in any letter case with surrounding
            // whitespace; other text throws FormatException, which Interpret wraps.
            return Boolean.Parse(node.InnerText);
        }

        /// <summary>
        /// Convert node text to int.
        /// </summary>
        /// <param name="node">Inner text of node represents int value.</param>
        /// <returns>Value of inner text of node.</returns>
        [SICmdShortDescription("Convert inner text of tag to int")]
        [SICmdReturn(typeof(int), "Inner text as int")]
        [SICmdIndex(".NET", "Construct")]
        public object InterpretInnerAsInt(XmlNode node)
        {
            // Parsed with the current culture; non-numeric text or a value outside the Int32 range
            // throws, and Interpret wraps the exception.
            return Int32.Parse(node.InnerText);
        }

        /// <summary>
        /// Return node text as string.
        /// </summary>
        /// <param name="node">Inner text of node represents string value.</param>
        /// <returns>Value of inner text of node.</returns>
        [SICmdIndex(".NET", "Construct")]
        [SICmdReturn(typeof(String), "Inner text as String")]
        [SICmdShortDescription("Convert inner text of tag to String")]
        public object InterpretInnerAsString(XmlNode node)
        {
            // InnerText joins the text of all descendants, so elements nested inside a String
            // contribute their text instead of being interpreted.
            return node.InnerText;
        }

        /// <summary>
        /// Builds a documented command rather than a plain handler. Its functor first splits the
        /// StringValues attribute on commas and then appends each child's interpreted value, so
        /// StringValues="a,b" with a child &lt;String&gt;c&lt;/String&gt; gives an NTuple of a, b,
        /// c.
        /// </summary>
        public DocumentedCommand InterpretNTuple<T>()
        {
            DocumentedCommand ret = new DocumentedCommand("Create an NTuple<"+ typeof(T).ToString() +">");
            ret.AddAttribute<string>("StringValues", "Comma separated string values to be contained in NTuple", null);
            ret.AddPositionalArgument<T>("Value to add to NTuple", null);
            ret.SetReturn<NTuple<T>>("NTuple containing the specified elements", null);
            ret.CommandFunctor =  (node) =>
                {
                IList<T> list = new List<T>();
                string stringValues = GetStringAttribute(node, "StringValues", null);
                if (stringValues != null)
                {
                    string[] vals = stringValues.Split(',');
                    foreach (string val in vals)
                    {
                        // Casting through object lets the split strings be added when T is string
                        // or object; the parts are not trimmed, so "a, b" yields " b" with a
                        // leading space.
                        list.Add((T)(object)val);
                    }
                }
                foreach (XmlNode child in node.ChildNodes)
                {
                    object ch = Interpret(child);
                    // Each child's value must be castable to T, so for StringNTuple a child
                    // yielding an Int throws InvalidCastException.
                    list.Add((T)ch);
                }
                return new NTuple<T>(list);
            };
            return ret;
        }

        #endregion

        #region Comparison

        [SICmdShortDescription("Return true if all children are equal to first child")]
        [SICmdAttribute("Unequal", typeof(bool), "If true check for unequality (default false)")]
        [SICmdIndex("Comparison")]
        [SICmdReturn(typeof(bool), "True if all children are equal to first child")]
        [SICmdLongDescription("If attribute 'Unequal' is false (the default) return true if all children are equal to the first child, otherwise false. If attribute 'Unequal' is true return true if all children are not equal to the first child, otherwise true.")]
        public object InterpretEqual(XmlNode node)
        {
            // The functor signals the mismatch that ends the check: by default a child differing
            // from the first, with Unequal a child equal to it. Children 1, 1, 2 give false by
            // default at the third child; with Unequal, children 1, 2, 1 give false at the third.
            Functor<object, object, bool> funtor = (o1, o2) => !Object.Equals(o1, o2);
            bool unequal = GetBoolAttribute(node, "Unequal", false);
            if(unequal)
            {
                funtor = (o1, o2) => Object.Equals(o1, o2);
            }
            // Zero or one child gives true since nothing is compared; comparison uses
            // Object.Equals, so boxed 1 equals boxed 1 while int 1 and string "1" differ.
            bool first = true;
            object firstObj = null;
            foreach (XmlNode child in node.ChildNodes)
            {
                object o = Interpret(child);
                if (first)
                {
                    first = false;
                    firstObj = o;
                }
                else
                {
                    if (funtor(firstObj, o))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        #endregion

        #region Arithmetik
        /// <summary>
        /// And interpretation
        /// </summary>
        /// <param name="node">XmlNode to It should contian at least two items.</param>
        /// <returns>Logical and between all children of it.</returns>
        [SICmdLongDescription("Return true if all children evaluate to true, otherwise false. Evaluate only as many children as necessary.")]
        [SICmdShortDescription("Lazy And")]
        [SICmdReturn(typeof(bool), "And of children")]
        [SICmdIndex("Bool algebra")]
        public object InterpretAnd(XmlNode node)
        {
            // Starts from true and stops as soon as the accumulator is false; a child yielding
            // null leaves it unchanged, other values must be bool. Children true, false, X
            // interpret true and false, then stop, so X never runs and the result is false; no
            // children gives true.
            return InterpretCombineChildrenBinaryLazy(node, true, (o1, o2) => o2 == null ? o1 : (bool)o1 && (bool)o2, (b) => !((bool)b));
        }

        /// <summary>
        /// Or interpretation
        /// </summary>
        /// <param name="node">XmlNode. It should contian at least two items.</param>
        /// <returns>Logical or between all children of it.</returns>
        [SICmdIndex("Bool algebra")]
        [SICmdReturn(typeof(bool), "Or of children")]
        [SICmdShortDescription("Lazy Or")]
        [SICmdLongDescription("Return false if all children evaluate to false, otherwise true. Evaluate only as many children as necessary.")]
        public object InterpretOr(XmlNode node)
        {
            // Starts from false and stops at the first true: children false, true, X give true
            // without running X, and no children gives false.
            return InterpretCombineChildrenBinaryLazy(node, false, (o1, o2) => o2 == null ? o1 : (bool)o1 || (bool)o2, (b) => (bool)b);
        }

        /// <summary>
        /// Sum interpretation
        /// </summary>
        /// <param name="node">XmlNode whose children are interpreted as int values.</param>
        /// <returns>Sum of all children of it.</returns>
        [SICmdShortDescription("Sum of children")]
        [SICmdIndex("Arithmetic")]
        [SICmdLongDescription("Return the sum of all children (currently only int is supported)")]
        [SICmdReturn(typeof(int), "Sum of children")]
        public object InterpretSum(XmlNode node)
        {
            // Every child must yield a boxed int, since a null, long or string value throws on
            // unboxing; children 2, 3, 4 give 9, and Ignore children are excluded before summing.
            object[] res = GetInterpretAllChildren(node);

            int erg = 0;
            foreach (object o in res)
            {
                int wert = (int)o;
                erg += wert;
            }
            return erg;
        }

        [SICmdShortDescription("String concatenation of children")]
        [SICmdReturn(typeof(string), "Concatenation of children")]
        [SICmdLongDescription("Return the string concatenation of all children")]
        [SICmdIndex("String")]
        public object InterpretConcat(XmlNode node)
        {
            object[] res = GetInterpretAllChildren(node);
            StringBuilder sb = new StringBuilder();
            foreach (object o in res)
            {
                // Append(object) adds the ToString form and nothing for null, so children "a",
                // null, 3 give "a3".
                sb.Append(o);
            }
            return sb.ToString();
        }

        #endregion

        #region Evaluation

        [SICmdAttribute("AsFunctor", typeof(bool), "If true wrap first child in functor (default is false)")]
        [SICmdShortDescription("Return first child uninterpreted")]
        [SICmdLongDescription("Return the first child uninterpreted (as XmlNode). If attribute 'AsFunctor' is true (default is false) return the first uninterpreted child as Functor<Object> that returns this child.")]
        public object InterpretHold(XmlNode node)
        {
            // Only the first child node is used and is returned as the XmlNode itself,
            // uninterpreted; further children are ignored and no children gives null.
            IEnumerator e = node.ChildNodes.GetEnumerator();
            if (!e.MoveNext())
            {
                return null;
            }
            object o = e.Current;
            bool asFunctor = GetBoolAttribute(node, "AsFunctor", false);
            if (asFunctor)
            {
                XmlNode child = (XmlNode)o;
                // The closure interprets the child each time it is called, in whatever scope is
                // current at that moment rather than the scope in effect when Hold ran.
                Functor<object> f = () =>  Interpret(child); 
                o = f;
            }
            return o;
        }

        [SICmdLongDescription("Evaluate the first child as often as specified by attribute 'NumEvals' or until the result is not an XmlNode any more. ")]
        [SICmdShortDescription("Evaluate first child multiple times")]
        [SICmdAttribute("NumEvals", typeof(int), "Maximal number of times to evaluate first child (default is 1)")]
        public object InterpretEval(XmlNode node)
        {
            IEnumerator e = node.ChildNodes.GetEnumerator();
            if (!e.MoveNext())
            {
                return null;
            }
            object o = e.Current;
            // The count defaults to 2: the first pass interprets the first child itself and later
            // passes interpret the result again while it is an XmlNode. For
            // <Eval><Hold><Int>5</Int></Hold></Eval> pass one gives the Int node and pass two
            // gives 5; NumEvals=1 returns the Int node.
            int maxCount = GetIntAttribute(node, "NumEvals", 2);
            for (int i = 0; i < maxCount; i++)
            {
                XmlNode child = o as XmlNode;
                if (child == null)
                {
                    // A result that is not a node ends the loop early and is returned as it is.
                    return o;
                }
                o = Interpret(child);
            }
            return o;
        }

        #endregion

        #region Program flow

        [SICmdShortDescription("If first child is true interpret second child otherwise third child")]
        [SICmdLongDescription("Interpret the first child to a bool b. If b then interpret the second child if it exists and return the result. If !b then interpret the third child if it exists and return the result.")]
        [SICmdIndex("Programflow")]
        public object InterpretIf(XmlNode node)
        {
            IEnumerator e = node.ChildNodes.GetEnumerator();
            if (!e.MoveNext())
            {
                return null;
            }
            // The condition must yield a bool, since null or another type throws on the cast; only
            // the chosen branch is interpreted, a missing branch yields null and children after
            // the third are ignored.
            object cond = Interpret((XmlNode)e.Current);
            bool condBool = (bool)cond;
            if (!e.MoveNext())
            {
                return null;
            }
            if (condBool)
            {
                return Interpret((XmlNode)e.Current);
            }
            if (!e.MoveNext())
            {
                return null;
            }
            return Interpret((XmlNode)e.Current);
        }

        [SICmdShortDescription("While loop")]
        [SICmdIndex("Programflow")]
        [SICmdLongDescription("Interpret the first child as bool b. If !b then terminate the command and return the result of the last interpretation of the second child (null if the second child was never interpreted). Interpret the second child and start over again.")]
        public object InterpretWhile(XmlNode node)
        {
            IEnumerator e = node.ChildNodes.GetEnumerator();
            if (!e.MoveNext())
            {
                return null;
            }
            XmlNode condNode = (XmlNode)e.Current;
            XmlNode whileNode = null;
            if (e.MoveNext())
            {
                whileNode = (XmlNode)e.Current;
            }
            object whileResult = null;
            // The condition is re-interpreted before every pass, so it must read state the body
            // changes, such as a variable updated with Assign, or the loop does not end; the
            // result is the body's last value, or null when the loop never ran.
            while ((bool)Interpret(condNode))
            {
               whileResult = Interpret(whileNode);
            }
            return whileResult;
        }

        [SICmdShortDescription("For loop with integer values")]
        [SICmdIndex("Programflow")]
        [SICmdLongDescription("Interpret the first child as bool b. Introduce new scope with new variable of name defined by attribute 'VariableName'. Initially set the loop variable to attribute 'Start' and then increase it by 1 for every loop until it reaches attribute 'End' ('End' is excluded). For every loop interpret all the children that have no role.")]
        [SICmdAttribute("VariableName", typeof(string), "Name of loop variable")]
        [SICmdArgument("Start", typeof(int), "Start value for the variable (default is 0)")]
        [SICmdArgument("End", typeof(int), "First value not included in the values of the loop (default int.MaxValue)")]
        public object InterpretFor(XmlNode node)
        {
            // The Start and End attributes give the defaults 0 and int.MaxValue; children with
            // role Start or End override them and are interpreted exactly once, before the loop.
            string varName = GetStringAttribute(node, "VariableName", null);
            int start = GetIntAttribute(node, "Start", 0);
            int end = GetIntAttribute(node, "End", int.MaxValue);
            List<XmlNode> forArgs = new List<XmlNode>();
            foreach(XmlNode child in node.ChildNodes)
            {
                string role = GetRoleAttribute(child);
                switch(role)
                {
                    case "Start":
                        {
                            object o = Interpret(child);
                            // Start and End children must yield a boxed int, as these are direct
                            // casts.
                            start = (int)o;
                            break;
                        }
                    case "End":
                        {
                            object o = Interpret(child);
                            end = (int)o;
                            break;
                        }
                    default:
                        {
                            // All other children are kept uninterpreted and run in order on every
                            // pass.
                            forArgs.Add(child);
                            break;
                        }
                }
            }
            // The loop scope's parent is the current scope, so the body sees enclosing variables
            // while the loop variable stays local and vanishes when the scope is popped.
            Scope forScope = new Scope(this.CurrentScope);
            try
            {
                this.PushNewScope(forScope);
                object lastResult = null;
                forScope.Create(varName, start);
                // End is exclusive: Start=0 and End=3 run passes with 0, 1 and 2 and return the
                // last child result of pass 2, while Start >= End runs nothing and returns null.
                // The variable is reassigned from i each pass, so body changes to it do not alter
                // the count.
                for (int i = start; i < end; i++)
                {
                    forScope.Assign(varName, i);
                    foreach (XmlNode child in forArgs)
                    {
                        lastResult = this.Interpret(child);
                    }
                }
                return lastResult;
            }
            finally
            {
                // Popping in finally restores the scope stack even when a body child throws.
                this.PopScope();
            }
        }

        #endregion

        #region Variables

        [SICmdIndex("Programflow", "Variable")]
        [SICmdLongDescription("The first child specifies the name v of the variable to be assigned. If no second child exist v is cleared. Otherwise v is set to the value the second child is interpreted to.")]
        [SICmdShortDescription("Assign value to variable")]
        public object InterpretAssign(XmlNode node)
        {
            IEnumerator e = node.ChildNodes.GetEnumerator();
            if (!e.MoveNext())
            {
                return null;
            }
            // The first child is interpreted to get the name, typically a String element, so names
            // can be computed at run time; a null name does nothing and returns null.
            object name = Interpret((XmlNode)e.Current);
            if (name == null)
            {
                return null;
            }
            if (e.MoveNext())
            {
                object op2 = Interpret((XmlNode)e.Current);
                // With a value child the name goes through AssignVariable and the value is
                // returned; with a single child the variable is removed instead.
                AssignVariable(name, op2);
                return op2;
            }
            else
            {
                UnAssignVariable(name);
                return null;
            }
        }

        [SICmdIndex("Programflow", "Variable")]
        [SICmdShortDescription("Create new variable in current scope")]
        [SICmdLongDescription("Create a new variable of name specified by attribute 'VariableName' and assign it the value of the second child. If no second child exist remove the variable from the current scope.")]
        [SICmdAttribute("VariableName", typeof(string), "Name of variable to create")]
        public object InterpretCreate(XmlNode node)
        {
            IEnumerator e = node.ChildNodes.GetEnumerator();
            // With a VariableName attribute the first child is the value; without it the first
            // child gives the name and the second the value. <Create
            // VariableName="x"><Int>1</Int></Create> and
            // <Create><String>x</String><Int>1</Int></Create> both create x = 1 in the current
            // scope.
            object name = GetStringAttribute(node, "VariableName", null);
            if (name == null)
            {
                if (!e.MoveNext())
                    return null;
                name = Interpret((XmlNode)e.Current);
            }
            if (name == null)
            {
                return null;
            }
            if (e.MoveNext())
            {
                object op2 = Interpret((XmlNode)e.Current);
                CreateVariable(name, op2);
                return op2;
            }
            else
            {
                // Without a value child the name is removed from the current scope through
                // UnAssignVariable, and null is returned.
                UnAssignVariable(name);
                return null;
            }
        }

        [SICmdLongDescription("Get the contents of the variable of name specified by attribute 'VariableName'.")]
        [SICmdShortDescription("Get contents of a variable")]
        [SICmdIndex("Programflow", "Variable")]
        [SICmdAttribute("VariableName", typeof(string), "Name of variable to create")]
        public object InterpretVariable(XmlNode node)
        {
            // The same name rule as Create applies: the attribute if present, otherwise the first
            // child's value, and a null name returns null.
            object name = GetStringAttribute(node, "VariableName", null);
            if(name == null)
            { 
                IEnumerator e = node.ChildNodes.GetEnumerator();
                if (!e.MoveNext())
                {
                    return null;
                }
                name = Interpret((XmlNode)e.Current);
            }
            if (name == null)
            {
                return null;
            }
            return VariableContents(name);
        }

        #endregion

        #region Lambdas

        [SICmdIndex("Programflow", "Variable")]
        [SICmdShortDescription("Functional let statement")]
        [SICmdLongDescription("The first child is the body of the statement. The remaining children specify variable values with their name attributed as attribute 'Name'. The command creates a new scope and evaluates all children starting with the second child. After a child has been evaluated a variable of the attribute 'Name' of the child is created. Then the body (the first child) is evaluated and the result of the evaluation is returned as the result of the command.")]
        public object InterpretLet(XmlNode node)
        {
            IEnumerator e = node.ChildNodes.GetEnumerator();
            if (!e.MoveNext())
            {
                return null;
            }
            // The binding scope's parent is the current scope, so the body sees both the bindings
            // and every enclosing variable.
            Scope letScope = new Scope(CurrentScope);
            XmlNode body = (XmlNode)e.Current;
            while(e.MoveNext())
            {
                XmlNode varBody = (XmlNode)e.Current;
                // Bindings are interpreted before letScope is pushed, so each sees the enclosing
                // scope but not earlier bindings of the same Let. <Let><Sum><Variable
                // VariableName="x"/><Int>1</Int></Sum><Int Name="x">2</Int></Let> gives 3; a
                // binding without Name is interpreted but binds nothing.
                object varValue = Interpret(varBody);
                XmlNode nameAttr = varBody.Attributes.GetNamedItem("Name");
                if(nameAttr != null)
                {
                    letScope.Create(nameAttr.InnerText, varValue);
                }
            }
            // Pushed directly so its parent stays the current scope, as the parameterless
            // PushNewScope would use the global scope; PopScope in finally removes it even when
            // the body throws.
            m_ScopeStack.Push(letScope);
            object res = null;
            try
            {
                res = Interpret(body);
            }
            finally
            {
                this.PopScope();
            }
            return res;
        }

        [SICmdLongDescription("The first child is interpreted as a functor f of type Functor<List<Object>, Object>. The remaining children are interpreted as arguments of f. f is called with all these arguments and the result returned by f is returned by the command.")]
        [SICmdIndex("Programflow")]
        [SICmdShortDescription("Evaluate a function call")]
        public object InterpretExpr(XmlNode node)
        {
            IEnumerator e = node.ChildNodes.GetEnumerator();
            if (!e.MoveNext())
            {
                return null;
            }
            XmlNode funBody = (XmlNode)e.Current;
            // The first child must yield a Functor<List<object>, object>, such as a Proc result;
            // anything else returns null and the argument children are then not interpreted.
            object fun = Interpret(funBody);
            Functor<List<object>, object> functor = fun as Functor<List<object>, object>;
            if(functor == null)
            {
                return null;
            }
            List<object> args = new List<object>();
            while(e.MoveNext())
            {
                // Arguments are interpreted in the caller's scope and in child order, all before
                // the call.
                args.Add(Interpret((XmlNode)e.Current));
            }
            return functor(args);
        }

        [SICmdShortDescription("Return VoidFunctor that evaluates all children in a new scope")]
        [SICmdLongDescription("Create and return a new VoidFunctor f that when executed first creates a new scope and then interprets all the children.")]
        public object InterpretVoidFunctor(XmlNode node)
        {
            // Nothing runs now: the returned delegate interprets the children each time it is
            // invoked, inside a fresh scope whose parent is the global scope, so variables of the
            // scope where VoidFunctor appeared are not visible; child results are discarded.
            VoidFunctor wrappedBody = () =>
                {
                    try
                    {
                        this.PushNewScope();
                        GetInterpretAllChildren(node);
                    }
                    finally
                    {
                        this.PopScope();
                    }
                };
            return wrappedBody;
        }

        [SICmdIndex("Programflow")]
        [SICmdShortDescription("Create a procedure")]
        [SICmdLongDescription("The first child is the body of the procedure. The remaining children specify the names of the arguments of the procedure. This command returns a Functor<List<Object>, Object> f that assigns to values passed in the list to variables of the specified names and the interprets the body. The result of this interpretation is returned.")]
        [SICmdReturn(typeof(Functor<List<object>, object>), "Functor that assigns the values in the passed list to the arguments and evaluates the body")]
        public object InterpretProc(XmlNode node)
        {
            // Zero children gives a functor that returns null for any argument list.
            Functor<List<object>, object> procRes = null;
            IEnumerator e = node.ChildNodes.GetEnumerator();
            if (!e.MoveNext())
            {
                procRes = (_) => null;
                return procRes;
            }
            XmlNode body = (XmlNode)e.Current;
            List<object> names = new List<object>();
            while (e.MoveNext())
            {
                // Parameter names are interpreted once, at definition time, typically from String
                // children.
                names.Add(Interpret((XmlNode)e.Current));
            }
            // The scope current at definition is captured, so each call sees variables of the
            // defining scope rather than those of the caller.
            Scope parentScope = CurrentScope;
            procRes = (args) =>
                {
                    return EvalBodyWithArgs(body, parentScope, names, args);
                };
            return procRes;
        }

        /// <summary>
        /// Binds names to arguments positionally in a new scope whose parent is parentScope, pushes
        /// it, interprets the body and pops it in finally. Missing arguments bind null and extra
        /// ones are ignored: names a, b with args [1] give a = 1, b = null, and args [1, 2, 3] give
        /// a = 1, b = 2.
        /// </summary>
        public object EvalBodyWithArgs(XmlNode node, Scope parentScope, List<object> names, List<object> args)
        {
            if(node == null)
            {
                return null;
            }
            Scope funScope = new Scope(parentScope);
            // args must not be null, since its enumerator is taken directly.
            IEnumerator<object> argsEnum = (IEnumerator<object>)args.GetEnumerator();
            bool hasArgs = argsEnum.MoveNext();
            int numArgs = 0;
            foreach (object n in names)
            {
                if (hasArgs)
                {
                    funScope.Create(n, argsEnum.Current);
                    hasArgs = argsEnum.MoveNext();
                    numArgs++;
                }
                else
                {
                    funScope.Create(n, null);
                }
            }
            PushNewScope(funScope);
            object res = null;
            try
            {
                res = Interpret(node);
            }
            finally
            {
                PopScope();
            }
            return res;
        }
       #endregion

        #region Debugging

        [SICmdShortDescription("Print the children to System.Diagnostics.Debug.Print()")]
        [SICmdLongDescription("Interpret every child and print it using System.Diagnostics.Debug.Print()")]
        [SICmdIndex("Debugging")]
        public object InterpretDebug(XmlNode node)
        {
            // Each child is interpreted for its effects; the values are discarded and null is
            // returned.
            foreach (XmlNode child in node.ChildNodes)
            {
                object o = Interpret(child);
            }
            return null;
        }

        [SICmdShortDescription("Break in debugger")]
        [SICmdLongDescription("Interpret all the child nodes. If none evaluates to false break in the debugger.")]
        [SICmdIndex("Debugging")]
        public object InterpretDebuggerBreak(XmlNode node)
        {
            foreach (XmlNode child in node.ChildNodes)
            {
                object o = Interpret(child);
                // A child yielding false cancels the break; a result that is not bool makes the
                // cast throw, which the empty catch absorbs, so such a child does not prevent the
                // break. No children breaks unconditionally.
                try
                {
                    bool b = (bool)o;
                    if (!b)
                    {
                        return null;
                    }
                }
                catch
                {
                }
            }
            System.Diagnostics.Debugger.Break();
            return null;
        }

        [SICmdShortDescription("Return debugger information")]
        [SICmdAttribute("IsAttached", typeof(bool), "If true return information if a debugger is attached")]
        [SICmdAttribute("IsLogging", typeof(bool), "If true return if process is logging")]
        [SICmdIndex("Debugging")]
        [SICmdAttribute("Launch", typeof(bool), "If true launch/attach debugger (default false)")]
        [SICmdAttribute("DefaultCategory", typeof(bool), "If true return DefaultCategory")]
        public object InterpretDebuggerInfo(XmlNode node)
        {
            // Attributes are checked in the order Launch, DefaultCategory, IsAttached, IsLogging,
            // and the first true one decides the result; none true gives null.
            if (GetBoolAttribute(node, "Launch", false))
            {
                if (!System.Diagnostics.Debugger.IsAttached)
                {
                    // Launch is called only when no debugger is attached; otherwise true is
                    // returned at once.
                    return System.Diagnostics.Debugger.Launch();
                }
                return true;
            }
            if (GetBoolAttribute(node, "DefaultCategory", false))
            {
                return System.Diagnostics.Debugger.DefaultCategory;
            }
            if (GetBoolAttribute(node, "IsAttached", false))
            {
                return System.Diagnostics.Debugger.IsAttached;
            }
            if (GetBoolAttribute(node, "IsLogging",false))
            {
                return System.Diagnostics.Debugger.IsLogging();
            }
            return null;
        }

        #endregion

        #region External calls

        [SICmdArgument("Command", typeof(string), "Name of command to execute")]
        [SICmdAttribute("Arguments", typeof(string), "String specifying arguments for the external command")]
        [SICmdMultiRole("Argument", typeof(string), "Additional argument for the external command")]
        [SICmdArgument("WorkingDirectory", typeof(string), "WorkingDirectory to start external command in")]
        [SICmdArgument("WaitForProcessMilliseconds", typeof(int), "Number of milliseconds before termininating the external command (to prevent hanging)")]
        [SICmdShortDescription("Execute an external command")]
        public object InterpretExecute(XmlNode node)
        {
            ISteerer localSteerer = null;
            string commandName = GetStringAttribute(node, "Command", null);
            // Arguments defaults to an empty string so that Argument children can be appended to
            // it.
            string arguments = GetStringAttribute(node, "Arguments", "");
            string workingDir = GetStringAttribute(node, "WorkingDirectory", null);
            int maxWait = GetIntAttribute(node, "WaitForProcessMilliseconds", -1);
            foreach (XmlNode child in node.ChildNodes)
            {
                object o = this.Interpret(child);
                string role = GetRoleAttribute(child);
                if(role != null)
                {
                    switch(role)
                    {
                        case "Command":
                            {
                                commandName = this.ConvertToString(o);
                                break;
                            }
                        case "Argument":
                            {
                                // Argument children are appended directly without a separator:
                                // Arguments="-v " and a child "file" give "-v file", while without
                                // the trailing space they give "-vfile".
                                arguments  += this.ConvertToString(o);
                                break;
                            }
                        case "WorkingDirectory":
                            {
                                workingDir = this.ConvertToString(o);
                                break;
                            }
                        case "Steerer":
                            {
                                localSteerer = o as ISteerer;
                                break;
                            }
                        case "WaitForProcessMilliseconds":
                            {
                                // This child must yield a boxed int, since it is a direct cast.
                                maxWait = (int)o;
                                break;
                            }
                    }
                }
            }
            if (localSteerer == null)
            {
                localSteerer = this.Steerer;
            }
            if (commandName == null)
            {
                localSteerer.Error("SimpleInterpreter_InterpretExecute= No command specified", node, arguments, workingDir);
                return null;
            }
            // Negative values, including the default -1, leave the steerer as it is; 0 or more is
            // passed with its name to ISteererServicePoint.CreateFromElements over the current
            // steerer, and the returned steerer is used from then on.
            if (maxWait >= 0)
            {
                localSteerer = ISteererServicePoint.CreateFromElements(localSteerer, "waitForProcessMilliseconds", maxWait);
            }
            if (workingDir != null)
            {
                // The working directory is passed the same way, as a DirectoryInfo layered on the
                // steerer built so far.
                localSteerer = ISteererServicePoint.CreateFromElements(localSteerer, "WorkingDirectory", new DirectoryInfo(workingDir));
            }
            // The command, argument string and layered steerer go to ProcessHelper, whose result
            // is returned as it is.
            return ProcessHelper.ExecuteCommand(localSteerer, commandName, arguments);
        }

        #endregion

        #region ISteerer

        [SICmdShortDescription("Query an ISteerer")]
        [SICmdReturn(typeof(object), "Result of query")]
        [SICmdArgument("Name", typeof(String), "Name of query to ISteerer instance")]
        [SICmdMultiArgument("Argument", typeof(object), "Argument to provide to query")]
        [SICmdRole("Steerer", typeof(ISteerer), "ISteerer instance to query (default ISteerer associated with SimpleInterpreter)")]
        public object EvalQuerySteerer1(XmlNode node)
        {
            ISteerer steerer = null;
            string name = GetStringAttribute(node, "Name", null);
            List<object> args = new List<object>();
            // An Argument attribute, when present, comes first in the query arguments, followed by
            // Argument children in child order.
            string arg = GetStringAttribute(node, "Argument", null);
            if (arg != null)
            {
                args.Add(arg);
            }
            foreach (XmlNode child in node.ChildNodes)
            {
                object o = this.Interpret(child);
                string role = GetRoleAttribute(child);
                if (role != null)
                {
                    switch (role)
                    {
                        case "Steerer":
                            {
                                steerer = o as ISteerer;
                                break;
                            }
                        case "Name":
                            {
                                name = this.ConvertToString(o);
                                break;
                            }
                        case "Argument":
                            {
                                args.Add(o);
                                break;
                            }
                    }
                }
            }
            if (steerer == null)
            {
                steerer = this.Steerer;
            }
            // A Steerer child selects the steerer to query, otherwise the interpreter's own one
            // answers; name may be null when neither attribute nor child supplied it.
            return steerer.Query(name, args.ToArray());
        }

        [SICmdShortDescription("Query an ISteerer")]
        [SICmdLongDescription("The command needs to have at least 2 children.  The first child must be an ISteerer, the second child a String representing the query. All additional children are interpreted as arguments to the query. The command returns the result of the query.")]
        public object EvalQuerySteerer(XmlNode node)
        {
            // Arguments are positional: index 0 is the steerer, index 1 the query name and the
            // rest the query arguments, so children InterpreterSteerer, String "x", Int 1 query
            // "x" with [1].
            object[] args = GetInterpretAllChildren(node);
            if (args.Length < 2)
            {
                this.Steerer.Error("SimpleInterpreter_EvalQuerySteerer= Need 2 children", node, args);
                return null;
            }
            ISteerer steerer = args[0] as ISteerer;
            if (steerer == null)
            {
                this.Steerer.Error("SimpleInterpreter_EvalQuerySteerer= Steerer is null", node);
                return null;
            }
            // The second value must already be a string, as the as cast does not convert other
            // types.
            string name = args[1] as string;
            if (name == null)
            {
                this.Steerer.Error("SimpleInterpreter_EvalQuerySteerer= No name to query", node);
                return null;
            }
            List<object> list = new List<object>();
            for (int i = 2; i < args.Length; i++)
            {
                list.Add(args[i]);
            }
            return steerer.QueryValue(name, list);
        }

        [SICmdReturn(typeof(ISteerer), "ISteerer associated with SimpleInterpreter")]
        [SICmdIndex("ISteerer", "SimpleInterpreter")]
        [SICmdShortDescription("Return ISteerer associated with interpreter")]
        [SICmdLongDescription("Every SimpleInterpreter has an associated ISteerer instance. Return this instance.")]
        [SICmdRole("NewSteerer", typeof(ISteerer), "ISteerer instance to set as ISteerer associated with SimpleInterpreter")]
        public object EvalInterpreterSteerer(XmlNode node)
        {
            ISteerer newSteerer = null;
            foreach(XmlNode child in node.ChildNodes)
            {
                object argVal = this.Interpret(child);
                string role = GetRoleAttribute(child);
                switch(role)
                {
                    case "NewSteerer":
                        {
                            newSteerer = argVal as ISteerer;
                            break;
                        }
                }
            }
            // A NewSteerer child that is not an ISteerer is ignored and the current steerer stays;
            // the result is the steerer in effect after any change.
            if(newSteerer != null)
            {
                this.Steerer = newSteerer;
            }
            return this.Steerer;
        }

        [SICmdShortDescription("Output information to steerer")]
        [SICmdLongDescription("An ISteerer supports writing information. Write information to an ISteerer instance.")]
        [SICmdArgument("Level", typeof(String), "Level of output (Error, Warning, Info, Trace) (default Info)")]
        [SICmdArgument("Name", typeof(String), "Name of output inforamtion")]
        [SICmdMultiRole("Argument", typeof(object), "Argument to pass to call")]
        [SICmdRole("Steerer", typeof(ISteerer), "ISteerer instance to write to (default is instance associated with interpreter)")]
        [SICmdRole("ParentSteerer", typeof(ISteerer), "Parent steerer to pass to call (default Steerer itself)")]
        [SICmdReturn(typeof(ISteerer), "ISteerer instance that was written to")]
        public object EvalOutputToSteerer(XmlNode node)
        {
            ISteerer localSteerer = null;
            ISteerer parentSteerer = null;
            // Level defaults to Info; Level and Name children override the attributes.
            string level = GetStringAttribute(node, "Level", "Info");
            string name = GetStringAttribute(node, "Name", null);
            List<object> args = new List<object>();
            foreach(XmlNode child in node.ChildNodes)
            {
                object childObj = this.Interpret(child);
                string role = GetRoleAttribute(child);
                if(role != null)
                {
                    switch(role)
                    {
                        case "Steerer":
                            {
                                localSteerer = childObj as ISteerer;
                                break;
                            }
                        case "ParentSteerer":
                            {
                                parentSteerer = childObj as ISteerer;
                                break;
                            }
                        case "Level":
                            {
                                level = this.ConvertToString(childObj);
                                break;
                            }
                        case "Name":
                            {
                                name = this.ConvertToString(childObj);
                                break;
                            }
                        case "Argument":
                            {
                                args.Add(childObj);
                                break;
                            }
                    }
                }
            }
            object[] argsAsArray = args.ToArray();
            if (localSteerer == null)
            {
                localSteerer = this.Steerer;
            }
            if (parentSteerer == null)
            {
                parentSteerer = localSteerer;
            }
            // Level names match case-sensitively; an unrecognised level writes nothing, but the
            // steerer is still returned.
            switch(level)
            {
                case "Error":
                    {
                        localSteerer.Error(name, argsAsArray);
                        break;
                    }
                case "Warning":
                    {
                        localSteerer.Warning(name, argsAsArray);
                        break;
                    }
                case "Info":
                    {
                        localSteerer.Info(name, argsAsArray);
                        break;
                    }
                case "Trace":
                    {
                        localSteerer.Trace(name, argsAsArray);
                        break;
                    }
            }
            return localSteerer;
        }

        #endregion

        #region Messages

        /// <summary>
        /// A MailAddress passes through unchanged; any other non-null value becomes an address from
        /// its trimmed ToString text, and a malformed text makes the MailAddress constructor throw.
        /// </summary>
        private MailAddress ObjectToMailAddress(object v)
        {
            if(v == null)
            {
                return new MailAddress("");
            }
            MailAddress addr = v as MailAddress;
            if(addr != null)
            {
                return addr;
            }
            return new MailAddress(v.ToString().Trim());
        }

        /// <summary>
        /// Adds recipients from a value: a MailAddress directly, an IEnumerable&lt;MailAddress&gt;
        /// element by element, a string through the collection's string overload, and other
        /// enumerables by recursing into each element; null adds nothing. An object[] holding a
        /// MailAddress and a List&lt;MailAddress&gt; adds all of them.
        /// </summary>
        private void AddToMailAddressCollection(MailAddressCollection clct, object v)
        {
            if(v == null)
            {
                return;
            }
            MailAddress addr = v as MailAddress;
            if(addr != null)
            {
                clct.Add(addr);
                return;
            }
            IEnumerable<MailAddress> ienaddr = v as IEnumerable<MailAddress>;
            if(ienaddr != null)
            {
                foreach(MailAddress ma in ienaddr)
                {
                    clct.Add(ma);
                }
                return;
            }
            string str = v as string;
            if(str != null)
            {
                clct.Add(str);
            }
            IEnumerable enm = v as IEnumerable;
            if(enm != null)
            {
                foreach(object o in enm)
                {
                    this.AddToMailAddressCollection(clct, o);
                }
            }
        }

        /// <summary>
        /// An SmtpClient passes through; any other value names the host through its ToString text,
        /// and null falls back to a fixed default host.
        /// </summary>
        private SmtpClient ObjectToSmtpClient(object v)
        {
            SmtpClient res = v as SmtpClient;
            if(res != null)
            {
                return res;
            }
            string str = "smtp.mailhost.example";
            if(v != null)
            {
                str = v.ToString();
            }
            return new SmtpClient(str);
        }

        [SICmdShortDescription("Create (and optionally send) an email")]
        [SICmdMultiRole("To", typeof(MailAddress), "Recipient of email")]
        [SICmdRole("CC", typeof(MailAddress), "")]
        [SICmdRole("Subject", typeof(String), "Subject of email")]
        [SICmdAttribute("MailImmediately", typeof(bool), "If true send email immediately (default true)")]
        [SICmdRole("MailMessage", typeof(MailMessage), "Message to mail")]
        [SICmdRole("From", typeof(MailAddress), "Sender of email (default username@mailhost.example")]
        [SICmdRole("SmtpClient", typeof(SmtpClient), "(default smtp.mailhost.example)")]
        [SICmdRole("Bcc", typeof(MailAddress), "")]
        [SICmdRole("ReplyTo", typeof(MailAddress), "")]
        [SICmdRole("Sender", typeof(MailAddress), "")]
        [SICmdRole("Body", typeof(String), "Body of email")]
        [SICmdRole("Attachment", typeof(Attachment), "")]
        [SICmdRole("Priority", typeof(MailPriority), "")]
        public object EvalMailMessage(XmlNode node)
        {
            // The sender is built from the current user name and the client uses a fixed default
            // host; children can replace both.
            MailMessage msg = new MailMessage();
            msg.From = new MailAddress(Environment.UserName + "@mailhost.example");
            SmtpClient client = new SmtpClient("smtp.mailhost.example");
            foreach (XmlNode child in node.ChildNodes)
            {
                object childObj = this.Interpret(child);
                string role = this.GetRoleAttribute(child);
                switch(role)
                {
                    case "MailMessage":
                        {
                            // A MailMessage child replaces the whole message, so From or
                            // recipients set by earlier children are discarded and only children
                            // after it modify the result.
                            msg = childObj as MailMessage;
                            break;
                        }
                    case "From":
                        {
                            msg.From = this.ObjectToMailAddress(childObj);
                            break;
                        }
                    case "To":
                        {
                            this.AddToMailAddressCollection(msg.To, childObj);
                            break;
                        }
                    case "CC":
                        {
                            this.AddToMailAddressCollection(msg.CC, childObj);
                            break;
                        }
                    case "Bcc":
                        {
                            this.AddToMailAddressCollection(msg.Bcc, childObj);
                            break;
                        }
                    case "ReplyTo":
                        {
                            msg.ReplyTo = this.ObjectToMailAddress(childObj);
                            break;
                        }
                    case "Sender":
                        {
                            msg.Sender = this.ObjectToMailAddress(childObj);
                            break;
                        }
                    case "Body":
                        {
                            msg.Body = childObj as string;
                            // IsBodyHtml is read from the Body child's own attribute, not from the
                            // MailMessage element, and defaults to plain text.
                            msg.IsBodyHtml = this.GetBoolAttribute(child, "IsBodyHtml", false);
                            break;
                        }
                    case "Attachment":
                        {
                            msg.Attachments.Add(childObj as Attachment);
                            break;
                        }
                    case "Priority":
                        {
                            // Priority is applied only for a value whose runtime type is exactly
                            // MailPriority; anything else is ignored.
                            if((childObj == null) || (childObj.GetType() != typeof(MailPriority)))
                            {
                                break;
                            }
                            msg.Priority = (MailPriority)childObj;
                            break;
                        }
                    case "Subject":
                        {
                            msg.Subject = childObj as string;
                            break;
                        }
                    case "SmtpClient":
                        {
                            client = this.ObjectToSmtpClient(childObj);
                            break;
                        }
                }
            }
            // Sending is on by default and synchronous through SmtpClient.Send; with
            // MailImmediately="false" the message is only built and returned, for example to pass
            // as a MailMessage role child later.
            if(this.GetBoolAttribute(node, "MailImmediately", true))
            {
                this.Steerer.Trace("SimpleInterpreter_EvalMailMessage= Mailing email", node, msg, client);
                client.Send(msg);
            }
            return msg;
        }

        #endregion

        #region Cleanup

        /// <summary>
        /// Dispose instance.
        /// </summary>
        public override void Dispose()
        {
            // After Dispose the handler table and scope stack are null, so this instance can no
            // longer interpret anything.
            base.Dispose();
            m_InterpreterFunctors = null;
            m_ScopeStack.Clear();
            m_ScopeStack = null;
        }

        #endregion Cleanup
    
        #region Attributes

        public bool GetBoolAttribute(XmlNode node, string attrName, bool defaultValue)
        {
            // Non-element nodes such as text nodes have no attribute collection, hence the null
            // check.
            if (node.Attributes == null)
            {
                return defaultValue;
            }
            XmlNode xnValue = node.Attributes[attrName];
            if (xnValue == null)
            {
                return defaultValue;
            }
            bool res;
            // A missing or unparsable value gives defaultValue, so "yes" or "1" yields the default
            // because TryParse accepts only true and false.
            bool valid = Boolean.TryParse(xnValue.InnerText, out res);
            if (!valid)
            {
                return defaultValue;
            }
            return res;
        }

        /// <summary>
        /// Returns whether the attribute exists and parses; v is false otherwise. node.Attributes
        /// must be non-null here.
        /// </summary>
        public bool HasBoolAttribute(XmlNode node, string attrName, out bool v)
        {
            v = false;
            XmlAttribute xa = node.Attributes[attrName];
            if (xa == null)
            {
                return false;
            }
            return Boolean.TryParse(xa.InnerText, out v);
        }

        public int GetIntAttribute(XmlNode node, string attrName, int defaultValue)
        {
            if (node.Attributes == null)
            {
                return defaultValue;
            }
            XmlNode xnValue = node.Attributes[attrName];
            if (xnValue == null)
            {
                return defaultValue;
            }
            int res;
            // int.TryParse uses the current culture; "12a" or a value beyond the Int32 range gives
            // defaultValue.
            bool valid = int.TryParse(xnValue.InnerText, out res);
            if (!valid)
            {
                return defaultValue;
            }
            return res;
        }

        public bool HasIntAttribute(XmlNode node, string attrName, out int v)
        {
            v = 0;
            XmlAttribute xa = node.Attributes[attrName];
            if (xa == null)
            {
                return false;
            }
            return Int32.TryParse(xa.InnerText, out v);
        }

        public float GetFloatAttribute(XmlNode node, string attrName, float defaultValue)
        {
            if (node.Attributes == null)
            {
                return defaultValue;
            }
            XmlNode xnValue = node.Attributes[attrName];
            if (xnValue == null)
            {
                return defaultValue;
            }
            float res;
            // Parsed with the en-US number format, so "1.5" reads as 1.5 whatever the current
            // culture is.
            bool valid = float.TryParse(xnValue.InnerText, System.Globalization.NumberStyles.Float, new System.Globalization.CultureInfo("en-US").NumberFormat, out res);
            if (!valid)
            {
                return defaultValue;
            }
            return res;
        }

        public bool HasFloatAttribute(XmlNode node, string attrName, out float v)
        {
            v = 0.0f;
            XmlAttribute xa = node.Attributes[attrName];
            if (xa == null)
            {
                return false;
            }
            // This uses float.TryParse with the current culture, unlike the fixed en-US format in
            // GetFloatAttribute.
            return float.TryParse(xa.InnerText, out v);
        }

        public string GetStringAttribute(XmlNode node, string attrName, string defaultValue)
        {
            string res = null;
            // Present attributes are returned even when their text is empty; only absent ones give
            // defaultValue.
            bool valid = HasAttribute(node, attrName, out res);
            if (valid)
            {
                return res;
            }
            return defaultValue;
        }

        /// <summary>
        /// v is the attribute's text when present and null when absent; node.Attributes must be
        /// non-null.
        /// </summary>
        public bool HasAttribute(XmlNode node, string attrName, out string v)
        {
            v = null;
            XmlAttribute xa = node.Attributes[attrName];
            if (xa == null)
            {
                return false;
            }
            v = xa.InnerText;
            return true;
        }

        public string GetNameAttribute(XmlNode node, string defaultValue)
        {
            XmlNode xn = node.Attributes["Name"];
            if (xn == null)
            {
                return defaultValue;
            }
            return xn.InnerText;
        }

        /// <summary>
        /// Handlers sort child values by this Role attribute; children without one get
        /// defaultValue.
        /// </summary>
        public string GetRoleAttribute(XmlNode node, string defaultValue)
        {
            return GetStringAttribute(node, "Role", defaultValue);
        }

        public string GetRoleAttribute(XmlNode node)
        {
            return GetRoleAttribute(node, null);
        }

        public string GetImplementationAttribute(XmlNode node)
        {
            // ConvertToFunctor compares this value against "Constant".
            return GetStringAttribute(node, "Implementation", null);
        }

        public string GetTypeAttribute(XmlNode node, string defaultValue)
        {
            XmlNode xn = node.Attributes["Type"];
            if (xn == null)
            {
                return defaultValue;
            }
            return xn.InnerText;
        }

        public IType GetITypeAttribute(XmlNode node, string attrName, IType defaultValue)
        {
            string tName = GetStringAttribute(node, attrName, null);
            if (tName != null)
            {
                // The type name is resolved by ITypeServicePoint; an absent attribute gives
                // defaultValue.
                return ITypeServicePoint.TypeForName(tName);
            }
            return defaultValue;
        }

        public EnumType GetEnumAttribute<EnumType>(XmlNode node, string attrName, EnumType defaultValue)
        {
            string vStr = GetStringAttribute(node, attrName, null);
            if (vStr == null)
            {
                return defaultValue;
            }
            // Enum.Parse is case-sensitive in this overload and throws ArgumentException for an
            // unknown name, so SearchOption="AllDirectories" parses while "alldirectories" throws.
            return (EnumType)Enum.Parse(typeof(EnumType), vStr);
        }

        public bool GetWithTopNodesAttribute(XmlNode node, bool defaultValue)
        {
            return GetBoolAttribute(node, "WithTopNodes", defaultValue);
        }

        #endregion Attributes

        #region Interpretation Utilities

        /// <summary>
        /// Returns a converter: null and strings map to defaultValue, a bool is XORed with invert,
        /// and any other value fails the cast and also maps to defaultValue. With invert true, true
        /// maps to false and 5 maps to defaultValue.
        /// </summary>
        public Functor<object, bool> MapToBoolFunctor(bool defaultValue, bool invert)
        {
            return (v) =>
                {
                    if ( (v == null) || (v is string) )
                    {
                        return defaultValue;
                    }
                    try
                    {
                        bool b = (bool)v;
                        b ^= invert;
                        return b;
                    }
                    catch
                    {
                    }
                    return defaultValue;
                };
        }

        private Functor<object, bool> MapToBoolFunctor(XmlNode node, bool defaultValue, bool invert)
        {
            // DefaultBoolValue and Invert attributes on the node override the passed values.
            return MapToBoolFunctor(GetBoolAttribute(node,"DefaultBoolValue", defaultValue), GetBoolAttribute(node, "Invert", invert));
        }

        /// <summary>
        /// Tries in order: the value already as IProperty; an ExtendedDictionary wrapped with the
        /// dictionary as getter and its Set as setter; then anything ConvertToIFunction accepts,
        /// wrapped by PropertyCreator.GenericProperty. Null otherwise.
        /// </summary>
        public IProperty<T, R> ConvertToIProperty<T, R>(XmlNode node, object obj)
        {
            IProperty<T, R> res = obj as IProperty<T, R>;
            if (res != null)
            {
                return res;
            }
            ExtendedDictionary<T, R> dict = obj as ExtendedDictionary<T, R>;
            if (dict != null)
            {
                SimpleProperty<T, R> sp = new SimpleProperty<T, R>();
                sp.GetterFunction = dict;
                sp.SetSetterFunction(dict.Set);
                return sp;
            }
            IFunction<T, R> f = ConvertToIFunction<T, R>(node, obj);
            if (f != null)
            {
                return PropertyCreator.GenericProperty<T, R>(f);
            }
            return null;
        }

        public IProperty<T, bool> ConvertToIPropertyToBool<T>(XmlNode node, object obj)
        {
            IProperty<T, bool> res = ConvertToIProperty<T, bool>(node, obj);
            if(res != null)
            {
                return res;
            }
            // Falls back to the bool-specific function conversion, which also honours
            // UseDefaultConversion.
            IFunction<T, bool> f = ConvertToIFunctionToBool<T>(node, obj);
            if(f != null)
            {
                return PropertyCreator.GenericProperty(f);
            }
            return null;
        }

        public IProperty<T, Bool3> ConvertToIPropertyToBool3<T>(XmlNode node, object obj)
        {
            IProperty<T, Bool3> p = ConvertToIProperty<T, Bool3>(node, obj);
            if(p != null)
            {
                return p;
            }
            IProperty<T, bool> p2 = ConvertToIPropertyToBool<T>(node, obj);
            if(p2 != null)
            {
                // Bool results become Bool3.True or Bool3.False, so this path yields no other
                // Bool3 value.
                Functor<bool, Bool3> toBool3 = (b) => b ? Bool3.True : Bool3.False;
                IProperty<T, Bool3> res = ConcatPropertyFunction<T, bool, Bool3>.Create(toBool3, p2);
                return res;
            }
            return null;
        }

        public IProperty<T, string> ConvertToIPropertyToString<T>(XmlNode node, object obj)
        {
            IProperty<T, string> res = ConvertToIProperty<T, string>(node, obj);
            if(res != null)
            {
                return res;
            }
            IProperty<T, object> p = ConvertToIProperty<T, object>(node, obj);
            if(p != null)
            {
                var toStringProp = new ConcatProperties<T, object, string>();
                toStringProp.SetInnerProperty(p);
                // Null values become an empty string and others their ToString text.
                toStringProp.SetOuterFunction((obj1) => obj1 == null ? "" : obj1.ToString());
                return toStringProp;
            }
            return null;
        }

        public IType ConvertToIType(XmlNode node, object obj)
        {
            IType ret = obj as IType;
            if (ret != null)
            {
                return ret;
            }
            // Non-IType values are treated as type names; null gives null.
            string typeName = this.ConvertToString(obj);
            if (typeName != null)
            {
                return ITypeServicePoint.TypeForName(typeName);
            }
            return null;
        }

        public IFunction<T, R> ConvertToIFunction<T, R>(XmlNode node, object obj)
        {
            IFunction<T, R> ret = obj as IFunction<T, R>;
            if (ret != null)
            {
                return ret;
            }
            IProperty<T, R> prop = obj as IProperty<T, R>;
            if (prop != null)
            {
                return prop.GetterFunction;
            }
            // tryFunction false stops ConvertToFunctor from calling back into this method, which
            // would otherwise recurse without end.
            Functor<T, R> f = ConvertToFunctor<T, R>(node, obj, false);
            if (f != null)
            {
                return new SimpleFunction<T, R>(f);
            }
            return null;
        }
            
        public IFunction<T, bool> ConvertToIFunctionToBool<T>(XmlNode node, object obj)
        {
            IFunction<T, bool> ret = obj as IFunction<T, bool>;
            if(ret != null)
            {
                return ret;
            }
            // tryFunction false keeps ConvertToFunctorToBool from calling back into this method.
            Functor<T, bool> f = ConvertToFunctorToBool<T>(node, obj, false);
            if(f != null)
            {
                return new SimpleFunction<T, bool>(f);
            }
            return null;
        }

        public Functor<T> ConvertToFunctor<T>(XmlNode node, object obj)
        {
            string impl = this.GetImplementationAttribute(node);
            // Implementation="Constant" or ConstantFunctor="true" makes a functor returning obj;
            // the cast to T happens once, here, so a wrong type throws now rather than at call
            // time.
            if (impl == "Constant")
            {
                T t = (T)obj;
                return () => t;
            }
            if (GetBoolAttribute(node, "ConstantFunctor",false))
            {
                T t = (T)obj;
                return () => t;
            }
            {
                Functor<T> f = obj as Functor<T>;
                if (f != null)
                {
                    return f;
                }
                Delegate d = obj as Delegate;
                if (d != null)
                {
                    // Another delegate is rebound to Functor<T> through its target and method; a
                    // method that does not fit makes CreateDelegate throw ArgumentException.
                    Functor<T> dFun = Delegate.CreateDelegate(typeof(Functor<T>), d.Target, d.Method) as Functor<T>;
                    if (dFun != null)
                    {
                        return dFun;
                    }
                }
            }
            return null;
        }

        public Functor<T, R> ConvertToFunctor<T, R>(XmlNode node, object obj)
        {
            return this.ConvertToFunctor<T, R>(node, obj, true);
        }

        /// <summary>
        /// Tries, in order: Constant implementation, Functor&lt;T, R&gt;, IDictionary&lt;T, R&gt;,
        /// non-generic IDictionary, IDictionary&lt;string, R&gt; keyed by ToString, rebinding
        /// another delegate, and finally, when tryFunction is true, an IFunction.
        /// </summary>
        public Functor<T, R> ConvertToFunctor<T, R>(XmlNode node, object obj, bool tryFunction)
        {
            string impl = this.GetImplementationAttribute(node);
            if (impl == "Constant")
            {
                R r = (R)obj;
                return (t) => r;
            }
            Functor<T, R> f = obj as Functor<T, R>;
            if (f != null)
            {
                return f;
            }
            {
                IDictionary<T, R> dict = obj as IDictionary<T, R>;
                if(dict != null)
                {
                    // Lookups use the dictionary's indexer, so for a Dictionary a missing key
                    // throws KeyNotFoundException at call time.
                    return (t) => dict[t];
                }
                IDictionary dict2 = obj as IDictionary;
                if(dict2 != null)
                {
                    // Each looked-up value is cast to R when the functor is called.
                    return (t) => (R)dict2[t];
                }
                IDictionary<string, R> dict3 = obj as IDictionary<string, R>;
                if(dict3 != null)
                {
                    // Keys are stringified: a dictionary {"1": "one"} with an int argument 1 looks
                    // up "1" and returns "one", and a missing key returns default(R).
                    Functor<T, R> dFun = (obj1) =>
                        {
                            string key = null;
                            if(obj1 != null)
                            {
                                key = obj1.ToString();
                            }
                            R val;
                            if(dict3.TryGetValue(key, out val))
                            {
                                return val;
                            }
                            return default(R);
                        };
                    return dFun;
                }
            }
            Delegate d = obj as Delegate;
            if (d != null)
            {
                // A delegate whose signature does not fit makes CreateDelegate throw; the empty
                // catch turns that into falling through to the next option.
                try
                {
                    Functor<T, R> dFun = Delegate.CreateDelegate(typeof(Functor<T, R>), d.Target, d.Method) as Functor<T, R>;
                    if (dFun != null)
                    {
                        return dFun;
                    }
                }
                catch
                {
                }
            }
            if (tryFunction)
            {
                IFunction<T, R> fun = ConvertToIFunction<T, R>(node, obj);
                if (fun != null)
                {
                    // ConvertToIFunction calls back here with tryFunction false, which ends the
                    // recursion.
                    return new Functor<T,R>(fun.Apply);
                }
            }
            return null;
        }

        public Functor<T, bool> ConvertToFunctorToBool<T>(XmlNode node, object obj)
        {
            return ConvertToFunctorToBool<T>(node, obj, true);
        }

        public Functor<T, bool> ConvertToFunctorToBool<T>(XmlNode node, object obj, bool tryFunction)
        {
            // This overload tries all conversions in ConvertToFunctor, including the IFunction
            // one.
            Functor<T, bool> f = ConvertToFunctor<T, bool>(node, obj);
            if(f != null)
            {
                return f;
            }
            if(tryFunction)
            {
                IFunction<T, bool> func = ConvertToIFunctionToBool<T>(node, obj);
                if(func != null)
                {
                    return func.Apply;
                }
                IProperty<T, bool> prop = ConvertToIPropertyToBool<T>(node, obj);
                if(prop != null)
                {
                    IFunction<T, bool> func2 = prop.GetterFunction;
                    if(func2 != null)
                    {
                        return func2.Apply;
                    }
                }
            }
            // As a last resort with UseDefaultConversion="true", any functor to object is composed
            // with MapToBoolFunctor, DefaultBoolValue defaulting to true and Invert to false; a
            // dictionary of strings then maps every lookup to true.
            bool defaultUse = this.GetBoolAttribute(node, "UseDefaultConversion", false);
            if(defaultUse)
            {
                Functor<T, object> toObject = this.ConvertToFunctor<T, object>(node, obj);
                if(toObject != null)
                {
                    bool defaultBoolValue = GetBoolAttribute(node, "DefaultBoolValue", true);
                    bool invert = GetBoolAttribute(node, "Invert", false);
                    Functor<object, bool> obj2Bool = this.MapToBoolFunctor(defaultBoolValue, invert);
                    return (v) => obj2Bool(toObject(v));
                }
            }
            return null;
        }

        public IForest<T> ConvertToIForest<T>(XmlNode node, object obj)
        {
            // Only an object already implementing IForest<T> is accepted; nothing is converted.
            IForest<T> res = obj as IForest<T>;
            if (res != null)
            {
                return res;
            }
            return null;
        }

        public IEnumerable<T> ConvertToIEnumerable<T>(XmlNode node, object obj)
        {
            // A plain as cast: a value not implementing IEnumerable<T> gives null.
            IEnumerable<T> res = obj as IEnumerable<T>;
            return res;
        }

        public bool ConvertToBool(object obj)
        {
            // Unboxing needs the exact type, so null or a non-bool value throws.
            return (bool)obj;
        }

        public int ConvertToInt(XmlNode node, object obj)
        {
            // A boxed long or string throws InvalidCastException; only a boxed int succeeds.
            return (int)obj;
        }

        public long ConvertToLong(XmlNode node, object obj)
        {
            // (long)(object)5 throws because the box holds an int; callers must supply matching
            // types, as with the float and double variants below.
            return (long)obj;
        }

        public float ConvertToFloat(XmlNode node, object obj)
        {
            return (float)obj;
        }

        public double ConvertToDouble(XmlNode node, object obj)
        {
            return (double)obj;
        }

        public string ConvertToString(object obj)
        {
            // Null stays null rather than becoming an empty string, so callers can tell a missing
            // value apart.
            if(obj == null)
            {
                return null;
            }
            return obj.ToString();
        }

        [Obsolete("Use ConvertToFile()")]
        public FileInfo ConverToFile(object obj)
        {
            // Forwards to ConvertToFile with identical results.
            return this.ConvertToFile(obj);
        }
        
        public FileInfo ConvertToFile(object obj)
        {
            if (obj == null)
            {
                return null;
            }
            FileInfo fInfo = obj as FileInfo;
            if (fInfo != null)
            {
                return fInfo;
            }
            // Any other value becomes a path from its ToString text; the file need not exist.
            fInfo = new FileInfo(obj.ToString());
            return fInfo;
        }

        public DirectoryInfo ConvertToDirectory(object obj)
        {
            if (obj == null)
            {
                return null;
            }
            DirectoryInfo info = obj as DirectoryInfo;
            if (info != null)
            {
                return info;
            }
            // Any other value becomes a directory path from its ToString text.
            info = new DirectoryInfo(obj.ToString());
            return info;
        }

        public bool ConvertToTimeSpan(XmlNode node, object obj, ref TimeSpan tS)
        {
            // obj must be non-null because GetType is called on it; when false is returned, tS
            // keeps its previous value.
            if (typeof(TimeSpan) == obj.GetType())
            {
                tS = (TimeSpan)obj;
                return true;
            }
            return false;
        }

        #endregion

        #region Exceptions

        /// <summary>
        /// Wraps a non-interpreter exception raised inside Interpret, recording the interpreter,
        /// the scope current when the failure was caught and the node call stack innermost first.
        /// Because it is named Exception, the bare name Exception inside SimpleInterpreter refers
        /// to this class, not System.Exception.
        /// </summary>
        public class Exception : System.Exception
        {
            private SimpleInterpreter simpleInterpreter;
            private Scope scope;
            private IList<XmlNode> callStack;

            public SimpleInterpreter SimpleInterpreter
            {
                get { return simpleInterpreter; }
            }

            public Scope Scope
            {
                get { return this.scope; }
            }

            public IList<XmlNode> CallStack
            {
                get { return callStack; }
            }

            internal Exception(System.Exception innerException, SimpleInterpreter sI, IList<XmlNode> callStack)
                : base("SimpleInterpreter exception", innerException)
            {
                simpleInterpreter = sI;
                // Captured at construction, in the innermost Interpret's catch, before the finally
                // blocks of enclosing For, Let or procedure calls pop their scopes, so this is the
                // scope in which the failure happened.
                scope = sI.CurrentScope;
                this.callStack = callStack;
            }
        }

        #endregion Exceptions
    }
}
