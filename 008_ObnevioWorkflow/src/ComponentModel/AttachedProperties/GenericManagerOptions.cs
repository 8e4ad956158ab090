/*
 * Holds options for a manager view: whether other collections are shown, instruction text, title,
 * and whether to add automatically when empty. The constructors set only ShowOtherCollections and
 * InstructionText.
 */
namespace Obnevio.Workflow.ComponentModel.AttachedProperties
{
    using System;

    public class GenericManagerOptions
    {
        public GenericManagerOptions()
        {
            ShowOtherCollections = false;
        }

        public GenericManagerOptions(bool showOtherCollections)
        {
            this.ShowOtherCollections = showOtherCollections;
        }

        public GenericManagerOptions(String instructionText)
        {
            this.ShowOtherCollections = false;
            this.InstructionText = instructionText;
        }

        public bool ShowOtherCollections { get; set; }

        public String InstructionText { get; set; }

        public String Title { get; set; }

        /// <summary>
        /// No constructor sets this flag, so it stays false unless it is assigned.
        /// </summary>
        public bool AutoAddIfEmpty { get; set; }
    }
}
