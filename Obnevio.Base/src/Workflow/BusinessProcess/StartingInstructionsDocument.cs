namespace Obnevio.Workflow.BusinessProcess
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Text;
    using System.Xml.Linq;
    using Obnevio.Workflow.BusinessProcess.Filters;

    /// <summary>
    /// How a business process is started from a client: the instructions shown, the icon, the
    /// entries it may start on, an optional form, and the workflow server that runs it.
    /// Stored as XML: a root element with the attributes IsActive, IconIndex,
    /// StartingParameterFormURL, WorkflowServer (URL) and WorkflowName, and the child elements
    /// Instructions, EntryFilters and MetadataFilters.
    /// </summary>
    public class StartingInstructionsDocument
    {
        /// <summary>
        /// These match the defaults LoadXml falls back to when an attribute or element is missing.
        /// </summary>
        public StartingInstructionsDocument()
        {
            this.IsActive = true;
            this.EntryFilters = new EntryFilters();
            this.MetadataFilters = new MetadataFilters();
        }

        public bool IsActive { get; set; }

        public string Instructions { get; set; }

        public int IconIndex { get; set; }

        /// <summary>A form that collects the starting parameters; when set, clients open it instead of starting.</summary>
        public string StartingParameterFormURL { get; set; }

        public string WorkflowServer { get; set; }

        public string WorkflowName { get; set; }

        public EntryFilters EntryFilters { get; set; }

        public MetadataFilters MetadataFilters { get; set; }

        public void LoadXml(object xml)
        {
            // Anything that is not a string, and an empty string, loads as a bare root. Every
            // property then takes its default: active, icon 0, no server and empty filter groups.
            // Malformed text throws from XElement.Parse.
            string text = xml as string;
            XElement root = string.IsNullOrEmpty(text) ? new XElement("StartingInstructions") : XElement.Parse(text);
            // A missing attribute falls back to the constructor's defaults. A value that is
            // present but not a valid boolean or integer throws FormatException.
            this.IsActive = (bool?)root.Attribute("IsActive") ?? true;
            this.IconIndex = (int?)root.Attribute("IconIndex") ?? 0;
            this.StartingParameterFormURL = (string)root.Attribute("StartingParameterFormURL");
            this.WorkflowServer = (string)root.Attribute("WorkflowServer");
            this.WorkflowName = (string)root.Attribute("WorkflowName");
            this.Instructions = (string)root.Element("Instructions");
            // Each load builds fresh groups, so it never adds to the conditions already held.
            this.EntryFilters = ReadConditions(root.Element("EntryFilters"), new EntryFilters());
            this.MetadataFilters = ReadConditions(root.Element("MetadataFilters"), new MetadataFilters());
        }

        public string SaveXml()
        {
            // Null strings are left out rather than written empty, so a reload gives null again
            // instead of an empty string.
            return new XElement("StartingInstructions",
                new XAttribute("IsActive", this.IsActive),
                new XAttribute("IconIndex", this.IconIndex),
                this.StartingParameterFormURL == null ? null : new XAttribute("StartingParameterFormURL", this.StartingParameterFormURL),
                this.WorkflowServer == null ? null : new XAttribute("WorkflowServer", this.WorkflowServer),
                this.WorkflowName == null ? null : new XAttribute("WorkflowName", this.WorkflowName),
                this.Instructions == null ? null : new XElement("Instructions", this.Instructions),
                WriteConditions("EntryFilters", this.EntryFilters),
                WriteConditions("MetadataFilters", this.MetadataFilters)).ToString();
        }

        /// <summary>
        /// A JavaScript function telling whether an entry meets the filters, or an empty string
        /// when every entry does.
        /// </summary>
        public string CompileFiltersToJavaScript()
        {
            // An empty string comes back only when the whole tree compiles to "true". A group
            // holding only unknown conditions does; a negated empty group compiles to "false" and
            // gives "function(entry) { return false; }".
            string test = Compile(this.EntryFilters);
            return test == "true" ? string.Empty : "function(entry) { return " + test + "; }";
        }

        /// <summary>
        /// Asks the workflow server to start the workflow on the entry, with the parameters given
        /// as parallel names and values.
        /// </summary>
        public StartWorkflowResponse StartWorkflow(StartingWorkflowInformation information, string[] names, object[] values)
        {
            // Nothing is sent without both a server and a workflow name.
            if (string.IsNullOrEmpty(this.WorkflowServer) || string.IsNullOrEmpty(this.WorkflowName))
            {
                return new StartWorkflowResponse(ResponseErrorCode.NotConfigured, "No workflow server is set for this business process.");
            }

            // Every non-null property of the information becomes an attribute of the same name;
            // EntryID and BusinessProcessId are ints, so they are always sent. Names and values
            // are matched by index, so values needs at least as many items as names. A null value
            // is sent as an empty string.
            XElement request = new XElement("StartWorkflow",
                new XAttribute("WorkflowName", this.WorkflowName),
                typeof(StartingWorkflowInformation).GetProperties().Where(p => p.GetValue(information, null) != null)
                    .Select(p => new XAttribute(p.Name, p.GetValue(information, null))),
                names.Select((name, i) => new XElement("Parameter", new XAttribute("Name", name), Convert.ToString(values[i]))));
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.Headers[HttpRequestHeader.ContentType] = "text/xml; charset=utf-8";
                    client.Encoding = Encoding.UTF8;
                    XElement reply = XElement.Parse(client.UploadString(this.WorkflowServer.TrimEnd('/') + "/StartWorkflow", request.ToString()));
                    ResponseErrorCode code;
                    // When the reply has no ResponseErrorCode, or one that does not parse, code
                    // keeps its default, Success.
                    Enum.TryParse((string)reply.Attribute("ResponseErrorCode"), out code);
                    return new StartWorkflowResponse(code, (string)reply.Attribute("DetailedErrorMessage"));
                }
            }
            catch (WebException e)
            {
                // Both a refused connection and an HTTP error status arrive as WebException and
                // end up as ServerUnavailable.
                return new StartWorkflowResponse(ResponseErrorCode.ServerUnavailable, e.Message);
            }
        }

        /// <summary>
        /// Without an element, the group passed in comes back unchanged. Children named Composite
        /// are read as nested groups. Any other child is kept whole as its XML text, so
        /// WriteConditions can write back kinds this version cannot evaluate.
        /// </summary>
        private static T ReadConditions<T>(XElement element, T conditions) where T : CompositeEntryCondition
        {
            if (element != null)
            {
                conditions.Conjunction = (bool?)element.Attribute("Conjunction") ?? true;
                conditions.Negated = (bool?)element.Attribute("Negated") ?? false;
                foreach (XElement child in element.Elements())
                {
                    conditions.EntryConditions.Add(child.Name.LocalName == "Composite" ? ReadConditions(child, new CompositeEntryCondition()) : (EntryConditionBase)new UnknownCondition { Value = child.ToString() });
                }
            }
            return conditions;
        }

        private static XElement WriteConditions(string name, CompositeEntryCondition conditions)
        {
            // Non-group conditions are written by parsing their Value. That Value must therefore
            // be the XML of one element, as ReadConditions stores it.
            return new XElement(name, new XAttribute("Conjunction", conditions.Conjunction), new XAttribute("Negated", conditions.Negated),
                conditions.EntryConditions.Select(c => c is CompositeEntryCondition ? WriteConditions("Composite", (CompositeEntryCondition)c) : XElement.Parse((string)c.Value)));
        }

        /// <summary>
        /// A group becomes its parts joined by &amp;&amp; or ||; conditions of kinds this version does
        /// not know are met.
        /// </summary>
        private static string Compile(EntryConditionBase condition)
        {
            CompositeEntryCondition composite = condition as CompositeEntryCondition;
            if (composite == null)
            {
                return "true";
            }
            // Parts that compile to "true" are dropped, and a group left with none is "true"
            // itself. For example, a negated group holding one negated empty group has the child
            // "false" and parts ["false"], and so compiles to "!(false)".
            string[] parts = composite.EntryConditions.Select(Compile).Where(p => p != "true").ToArray();
            string test = parts.Length == 0 ? "true" : "(" + string.Join(composite.Conjunction ? " && " : " || ", parts) + ")";
            return composite.Negated ? (test == "true" ? "false" : "!" + test) : test;
        }
    }

    /// <summary>
    /// Who starts a business process on which entry.
    /// </summary>
    public class StartingWorkflowInformation
    {
        /// <summary>
        /// Each non-null property is sent under its own name, so renaming a property renames the
        /// attribute the server receives.
        /// </summary>
        public int EntryID { get; set; }
        public int BusinessProcessId { get; set; }
        public string InitiatorSID { get; set; }
        public string InitiatorName { get; set; }
        public string ObnevioRepository { get; set; }
        public string ObnevioServer { get; set; }
        public string ObnevioRepositoryGuid { get; set; }
        public string EntryGuid { get; set; }
        public string FullPath { get; set; }
        public string ApplicationName { get; set; }
    }

    /// <summary>
    /// The reply's code is parsed by name, so renaming a member changes what is read. Success is
    /// the value a code that cannot be parsed turns into.
    /// </summary>
    public enum ResponseErrorCode
    {
        Success,
        NotConfigured,
        ServerUnavailable,
        Failed
    }

    /// <summary>
    /// The workflow server's answer to a start.
    /// </summary>
    public class StartWorkflowResponse
    {
        public StartWorkflowResponse(ResponseErrorCode code, string detailedErrorMessage)
        {
            this.ResponseErrorCode = code;
            this.DetailedErrorMessage = detailedErrorMessage;
        }

        public ResponseErrorCode ResponseErrorCode { get; private set; }

        public string DetailedErrorMessage { get; private set; }
    }

    /// <summary>
    /// The flags of a business process.
    /// </summary>
    [Flags]
    public enum BpFlags
    {
        None = 0,
        Disabled = 1,
        Retired = 2
    }

    public static class BpHelper
    {
        public static bool IsDisabled(BpFlags flags)
        {
            // Only the Disabled bit is tested, so other flags set alongside it do not matter.
            return (flags & BpFlags.Disabled) == BpFlags.Disabled;
        }

        public static bool IsRetired(BpFlags flags)
        {
            return (flags & BpFlags.Retired) == BpFlags.Retired;
        }
    }

    /// <summary>
    /// The period a time falls in, seen from today.
    /// </summary>
    public enum DateBin
    {
        Today,
        Yesterday,
        ThisWeek,
        LastWeek,
        ThisMonth,
        Older
    }

    public class DateBinner
    {
        /// <summary>
        /// Today is fixed when the binner is made, so one kept past midnight still bins against the
        /// earlier day.
        /// </summary>
        private readonly DateTime today = DateTime.Today;

        public DateBin GetBin(DateTime time)
        {
            // Local times are unchanged; UTC and unspecified kinds are converted from UTC. Only
            // the date is compared.
            DateTime day = time.ToLocalTime().Date;
            // Weeks start on Sunday, since DayOfWeek.Sunday is 0. On a Wednesday (3), weekStart is
            // the Sunday three days back.
            DateTime weekStart = this.today.AddDays(-(int)this.today.DayOfWeek);
            // Future times count as today too.
            if (day >= this.today)
            {
                return DateBin.Today;
            }
            // Yesterday is tested before the week. On a Sunday, Saturday is therefore Yesterday,
            // not LastWeek.
            if (day == this.today.AddDays(-1))
            {
                return DateBin.Yesterday;
            }
            if (day >= weekStart)
            {
                return DateBin.ThisWeek;
            }
            if (day >= weekStart.AddDays(-7))
            {
                return DateBin.LastWeek;
            }
            // Reached only for days before last week's start, so a day of last week that falls in
            // the previous month is still LastWeek.
            return day >= new DateTime(this.today.Year, this.today.Month, 1) ? DateBin.ThisMonth : DateBin.Older;
        }
    }
}
