using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.IO;
using Microsoft.CSharp;
using Obnevio.ComponentModel;
using Obnevio.Serialization;
using Xunit;

namespace Workflow.Tests.Base
{
    public class CodeDomSerializerTests
    {
        [Flags]
        public enum Rights
        {
            None = 0,
            Read = 1,
            Write = 2,
        }

        /// <summary>
        /// CanBeSerialized is checked to be true for this type and false for object.
        /// </summary>
        [PrimitiveSerializable]
        public class Settings
        {
            public string Name { get; set; }
            public Rights Rights { get; set; }
            public Guid Id { get; set; }
            public List<string> Tags { get; set; }
            public List<Settings> Children { get; set; }
            /// <summary>
            /// A plain object gets no assignment in the output.
            /// </summary>
            public object NotWritten { get; set; }
            /// <summary>
            /// This property is get-only, so nothing is written for it.
            /// </summary>
            public int ReadOnly { get { return 1; } }
        }

        /// <summary>
        /// Supplies the variable names for objects the serializer must build, such as the child
        /// Settings.
        /// </summary>
        private sealed class Names : ITypeVariableProvider
        {
            private int count;

            public string RequestName(Type type)
            {
                // The pre-increment makes the first name item1.
                return "item" + (++this.count);
            }
        }

        [Fact]
        public void ValuesAreWrittenAsTheCodeThatBuildsThem()
        {
            Guid id = new Guid("0f8fad5b-d9cb-469f-a165-70867728950e");
            Settings settings = new Settings
            {
                Name = "a\"b",
                Rights = Rights.Read | Rights.Write,
                Id = id,
                Tags = new List<string> { "x" },
                Children = new List<Settings> { new Settings { Name = "child" } },
                NotWritten = new object(),
            };
            Assert.True(DefaultCodeDomSerializer.CanBeSerialized(typeof(Settings)));
            Assert.False(DefaultCodeDomSerializer.CanBeSerialized(typeof(object)));

            ServiceContainer services = new ServiceContainer();
            services.AddService(typeof(ITypeVariableProvider), new Names());
            DesignerSerializationManager session = new DesignerSerializationManager(services);
            IDesignerSerializationManager manager = session;
            CodeStatementCollection statements;
            // Serializing needs an open session. The ExpressionContext names the target, so the
            // statements assign to settings members.
            using (session.CreateSession())
            {
                CodeExpression target = new CodeVariableReferenceExpression("settings");
                manager.Context.Push(new ExpressionContext(target, typeof(Settings), settings));
                statements = (CodeStatementCollection)new DefaultCodeDomSerializer().Serialize(manager, settings);
            }

            StringWriter code = new StringWriter();
            CSharpCodeProvider provider = new CSharpCodeProvider();
            foreach (CodeStatement statement in statements)
            {
                // The statements are rendered as C# so the assertions compare source text.
                provider.GenerateCodeFromStatement(statement, code, new CodeGeneratorOptions());
            }
            string text = code.ToString();
            // The quote in the name is escaped.
            Assert.Contains("settings.Name = \"a\\\"b\";", text);
            // A flags value is written as an OR of its members with their full type names.
            Assert.Contains("settings.Rights = (Workflow.Tests.Base.CodeDomSerializerTests.Rights.Read | Workflow.Tests.Base.CodeDomSerializerTests.Rights.Write);", text);
            Assert.Contains("settings.Id = new System.Guid(\"" + id + "\");", text);
            // Lists are filled with Add on the existing property, not assigned.
            Assert.Contains("settings.Tags.Add(\"x\");", text);
            // The child is built in a variable named by the provider, then added.
            Assert.Contains("item1.Name = \"child\";", text);
            Assert.Contains("settings.Children.Add(item1);", text);
            Assert.DoesNotContain("settings.NotWritten", text);
            Assert.DoesNotContain("ReadOnly", text);
        }
    }
}
