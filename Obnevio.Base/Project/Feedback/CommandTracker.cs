namespace Obnevio.Project.Feedback
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;

    /// <summary>
    /// Counts the commands the user gives and where they give them from (menu, context menu,
    /// key, ...), for the feedback program.
    /// </summary>
    public static class CommandTracker
    {
        private static readonly Dictionary<string, int> counts = new Dictionary<string, int>();

        /// <summary>
        /// The times each command was given from each source, keyed "command|source".
        /// </summary>
        public static IDictionary<string, int> Counts
        {
            get
            {
                lock (counts)
                {
                    return new Dictionary<string, int>(counts);
                }
            }
        }

        public static void RecordCommand(string commandId, string source)
        {
            RecordCommand(commandId, source, null);
        }

        /// <param name="data">What the command was given on, when it matters.</param>
        public static void RecordCommand(string commandId, string source, string data)
        {
            string key = commandId + "|" + source;
            lock (counts)
            {
                int count;
                counts.TryGetValue(key, out count);
                counts[key] = count + 1;
            }
            Trace.WriteLine(string.IsNullOrEmpty(data) ? key : key + "|" + data, "Command");
        }
    }
}
