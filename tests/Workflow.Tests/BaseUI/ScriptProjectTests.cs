using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Obnevio.ComponentModel;
using Obnevio.Project.Script;
using Obnevio.Project.Script.ComponentModel;
using Obnevio.Project.Script.Runtime;
using Xunit;

namespace Workflow.Tests.BaseUI
{
    public class ScriptProjectTests
    {
        [Fact]
        public void BuildMessagesNameTheScriptAndLineOfEachError()
        {
            // A fresh folder per run keeps builds from sharing output.
            ScriptCompiler.BaseDirectory = Path.Combine(Path.GetTempPath(), "BaseUITests", Guid.NewGuid().ToString("N"));
            ScriptProject project = new ScriptProject("Scripts", ScriptLanguage.CSharp);
            ScriptFolder folder = new ScriptFolder("Common");
            ScriptDocument good = new ScriptDocument("Helper", "public static class Helper { public static int Twice(int x) { return 2 * x; } }");
            ScriptDocument bad = new ScriptDocument("Broken", "public class Broken\n{\n    public int Value() { return Helper.Twice(\"x\"); }\n}");
            ScriptProjectBuilder.AddItem(project, folder);
            ScriptProjectBuilder.AddItem(folder, good);
            // Index 0 puts Broken before the folder; errors must still point at it.
            ScriptProjectBuilder.AddItem(project, bad, 0);
            ScriptProjectBuilder.AddItem(project.ReferencesFolder, project.ReferencesFolder.CreateReference("System.Xml, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", null));
            // The references folder refuses a script document.
            Assert.Throws<ArgumentException>(() => ScriptProjectBuilder.AddItem(project.ReferencesFolder, good));

            CompilerResults results = ScriptCompiler.Compile(project);
            ScriptCompilerMessage[] messages = ScriptCompiler.GetMessages(project, results);
            ScriptCompilerMessage[] errors = messages.Where(m => !m.IsWarning).ToArray();
            Assert.NotEmpty(errors);
            // Every error gives the key, name and line within Broken.
            Assert.All(errors, e => Assert.Equal(new object[] { bad.Key, "Broken", 3 }, new object[] { e.DocumentKey, e.DocumentName, e.Line }));
            ScriptCompilerMessage error = errors[0];

            bad.Code = "public class Broken { public int Value() { return Helper.Twice(21); } }";
            results = ScriptCompiler.Compile(project);
            Assert.DoesNotContain(ScriptCompiler.GetMessages(project, results), m => !m.IsWarning);
            // Once the error is gone, the assembly is built to disk.
            Assert.True(File.Exists(results.PathToAssembly));

            // The messages are kept in the workflow as XML, one element each, and read back in order.
            StringBuilder xml = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(xml))
            {
                writer.WriteStartElement("Errors");
                error.WriteXml(writer);
                new ScriptCompilerMessage { DocumentName = "Other", Line = 7, ErrorText = "a & b", IsWarning = true }.WriteXml(writer);
                writer.WriteEndElement();
            }
            using (XmlReader reader = XmlReader.Create(new StringReader(xml.ToString())))
            {
                reader.ReadStartElement("Errors");
                ScriptCompilerMessage first = new ScriptCompilerMessage(), second = new ScriptCompilerMessage();
                first.ReadXml(reader);
                second.ReadXml(reader);
                // After both reads the reader rests on the Errors end tag, so each ReadXml
                // consumes its whole element.
                Assert.Equal("Errors", reader.Name);
                Assert.Equal(error.ToString(), first.ToString());
                // "a & b" survives escaping; the DocumentKey never set reads back null.
                Assert.Equal(new object[] { "Other", 7, "a & b", true, null }, new object[] { second.DocumentName, second.Line, second.ErrorText, second.IsWarning, second.DocumentKey });
            }
        }
    }
}
