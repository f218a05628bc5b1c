// Stand-in for the RazorEngine package, which no registry serves here: Razor.Parse turns a
// template into C# with System.Web.Razor, compiles it with CodeDom and runs it on the model.
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web.Razor;
using Microsoft.CSharp;

namespace RazorEngine
{
    public static class Razor
    {
        public static string Parse(string razorTemplate)
        {
            return Parse<object>(razorTemplate, null);
        }

        public static string Parse<T>(string razorTemplate, T model)
        {
            var host = new RazorEngineHost(new CSharpRazorCodeLanguage())
            {
                DefaultBaseClass = "RazorEngine.TemplateBase<" + typeof(T).FullName + ">",
                DefaultNamespace = "RazorEngine.Compiled",
                DefaultClassName = "Template",
                GeneratedClassContext = new System.Web.Razor.Generator.GeneratedClassContext("Execute", "Write", "WriteLiteral")
            };
            host.NamespaceImports.Add("System");
            GeneratorResults code = new RazorTemplateEngine(host).GenerateCode(new StringReader(razorTemplate));
            // In this stub, parse and compile errors both throw InvalidOperationException with
            // only the first error. RazorEngine throws its own TemplateParsingException or
            // TemplateCompilationException instead.
            if (!code.Success)
                throw new InvalidOperationException(code.ParserErrors[0].ToString());

            string[] references = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic && !string.IsNullOrEmpty(a.Location))
                .Select(a => a.Location).Distinct().ToArray();
            CompilerResults compiled = new CSharpCodeProvider().CompileAssemblyFromDom(
                new CompilerParameters(references) { GenerateInMemory = true }, code.GeneratedCode);
            if (compiled.Errors.HasErrors)
                throw new InvalidOperationException(compiled.Errors[0].ToString());

            var template = (TemplateBase<T>)compiled.CompiledAssembly.CreateInstance("RazorEngine.Compiled.Template");
            template.Model = model;
            template.Execute();
            return template.ToString();
        }
    }

    public abstract class TemplateBase<T>
    {
        private readonly StringBuilder output = new StringBuilder();

        public T Model { get; set; }

        public abstract void Execute();

        public void Write(object value)
        {
            output.Append(WebUtility.HtmlEncode(Convert.ToString(value)));
        }

        public void WriteLiteral(object value)
        {
            output.Append(value);
        }

        public override string ToString()
        {
            return output.ToString();
        }
    }
}
