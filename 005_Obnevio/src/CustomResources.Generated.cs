/*
 * Adds compile-time string constants to the partial SR class, whose other half reads strings
 * through a ResourceManager. Most constants hold exactly their own name, so any of them can also
 * be passed to SR.GetString as a resource key.
 */
namespace Obnevio 
{
    using System;
    using System.Resources;
    using System.Diagnostics;

    internal sealed partial class SR
    {
        /// <summary>
        /// The three Volume constants drop the Element suffix in their values; for example,
        /// VolumeIdElement holds "VolumeId".
        /// </summary>
        internal const string VolumeInformationElement = "VolumeInformation";
        internal const string VolumeIdElement = "VolumeId";
        internal const string VolumeNameElement = "VolumeName";
        internal const string Activities = "Activities";
        internal const string Type = "Type";
        internal const string Activity = "Activity";
        internal const string Name = "Name";
        internal const string Description = "Description";
        internal const string Enabled = "Enabled";
        internal const string NoPropertySpecified = "NoPropertySpecified";
        /// <summary>
        /// Composite format pattern with four slots; formatting it with "A", "B", 7 and 2 gives "A,
        /// B, Key: 7, Rank: 2".
        /// </summary>
        internal const string ActivityProxy_ToString = "{0}, {1}, Key: {2}, Rank: {3}";
        internal const string Orientation = "Orientation";
        internal const string Horizontal = "Horizontal";
        internal const string Vertical = "Vertical";
        internal const string SafeName = "SafeName";
        internal const string IsValid = "IsValid";
        internal const string ValidationErrorAdded = "ValidationErrorAdded";
        internal const string ValidationErrorsAdded = "ValidationErrorsAdded";
        internal const string ValidationErrorRemoved = "ValidationErrorRemoved";
    }
}
