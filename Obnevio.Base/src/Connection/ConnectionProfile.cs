namespace Obnevio.Connection
{
    using System;
    using System.IO;
    using System.Text;
    using System.Xml;
    using Obnevio.Serialization;

    /// <summary>
    /// The named settings for signing in to a repository. The password is kept encrypted, in
    /// memory and in the profile's XML:
    /// <c>&lt;ConnectionProfile Name Server Repository User WindowsAuthentication ApplicationName&gt;&lt;Password&gt;cipher&lt;/Password&gt;&lt;/ConnectionProfile&gt;</c>.
    /// </summary>
    [Serializable]
    public class ConnectionProfile
    {
        public const string XmlElementName = "ConnectionProfile";
        private const string XmlAttributeName = "Name";
        private const string XmlAttributeServer = "Server";
        private const string XmlAttributeRepository = "Repository";
        private const string XmlAttributeUser = "User";
        private const string XmlAttributeWindowsAuthentication = "WindowsAuthentication";
        private const string XmlAttributeApplicationName = "ApplicationName";
        private const string XmlElementPassword = "Password";

        /// <summary>
        /// This is never null: every constructor and ReadXml leave an instance here.
        /// </summary>
        private SecureString password = new SecureString();

        public ConnectionProfile()
        {
        }

        public ConnectionProfile(ConnectionProfile profile)
        {
            this.ProfileName = profile.ProfileName;
            this.Server = profile.Server;
            this.Repository = profile.Repository;
            this.User = profile.User;
            // The encrypted value is taken through Clone rather than through Password, so no plain
            // text is produced while copying.
            this.password = profile.password.Clone();
            this.WindowsAuthentication = profile.WindowsAuthentication;
            this.ApplicationName = profile.ApplicationName;
        }

        /// <summary>
        /// A profile for the repository of the server, with no login yet.
        /// </summary>
        public ConnectionProfile(string server, string repository)
        {
            this.Server = server;
            this.Repository = repository;
        }

        public ConnectionProfile(string profileName, string server, string repository, string user, string password)
        {
            this.ProfileName = profileName;
            this.Server = server;
            this.Repository = repository;
            this.User = user;
            this.Password = password;
        }

        public string ProfileName { get; set; }

        public string Server { get; set; }

        public string Repository { get; set; }

        public string User { get; set; }

        public string Password
        {
            // Every read decrypts and returns the password as a plain string.
            get { return this.password.Decrypt(); }
            // A null password is stored as an empty one.
            set { this.password = new SecureString(value ?? string.Empty); }
        }

        /// <summary>
        /// Sign in as the Windows account running the program instead of User and Password.
        /// </summary>
        public bool WindowsAuthentication { get; set; }

        /// <summary>
        /// The name the connection gives the server for the program using it.
        /// </summary>
        public string ApplicationName { get; set; }

        /// <summary>
        /// The ConnectionInfo holds the password as plain text.
        /// </summary>
        public ConnectionInfo ToConnectionInfo()
        {
            ConnectionInfo info = new ConnectionInfo();
            info.Server = this.Server;
            info.Repository = this.Repository;
            info.User = this.User;
            info.Password = this.Password;
            info.WindowsAuthentication = this.WindowsAuthentication;
            info.ApplicationName = this.ApplicationName;
            return info;
        }

        public string ToXML()
        {
            StringBuilder output = new StringBuilder();
            using (XmlWriter writer = XmlUtility.CreateXmlWriter(output, false))
            {
                this.WriteXml(writer);
            }
            return output.ToString();
        }

        public void FromXML(string xml)
        {
            // This overwrites every field of this profile. MoveToContent steps past any
            // declaration to the root element.
            using (XmlReader reader = XmlReader.Create(new StringReader(xml)))
            {
                reader.MoveToContent();
                this.ReadXml(reader);
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(XmlElementName);
            // A null property is written as an empty attribute and so reads back as an empty
            // string. A missing attribute reads back as null.
            writer.WriteAttributeString(XmlAttributeName, this.ProfileName);
            writer.WriteAttributeString(XmlAttributeServer, this.Server);
            writer.WriteAttributeString(XmlAttributeRepository, this.Repository);
            writer.WriteAttributeString(XmlAttributeUser, this.User);
            XmlUtility.WriteAttributeString(writer, XmlAttributeWindowsAuthentication, this.WindowsAuthentication);
            writer.WriteAttributeString(XmlAttributeApplicationName, this.ApplicationName);
            // Only the cipher is written, so the plain password never reaches the XML.
            writer.WriteElementString(XmlElementPassword, this.password.Cipher);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads the profile from the element the reader is on and leaves the reader after it.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            reader.MoveToContent();
            if (!reader.IsStartElement(XmlElementName))
            {
                XmlUtility.ThrowUnexpectedElementError(reader, XmlElementName);
            }
            this.ProfileName = reader.GetAttribute(XmlAttributeName);
            this.Server = reader.GetAttribute(XmlAttributeServer);
            this.Repository = reader.GetAttribute(XmlAttributeRepository);
            this.User = reader.GetAttribute(XmlAttributeUser);
            this.WindowsAuthentication = XmlUtility.GetAttributeAsBoolean(reader, XmlAttributeWindowsAuthentication, false);
            this.ApplicationName = reader.GetAttribute(XmlAttributeApplicationName);
            // The password is reset first, so a profile read without a Password element has no
            // password and does not keep the one from an earlier read.
            this.password = new SecureString();
            // This is read before ReadStartElement moves past the element. An empty element has no
            // end tag, so ReadEndElement must be skipped for it.
            bool isEmpty = reader.IsEmptyElement;
            reader.ReadStartElement(XmlElementName);
            if (!isEmpty)
            {
                // The loop walks the child elements, and any child other than Password is skipped.
                while (reader.MoveToContent() == XmlNodeType.Element)
                {
                    if (reader.Name == XmlElementPassword)
                    {
                        string cipher = reader.ReadElementContentAsString();
                        // An empty Password element leaves the password empty instead of setting
                        // an empty cipher.
                        if (cipher.Length > 0)
                        {
                            this.password.Cipher = cipher;
                        }
                    }
                    else
                    {
                        reader.Skip();
                    }
                }
                // Consuming the end tag leaves the reader after this profile, which the manager's
                // loop relies on.
                reader.ReadEndElement();
            }
        }

        public override string ToString()
        {
            return this.ProfileName;
        }
    }
}
