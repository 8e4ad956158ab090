// Stands in for Microsoft.Deployment.WindowsInstaller.Session (Windows Installer DTF): the running
// installation as a custom action sees it. Properties are read and written by name (an unset one
// reads as an empty string); log lines are kept in order and written to the installer's log.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Microsoft.Deployment.WindowsInstaller
{
    public class Session
    {
        private readonly Dictionary<string, string> properties = new Dictionary<string, string>();
        private readonly List<string> logLines = new List<string>();
        private readonly TextWriter log;

        /// <summary>
        /// Log lines are also written to log when it is given.
        /// </summary>
        public Session(TextWriter log = null)
        {
            this.log = log;
        }

        public string this[string property]
        {
            get
            {
                string value;
                return properties.TryGetValue(property, out value) ? value : string.Empty;
            }
            set
            {
                properties[property] = value ?? string.Empty;
            }
        }

        public IList<string> LogLines
        {
            get { return logLines.AsReadOnly(); }
        }

        public void Log(string msg)
        {
            logLines.Add(msg);
            if (log != null)
            {
                log.WriteLine(msg);
                log.Flush();
            }
        }

        public void Log(string format, params object[] args)
        {
            Log(string.Format(CultureInfo.InvariantCulture, format, args));
        }
    }
}
