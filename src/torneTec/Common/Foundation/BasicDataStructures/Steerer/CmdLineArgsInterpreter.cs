/*
 * Turns command-line tokens and steering files into ISteerer values. Options are registered by
 * name with AddSimpleOptionalArgument, AddOptionalArgument or AddCumulativeArgument, which all
 * fill one shared name-to-description table. The instance Parse walks the tokens against that
 * table and returns a steerer that answers queries for the options it collected. The static Parse
 * overloads instead read a file or stream through SimpleInterpreter and merge the result with an
 * existing steerer. The To* converters are shaped to serve as creator functors that turn an
 * option's raw text into typed values, and CommandHelp and CommandParameters print the registered
 * options from the same table.
 */
using System.Collections.Generic;
using System.IO;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Containers;
using torneTec.Common.Foundation.BasicDataStructures.SimpleInterpreter;
using torneTec.Common.Foundation.FundamentalTypes;

namespace torneTec.Common.Foundation.BasicDataStructures.Steerer
{
    public class CmdLineArgsInterpreter
    {
        /// <summary>
        /// Each scalar converter parses obj.ToString(), so a null obj or text the target type
        /// cannot parse ends in an exception rather than a default value; int, float and double
        /// parsing follow the current culture.
        /// </summary>
        public object ToBool(object obj)
        {
            return bool.Parse(obj.ToString());
        }

        public object ToInt(object obj)
        {
            return int.Parse(obj.ToString());
        }

        public object ToFloat(object obj)
        {
            return float.Parse(obj.ToString());
        }

        public object ToDouble(object obj)
        {
            return double.Parse(obj.ToString());
        }

        /// <summary>
        /// Virtual so a subclass can resolve names differently; the base version checks nothing on
        /// disk and maps null or empty text to null rather than to a FileInfo for "".
        /// </summary>
        public virtual FileInfo FindFile(object obj)
        {
            if (obj == null)
            {
                return null;
            }
            string fn = obj.ToString();
            if (fn == null || fn == "")
            {
                return null;
            }
            return new FileInfo(fn);
        }

        public FileInfo ToFileInfo(object obj)
        {
            return FindFile(obj);
        }

        /// <summary>
        /// Goes through FindFile, including any override, then requires the file to exist and
        /// throws with its full path otherwise.
        /// </summary>
        public FileInfo ToExistingFileInfo(object obj)
        {
            FileInfo fI = FindFile(obj);
            if (!fI.Exists)
            {
                throw new System.Exception("File '" + fI.FullName + "' does not exist");
            }
            return fI;
        }

        /// <summary>
        /// Both directory converters return this for null or empty input; it is null here and can
        /// be overridden to supply a substitute directory.
        /// </summary>
        public virtual DirectoryInfo InvalidDirectoryInfo()
        {
            return null;
        }

        public DirectoryInfo ToDirectoryInfo(object obj)
        {
            if (obj == null)
            {
                return this.InvalidDirectoryInfo();
            }
            string dN = obj.ToString();
            if (dN == null || dN=="")
            {
                return InvalidDirectoryInfo();
            }
            return new DirectoryInfo(dN);
        }

        /// <summary>
        /// Same null and empty handling as ToDirectoryInfo, but a named directory that does not
        /// exist throws instead of being returned.
        /// </summary>
        public DirectoryInfo ToExistingDirectoryInfo(object obj)
        {
            if (obj == null)
            {
                return this.InvalidDirectoryInfo();
            }
            string dN = obj.ToString();
            if (dN == null || dN == "")
            {
                return InvalidDirectoryInfo();
            }
            DirectoryInfo dI = new DirectoryInfo(dN);
            if (!dI.Exists)
            {
                throw new System.Exception("Directory '" + dI.FullName + "' does not exist");
            }
            return dI;
        }

        /// <summary>
        /// A lone space yields null and an empty string an empty list; otherwise the text is split
        /// on each single space and empty entries are kept, so "a  b" gives "a", "", "b".
        /// </summary>
        public object ToStringList(object obj)
        {
            if (obj == null)
            {
                return null;
            }
            string str = obj.ToString();
            if (str == " ")
            {
                return null;
            }
            List<string> result = new List<string>();
            if (str == "")
            {
                return result;
            }
            string[] splitted = str.Split(new char[] { ' ' });
            foreach (string s in splitted)
            {
                result.Add(s);
            }
            return result;
        }

        /// <summary>
        /// Same null and single-space handling as ToStringList, but every space-separated piece
        /// must parse as an int: "1 2" gives [1, 2], while doubled spaces leave an empty piece and
        /// int.Parse throws.
        /// </summary>
        public object ToIntList(object obj)
        {
            if (obj == null)
            {
                return null;
            }
            string str = obj.ToString();
            if (str == " ")
            {
                return null;
            }
            string[] splitted = str.Split(new char[] { ' ' });
            List<int> result = new List<int>();
            foreach (string s in splitted)
            {
                result.Add(int.Parse(s));
            }
            return result;
        }

