using System.Reflection;

// The program's version: the login window shows it, and the server compares it with the files
// version it asks for.
[assembly: AssemblyTitle("MTS client")]
[assembly: AssemblyVersion("1.0.0.0")]
