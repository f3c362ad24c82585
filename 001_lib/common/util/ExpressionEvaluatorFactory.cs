using System;
using System.Collections;

namespace lib.util
{
	/// <summary>
	/// A C# expression and the declarations (paramDef) that name its arguments from args, for
	/// example paramDef "string id = (string) args[0];" and expression "\"C\" + id".
	/// </summary>
	public class EvaluatorDefinition
	{
		public string expression;
		public string paramDef;
	}

	public interface IExpressionEvaluator
	{
		object evaluate(object[] args);
	}

	/// <summary>
	/// Compiles an EvaluatorDefinition with ScriptCompiler; a definition already compiled is
	/// taken from the cache.
	/// </summary>
	public class ExpressionEvaluatorFactory
	{
		private static Hashtable evaluators=new Hashtable();

		public static IExpressionEvaluator createEvaluator(EvaluatorDefinition a_def)
		{
			string source="using System;\nusing System.Data;\nnamespace lib.util.evaluator {\n"+
				"public class Evaluator : lib.util.IExpressionEvaluator {\n"+
				"public object evaluate(object[] args) {\n"+a_def.paramDef+"\nreturn "+a_def.expression+";\n}\n}\n}\n";
			lock (evaluators)
			{
				IExpressionEvaluator evaluator=(IExpressionEvaluator)evaluators[source];
				if (evaluator==null)
				{
					evaluator=(IExpressionEvaluator)ScriptCompiler.createInstance("lib.util.evaluator.Evaluator", source, new string[]{"System.Data.dll", typeof(IExpressionEvaluator).Assembly.Location});
					evaluators[source]=evaluator;
				}
				return evaluator;
			}
		}
	}
}
