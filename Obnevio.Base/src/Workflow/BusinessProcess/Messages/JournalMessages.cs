namespace Obnevio.Workflow.BusinessProcess.Messages
{
    using System;
    using System.Xml.Linq;

    public enum EntityMessageType
    {
        Other,
        StepUpdate,
        StatusUpdate
    }

    /// <summary>
    /// A line of a business process entity's journal.
    /// </summary>
    public interface IEntityMessage
    {
        EntityMessageType Type { get; }
        DateTime JournalTimeStamp { get; }
        long JournalId { get; }
        string Text { get; }
    }

    /// <summary>
    /// A step started or ended.
    /// </summary>
    public interface IEntityStepMessage : IEntityMessage
    {
        string StepName { get; }
        DateTime StartTime { get; }
        bool HasEndTime { get; }
        DateTime EndTime { get; }
        string ResolutionMessage { get; }
        /// <summary>The step's mean duration in seconds.</summary>
        double StepAverage { get; }
    }

    /// <summary>
    /// The entity's status (milestone) changed.
    /// </summary>
    public interface IStatusUpdateMessage : IEntityMessage
    {
        string OldStatus { get; }
        string NewStatus { get; }
    }

    /// <summary>
    /// Reads journal lines: the schema names the kind ("StepUpdate", "StatusUpdate"); their text
    /// is an element whose attributes hold the values (StepName, StartTime, EndTime, Resolution,
    /// StepAverage; OldStatus, NewStatus). Other lines keep their text.
    /// </summary>
    public class JournalMessageFactory
    {
        public IEntityMessage ConstructMessage(string schema, string text, DateTime timestamp, long id, bool utc)
        {
            if (!utc)
            {
                timestamp = timestamp.ToUniversalTime();
            }
            Message message = new Message { Type = EntityMessageType.Other, JournalTimeStamp = timestamp, JournalId = id, Text = text };
            EntityMessageType type;
            if (!Enum.TryParse(schema, out type) || type == EntityMessageType.Other)
            {
                return message;
            }

            XElement values = XElement.Parse(text);
            message.Type = type;
            message.StepName = (string)values.Attribute("StepName");
            message.StartTime = (DateTime?)values.Attribute("StartTime") ?? timestamp;
            DateTime? end = (DateTime?)values.Attribute("EndTime");
            message.HasEndTime = end.HasValue;
            message.EndTime = end ?? DateTime.MinValue;
            message.ResolutionMessage = (string)values.Attribute("Resolution");
            message.StepAverage = (double?)values.Attribute("StepAverage") ?? 0;
            message.OldStatus = (string)values.Attribute("OldStatus");
            message.NewStatus = (string)values.Attribute("NewStatus");
            return message;
        }

        private class Message : IEntityStepMessage, IStatusUpdateMessage
        {
            public EntityMessageType Type { get; set; }
            public DateTime JournalTimeStamp { get; set; }
            public long JournalId { get; set; }
            public string Text { get; set; }
            public string StepName { get; set; }
            public DateTime StartTime { get; set; }
            public bool HasEndTime { get; set; }
            public DateTime EndTime { get; set; }
            public string ResolutionMessage { get; set; }
            public double StepAverage { get; set; }
            public string OldStatus { get; set; }
            public string NewStatus { get; set; }
        }
    }
}
