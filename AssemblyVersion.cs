using System.Reflection;

// The one version every assembly of the console carries: the console checks each plug-in's file
// version (major.minor) against its own (SetupXML). Projects link this file:
//   <Compile Include="$(RepoRoot)AssemblyVersion.cs" Link="AssemblyVersion.cs" />
[assembly: AssemblyVersion("1.16.0.35470")]
[assembly: AssemblyFileVersion("1.16.0.35470")]
