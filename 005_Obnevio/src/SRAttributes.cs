namespace Obnevio
{
    using System;
    using System.Resources;
    using System.Reflection;
    using System.ComponentModel;
    using Obnevio.ComponentModel;

    /// <summary>
    /// Resources class which gets strings from the SR file
    /// </summary>
    internal sealed partial class SR
    {
        /// <summary>
        /// Static instance of SR
        /// </summary>
        static private SR instance = null;
        /// <summary>
        /// ResourceManager instance which is used to get strings from the resource file
        /// </summary>
        private System.Resources.ResourceManager resources = null;
        /// <summary>
        /// The class which contains the custom resources
        /// </summary>
        private string resourceClass = "Obnevio.Custom.Resources";

        /// <summary>
        /// Initializes a new instance of the SR class.
        /// </summary>
        private SR()
        {
            // Resources are looked up under this base name in the assembly that defines SR; a
            // missing resource file surfaces only when a string is first read.
            resources = new System.Resources.ResourceManager(resourceClass, this.GetType().Assembly);
        }

        /// <summary>
        /// Returns the static instance of the SR class. If there is no instance a new instance is created and returned.
        /// </summary>
        private static SR Instance
        {
            get
            {
                // Lazy creation without a lock, so two threads can each build an instance; the one
                // stored last wins, and both load the same resources.
                if (instance == null)
                {
                    instance = new SR();
                }
                return instance;
            }
        }

        /// <summary>
        /// Returns the ResourceManager instance for the SR class
        /// </summary>
        public static System.Resources.ResourceManager Resources
        {
            get
            {
                return Instance.resources;
            }
        }

        /// <summary>
        /// Returns the object with the given name from the resource file
        /// </summary>
        /// <param name="name">the name of the object in the resource file</param>
        public static object GetObject(string name)
        {
            // Instance always creates an object, so this null branch never returns.
            if (Instance == null)
            {
                return null;
            }
            return Instance.resources.GetObject(name);
        }

        /// <summary>
        /// Returns the string with the given name from the resource file.
        /// </summary>
        /// <param name="name">the name of the object in the resource file</param>
        public static string GetString(string name)
        {
            if (Instance == null)
            {
                return null;
            }
            // ResourceManager returns null for an unknown key, and the attributes that call this
            // then show null instead of their id.
            return Instance.resources.GetString(name);
        }
    }

    /// <summary>
    /// Gets the DisplayName from the resource file using the given DisplayName as the id
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    internal sealed class SRDisplayNameAttribute : DisplayNameAttribute
    {
        /// <summary>
        /// Variable indicating if DisplayName has been replaced.
        /// </summary>
        private bool replaced = false;

        /// <summary>
        /// Initializes a new instance of the SRDisplayNameAttribute class.
        /// </summary>
        /// <param name="stringId">The SR to the attribute's DisplayName</param>
        public SRDisplayNameAttribute(string stringId) : base(stringId)
        {
        }

        /// <summary>
        /// [Hidden]
        /// </summary>
        public override String DisplayName
        {
            get
            {
                // The id is replaced by its localized text only on the first read, so later
                // culture changes are not picked up.
                if (!replaced)
                {
                    // Assumes the base still holds the id; if this line threw, replaced would stay
                    // false and the next read would look the id up again.
                    this.DisplayNameValue = SR.GetString(base.DisplayName);
                    replaced = true;
                }
                return base.DisplayName;
            }
        }
    }

    /// <summary>
    /// Gets the Description from the resource file using the given Description as the id
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    internal sealed class SRDescriptionAttribute : DescriptionAttribute
    {
        /// <summary>
        /// Variable indicating if Description has been replaced.
        /// </summary>
        private bool replaced = false;

        /// <summary>
        /// Initializes a new instance of the SRDescriptionAttribute class.
        /// </summary>
        /// <param name="stringId">The SR to the attribute's description</param>
        public SRDescriptionAttribute(string stringId) : base(stringId)
        {
        }

        /// <summary>
        /// [Hidden]
        /// </summary>
        public override String Description
        {
            get
            {
                if (!replaced)
                {
                    this.DescriptionValue = SR.GetString(base.Description);
                    replaced = true;
                }
                return base.Description;
            }
        }
    }

    /// <summary>
    /// Gets the Catagory from the resource file using the given Catagory as the id
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    internal sealed class SRCategoryAttribute : CategoryAttribute
    {
        /// <summary>
        /// Initializes a new instance of the SRCategoryAttribute class.
        /// </summary>
        /// <param name="stringId">The SR to the attribute's category</param>
        public SRCategoryAttribute(string stringId) : base(stringId)
        {
        }

        /// <summary>
        /// Returns a localized version of the string.
        /// Gives the value given in the string from the resource file
        /// </summary>
        /// <param name="value">The string to convert</param>
        /// <returns>The string representing the category value localized for the current thread culture.</returns>
        protected override string GetLocalizedString(string value)
        {
            // CategoryAttribute calls this once and caches the result, so no replaced flag is kept
            // here.
            return SR.GetString(value);
        }
    }

    /// <summary>
    /// Gets the Instructions from the resource file using the given Instructions as the id
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    internal sealed class SRInstructionsAttribute : InstructionsAttribute
    {
        /// <summary>
        /// Variable indicating if Instructions have been replaced.
        /// </summary>
        private bool replaced = false;

        /// <summary>
        /// Initializes a new instance of the SRInstructionsAttribute class.
        /// </summary>
        /// <param name="stringId">The SR to the attribute's instructions</param>
        public SRInstructionsAttribute(string stringId) : base(stringId)
        {
        }

        /// <summary>
        /// [Hidden]
        /// </summary>
        public override String Instructions
        {
            get
            {
                if (!replaced)
                {
                    base.InstructionsValue = SR.GetString(base.Instructions);
                    replaced = true;
                }
                return base.Instructions;
            }
        }
    }

    /// <summary>
    /// Gets a bitmap from the resource file using the given bitmap name as the id
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    internal sealed class SRBitmapAttribute : BitmapAttribute
    {
        /// <summary>
        /// Initializes a new instance of the SRBitmapAttribute class.
        /// </summary>
        /// <param name="id">The name of the bitmap in the resource file</param>
        public SRBitmapAttribute(string id):
            base(id)
        {
        }

        /// <summary>
        /// [Hidden]
        /// </summary>
        /// <returns></returns>
        protected override object GetObject()
        {
            // Looked up on each request; null when the name is not in the resources.
            return SR.GetObject(ResourceId);
        }
    }

    /// <summary>
    /// Gets the Metadatas from the resource file using the given Metadatas as the ids
    /// </summary>
    internal sealed class SRMetadataAttribute : MetadataAttribute
    {
        /// <summary>
        /// Variable indicating if Metadatas have been replaced.
        /// </summary>
        private bool replaced = false;

        /// <summary>
        /// Initializes a new instance of the SRMetadataAttribute class.
        /// </summary>
        /// <param name="stringIds">An array of SR for the metadata</param>
        public SRMetadataAttribute(params string[] stringIds) : base(stringIds)
        {
        }

        /// <summary>
        /// Array of SR stored as metadata
        /// </summary>
        public override String[] Metadata
        {
            get
            {
                if (!replaced)
                {
                    // Replaces the array contents in place, so the ids are lost after the first
                    // read.
                    for (int i = 0; i < MetadataValues.Length; i++)
                    {
                        try
                        {
                            MetadataValues[i] = SR.GetString(MetadataValues[i]);
                        }
                        catch
                        {
                            // A failed lookup becomes an empty string, so one bad id does not stop
                            // the remaining values from being localized.
                            MetadataValues[i] = String.Empty;
                        }
                    }
                    replaced = true;
                }
                return MetadataValues;
            }
        }
    }

    /// <summary>
    /// Gets the default value from the resource file using the given string as the id
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    internal sealed class SRDefaultValueAttribute : DefaultValueAttribute
    {
        /// <summary>
        /// Variable indicating if the default value has been replaced.
        /// </summary>
        private bool replaced = false;

        /// <summary>
        /// Initializes a new instance of the SRDefaultValueAttribute class.
        /// </summary>
        /// <param name="stringId">The SR to use as the default value</param>
        public SRDefaultValueAttribute(string stringId) : base(stringId)
        {
        }

        /// <summary>
        /// The string stored as the default value
        /// </summary>
        public override object Value
        {
            get
            {
                object o = base.Value;
                // Only a string value is used as an id; the looked-up object, which may be of any
                // type or null, replaces it through SetValue.
                if (!replaced && o is String)
                {
                    SetValue(SR.GetObject((String)o));
                    replaced = true;
                }
                return base.Value;
            }
        }
    }
}
