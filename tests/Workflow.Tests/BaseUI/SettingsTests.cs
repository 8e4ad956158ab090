using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Obnevio.Project;
using Obnevio.Serialization;
using Xunit;

namespace Workflow.Tests.BaseUI
{
    public class SettingsTests
    {
        public class Filter
        {
            public string Name { get; set; }
            public int Days { get; set; }
        }

        private sealed class Widths : ILfSerializable
        {
            public List<int> Values = new List<int>();

            public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
            {
                // Width elements are read one after another until something else follows.
                while (reader.IsStartElement("Width"))
                {
                    Values.Add(reader.ReadElementContentAsInt());
                }
            }

            public void WriteXml(XmlWriter writer, IServiceProvider provider)
            {
                foreach (int value in Values)
                {
                    writer.WriteElementString("Width", value.ToString());
                }
            }
        }

        private static string TempFile(string name)
        {
            // The folder is not created here, so loading starts from a path that doesn't exist
            // yet.
            string folder = Path.Combine(Path.GetTempPath(), "BaseUITests", Guid.NewGuid().ToString("N"));
            return Path.Combine(folder, name);
        }

        [Fact]
        public void SettingsAreWrittenToTheFileAndReadBack()
        {
            string path = TempFile("Settings.xml");
            Settings settings = Settings.Load(path);
            List<string> changed = new List<string>();
            settings.SettingChanged += (sender, e) => changed.Add(e.StringData);

            settings.ApplicationOptions.SetSetting("Autosave", false);
            settings.ApplicationOptions.SetSetting("AutosaveFrequency", 15);
            settings.ApplicationOptions.SetSetting("Autosave", false);
            settings.CommonOptions.SetSetting("HelpMethod", HelpProviderMethod.Local);
            // The indexer gives a named group, next to the built-in ones.
            settings["DebugSettings"].SetSetting("Since", new DateTime(2024, 2, 29, 13, 5, 0, DateTimeKind.Utc));
            // Non-ASCII and XML-special characters inside an object setting must round-trip.
            settings.ApplicationOptions.SetSetting("LastFilter", new Filter { Name = "Überweisung <3>", Days = 7 });
            settings.ApplicationOptions.SetSetting("Removed", "x");
            // Removing a setting raises SettingChanged as well, hence "Removed" twice below.
            settings.ApplicationOptions.Remove("Removed");
            // Only real changes are told of (the second false is none).
            Assert.Equal(new[] { "Autosave", "AutosaveFrequency", "HelpMethod", "Since", "LastFilter", "Removed", "Removed" }, changed);

            // No save is called: a fresh Load sees every change, so each SetSetting reaches the
            // file.
            Settings read = Settings.Load(path);
            Assert.False(read.ApplicationOptions.GetSetting<bool>("Autosave", true));
            Assert.Equal(15, read.ApplicationOptions.GetSetting<int>("AutosaveFrequency", 5));
            Assert.Equal(HelpProviderMethod.Local, read.CommonOptions.GetSetting<HelpProviderMethod>("HelpMethod", HelpProviderMethod.Online));
            Assert.Equal(new DateTime(2024, 2, 29, 13, 5, 0, DateTimeKind.Utc), read["DebugSettings"].GetSetting<DateTime>("Since"));
            Assert.Equal("Überweisung <3>", read.ApplicationOptions.GetSetting<Filter>("LastFilter", null).Name);
            Assert.False(read.ApplicationOptions.ContainsSetting("Removed"));
            // Missing settings, and settings that can't be read as the type asked, give the default.
            Assert.Null(read.ApplicationOptions.GetSetting<bool?>("Missing"));
            Assert.Equal(20, read.ApplicationOptions.GetSetting<int>("Missing", 20));
            // The stored HelpMethod can't be read as an int, so 3 comes back.
            Assert.Equal(3, read.CommonOptions.GetSetting<int>("HelpMethod", 3));

            // A truncated file doesn't make Load throw; the settings start empty.
            File.WriteAllText(path, "<Settings><Group name=");
            Assert.False(Settings.Load(path).ApplicationOptions.ContainsSetting("Autosave"));
        }

        [Fact]
        public void LayoutsAreKeptByKeyAndCulture()
        {
            string path = TempFile("Layout.xml");
            LayoutManager layouts = new LayoutManager(path);
            layouts.SaveLayout("Grid", new Widths { Values = { 120, 80 } });
            layouts.SaveLayout("Other", new Widths { Values = { 5 } });
            // Saving the same key again replaces the layout, so only 60 is read back.
            layouts.SaveLayout("Grid", new Widths { Values = { 60 } });

            LayoutManager read = new LayoutManager(path);
            Widths widths = new Widths();
            Assert.True(read.LoadLayout("Grid", widths, LayoutCultureRequirement.SameCulture));
            Assert.Equal(new[] { 60 }, widths.Values);
            Assert.False(read.LoadLayout("Missing", new Widths(), LayoutCultureRequirement.None));

            // Layouts are stored with the current UI culture name; once it differs, SameCulture
            // refuses the layout and None still loads it.
            string xml = File.ReadAllText(path).Replace("culture=\"" + System.Globalization.CultureInfo.CurrentUICulture.Name + "\"", "culture=\"xx-YY\"");
            File.WriteAllText(path, xml);
            read = new LayoutManager(path);
            Assert.False(read.LoadLayout("Grid", new Widths(), LayoutCultureRequirement.SameCulture));
            Assert.True(read.LoadLayout("Grid", new Widths(), LayoutCultureRequirement.None));
        }
    }
}
