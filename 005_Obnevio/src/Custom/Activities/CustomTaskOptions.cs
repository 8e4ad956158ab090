using System;
using System.Linq;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Custom.Runtime;
using Obnevio.Serialization;

namespace Obnevio.Custom.Activities
{
    /// <summary>
    /// A class that has all the options a obnevio task can be configured with.
    /// 
    /// In addition, users can set private configurations, which are key-value pairs that can be configured for their specific task
    /// </summary>
    [Serializable]
    public class CustomTaskOptions
    {
        #region Constructors

        /// <summary>
        /// Ctor for options
        /// </summary>
        public CustomTaskOptions()
            : this(null, null, null)
        { }

        /// <summary>
        /// Creates a new set of options using the specified authentication information
        /// </summary>
        public CustomTaskOptions(AuthenticationInfo authenticationInformation)
            : this(authenticationInformation, null, null)
        { }

        /// <summary>
        /// Creates a new set of options using the specified authentication information and primary entry
        /// </summary>
        public CustomTaskOptions(AuthenticationInfo authenticationInformation, ObnevioEntryInfo primaryEntry)
            : this(authenticationInformation, primaryEntry, null)
        { }


        /// <summary>
        /// Creates a new set of options using the specified authentication information
        /// </summary>
        public CustomTaskOptions(AuthenticationInfo authenticationInformation, ObnevioEntryInfo primaryEntry, ObnevioEntryInfo secondEntry)
        {
            // These assignments go through the property setters, so each value is converted into
            // the stored profile or entry form. Null leaves that slot null.
            this.AuthenticationInformation = authenticationInformation;
            this.PrimaryEntry = primaryEntry;
            this.SecondEntry = secondEntry;
        }

        /// <summary>
        /// The given object replaces the one created by the field initializer. It is not checked
        /// for null, and no other field is set here.
        /// </summary>
        internal CustomTaskOptions(CustomTaskOptionsInternal options)
        {
            internalOptions = options;
        }

        #endregion


        #region Public Properties

