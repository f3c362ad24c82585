/*
 * Compiles C# source in memory with the CodeDom C# provider and creates an object of the named
 * class from the result. The compiler gets System.dll, System.Xml.dll and the given references. A
 * failed compilation throws an AppException carrying the class name and the errors.
 */
using System;
using System.CodeDom.Compiler;
using System.Text;

using lib.exception;

namespace lib.util
{
	/// <summary>
	/// Compiles C# source at run time and creates one of its classes.
	/// </summary>
	public class ScriptCompiler
	{
		public static object createInstance(string a_class_name, string a_source, string[] a_references)
		{
			CompilerParameters param=new CompilerParameters();
			param.GenerateInMemory=true;
			param.GenerateExecutable=false;
			// the framework assemblies that System.Data's types (DataTable, DataRow) build on
			param.ReferencedAssemblies.Add("System.dll");
			param.ReferencedAssemblies.Add("System.Xml.dll");
			string dir=AppDomain.CurrentDomain.BaseDirectory;
			// A reference found as a file in the application's folder is passed by full path;
			// otherwise the name goes to the compiler as given.
			foreach (string reference in a_references)
			{
				string local=System.IO.Path.Combine(dir, reference);
				param.ReferencedAssemblies.Add(System.IO.File.Exists(local)?local:reference);
			}
			CompilerResults results;
			using (CodeDomProvider provider=CodeDomProvider.CreateProvider("CSharp"))
			{
				results=provider.CompileAssemblyFromSource(param, a_source);
			}
			if (results.Errors.HasErrors)
			{
				StringBuilder sb=new StringBuilder();
				foreach (CompilerError error in results.Errors)
				{
					// Warnings are skipped; each error takes one line of the exception's text.
					if (!error.IsWarning) sb.Append(error.ToString()).Append("\n");
				}
				throw new AppException("Error.ScriptCompile", a_class_name, sb.ToString());
			}
			// Assembly.CreateInstance gives null when the compiled code has no class of that full
			// name.
			return results.CompiledAssembly.CreateInstance(a_class_name);
		}
	}
}
