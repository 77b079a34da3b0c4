// Stand-in for the Plossum.CommandLine library (not served): the attributes and option styles that
// describe a class's command-line options.
using System;

namespace Plossum.CommandLine
{
    /// <summary>The ways an option may be written on the command line.</summary>
    [Flags]
    public enum OptionStyles
    {
        None = 0,
        /// <summary>/name</summary>
        Windows = 1,
        /// <summary>--name</summary>
        LongUnix = 2,
        /// <summary>-x</summary>
        ShortUnix = 4,
        /// <summary>@file: the file's text holds further arguments.</summary>
        File = 8,
        /// <summary>-xyz: several one-letter switches after one dash (implies ShortUnix).</summary>
        Group = 16
    }

    /// <summary>Marks the class whose members receive the parsed options.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CommandLineManagerAttribute : Attribute
    {
        public string ApplicationName { get; set; }
        public string Copyright { get; set; }
        public string Description { get; set; }
        public string Version { get; set; }
        public OptionStyles EnabledOptionStyles { get; set; } = OptionStyles.Windows | OptionStyles.LongUnix | OptionStyles.ShortUnix | OptionStyles.File | OptionStyles.Group;
        public bool IsCaseSensitive { get; set; }
        public bool RequireExplicitAssignment { get; set; }
    }

    /// <summary>A named group of options; the usage table lists each group under its name.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class CommandLineOptionGroupAttribute : Attribute
    {
        public CommandLineOptionGroupAttribute(string id)
        {
            Id = id;
        }

        public string Id { get; private set; }
        public string Name { get; set; }
    }

    /// <summary>Binds an option to a property or to a method with one parameter.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class CommandLineOptionAttribute : Attribute
    {
        public string Name { get; set; }
        /// <summary>Further names, separated by commas.</summary>
        public string Aliases { get; set; }
        public string Description { get; set; }
        /// <summary>Names of options that must not be given together with this one, separated by commas.</summary>
        public string Prohibits { get; set; }
        public string GroupId { get; set; }
        /// <summary>How often the option may be given; 0 means any number of times.</summary>
        public int MaxOccurs { get; set; } = 1;
    }
}
