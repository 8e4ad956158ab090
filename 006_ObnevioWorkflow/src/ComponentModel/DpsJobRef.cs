/*
 * Wraps a single internal id string for a job reference; the constructor takes it up front, and
 * the setter can replace it later.
 */
namespace Obnevio.Workflow.ComponentModel
{
    using System;

    [Serializable]
    public class DpsJobRef
    {
        private string internalID;

        public DpsJobRef(string internalID)
        {
            this.internalID = internalID;
        }
        public string InternalID
        {
            get
            {
                return this.internalID;
            }
            set
            {
                this.internalID = value;
            }
        }
    }
}
