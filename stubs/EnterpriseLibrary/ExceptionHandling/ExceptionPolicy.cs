// Stands in for Enterprise Library's Microsoft.Practices.EnterpriseLibrary.ExceptionHandling
// (ExceptionPolicy, XmlExceptionFormatter): a policy logs the exception, formatted as XML, under the
// policy's name and recommends a rethrow. The formatter type is the appSettings key
// "ExceptionHandling.FormatterType" (an XmlExceptionFormatter subclass), else XmlExceptionFormatter.
using System;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace Microsoft.Practices.EnterpriseLibrary.ExceptionHandling
{
    public static class ExceptionPolicy
    {
        public const string FormatterTypeSetting = "ExceptionHandling.FormatterType";

        /// <summary>
        /// Logs the exception under the policy name; true means the caller should rethrow.
        /// </summary>
        public static bool HandleException(Exception exceptionToHandle, string policyName)
        {
            if (exceptionToHandle == null) throw new ArgumentNullException("exceptionToHandle");
            if (string.IsNullOrEmpty(policyName)) throw new ArgumentNullException("policyName");

            string typeName = ConfigurationManager.AppSettings[FormatterTypeSetting];
            Type formatterType = string.IsNullOrEmpty(typeName) ? typeof(XmlExceptionFormatter) : Type.GetType(typeName, true);
            var text = new StringWriter(CultureInfo.InvariantCulture);
            var formatter = (XmlExceptionFormatter)Activator.CreateInstance(formatterType, text, exceptionToHandle, Guid.NewGuid());
            formatter.Format();
            Logger.Write(text.ToString(), policyName, 0, 100, TraceEventType.Error);
            // This stub always returns true and ignores any configured policy. In Enterprise
            // Library the result follows the policy's post-handling action: NotifyRethrow gives
            // true, None gives false, and ThrowNewException throws instead of returning.
            return true;
        }
    }

    /// <summary>
    /// Writes an exception, its public properties and its inner exceptions as an XML record.
    /// </summary>
    public class XmlExceptionFormatter
    {
        private static readonly string[] written = { "Message", "Source", "HelpLink", "StackTrace", "InnerException", "TargetSite" };
        private readonly TextWriter textWriter;

        public XmlExceptionFormatter(XmlWriter xmlWriter, Exception exception, Guid handlingInstanceId)
        {
            if (xmlWriter == null) throw new ArgumentNullException("xmlWriter");
            if (exception == null) throw new ArgumentNullException("exception");
            Writer = xmlWriter;
            Exception = exception;
            HandlingInstanceId = handlingInstanceId;
        }

        public XmlExceptionFormatter(TextWriter writer, Exception exception, Guid handlingInstanceId)
            : this(XmlWriter.Create(writer, new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true }), exception, handlingInstanceId)
        {
            textWriter = writer;
        }

        public XmlWriter Writer { get; private set; }

        public Exception Exception { get; private set; }

        public Guid HandlingInstanceId { get; private set; }

        public virtual void Format()
        {
            Writer.WriteStartElement("Exception");
            Writer.WriteAttributeString("handlingInstanceId", HandlingInstanceId.ToString());
            Writer.WriteElementString("DateTime", DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture));
            WriteException(Exception);
            Writer.WriteEndElement();
            Writer.Flush();
            if (textWriter != null) textWriter.Flush();
        }

        protected virtual void WritePropertyInfo(PropertyInfo propertyInfo, object value)
        {
            Writer.WriteStartElement("Property");
            Writer.WriteAttributeString("name", propertyInfo.Name);
            Writer.WriteString(Convert.ToString(value, CultureInfo.InvariantCulture));
            Writer.WriteEndElement();
        }

        private void WriteException(Exception exception)
        {
            Writer.WriteElementString("ExceptionType", exception.GetType().AssemblyQualifiedName);
            Writer.WriteElementString("Message", exception.Message);
            Writer.WriteElementString("Source", exception.Source ?? string.Empty);
            Writer.WriteElementString("HelpLink", exception.HelpLink ?? string.Empty);
            foreach (PropertyInfo property in exception.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetIndexParameters().Length == 0 && !written.Contains(p.Name)))
            {
                object value;
                try
                {
                    value = property.GetValue(exception, null);
                }
                catch (TargetInvocationException ex)
                {
                    value = ex.InnerException.Message;
                }
                WritePropertyInfo(property, value);
            }
            Writer.WriteElementString("StackTrace", exception.StackTrace ?? string.Empty);
            if (exception.InnerException != null)
            {
                Writer.WriteStartElement("InnerException");
                WriteException(exception.InnerException);
                Writer.WriteEndElement();
            }
        }
    }
}
