/*
 * Holds one active step's id, start time, reporting id and nested child steps, and serves as a
 * node in an ActiveStepCollection tree.
 */
namespace Obnevio.Workflow.ComponentModel.BusinessProcess
{
    using System;

    [Serializable]
    public class ActiveStepInformation
    {
        private long stepId;
        private string reportingId;
        /// <summary>
        /// The parameterless constructor keeps this UTC default, while the three-argument
        /// constructor replaces it with whatever time the caller passes, without any conversion.
        /// </summary>
        private DateTime startTime = DateTime.UtcNow;
        /// <summary>
        /// Created with every instance and exposed with no setter, so FindStep and RemoveStep can
        /// walk Children without a null check.
        /// </summary>
        private ActiveStepCollection childrenSteps = new ActiveStepCollection();

        public ActiveStepInformation()
        {
        }

        public ActiveStepInformation(long stepId, DateTime startTime, string reportingId)
        {
            this.startTime = startTime;
            this.stepId = stepId;
            this.reportingId = reportingId;
        }

        public long StepId
        {
            get
            {
                return this.stepId;
            }
            set
            {
                this.stepId = value;
            }
        }

        public DateTime StartTime
        {
            get
            {
                return this.startTime;
            }
            set
            {
                this.startTime = value;
            }
        }

        public ActiveStepCollection Children
        {
            get
            {
                return this.childrenSteps;
            }
        }

        public string ReportingId
        {
            get
            {
                return this.reportingId;
            }
            set
            {
                this.reportingId = value;
            }
        }
    }
}
