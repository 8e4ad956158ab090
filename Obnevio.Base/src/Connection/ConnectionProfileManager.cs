namespace Obnevio.Connection
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml;
    using Obnevio.Serialization;

    /// <summary>
    /// The connection profiles saved on this computer: the user's own, in the user's application
    /// data folder, and those set up for every user, in the common application data folder
    /// (Obnevio/ConnectionProfiles.xml in each). Only the user's profiles are saved back.
    /// </summary>
    public class ConnectionProfileManager : IDisposable
    {
        private const string FileName = "ConnectionProfiles.xml";
        private const string XmlElementName = "ConnectionProfiles";

        private readonly string userFile;

        public ConnectionProfileManager()
        {
            this.userFile = ProfileFile(Environment.SpecialFolder.ApplicationData);
            // A missing file gives an empty list. A file whose root is not ConnectionProfiles
            // throws here, in the constructor.
            this.UserProfiles = Load(this.userFile);
            this.SystemProfiles = Load(ProfileFile(Environment.SpecialFolder.CommonApplicationData));
        }

        public List<ConnectionProfile> UserProfiles { get; private set; }

        public List<ConnectionProfile> SystemProfiles { get; private set; }

        /// <summary>
        /// Adds the profile to the user's profiles, replacing one of the same name.
        /// </summary>
        public void AddUserProfile(ConnectionProfile profile)
        {
            // Names are compared ignoring case in the current culture, and null names match each
            // other. System profiles with the same name are kept.
            this.UserProfiles.RemoveAll(p => string.Equals(p.ProfileName, profile.ProfileName, StringComparison.CurrentCultureIgnoreCase));
            this.UserProfiles.Add(profile);
        }

        /// <summary>
        /// Saves the user's profiles.
        /// </summary>
        public void Save()
        {
            // XmlWriter.Create fails when the folder does not exist, for example on the first save
            // for this user.
            Directory.CreateDirectory(Path.GetDirectoryName(this.userFile));
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            // The whole file is rewritten from UserProfiles.
            using (XmlWriter writer = XmlWriter.Create(this.userFile, settings))
            {
                writer.WriteStartElement(XmlElementName);
                foreach (ConnectionProfile profile in this.UserProfiles)
                {
                    profile.WriteXml(writer);
                }
                writer.WriteEndElement();
            }
        }

        public void Dispose()
        {
        }

        private static string ProfileFile(Environment.SpecialFolder folder)
        {
            return Path.Combine(Path.Combine(Environment.GetFolderPath(folder), "Obnevio"), FileName);
        }

        private static List<ConnectionProfile> Load(string file)
        {
            List<ConnectionProfile> profiles = new List<ConnectionProfile>();
            if (File.Exists(file))
            {
                using (XmlReader reader = XmlReader.Create(file, new XmlReaderSettings { IgnoreWhitespace = true }))
                {
                    reader.MoveToContent();
                    if (!reader.IsStartElement(XmlElementName))
                    {
                        XmlUtility.ThrowUnexpectedElementError(reader, XmlElementName);
                    }
                    // This is read before ReadStartElement. An empty root such as
                    // <ConnectionProfiles/> gives an empty list without reading further.
                    bool isEmpty = reader.IsEmptyElement;
                    reader.ReadStartElement();
                    // Each ReadXml leaves the reader after its profile. The loop stops at the
                    // closing tag or at the first node that is not an element.
                    while (!isEmpty && reader.MoveToContent() == XmlNodeType.Element)
                    {
                        ConnectionProfile profile = new ConnectionProfile();
                        profile.ReadXml(reader);
                        profiles.Add(profile);
                    }
                }
            }
            return profiles;
        }
    }
}
