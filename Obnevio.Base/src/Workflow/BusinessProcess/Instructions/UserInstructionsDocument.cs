namespace Obnevio.Workflow.BusinessProcess.Instructions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    public class StepParticipant
    {
        public string AccountName { get; set; }
    }

    /// <summary>
    /// What a step of a running business process asks of its participants.
    /// </summary>
    public class StepInstructions
    {
        public long StepId { get; set; }
        public long ParentStepId { get; set; }
        public string StepName { get; set; }
        public string Text { get; set; }
        public bool HasDueDate { get; set; }
        public object DueDate { get; set; }
        public List<StepParticipant> Participants { get; set; }
    }

    /// <summary>
    /// The steps of a running business process. XML: a root element with step elements
    /// (attributes id, parent, name, due) holding a text element and participant elements
    /// (attribute account).
    /// </summary>
    public class UserInstructionsDocument
    {
        public UserInstructionsDocument()
        {
            this.Instructions = new List<StepInstructions>();
        }

        public List<StepInstructions> Instructions { get; private set; }

        public void LoadXml(string xml)
        {
            this.Instructions.Clear();
            foreach (XElement step in XElement.Parse(xml).Elements("step"))
            {
                DateTime? due = (DateTime?)step.Attribute("due");
                this.Instructions.Add(new StepInstructions
                {
                    StepId = (long)step.Attribute("id"),
                    ParentStepId = (long?)step.Attribute("parent") ?? 0,
                    StepName = (string)step.Attribute("name"),
                    Text = (string)step.Element("text"),
                    HasDueDate = due.HasValue,
                    DueDate = due,
                    Participants = step.Elements("participant").Select(p => new StepParticipant { AccountName = (string)p.Attribute("account") }).ToList()
                });
            }
        }
    }
}
