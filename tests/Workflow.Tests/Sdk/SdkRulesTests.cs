using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CustomActivityExample;
using Obnevio.ComponentModel;
using Obnevio.ComponentModel.Design;
using Obnevio.Connection;
using Obnevio.Custom.Activities;
using Obnevio.Custom.Activities.Design;
using Obnevio.UI.EditPanel;
using Obnevio.Workflow.Activities;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.UI;
using Xunit;

namespace Workflow.Tests.Sdk
{
    /// <summary>
    /// The rules of the custom-activity SDK the designer and the activities rest on.
    /// </summary>
    public class SdkRulesTests
    {
        /// <summary>
        /// Left and Right are the single flags an enum control offers. Hidden is marked not
        /// design-time visible, and None and Both are not single flags, so none of them gets a box.
        /// </summary>
        [Flags]
        public enum Sides
        {
            None = 0,
            Left = 1,
            Right = 2,
            [DesignTimeVisibleEx(false)]
            Hidden = 4,
            Both = Left | Right,
        }

        /// <summary>
        /// The "Pages" display name is the name the range message uses.
        /// </summary>
        public class Layout
        {
            [DisplayName("Pages")]
            public long Pages { get; set; }
        }

        /// <summary>
        /// Reads the entry at the "Path" option through an 8.3 connection, returns its full path
        /// and reports its id.
        /// </summary>
        private sealed class ReadEntryModule : CustomTaskModuleBase
        {
            protected override void OnExecute(CustomTaskOptions options, List<object> results)
            {
                ConnectionWrapper wrapper = this.OpenConnection83(options.AuthenticationInformation);
                LFSO83Lib.ILFEntry entry = (LFSO83Lib.ILFEntry)this.GetEntry(wrapper, options.GetProperty<string>("Path"), false);
                results.Add(entry.FullPath);
                this.AddMessage("read " + entry.ID);
            }
        }

        /// <summary>
        /// Builds a control as the edit panel does from the attribute. No constructor arguments
        /// means an empty array, so the parameterless constructor is used.
        /// </summary>
        private static EditPanelControlBase CreateEditControl(EditControlAttribute attribute, object instance, string property)
        {
            EditPanelControlBase control = (EditPanelControlBase)Activator.CreateInstance(attribute.EditControlType, attribute.GetConstructorArguments() ?? new object[0]);
            control.Context = new TypeDescriptorContext(null, instance, TypeDescriptor.GetProperties(instance)[property]);
            return control;
        }

        [Fact]
        public void TokenDefinitionsArePairedByTheirId()
        {
            CountWordsActivityProxy counter, total;
            ExampleActivityTests.NewWorkflow(out counter, out total);
            ITokenRenamedSource source = counter;
            ResultTokenDefinition words = counter.ResultToken;

            // Same id with a new name gives one rename, with the names prefixed by the activity
            // name.
            RenamedToken renamed = source.GetRenamedTokens("ResultToken", words, words.Rename("Total")).Single();
            Assert.Equal(new[] { "CountWords_Words", "CountWords_Total" }, new[] { renamed.OldName, renamed.NewName });
            // Same id and name gives no rename, and a new definition has another id, so neither is
            // paired.
            Assert.Empty(source.GetRenamedTokens("ResultToken", words, words.Rename("Words")));
            Assert.Empty(source.GetRenamedTokens("ResultToken", words, new ResultTokenDefinition("Total")));

            // A change of type alone, under the same name, still counts as a rename, carrying the
            // new types.
            ResultTokenDefinition retyped = words.Rename("Words");
            retyped.TokenType = CustomTokenType.String;
            Assert.Equal(TokenMetaTypes.String, source.GetRenamedTokens("ResultToken", words, retyped).Single().NewTypes);
            // A global token keeps its bare name, with no activity prefix.
            ResultTokenDefinition global = words.Rename("Total");
            global.GlobalToken = true;
            Assert.Equal("Total", source.GetRenamedTokens("ResultToken", words, global).Single().NewName);
            // A property that holds no token definition gives null, not an empty list.
            Assert.Null(source.GetRenamedTokens("Text", "a", "b"));

            Token token = ((IManageTokens)counter).GetManagedTokens(CultureInfo.InvariantCulture).Single();
            Assert.Equal("CountWords_Words", token.FullName);
            Assert.Equal(TokenMetaTypes.Integer | TokenMetaTypes.Count, token.TypeFlags);
            Assert.Equal(typeof(int), token.TokenType);
        }

