using System;
using System.Xml;
using Obnevio.Serialization;

namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// Binds an activity property to a property of another activity. The bound activity is kept
    /// by name as well, so a binding whose activity is gone (or not yet resolved after loading)
    /// still knows what it pointed at.
    /// </summary>
    [Serializable]
    public class ActivityBindingProxy : ILfSerializable
    {
        private const string XmlElementName = "BindingPath";
        private const string XmlAttributeActivity = "Activity";
        private const string XmlAttributeProperty = "Property";

        private string boundActivity;

        [NonSerialized]
        private IActivityProxyEx boundActivityProxy;

        public ActivityBindingProxy()
        {
        }

        /// <summary>
        /// The display name of the bound activity; follows the activity's renames while it is
        /// resolved.
        /// </summary>
        public string BoundActivity
        {
            get { return this.boundActivityProxy != null ? this.boundActivityProxy.DisplayName : this.boundActivity; }
            set { this.boundActivity = value; }
        }

        /// <summary>
        /// Setting a proxy also records its name; setting null keeps the last name.
        /// </summary>
        public IActivityProxyEx BoundActivityProxy
        {
            get { return this.boundActivityProxy; }
            set
            {
                this.boundActivityProxy = value;
                if (value != null)
                {
                    this.boundActivity = value.DisplayName;
                }
            }
        }

        public string BoundProperty { get; set; }

        /// <summary>
        /// "Activity.Property", as the binding is shown in property summaries.
        /// </summary>
        public string GetSummary()
        {
            if (string.IsNullOrEmpty(this.BoundActivity) && string.IsNullOrEmpty(this.BoundProperty))
            {
                return string.Empty;
            }
            return string.Format("{0}.{1}", this.BoundActivity, this.BoundProperty);
        }

        public override bool Equals(object obj)
        {
            ActivityBindingProxy other = obj as ActivityBindingProxy;
            return other != null
                && other.boundActivityProxy == this.boundActivityProxy
                && string.Equals(other.BoundActivity, this.BoundActivity)
                && string.Equals(other.BoundProperty, this.BoundProperty);
        }

        public override int GetHashCode()
        {
            return (this.BoundActivity ?? string.Empty).GetHashCode() ^ (this.BoundProperty ?? string.Empty).GetHashCode();
        }

        public override string ToString()
        {
            return this.GetSummary();
        }

        #region ILfSerializable

        public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            this.boundActivityProxy = null;
            this.boundActivity = reader.GetAttribute(XmlAttributeActivity);
            this.BoundProperty = reader.GetAttribute(XmlAttributeProperty);
            reader.ReadEmptyElement(XmlElementName);
        }

        public void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement(XmlElementName);
            writer.WriteAttributeString(XmlAttributeActivity, this.BoundActivity);
            writer.WriteAttributeString(XmlAttributeProperty, this.BoundProperty);
            writer.WriteEndElement();
        }

        #endregion
    }
}