        /// <summary>
        /// As ToIntList, with float.Parse on each piece.
        /// </summary>
        public object ToFloatList(object obj)
        {
            if (obj == null)
            {
                return null;
            }
            string str = obj.ToString();
            if (str == " ")
            {
                return null;
            }
            string[] splitted = str.Split(new char[] { ' ' });
            List<float> result = new List<float>();
            foreach (string s in splitted)
            {
                result.Add(float.Parse(s));
            }
            return result;
        }

        /// <summary>
        /// Optional formatter for ObjectToString; when set it receives every value, null included,
        /// and fully replaces the default formatting.
        /// </summary>
        Functor<ISteerer, object, string> m_ObjectToStringFunctor = null;
        public Functor<ISteerer, object, string> ObjectToStringFunctor
        {
            get { return m_ObjectToStringFunctor; }
            set { m_ObjectToStringFunctor = value; }
        }

        public string ObjectToString(ISteerer steerer, object obj)
        {
            Functor<ISteerer, object, string> toString = this.ObjectToStringFunctor;
            if (toString != null)
            {
                return toString(steerer, obj);
            }
            // Without a formatter, a null value prints as an empty string.
            if (obj == null)
            {
                return "";
            }
            return obj.ToString();
        }

        /// <summary>
        /// One registered option. HasAutomaticValue marks a flag that takes no value token;
        /// otherwise Creator converts the following token, and a non-null
        /// CumulativeCreateListFunctor makes repeated uses collect into one list.
        /// </summary>
        private class ArgumentDescription
        {
            public bool HasAutomaticValue;
            public object AutomaticValue;
            public Functor<object, System.Collections.IList> CumulativeCreateListFunctor;
            public Functor<string, object> Creator;
            public string Description;
        }

        /// <summary>
        /// Built without a default function, so looking up an unregistered name yields null; Parse
        /// relies on this to reject unknown options.
        /// </summary>
        ExtendedDictionary<string, ArgumentDescription> m_ArgDescs;

        public CmdLineArgsInterpreter()
        {
            m_ArgDescs = new ExtendedDictionary<string, ArgumentDescription>();
        }

        /// <summary>
        /// Registers a flag whose mere presence stores automaticValue. Registering a name again
        /// replaces its earlier description, whatever kind it was.
        /// </summary>
        public void AddSimpleOptionalArgument(string name, object automaticValue, string desc)
        {
            ArgumentDescription dC = new ArgumentDescription();
            dC.HasAutomaticValue = true;
            dC.AutomaticValue = automaticValue;
            dC.Description = desc;
            m_ArgDescs[name] = dC;
        }

        /// <summary>
        /// A null creator stores the raw value text unchanged.
        /// </summary>
        public void AddOptionalArgument(string name, Functor<string, object> creator, string desc)
        {
            if (creator == null)
            {
                creator = (string v) => v;
            }
            ArgumentDescription dC = new ArgumentDescription();
            dC.Creator = creator;
            dC.Description = desc;
            m_ArgDescs[name] = dC;
        }

        public void AddCumulativeArgument(string name, Functor<string, object> creator, string desc)
        {
            if (creator == null)
            {
                creator = (string v) => v;
            }
            ArgumentDescription dC = new ArgumentDescription();
            // Reuses the list the steerer already holds for this name, so command-line values are
            // appended to it; any other prior value, null included, starts a new empty list.
            dC.CumulativeCreateListFunctor = (obj) =>
            {
                System.Collections.IList l = obj as System.Collections.IList;
                if (l != null)
                {
                    return l;
                }
                else
                {
                    return new List<object>();
                }
            };
            dC.Creator = creator;
            dC.Description = desc;
            m_ArgDescs[name] = dC;
        }

        public static ISteerer Parse(ISteerer steerer, string fileName)
        {
            FileInfo fI = new FileInfo(fileName);
            return Parse(steerer, fI);
        }

        /// <summary>
        /// A missing file is not an error: the given steerer comes back unchanged.
        /// </summary>
        public static ISteerer Parse(ISteerer steerer, FileInfo fI)
        {
            if (!fI.Exists)
            {
                return steerer;
            }
            Stream strm = fI.OpenRead();
            ISteerer r = Parse(steerer, strm);
            strm.Close();
            return r;
        }

        public static ISteerer Parse(ISteerer steerer, Stream stream)
        {
            SimpleInterpreter.SimpleInterpreter inp = new SimpleInterpreter.SimpleInterpreter();
            // A result that is not an ISteerer falls back to the given steerer; when both exist
            // they are merged through CombineSteerers.
            ISteerer newOne = inp.Interpret(stream) as ISteerer;
            if (newOne == null)
            {
                newOne = steerer;
            }
            else if (steerer != null)
            {
                newOne = ISteererServicePoint.CombineSteerers(steerer, newOne, steerer);
            }
            return newOne;
        }

