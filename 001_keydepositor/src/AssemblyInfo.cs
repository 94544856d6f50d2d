using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyTitle("keydepositor")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("Example Devices")]
[assembly: AssemblyProduct("keydepositor")]
[assembly: AssemblyCopyright("Copyright ©  2018")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]

[assembly: AssemblyVersion("1.5.10.381")]