        /// <summary>
        /// A trivial authentication object for logging into obnevio
        /// </summary>
        public AuthenticationInfo AuthenticationInformation
        {
            get
            {
                // Each read builds a new AuthenticationInfo from the stored profile, so two reads
                // never return the same instance. To change the stored sign-in details, assign the
                // property again.
                ObnevioTaskProfile profile = this.InternalOptions.Profile;
                if (profile != null)
                {
                    return new AuthenticationInfo(profile.Profile);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // Assigning null clears the stored profile, and the getter then returns null.
                if (value != null)
                {
                    this.InternalOptions.Profile = value.ToTaskProfile();
                }
                else
                {
                    this.InternalOptions.Profile = null;
                }
            }
        }


        /// <summary>
        /// An Entry that will be populated with the result of a certain task.
        /// 
        /// Possible uses are: Result of copy task, Result of render task, etc..
        /// </summary>
        public ObnevioEntryInfo PrimaryEntry
        {
            get
            {
                // Each read converts the stored entry into a new ObnevioEntryInfo. To change the
                // stored entry, assign the property again.
                ObnevioTaskEntry entry = this.InternalOptions.PrimaryEntry;
                if (entry != null)
                {
                    return new ObnevioEntryInfo(entry.ToEntryInformation());
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // Assigning null clears the stored primary entry.
                if (value != null)
                {
                    this.InternalOptions.PrimaryEntry = value.ToTaskEntry();
                }
                else
                {
                    this.InternalOptions.PrimaryEntry = null;
                }
            }
        }

        /// <summary>
        /// An Entry that can be used as a secondary input or parameter of a task
        /// 
        /// Possible uses are: destination of copy task, destination of render task, etc...
        /// </summary>
        public ObnevioEntryInfo SecondEntry
        {
            get
            {
                // Like PrimaryEntry, each read returns a newly built object from the stored entry.
                ObnevioTaskEntry entry = this.InternalOptions.SecondEntry;
                if (entry != null)
                {
                    return new ObnevioEntryInfo(entry.ToEntryInformation());
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // Assigning null clears the stored secondary entry.
                if (value != null)
                {
                    this.InternalOptions.SecondEntry = value.ToTaskEntry();
                }
                else
                {
                    this.InternalOptions.SecondEntry = null;
                }
            }
        }


        #endregion

        /// <summary>
        /// Field initializers run before any constructor body, so the public constructors' property
        /// setters always have a store to write into.
        /// </summary>
        private CustomTaskOptionsInternal internalOptions = new CustomTaskOptionsInternal();
        internal CustomTaskOptionsInternal InternalOptions
        {
            get
            {
                return internalOptions;
            }
        }

        #region Private Configurations

        /// <summary>
        /// Gets a property value for the specified property name
        /// </summary>
        public T GetProperty<T>(string propertyName)
        {
            // The stored value is unboxed by cast, so T must match the stored type exactly. A
            // value written with SetProperty(name, 5) is tagged Int32, and reading it as
            // GetProperty<long> throws InvalidCastException rather than widening.
            return (T)InternalOptions.GetProperty(propertyName);
        }

        /// <summary>
        /// Gets the property value associated with the specified property name.
        /// </summary>
        public object GetProperty(string propertyName)
        {
            return InternalOptions.GetProperty(propertyName);
        }

        /// <summary>
        /// Returns true if the set of properties contains key
        /// </summary>
        public bool IsProperty(string propertyName)
        {
            return (InternalOptions.IsProperty(propertyName));
        }


        /// <summary>
        /// Which overload runs, and so which type tag is stored, is decided at compile time from
        /// the argument's static type. SetProperty("n", 5) stores Int32, SetProperty("n", 5L)
        /// stores Int64, and a byte variable stores Byte.
        /// </summary>
        public void SetProperty(string property, string value)
        {
            this.internalOptions.SetProperty(new CustomTaskProperty(property, value, CustomTaskPropertyType.String));
        }


        public void SetProperty(string property, short value)
        {
            this.internalOptions.SetProperty(new CustomTaskProperty(property, value, CustomTaskPropertyType.Int16));
        }


        public void SetProperty(string property, int value)
        {
            this.internalOptions.SetProperty(new CustomTaskProperty(property, value, CustomTaskPropertyType.Int32));
        }


        public void SetProperty(string property, long value)
        {
            this.internalOptions.SetProperty(new CustomTaskProperty(property, value, CustomTaskPropertyType.Int64));
        }


        public void SetProperty(string property, ushort value)
        {
            this.internalOptions.SetProperty(new CustomTaskProperty(property, value, CustomTaskPropertyType.UInt16));
        }


        public void SetProperty(string property, uint value)
        {
            this.internalOptions.SetProperty(new CustomTaskProperty(property, value, CustomTaskPropertyType.UInt32));
        }


        public void SetProperty(string property, ulong value)
        {
            this.internalOptions.SetProperty(new CustomTaskProperty(property, value, CustomTaskPropertyType.UInt64));
        }


        public void SetProperty(string property, float value)
        {
            this.internalOptions.SetProperty(new CustomTaskProperty(property, value, CustomTaskPropertyType.Single));
        }


        public void SetProperty(string property, double value)
        {
            this.internalOptions.SetProperty(new CustomTaskProperty(property, value, CustomTaskPropertyType.Double));
        }


        public void SetProperty(string property, decimal value)
        {
            this.internalOptions.SetProperty(new CustomTaskProperty(property, value, CustomTaskPropertyType.Decimal));
        }


        public void SetProperty(string property, bool value)
        {
            this.internalOptions.SetProperty(new CustomTaskProperty(property, value, CustomTaskPropertyType.Boolean));
        }


        public void SetProperty(string property, byte value)
        {
            this.internalOptions.SetProperty(new CustomTaskProperty(property, value, CustomTaskPropertyType.Byte));
        }


        public void SetProperty(string property, char value)
        {
            this.internalOptions.SetProperty(new CustomTaskProperty(property, value, CustomTaskPropertyType.Char));
        }


        public void SetProperty(string property, byte[] value)
        {
            this.internalOptions.SetProperty(new CustomTaskProperty(property, value, CustomTaskPropertyType.ByteArray));
        }


        public void SetProperty(string property, string[] value)
        {
            this.internalOptions.SetProperty(new CustomTaskProperty(property, value, CustomTaskPropertyType.StringArray));
        }

        public void SetProperty(string property, Guid value)
        {
            this.internalOptions.SetProperty(new CustomTaskProperty(property, value, CustomTaskPropertyType.Guid));
        }


        public void SetProperty(string property, DateTime value)
        {
            this.internalOptions.SetProperty(new CustomTaskProperty(property, value, CustomTaskPropertyType.DateTime));
        }


        public void SetProperty(string property, TimeSpan value)
        {
            this.internalOptions.SetProperty(new CustomTaskProperty(property, value, CustomTaskPropertyType.TimeSpan));
        }


        public void SetProperty(string property, AuthenticationInfo authenticationInformation)
        {
            // A null argument still stores the property, with a null value and the
            // AuthenticationInformation type tag.
            string value = null;
            if (authenticationInformation != null)
            {
                // The sign-in details are stored as an XML string of the task profile, not as the
                // AuthenticationInfo object.
                value = authenticationInformation.ToTaskProfile().SaveXml(); // serialize into xml string
            }
            this.internalOptions.SetProperty(new CustomTaskProperty(property, value, CustomTaskPropertyType.AuthenticationInformation));
        }


        public void SetProperty(string property, ObnevioEntryInfo entryInformation)
        {
            // A null argument still stores the property, with a null value and the
            // EntryInformation type tag.
            string value = null;
            if (entryInformation != null)
            {
                // The entry is stored as an XML string of the task entry, not as the
                // ObnevioEntryInfo object.
                value = entryInformation.ToTaskEntry().SaveXml(); // serialize into xml string
            }
            this.internalOptions.SetProperty(new CustomTaskProperty(property, value, CustomTaskPropertyType.EntryInformation));
        }

        #endregion
    }
}
