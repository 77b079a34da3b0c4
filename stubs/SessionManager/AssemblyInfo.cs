// Stand-in for the SessionManager program's assembly: the version the adapter loads it by.
using System.Reflection;

[assembly: AssemblyTitle("SessionManager")]
[assembly: AssemblyVersion("1.0.0.0")]
