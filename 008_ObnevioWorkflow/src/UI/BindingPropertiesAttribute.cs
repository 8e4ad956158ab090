/*
 * An attribute that carries the texts and settings a binding editor shows for one property: the
 * property name, the text shown when no property is selected, a browse dialog title, and the text
 * shown when there are no bindings. The constructor fixes those four. Each public property reads
 * its value through a matching protected Raw property, so only this class and its subclasses can
 * change them later. The target name override, the warning prompt, Clearable and HelpTopic can be
 * set from outside, through named arguments or setters.
 */
using System;

namespace Obnevio.Workflow.UI
{
    public class BindingPropertiesAttribute : Attribute
    {
        private string browseDialogTitle;
        private string noBindingsText;
        private string noPropertySelectedText;
        private string propertyName;
        private string warningPromptForBindingChange;
        private string bindingTargetPropertyNameOverride;

        /// <summary>
        /// The constructor stores its arguments as given, without checks, so any of them may be
        /// null. An argument passed as null comes back as null from its public getter.
        /// </summary>
        public BindingPropertiesAttribute(string propertyName, string noPropertySelectedText, string browseDialogTitle, string noBindingsText)
        {
            this.propertyName = propertyName;
            this.noPropertySelectedText = noPropertySelectedText;
            this.browseDialogTitle = browseDialogTitle;
            this.noBindingsText = noBindingsText;
            // Clearable starts as false, so a usage has to opt in with a named argument such as
            // Clearable = true.
            Clearable = false;
        }

        /// <summary>
        /// These getters are virtual. A subclass can override one to change what callers see
        /// without touching the stored field behind it.
        /// </summary>
        public virtual string BrowseDialogTitle
        {
            get
            {
                return this.RawBrowseDialogTitle;
            }
        }

        public virtual bool Clearable
        {
            get;
            set;
        }

        public virtual string HelpTopic
        {
            get;
            set;
        }

        public virtual string NoBindingsText
        {
            get
            {
                return this.RawNoBindingsText;
            }
        }

        public virtual string PropertyName
        {
            get
            {
                return this.RawPropertyName;
            }
        }

        public virtual string PropertyNotSelectedText
        {
            get
            {
                return this.RawPropertyNotSelectedText;
            }
        }

        /// <summary>
        /// This stays null until it is set, because the constructor never assigns it.
        /// </summary>
        public virtual string BindingTargetPropertyNameOverride
        {
            get
            {
                return this.RawBindingTargetPropertyNameOverride;
            }

            set
            {
                this.RawBindingTargetPropertyNameOverride = value;
            }
        }

        /// <summary>
        /// This is null unless it is set, so anyone reading it must handle the case where there is
        /// no prompt.
        /// </summary>
        public virtual string WarningPromptForBindingChange
        {
            get
            {
                return this.RawWarningPromptForBindingChange;
            }

            set
            {
                this.RawWarningPromptForBindingChange = value;
                return;
            }
        }

        /// <summary>
        /// Subclasses get and set these Raw properties, since the fields behind them are private.
        /// </summary>
        protected string RawWarningPromptForBindingChange
        {
            get
            {
                return this.warningPromptForBindingChange;
            }

            set
            {
                this.warningPromptForBindingChange = value;
                return;
            }
        }

        protected string RawBrowseDialogTitle
        {
            get
            {
                return this.browseDialogTitle;
            }

            set
            {
                this.browseDialogTitle = value;
            }
        }

        protected string RawNoBindingsText
        {
            get
            {
                return this.noBindingsText;
            }

            set
            {
                this.noBindingsText = value;
            }
        }

        protected string RawPropertyName
        {
            get
            {
                return this.propertyName;
            }

            set
            {
                this.propertyName = value;
            }
        }

        protected string RawPropertyNotSelectedText
        {
            get
            {
                return this.noPropertySelectedText;
            }

            set
            {
                this.noPropertySelectedText = value;
            }
        }

        protected string RawBindingTargetPropertyNameOverride
        {
            get
            {
                return this.bindingTargetPropertyNameOverride;
            }

            set
            {
                this.bindingTargetPropertyNameOverride = value;
                return;
            }
        }
    }
}
