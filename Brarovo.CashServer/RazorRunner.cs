using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using System.Web.Razor;
using System.Web.Razor.Generator;
using System.Xml.Linq;
using Microsoft.CSharp;

namespace Brarovo.CashServer
{
	/// <summary>
	/// Renders a Razor template (cheques, reports) with its model to document markup. The template is
	/// parsed by Microsoft.AspNet.Razor and compiled once per model type and text.
	/// </summary>
	public static class RazorRunner
	{
		private static readonly ConcurrentDictionary<Tuple<Type, string>, Type> CompiledTemplates =
			new ConcurrentDictionary<Tuple<Type, string>, Type>();

		/// <summary>
		/// The custom template when one is set, else the default one.
		/// </summary>
		public static XDocument GetDocument<T>(T model, string defaultTemplate, string customTemplate, int engineVersion)
			where T : class
		{
			return string.IsNullOrWhiteSpace(customTemplate)
				? GetDocument(model, defaultTemplate)
				: GetDocument(model, customTemplate, engineVersion);
		}

		/// <param name="engineVersion">The Razor syntax version the template is written for (1 for the built-in ones);
		/// Razor 3 reads the earlier versions' syntax too, so every version is rendered by it.</param>
		public static XDocument GetDocument<T>(T model, string template, int engineVersion = 1)
			where T : class
		{
			if (model == null)
				throw new ArgumentNullException(nameof(model));
			var modelType = GetModelType(typeof(T));
			var templateType = CompiledTemplates.GetOrAdd(Tuple.Create(modelType, template), key => Compile(key.Item1, key.Item2));
			var instance = (ITemplate)Activator.CreateInstance(templateType);
			return XDocument.Parse(instance.Run(model));
		}

		/// <summary>
		/// The template is compiled apart, so it sees the model through a public type: the model's declared
		/// one, or else the public interface it implements that none of its other interfaces extends.
		/// </summary>
		private static Type GetModelType(Type type)
		{
			if (type.IsVisible)
				return type;
			var interfaces = type.GetInterfaces().Where(i => i.IsVisible).ToList();
			return interfaces.First(i => !interfaces.Any(other => other != i && i.IsAssignableFrom(other)));
		}

		private static Type Compile(Type modelType, string template)
		{
			var host = new RazorEngineHost(new CSharpRazorCodeLanguage())
			{
				DefaultNamespace = "Brarovo.CashServer.RazorTemplates",
				DefaultClassName = "Template",
				GeneratedClassContext = new GeneratedClassContext("Execute", "Write", "WriteLiteral")
			};
			host.NamespaceImports.Add("System");
			host.NamespaceImports.Add("System.Linq");
			host.NamespaceImports.Add("System.Collections.Generic");
			var generated = new RazorTemplateEngine(host).GenerateCode(new StringReader(template));
			if (!generated.Success)
				throw new InvalidOperationException("Razor template: " + string.Join("; ", generated.ParserErrors.Select(e => e.ToString())));

			var templateClass = generated.GeneratedCode.Namespaces[0].Types[0];
			templateClass.BaseTypes.Clear();
			templateClass.BaseTypes.Add(new CodeTypeReference(typeof(Template<>).MakeGenericType(modelType)));

			var parameters = new CompilerParameters { GenerateInMemory = true };
			foreach (var location in AppDomain.CurrentDomain.GetAssemblies()
				.Where(a => !a.IsDynamic && !string.IsNullOrEmpty(a.Location))
				.GroupBy(a => a.GetName().Name).Select(g => g.First().Location))
				parameters.ReferencedAssemblies.Add(location);
			using (var provider = new CSharpCodeProvider())
			{
				var compiled = provider.CompileAssemblyFromDom(parameters, generated.GeneratedCode);
				if (compiled.Errors.HasErrors)
					throw new InvalidOperationException("Razor template: " + string.Join("; ",
						compiled.Errors.Cast<CompilerError>().Where(e => !e.IsWarning).Select(e => e.ErrorText)));
				return compiled.CompiledAssembly.GetType(host.DefaultNamespace + "." + host.DefaultClassName);
			}
		}

		internal interface ITemplate
		{
			string Run(object model);
		}

		/// <summary>
		/// The base of a compiled template: Model, and the writes its generated code calls; values are
		/// written escaped for the markup, the template's own text as it stands.
		/// </summary>
		public abstract class Template<TModel> : ITemplate
		{
			private readonly StringBuilder output = new StringBuilder();

			public TModel Model { get; private set; }

			public abstract void Execute();

			public void Write(object value)
			{
				if (value != null)
					output.Append(SecurityElement.Escape(value.ToString()));
			}

			public void WriteLiteral(string text)
			{
				output.Append(text);
			}

			public void WriteAttribute(string name, Tuple<string, int> prefix, Tuple<string, int> suffix,
				params Tuple<Tuple<string, int>, Tuple<object, int>, bool>[] values)
			{
				WriteLiteral(prefix.Item1);
				foreach (var value in values)
				{
					WriteLiteral(value.Item1.Item1);
					if (value.Item3)
						WriteLiteral((string)value.Item2.Item1);
					else
						Write(value.Item2.Item1);
				}
				WriteLiteral(suffix.Item1);
			}

			string ITemplate.Run(object model)
			{
				Model = (TModel)model;
				Execute();
				return output.ToString();
			}
		}
	}
}
