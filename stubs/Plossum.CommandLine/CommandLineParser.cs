// Stand-in for the Plossum.CommandLine library (not served): parses arguments into the members of an
// object whose class carries CommandLineManagerAttribute, collects the errors and builds the usage table.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Plossum.CommandLine
{
    /// <summary>The errors of one parse; ToString gives one error a line.</summary>
    public class ErrorInfoCollection : Collection<string>
    {
        public override string ToString()
        {
            return string.Join(Environment.NewLine, this);
        }
    }

    /// <summary>One option: its attribute, the member it sets and how often it was given.</summary>
    internal class Option
    {
        internal CommandLineOptionAttribute Attribute;
        internal MemberInfo Member;
        internal Type ValueType;
        internal string[] Names;
        internal int Count;

        internal bool IsSwitch { get { return ValueType == typeof(bool); } }

        internal void Set(object target, object value)
        {
            PropertyInfo property = Member as PropertyInfo;
            if (property != null)
                property.SetValue(target, value, null);
            else
                ((MethodInfo)Member).Invoke(target, new object[] { value });
        }
    }

    public class CommandLineParser
    {
        private readonly object m_Target;
        private readonly CommandLineManagerAttribute m_Manager;
        private readonly List<Option> m_Options = new List<Option>();

        public CommandLineParser(object target)
        {
            m_Target = target;
            Type type = target.GetType();
            m_Manager = (CommandLineManagerAttribute)Attribute.GetCustomAttribute(type, typeof(CommandLineManagerAttribute))
                        ?? new CommandLineManagerAttribute();
            Groups = type.GetCustomAttributes(typeof(CommandLineOptionGroupAttribute), false).Cast<CommandLineOptionGroupAttribute>().ToList();

            foreach (MemberInfo member in type.GetMembers(BindingFlags.Public | BindingFlags.Instance))
            {
                CommandLineOptionAttribute attribute = (CommandLineOptionAttribute)Attribute.GetCustomAttribute(member, typeof(CommandLineOptionAttribute));
                if (attribute == null)
                    continue;
                Option option = new Option { Attribute = attribute, Member = member };
                PropertyInfo property = member as PropertyInfo;
                option.ValueType = property != null ? property.PropertyType : ((MethodInfo)member).GetParameters().Single().ParameterType;
                option.Names = new[] { attribute.Name ?? member.Name }.Concat(SplitList(attribute.Aliases)).ToArray();
                m_Options.Add(option);
            }
            m_Options.Sort((a, b) => string.Compare(a.Names[0], b.Names[0], StringComparison.OrdinalIgnoreCase));

            Errors = new ErrorInfoCollection();
            UsageInfo = new UsageInfo(this);
        }

        public ErrorInfoCollection Errors { get; private set; }

        public bool HasErrors { get { return Errors.Count > 0; } }

        public UsageInfo UsageInfo { get; private set; }

        internal List<CommandLineOptionGroupAttribute> Groups { get; private set; }

        internal IEnumerable<Option> Options { get { return m_Options; } }

        internal bool IsEnabled(OptionStyles styles)
        {
            return (m_Manager.EnabledOptionStyles & styles) != 0;
        }

        /// <summary>
        /// Parses the arguments as one command line: quotes group words and are dropped, so an argument
        /// that was wrapped in quotes stays one value.
        /// </summary>
        public void Parse(string[] args, bool containsExecutable)
        {
            Errors.Clear();
            foreach (Option option in m_Options)
                option.Count = 0;

            ParseTokens(SplitCommandLine(string.Join(" ", args.Skip(containsExecutable ? 1 : 0))));

            foreach (Option option in m_Options.Where(o => o.Count > 0))
            {
                foreach (string prohibited in SplitList(option.Attribute.Prohibits))
                {
                    Option other = Find(prohibited);
                    if (other != null && other.Count > 0)
                        Errors.Add(string.Format("Option \"{0}\" must not be used together with option \"{1}\".", option.Names[0], other.Names[0]));
                }
            }
        }

        private void ParseTokens(IList<string> tokens)
        {
            for (int i = 0; i < tokens.Count; i++)
            {
                string token = tokens[i];
                if (token.Length > 1 && token[0] == '@' && IsEnabled(OptionStyles.File))
                {
                    string path = token.Substring(1);
                    if (File.Exists(path))
                        ParseTokens(SplitCommandLine(File.ReadAllText(path)));
                    else
                        Errors.Add(string.Format("The response file \"{0}\" does not exist.", path));
                    continue;
                }

                string value;
                List<Option> options = Match(token, out value);
                if (options == null)
                {
                    Errors.Add(token.StartsWith("-") || token.StartsWith("/")
                        ? string.Format("Unknown option \"{0}\".", token)
                        : string.Format("Unexpected value \"{0}\".", token));
                    continue;
                }

                foreach (Option option in options)
                {
                    string name = option.Names[0];
                    if (value == null && !option.IsSwitch)
                    {
                        if (m_Manager.RequireExplicitAssignment || i + 1 >= tokens.Count || Match(tokens[i + 1], out string dummy) != null)
                        {
                            Errors.Add(string.Format("Option \"{0}\" requires a value.", name));
                            continue;
                        }
                        value = tokens[++i];
                    }

                    option.Count++;
                    if (option.Attribute.MaxOccurs > 0 && option.Count > option.Attribute.MaxOccurs)
                    {
                        Errors.Add(string.Format("Option \"{0}\" must not be given more than {1} time(s).", name, option.Attribute.MaxOccurs));
                        continue;
                    }

                    object converted;
                    try
                    {
                        converted = value == null ? true : Convert.ChangeType(value, option.ValueType, CultureInfo.InvariantCulture);
                    }
                    catch (FormatException)
                    {
                        Errors.Add(string.Format("Invalid value \"{0}\" for option \"{1}\".", value, name));
                        continue;
                    }
                    option.Set(m_Target, converted);
                }
            }
        }

        /// <summary>
        /// The options a token names: one for /name, --name and -x, several for a group -xyz of
        /// switches; null when the token names no option. A value after '=' is returned in value.
        /// </summary>
        private List<Option> Match(string token, out string value)
        {
            value = null;
            string body = null;
            bool shortForm = false;
            if (token.StartsWith("--"))
            {
                if (IsEnabled(OptionStyles.LongUnix))
                    body = token.Substring(2);
            }
            else if (token.StartsWith("/"))
            {
                if (IsEnabled(OptionStyles.Windows))
                    body = token.Substring(1);
            }
            else if (token.StartsWith("-"))
            {
                if (IsEnabled(OptionStyles.ShortUnix | OptionStyles.Group))
                {
                    body = token.Substring(1);
                    shortForm = true;
                }
            }
            if (string.IsNullOrEmpty(body))
                return null;

            int assignment = body.IndexOf('=');
            if (assignment >= 0)
            {
                value = body.Substring(assignment + 1);
                body = body.Substring(0, assignment);
            }

            if (!shortForm || body.Length == 1)
            {
                Option option = Find(body);
                return option == null ? null : new List<Option> { option };
            }
            if (!IsEnabled(OptionStyles.Group) || value != null)
                return null;
            List<Option> group = body.Select(c => Find(c.ToString())).ToList();
            return group.All(o => o != null && o.IsSwitch) ? group : null;
        }

        private Option Find(string name)
        {
            StringComparison comparison = m_Manager.IsCaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            return m_Options.FirstOrDefault(o => o.Names.Any(n => string.Equals(n, name, comparison)));
        }

        private static IEnumerable<string> SplitList(string list)
        {
            return (list ?? "").Split(',').Select(s => s.Trim()).Where(s => s.Length > 0);
        }

        /// <summary>Splits a command line at white space outside double quotes; the quotes are dropped.</summary>
        private static List<string> SplitCommandLine(string commandLine)
        {
            List<string> tokens = new List<string>();
            StringBuilder current = null;
            bool quoted = false;
            foreach (char c in commandLine)
            {
                if (c == '"')
                {
                    quoted = !quoted;
                    current = current ?? new StringBuilder();
                }
                else if (char.IsWhiteSpace(c) && !quoted)
                {
                    if (current != null)
                        tokens.Add(current.ToString());
                    current = null;
                }
                else
                {
                    (current = current ?? new StringBuilder()).Append(c);
                }
            }
            if (current != null)
                tokens.Add(current.ToString());
            return tokens;
        }
    }

    /// <summary>The usage table of a parser's options, listed by group.</summary>
    public class UsageInfo
    {
        private readonly CommandLineParser m_Parser;

        internal UsageInfo(CommandLineParser parser)
        {
            m_Parser = parser;
        }

        /// <summary>Spaces between the option column and the description column.</summary>
        public int ColumnSpacing { get; set; } = 3;

        /// <summary>
        /// One row per option: its spellings wrapped in the first column, its description wrapped in
        /// the second; each group under its name.
        /// </summary>
        public string GetOptionsAsString(int optionColumnWidth, int descriptionColumnWidth)
        {
            StringBuilder sb = new StringBuilder();
            List<CommandLineOptionGroupAttribute> groups = m_Parser.Groups.Concat(new CommandLineOptionGroupAttribute[] { null }).ToList();
            foreach (CommandLineOptionGroupAttribute group in groups)
            {
                List<Option> options = m_Parser.Options.Where(o => group == null
                    ? !m_Parser.Groups.Any(g => g.Id == o.Attribute.GroupId)
                    : o.Attribute.GroupId == group.Id).ToList();
                if (options.Count == 0)
                    continue;
                if (group != null)
                    sb.AppendLine(group.Name + ":");
                foreach (Option option in options)
                {
                    List<string> left = Wrap(string.Join(", ", option.Names.SelectMany(Spellings)), optionColumnWidth - 1);
                    List<string> right = (option.Attribute.Description ?? "").Replace("\r\n", "\n").Split('\n')
                        .SelectMany(p => Wrap(p, descriptionColumnWidth)).ToList();
                    for (int row = 0; row < Math.Max(left.Count, right.Count); row++)
                    {
                        string optionText = row < left.Count ? left[row] : "";
                        string descriptionText = row < right.Count ? right[row] : "";
                        sb.AppendLine((optionText.PadRight(optionColumnWidth) + new string(' ', ColumnSpacing) + descriptionText).TrimEnd());
                    }
                }
                sb.AppendLine();
            }
            return sb.ToString();
        }

        private IEnumerable<string> Spellings(string name)
        {
            if (name.Length == 1 && m_Parser.IsEnabled(OptionStyles.ShortUnix | OptionStyles.Group))
                yield return "-" + name;
            else if (name.Length > 1 && m_Parser.IsEnabled(OptionStyles.LongUnix))
                yield return "--" + name;
            if (m_Parser.IsEnabled(OptionStyles.Windows))
                yield return "/" + name;
        }

        /// <summary>Breaks text at spaces into lines of at most width characters (a longer word stays whole).</summary>
        private static List<string> Wrap(string text, int width)
        {
            List<string> lines = new List<string>();
            string line = "";
            foreach (string word in text.Split(' '))
            {
                if (line.Length > 0 && line.Length + 1 + word.Length > width)
                {
                    lines.Add(line);
                    line = word;
                }
                else
                {
                    line = line.Length > 0 ? line + " " + word : word;
                }
            }
            lines.Add(line);
            return lines;
        }
    }
}
