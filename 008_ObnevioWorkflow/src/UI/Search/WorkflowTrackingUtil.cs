/*
 * Turns workflow instance messages into XML snippets for test files. Condition trace logs become
 * Condition elements nested by each line's depth, and cookie messages become one AssertCookie
 * element. It also defines a key combination and a user-domain check named for a special copy.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Workflow.ComponentModel;

namespace Obnevio.Workflow.UI.Search
{
    public static class WorkflowTrackingUtil
    {
        internal const Keys SpecialCopyKeys = Keys.X | Keys.Control | Keys.Alt;

        internal static bool AllowSpecialCopy()
        {
            // True only when the current user's domain name equals a fixed name, ignoring case.
            return System.String.Equals(Environment.UserDomainName, "Obnevio", StringComparison.OrdinalIgnoreCase);
        }

        #region message to test xml

        public static string MessageToConditionTags(Obnevio.Workflow.Objects.Instances.WorkflowInstanceConditionMessage message)
        {
            // A null message yields an empty string.
            if (message == null)
            {
                return String.Empty;
            }

            //split log to lines
            var lines = message.TraceLog.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
            // Trailing whitespace is trimmed and blank lines are dropped before each line is
            // parsed, so empty lines in the log create no elements.
            var parsedLines = lines.Select(s => s.TrimEnd()).Where(s => !string.IsNullOrWhiteSpace(s)).Select(Obnevio.Workflow.ComponentModel.ParsedConditionLine.ParseFromLine);

            //generate tags
            var output = new StringBuilder();
            var writerSettings = new System.Xml.XmlWriterSettings();
            // Fragment level lets several top-level Condition elements sit side by side without a
            // single root.
            writerSettings.ConformanceLevel = System.Xml.ConformanceLevel.Fragment;
            using (var writer = System.Xml.XmlWriter.Create(output, writerSettings))
            {
                // -1 means nothing is open yet, so a first line at depth 0 gives a difference of 1
                // and closes nothing.
                var lastDepth = -1;
                foreach (var parsedLine in parsedLines)
                {
                    //write ending tags as needed
                    var depthDifference = parsedLine.Depth - lastDepth;
                    if (depthDifference <= 0)
                    {
                        // A line at the same depth closes one element (its sibling), and each
                        // level shallower closes one more; depths 0,1,1,0 give
                        // <Condition><Condition/><Condition/></Condition><Condition/>.
                        for (int i = 0; i < (-depthDifference + 1); i++)
                        {
                            writer.WriteEndElement();
                        }
                    }

                    //write starting tag
                    writer.WriteStartElement("Condition");
                    writer.WriteAttributeString("Success", parsedLine.Success.ToString().ToLowerInvariant());
                    writer.WriteAttributeString("Message", Convert.ToString(parsedLine.Message));
                    lastDepth = parsedLine.Depth;
                }
                // Closes every element still open: a last depth of 0 needs one end tag, and 2
                // needs three.
                for (int i = 0; i < (lastDepth + 1); i++)
                {
                    writer.WriteEndElement();
                }
            }
            return output.ToString();
        }

        #endregion message to test xml

        #region cookie to test xml

        public static string FormatCookies(Obnevio.Workflow.Objects.Instances.WorkflowInstanceCookieMessage cookie)
        {
            // The cookies are joined with "|" into one attribute value.
            var cookies = Obnevio.Workflow.CommonWorkflowSR.Convert.TranslateForTestXml(cookie.Cookies, "|");
            return String.Format("<AssertCookie ActivityName=\"{0}\" Cookies=\"{1}\" />", cookie.ActivityName, cookies);
        }

        #endregion cookie to test xml
    }
}
