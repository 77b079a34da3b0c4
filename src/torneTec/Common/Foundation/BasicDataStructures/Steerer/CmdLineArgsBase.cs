/*
 * Declares command-line options for a tool and turns arguments into an ISteerer. Each Add* method
 * registers the option's name, description and converter with the CmdLineArgsInterpreter and
 * records its default, either as a fixed value or as a functor. ParseCmdLineArguments layers the
 * functor defaults, the fixed defaults, an optional per-command XML file and the parsed arguments
 * onto the given steerer. When the help flag is set, it prints help instead. Add* calls must come
 * before parsing, since parsing reads the recorded lists.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;

using torneTec.Common.Foundation.BasicDataStructureInterfaces;


namespace torneTec.Common.Foundation.BasicDataStructures.Steerer
{
    public class CmdLineArgsBase
    {
        private CmdLineArgsInterpreter m_CLI;
        /// <summary>
        /// A flat list alternating name and value. AddOptionalIntArgument("n", desc, 5) appends "n"
        /// then 5, so names sit at even indices and each value at the next odd index.
        /// </summary>
        private List<object> m_ValueList;
        /// <summary>
        /// Uses the same name/value pairing as m_ValueList, but each value is a functor that
        /// supplies the default.
        /// </summary>
        private List<object> m_FunctorList;

        private string m_CmdName;
        public CmdLineArgsInterpreter CmdLineArgsInterpreter
        {
            get
            {
                return m_CLI;
            }
        }
        public CmdLineArgsBase(ISteerer steerer, string cmdName, string cmdVersion, string cmdDesc)
            : this(steerer, cmdName, cmdVersion, cmdDesc, new CmdLineArgsInterpreter())
        {
        }

        public CmdLineArgsBase(ISteerer steerer, string cmdName, string cmdVersion, string cmdDesc, CmdLineArgsInterpreter cLI)
        {
            m_CmdName = cmdName;
            m_ValueList = new List<object>();
            m_FunctorList = new List<object>();
            m_CLI = cLI;

            m_CLI.CommandDescription = cmdName + " " + cmdVersion + ": " + cmdDesc;
            // Every command gets a help switch, registered with the checked value true and
            // recorded with the default false.
            AddSimpleOptionalArgument("help", "Help for this command", true, false);

        }
        /// <summary>
        /// Records a default without registering any option with the interpreter.
        /// </summary>
        public void SetDefaultValue(string name, object value)
        {
            m_ValueList.Add(name);
            m_ValueList.Add(value);
        }
        public void SetDefaultFunctor(string name, Functor<ISteerer, string, ICollection, object> f)
        {
            m_FunctorList.Add(name);
            m_FunctorList.Add(f);
        }

        /// <summary>
        /// Each stage wraps the result of the previous one: functor defaults, fixed defaults, then
        /// the file "&lt;cmdName&gt;.CmdLineArgs.xml" when a name was given, then args. A null
        /// result means help was shown, because ShowHelp returns null.
        /// </summary>
        public ISteerer ParseCmdLineArguments(ISteerer steerer, string[] args)
        {
            ISteerer result = steerer;
            result = ISteererServicePoint.CreateFromNamedFunctors1(result, m_FunctorList);
            result = ISteererServicePoint.CreateFromElements1(result, m_ValueList);
            if (m_CmdName != null)
                result = CmdLineArgsInterpreter.ParseCmdLineFile(result, m_CmdName + ".CmdLineArgs.xml");

            ISteerer ff = m_CLI.Parse(result, args);

            // The cast relies on help resolving to a bool; the default false recorded in the
            // constructor is among the fixed defaults.
            if ((bool)ff.Query("help"))
                return ShowHelp(ff);
            return ff;
        }
        public void AddSimpleOptionalArgument(string name, string desc, object checkedValue, object defaultValue)
        {
            m_CLI.AddSimpleOptionalArgument(name, checkedValue, desc);
            m_ValueList.Add(name);
            m_ValueList.Add(defaultValue);
        }

        public void AddOptionalBoolArgument(string name, string desc, bool defaultValue)
        {
            m_CLI.AddOptionalArgument(name, m_CLI.ToBool, desc);
            m_ValueList.Add(name);
            m_ValueList.Add(defaultValue);

        }

        /// <summary>
        /// The variants ending in 1 register the same option but supply its default through a
        /// functor in m_FunctorList instead of a fixed value.
        /// </summary>
        public void AddOptionalBoolArgument1(string name, string desc, Functor<ISteerer, string, ICollection, object> f)
        {
            m_CLI.AddOptionalArgument(name, m_CLI.ToBool, desc);
            m_FunctorList.Add(name);
            m_FunctorList.Add(f);
        }
        public void AddOptionalStringArgument(string name, string desc, string defaultValue)
        {
            m_CLI.AddOptionalArgument(name, null, desc);
            m_ValueList.Add(name);
            m_ValueList.Add(defaultValue);
        }
        public void AddOptionalStringArgument1(string name, string desc, Functor<ISteerer, string, ICollection, object> f)
        {
            m_CLI.AddOptionalArgument(name, null, desc);
            m_FunctorList.Add(name);
            m_FunctorList.Add(f);
        }

        public void AddOptionalIntArgument(string name, string desc, int defaultValue)
        {
            m_CLI.AddOptionalArgument(name, m_CLI.ToInt, desc);
            m_ValueList.Add(name);
            m_ValueList.Add(defaultValue);
        }
        public void AddOptionalIntArgument1(string name, string desc, Functor<ISteerer, string, ICollection, object> f)
        {
            m_CLI.AddOptionalArgument(name, m_CLI.ToInt, desc);
            m_FunctorList.Add(name);
            m_FunctorList.Add(f);
        }

        public void AddOptionalDirectoryArgument(string name, string desc, System.IO.DirectoryInfo defaultValue)
        {
            m_CLI.AddOptionalArgument(name, m_CLI.ToDirectoryInfo, desc);
            m_ValueList.Add(name);
            m_ValueList.Add(defaultValue);
        }
        public void AddOptionalDirectoryArgument1(string name, string desc, Functor<ISteerer, string, ICollection, object> f)
        {
            m_CLI.AddOptionalArgument(name, m_CLI.ToDirectoryInfo, desc);
            m_FunctorList.Add(name);
            m_FunctorList.Add(f);
        }

        public void AddOptionalExistingDirectoryArgument(string name, string desc, System.IO.DirectoryInfo defaultValue)
        {
            m_CLI.AddOptionalArgument(name, m_CLI.ToExistingDirectoryInfo, desc);
            m_ValueList.Add(name);
            m_ValueList.Add(defaultValue);
        }
        public void AddOptionalExistingDirectoryArgument1(string name, string desc, Functor<ISteerer, string, ICollection, object> f)
        {
            m_CLI.AddOptionalArgument(name, m_CLI.ToExistingDirectoryInfo, desc);
            m_FunctorList.Add(name);
            m_FunctorList.Add(f);
        }

        public void AddOptionalFileArgument(string name, string desc, System.IO.FileInfo defaultValue)
        {
            m_CLI.AddOptionalArgument(name, m_CLI.ToFileInfo, desc);
            m_ValueList.Add(name);
            m_ValueList.Add(defaultValue);
        }
        public void AddOptionalFileArgument1(string name, string desc, Functor<ISteerer, string, ICollection, object> f)
        {
            m_CLI.AddOptionalArgument(name, m_CLI.ToFileInfo, desc);
            m_FunctorList.Add(name);
            m_FunctorList.Add(f);
        }


        public void AddOptionalExistingFileArgument(string name, string desc, System.IO.FileInfo defaultValue)
        {
            m_CLI.AddOptionalArgument(name, m_CLI.ToExistingFileInfo, desc);
            m_ValueList.Add(name);
            m_ValueList.Add(defaultValue);
        }

        public void AddOptionalExistingFileArgument1(string name, string desc, Functor<ISteerer, string, ICollection, object> f)
        {
            m_CLI.AddOptionalArgument(name, m_CLI.ToExistingFileInfo, desc);
            m_FunctorList.Add(name);
            m_FunctorList.Add(f);
        }

        /// <summary>
        /// Prints the interpreter's help text for the steerer, pauses if the pause settings ask for
        /// it, and returns null.
        /// </summary>
        public virtual ISteerer ShowHelp(ISteerer steerer)
        {
            Console.WriteLine(m_CLI.CommandHelp(steerer));
            PauseAtEnd(steerer);
            return null;
        }

        /// <summary>
        /// Starts at false. A "dontPause" entry, if present, sets the opposite of its value, and a
        /// "pause" entry, if present, overrides that. With dontPause false and no pause entry the
        /// result is true; with pause false the result is false whatever dontPause says.
        /// </summary>
        public virtual bool IsDoPause(ISteerer steerer)
        {
            bool result = false;

            object qQ = steerer.Query("dontPause");
            if (qQ != null)
                result = !(bool)qQ;

            qQ = steerer.Query("pause");
            if (qQ != null)
                result = (bool)qQ;
            return result;
        }

        /// <summary>
        /// Console.Read blocks until input arrives, which for a console is when RETURN is pressed.
        /// </summary>
        public virtual void PauseAtEnd(ISteerer steerer)
        {
            if (IsDoPause(steerer))
            {
                Console.WriteLine("Press RETURN to terminate");
                Console.Read();
            }
        }
    }
}