        /// <summary>
        /// Searches only the application's base directory, with name used as a GetFiles search
        /// pattern; the file is parsed only when exactly one entry matches, otherwise the steerer
        /// is returned unchanged.
        /// </summary>
        public static ISteerer ParseCmdLineFile(ISteerer steerer, string name)
        {
            DirectoryInfo appDir = new DirectoryInfo(System.AppDomain.CurrentDomain.BaseDirectory);
            FileInfo[] ffs = appDir.GetFiles(name);
            if (ffs.Length == 1)
            {
                steerer = Parse(steerer, ffs[0]);
            }
            return steerer;
        }

        public ISteerer Parse(ISteerer steerer, IEnumerable<string> eN)
        {
            ExtendedDictionary<string, object> outArgs = new ExtendedDictionary<string, object>();
            // Every cumulative option gets its list before any token is read, so cumulative names
            // are always answered; Query is called on steerer here, so it must be non-null
            // whenever such options are registered.
            foreach (string name in m_ArgDescs.Keys)
            {
                CmdLineArgsInterpreter.ArgumentDescription arg = m_ArgDescs[name];
                if (arg.CumulativeCreateListFunctor != null)
                {
                    outArgs[name] = arg.CumulativeCreateListFunctor(steerer.Query(name));
                }
            }
            IEnumerator<string> e = eN.GetEnumerator();
            while (e.MoveNext())
            {
                string part = e.Current;
                // Option tokens may start with - or /, so "/out" and "-out" name the same option;
                // an empty token fails at part[0].
                if (part[0] != '-' && part[0] != '/')
                {
                    throw new System.Exception(part + " should start with - or /");
                }
                string m = part.Substring(1);
                // Unregistered names come back as null from m_ArgDescs.
                CmdLineArgsInterpreter.ArgumentDescription arg = m_ArgDescs[m];
                if (arg == null)
                {
                    throw new System.Exception(part + " is not supported");
                }
                if (arg.HasAutomaticValue)
                {
                    outArgs[m] = arg.AutomaticValue;
                }
                else
                {
                    // Non-flag options consume the next token as their value. Example: with flag
                    // v, optional out and cumulative inc, "-v -out a.txt -inc x -inc y" stores v's
                    // automatic value, sets out to "a.txt" and appends "x" then "y" to inc's list.
                    if (!e.MoveNext())
                    {
                        throw new System.Exception("Option " + part + " requires a value");
                    }
                    if (arg.CumulativeCreateListFunctor != null)
                    {
                        System.Collections.IList newList = (System.Collections.IList)outArgs[m];
                        newList.Add(arg.Creator(e.Current));
                    }
                    else
                    { 
                        // A repeated non-cumulative option keeps only its last value.
                        outArgs[m] = arg.Creator(e.Current);
                    }
                }
            }
            return ISteererServicePoint.CreateFromComplexFunctors(steerer, (ISteerer baseSteerer, string name, System.Collections.ICollection args) =>
            {
                // ContainsKey separates names never given from names stored with a null value,
                // since Apply yields null in both cases; absent names give null and present values
                // come back wrapped in a one-element NTuple.
                if (!outArgs.ContainsKey(name))
                {
                    return null;
                }
                object var = outArgs.Apply(name);
                return NTuple<object>.Create(var);
            });
        }

        /// <summary>
        /// Describes a command
        /// </summary>
        public string CommandDescription;

        /// <summary>
        /// Return a string describing this command and additionally which arguments the interpreter recognizes, 
        /// all simple options are included
        /// </summary>
        public string CommandHelp(ISteerer values)
        {
            // Lists every option, flags included, indented by two spaces below the description.
            string h = CommandDescription + "\n";
            string m = CommandParameters(values, "  ", true);
            if (m != null && m!="")
            {
                h += m;
            }
            return h;
        }

        public string CommandParameters(ISteerer values, string indent)
        {
            return CommandParameters(values, indent, false);
        }

        /// <summary>
        /// Options with a non-null AutomaticValue print without a value; unless allSimpleOptionals
        /// is set, such a flag is listed only when the queried value is that very object, since !=
        /// on object compares references. Every other option shows its current value formatted by
        /// ObjectToString.
        /// </summary>
        public string CommandParameters(ISteerer values, string indent, bool allSimpleOptionals)
        {
            string result = "";
            foreach (string par in m_ArgDescs.Keys)
            {
                string l = indent;
                if (m_ArgDescs[par].AutomaticValue != null)
                {
                    if (!allSimpleOptionals && values.Query(par) != m_ArgDescs[par].AutomaticValue)
                    {
                        continue;
                    }
                    l += "-" + par + "    " + m_ArgDescs[par].Description;
                }
                else
                {
                    l += "-" + par + " (" + ObjectToString(values, values.Query(par)) + ")   " + m_ArgDescs[par].Description;
                }
                result += l + "\n";
            }
            return result;
        }
    }
}
