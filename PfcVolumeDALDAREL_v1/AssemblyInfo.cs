using System.Reflection;
using System.Runtime.CompilerServices;

// General Information about an assembly is controlled through the following 
// set of attributes. Change these attribute values to modify the information
// associated with an assembly.
[assembly: AssemblyTitle("PfcVolumeDALDAREL_v1")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("Example Audio Corp")]
[assembly: AssemblyProduct("PfcVolumeDALDAREL_v1")]
[assembly: AssemblyCopyright("Copyright Ó  2012")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]
[assembly: AssemblyVersion("1.16.0.35470")]
[assembly: AssemblyFileVersion("1.16.0.35470")]