        [Fact]
        public void DesignAttributesReachTheToolboxAndTheEditControls()
        {
            TestDisplay.Ensure();
            ActivityToolbox toolbox = new ActivityToolbox();
            toolbox.AddAssembly(typeof(CustomActivityProxy).Assembly.GetName());
            // The base SDK assembly alone offers no activities; the example assembly offers
            // exactly one.
            Assert.Empty(toolbox.GetFilteredActivityList(string.Empty));
            toolbox.AddAssembly(typeof(CountWordsActivityProxy).Assembly.GetName());
            ActivityTypeInfo entry = toolbox.GetFilteredActivityList(string.Empty).Single();
            Assert.Equal(new[] { "Count Words", "Text" }, new[] { entry.DisplayName, entry.Categories.Single() });
            Assert.Subset(new HashSet<string>(entry.Metadata), new HashSet<string> { "word", "count", "ignore numbers", "result token" });
            Assert.True(toolbox.ImageList.ContainsKey(entry.ImageKey));

            CountWordsActivityProxy counter, total;
            ExampleActivityTests.NewWorkflow(out counter, out total);
            Dictionary<string, Type> controls = typeof(CountWordsActivityProxy).GetProperties()
                .Where(p => p.DeclaringType == typeof(CountWordsActivityProxy) && Attribute.IsDefined(p, typeof(EditControlAttribute)))
                .ToDictionary(p => p.Name, p => CreateEditControl((EditControlAttribute)Attribute.GetCustomAttribute(p, typeof(EditControlAttribute)), counter, p.Name).GetType());
            Assert.Equal(new[] { typeof(Obnevio.Custom.Activities.UI.TextboxEditControl), typeof(Obnevio.Custom.Activities.UI.CheckboxEditControl), typeof(TokenNameEditControl) },
                new[] { controls["Text"], controls["IgnoreNumbers"], controls["ResultToken"] });

            // A numeric box keeps to the range of the attribute: the bounds are taken in the
            // property's type, a value beyond them is reported and saved as the bound.
#pragma warning disable 618
            Assert.Equal(new NumericTextboxAttribute(typeof(long), 1, 10, false, TokenMetaTypes.None, TokenMetaTypes.None).GetConstructorArguments().Take(2),
                new NumericTextboxAttribute(typeof(long), 1, 10).GetConstructorArguments().Take(2));
#pragma warning restore 618
            Layout layout = new Layout();
            EditPanelControlBase pages = CreateEditControl(new NumericTextboxAttribute(typeof(long), 1, 10), layout, "Pages");
            // Load copies Value into the box; only then is the text edited.
            pages.Value = 5L;
            pages.Load();
            ((Obnevio.Custom.Activities.UI.TextboxEditControl)pages).Text = "25";
            Assert.Equal("The value 25 for input 'Pages' exceeds the specified maximum of 10.", FindChild<Obnevio.UI.ValidationButton>(pages).ErrorMessage);
            pages.Save();
            Assert.Equal(10L, pages.Value);

            // An enum control offers the single flags it may show, and gives back their sum.
            EditPanelControlBase sides = CreateEditControl(new EnumControlAttribute(typeof(Sides).AssemblyQualifiedName), layout, "Pages");
            List<CheckBox> boxes = FindChildren<CheckBox>(sides).ToList();
            Assert.Equal(new[] { "Left", "Right" }, boxes.Select(b => b.Text));
            sides.Value = Sides.Both;
            sides.Load();
            Assert.True(boxes.All(b => b.Checked));
            // Both (3) without Left (1) leaves Right (2).
            boxes[0].Checked = false;
            sides.Save();
            Assert.Equal(Sides.Right, sides.Value);
        }

        [Fact]
        public void ConnectionWrappersOpenTheRepositoryWithEachLibraryVersion()
        {
            // The profile name is empty; only server, repository and sign-in are used.
            ConnectionInfo info = new ConnectionProfile(string.Empty, "localhost", "Repository", "jdoe", "jdoe").ToConnectionInfo();

            Connection80 connection80 = new Connection80(info);
            // Entry id 1 is the repository root.
            Assert.Equal("\\", ((LFSO80Lib.ILFEntry)connection80.Repository.GetEntryByID(1)).FullPath);
            // The cast carries the numeric value from the 9.1 library's enum into the 8.0 one.
            Assert.True(connection80.get_HasFeatureRight((LFSO80Lib.Feature_Right)LFSO91Lib.Feature_Right.Search));
            connection80.Close();
            Assert.True(connection80.IsTerminated);

            Connection83 connection83 = new Connection83(info);
            Assert.Equal(new[] { "jdoe", "Repository" }, new[] { connection83.UserName, connection83.DatabaseName });
            // Group names are read through the library's connection interface.
            Assert.Contains("Staff", ((LFSO83Lib.ILFConnection)connection83).GetGroupNames().Cast<string>());
            connection83.Close();

            Connection90 connection90 = new Connection90(info);
            LFSO90Lib.ILFEntry welcome = connection90.Repository.GetEntryByPath("\\Documents\\Welcome");
            // Looking up an entry by path and then by its id must reach the same entry.
            Assert.Equal(welcome.FullPath, connection90.Repository.GetEntryByID(welcome.ID).FullPath);
            connection90.Close();

            // A task module opens its connections with the task's sign-in and closes them when
            // it is disposed; a refused sign-in reaches the caller.
            CustomTaskOptions options = new CustomTaskOptions(new AuthenticationInfo("localhost", "Repository", "jdoe", "jdoe"));
            options.SetProperty("Path", "\\Documents\\Welcome");
            using (ReadEntryModule module = new ReadEntryModule())
            {
                // Execute hands back the results the module added, as an array.
                Assert.Equal(new object[] { "\\Documents\\Welcome" }, module.Execute(options));
                Assert.StartsWith("read ", module.Messages.Single());
            }
            options.AuthenticationInformation = new AuthenticationInfo("localhost", "Repository", "jdoe", "wrong");
            using (ReadEntryModule module = new ReadEntryModule())
            {
                // A wrong password fails inside Execute. The failure is recognized as an LFSO
                // exception by IsLFSOException, not by its type.
                Exception refused = Assert.ThrowsAny<Exception>(() => module.Execute(options));
                Assert.True(Obnevio.Connection.LFSOException.IsLFSOException(refused));
            }
        }

        private static T FindChild<T>(Control parent) where T : Control
        {
            // Throws when no such control exists.
            return FindChildren<T>(parent).First();
        }

        /// <summary>
        /// Depth first: each child comes before its own descendants, in Controls order.
        /// </summary>
        private static IEnumerable<T> FindChildren<T>(Control parent) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                if (child is T)
                {
                    yield return (T)child;
                }
                foreach (T grandChild in FindChildren<T>(child))
                {
                    yield return grandChild;
                }
            }
        }
    }
}
