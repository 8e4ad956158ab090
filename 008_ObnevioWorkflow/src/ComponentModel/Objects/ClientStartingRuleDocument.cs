namespace Obnevio.Workflow.ComponentModel.Objects
{
    using System.Xml.Linq;

    /// <summary>
    /// The value of a client starting rule (a rule that lets users start a business process from
    /// the repository clients): the repository it belongs to and the three documents of the
    /// business process, each kept as its own XML text.
    /// </summary>
    public class ClientStartingRuleDocument
    {
        private const string RootName = "ClientStartingRule";

        public string ObnevioRepository { get; set; }

        public string ObnevioServer { get; set; }

        public string ObnevioRepositoryId { get; set; }

        /// <summary>
        /// Gets or sets the security policy of the business process (XML).
        /// </summary>
        public string SecurityPolicyDocument { get; set; }

        /// <summary>
        /// Gets or sets the starting instructions of the business process (XML, read with
        /// <see cref="Obnevio.Workflow.BusinessProcess.StartingInstructionsDocument"/>).
        /// </summary>
        public string StartingInstructionsDocument { get; set; }

        /// <summary>
        /// Gets or sets the definition of the business process (XML).
        /// </summary>
        public string DefinitionDocument { get; set; }

        /// <summary>
        /// Reads the rule; an empty text gives a rule with nothing set.
        /// </summary>
        public void LoadXml(string xml)
        {
            XElement root = string.IsNullOrEmpty(xml) ? new XElement(RootName) : XElement.Parse(xml);
            this.ObnevioRepository = (string)root.Attribute("Repository");
            this.ObnevioServer = (string)root.Attribute("Server");
            this.ObnevioRepositoryId = (string)root.Attribute("RepositoryId");
            this.SecurityPolicyDocument = (string)root.Element("SecurityPolicy");
            this.StartingInstructionsDocument = (string)root.Element("StartingInstructions");
            this.DefinitionDocument = (string)root.Element("Definition");
        }

        /// <summary>
        /// Writes the rule; the documents go in as text, so they come back unchanged.
        /// </summary>
        public string SaveXml()
        {
            return new XElement(RootName,
                this.ObnevioRepository == null ? null : new XAttribute("Repository", this.ObnevioRepository),
                this.ObnevioServer == null ? null : new XAttribute("Server", this.ObnevioServer),
                this.ObnevioRepositoryId == null ? null : new XAttribute("RepositoryId", this.ObnevioRepositoryId),
                this.SecurityPolicyDocument == null ? null : new XElement("SecurityPolicy", this.SecurityPolicyDocument),
                this.StartingInstructionsDocument == null ? null : new XElement("StartingInstructions", this.StartingInstructionsDocument),
                this.DefinitionDocument == null ? null : new XElement("Definition", this.DefinitionDocument)).ToString();
        }
    }
}
