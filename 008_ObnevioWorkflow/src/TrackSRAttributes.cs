using System;
using System.ComponentModel;
using Obnevio.ComponentModel;

namespace Obnevio.Workflow
{
    #region Tracking Resource Attribute Classes

    /// <summary>
    /// DisplayName attribute that replaces values with localized strings from TrackSR.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    internal sealed class TrackSRDisplayNameAttribute : DisplayNameAttribute
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="stringId">String ID from TrackingResources to display</param>
        public TrackSRDisplayNameAttribute(string stringId) : base(stringId)
        {
        }

        /// <summary>
        /// Internal name of attribute.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                // The lookup happens once per attribute instance. After the first read, the stored
                // value holds the localized text instead of the resource id.
                if(!replaced)
                {
                    // At this point base.DisplayName still returns the string id given to the
                    // constructor.
                    DisplayNameValue = TrackSR.GetString(base.DisplayName);
                    replaced = true;
                }
                return base.DisplayName;
            }
        }

        /// <summary>
        /// The flag is not synchronized. Two threads reading at the same time may both look up the
        /// string, but they store the same result.
        /// </summary>
        private bool replaced = false;
    }

    /// <summary>
    /// Description attribute that replaces values with localized strings from TrackSR.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    internal sealed class TrackSRDescriptionAttribute : DescriptionAttribute
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="stringId">String ID from TrackingResources to display</param>
        public TrackSRDescriptionAttribute(string stringId) : base(stringId)
        {
        }

        /// <summary>
        /// Internal description of attribute.
        /// </summary>
        public override string Description
        {
            get
            {
                if(!replaced)
                {
                    // The same once-only replacement as the display name: the id is swapped for
                    // TrackSR text on first read.
                    DescriptionValue = TrackSR.GetString(base.Description);
                    replaced = true;
                }
                return base.Description;
            }
        }

        private bool replaced = false;
    }

    /// <summary>
    /// Instructions attribute that replaces values with localized strings from TrackSR.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    internal sealed class TrackSRInstructionsAttribute : InstructionsAttribute
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="stringId">String ID from TrackingResources to display</param>
        public TrackSRInstructionsAttribute(string stringId) : base(stringId)
        {
        }

        /// <summary>
        /// Instructions.
        /// </summary>
        public override string Instructions
        {
            get
            {
                if(!replaced)
                {
                    // The same once-only replacement: the id is swapped for TrackSR text on first
                    // read.
                    InstructionsValue = TrackSR.GetString(base.Instructions);
                    replaced = true;
                }
                return base.Instructions;
            }
        }

        private bool replaced = false;
    }

    /// <summary>
    /// Category attribute that replaces values with localized strings from TrackSR.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    internal sealed class TrackSRCategoryAttribute : CategoryAttribute
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="stringId">String ID from TrackingResources to display</param>
        public TrackSRCategoryAttribute(string stringId) : base(stringId)
        {
        }

        /// <summary>
        /// Get the localized string for the category.
        /// </summary>
        /// <param name="value">String value to localize</param>
        /// <returns>Localized string value</returns>
        protected override string GetLocalizedString(string value)
        {
            // CategoryAttribute calls this itself when Category is first read and keeps the
            // result, so no replaced flag is needed here.
            return TrackSR.GetString(value);
        }
    }
    #endregion
}
