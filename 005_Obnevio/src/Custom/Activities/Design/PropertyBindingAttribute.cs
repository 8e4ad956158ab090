using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Workflow.ComponentModel;
using System.Workflow.Activities;
using System.Windows.Forms;
using Obnevio.ComponentModel;
using Obnevio.Custom.Activities.UI;
using EnumDropDown = Obnevio.Custom.Activities.UI.EnumDropDown;

namespace Obnevio.Custom.Activities.Design
{
    /// <summary>
    /// Indicates that the property should be displayed by PropertyBindingEditControl.
    /// </summary>
    public class PropertyBindingAttribute : EditControlAttribute
    {
        #region Fields (5)

        /// <summary>
        /// A set, so the same type listed twice is resolved only once.
        /// </summary>
        private HashSet<string> typeNames = new HashSet<string>();
        private string propertyName = "Property";
        private string propertyNotSelectedText = "(No property is selected)";
        private string browseDialogTitle = "Select Property";
        private string noBindingsText = "No activities in this workflow have relevant properties.";

        #endregion Fields

        #region Constructors (2)

        /// <summary>
        /// Initializes a new instance of the PropertyBindingAttribute class.
        /// </summary>
        /// <param name="types">The types of the properties.</param>
        public PropertyBindingAttribute(params Type[] types)
            : base(typeof(PropertyBindingEditControl), false)
        {
            // A null array or null entries are skipped, so no types can be the result.
            if (types != null)
            {
                foreach (Type type in types)
                {
                    if (type != null)
                    {
                        // Stored by name and resolved later when the constructor arguments are
                        // built.
                        typeNames.Add(type.AssemblyQualifiedName);
                    }
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the PropertyBindingAttribute class.
        /// </summary>
        /// <param name="typeNames">The names of the types of the properties.</param>
        public PropertyBindingAttribute(params string[] typeNames)
            : base(typeof(PropertyBindingEditControl), false)
        {
            if (typeNames != null)
            {
                foreach (string typeName in typeNames)
                {
                    // Null and empty names are skipped.
                    if (!string.IsNullOrEmpty(typeName))
                    {
                        this.typeNames.Add(typeName);
                    }
                }
            }
        }

        #endregion Constructors

        #region Properties (7)

        /// <summary>
        /// Gets or sets the name of the property. In the UI, it is usually shown
        /// as [Activity] [Property Name].
        /// </summary>
        public string PropertyName
        {
            get { return propertyName; }
            set { propertyName = value; }
        }

        /// <summary>
        /// Gets or sets the text to show when there is no property specified.
        /// </summary>
        public string PropertyNotSelectedText
        {
            get { return propertyNotSelectedText; }
            set { propertyNotSelectedText = value; }
        }

        /// <summary>
        /// Gets or sets the title of the dialog used to select a property.
        /// </summary>
        public string BrowseDialogTitle
        {
            get { return browseDialogTitle; }
            set { browseDialogTitle = value; }
        }

        /// <summary>
        /// Gets or sets the message to show when there are no activities to which
        /// a property can be assigned.
        /// </summary>
        public string NoBindingsText
        {
            get { return noBindingsText; }
            set { noBindingsText = value; }
        }

        #region Stealth Properties

        /// <summary>
        /// Hidden from IntelliSense; the sealed override keeps derived attributes from changing it.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public sealed override object[] ConstructorArguments
        {
            get
            {
                return base.ConstructorArguments;
            }
            set
            {
                base.ConstructorArguments = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public sealed override EditPanelLocation Location
        {
            get
            {
                return base.Location;
            }
            set
            {
                base.Location = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public sealed override bool UseDefaultEditControl
        {
            get
            {
                return base.UseDefaultEditControl;
            }
            set
            {
                base.UseDefaultEditControl = value;
            }
        }

        #endregion Stealth Properties

        #endregion Properties

        #region Methods (1)

        /// <summary>
        /// Processes the arguments of the EditControlAttribute. For internal use only.
        /// </summary>
        /// <param name="arguments"></param>
        /// <returns></returns>
        protected sealed override object[] ProcessConstructorArguments(object[] arguments)
        {
            // Names that fail to resolve are reported and left out, so the array can be shorter
            // than the list of names.
            List<Type> types = new List<Type>();
            Type type;

            foreach (string typeName in typeNames)
            {
                try
                {
                    type = TypeGetter.GetType(typeName);
                    types.Add(type);
                }
                catch (Exception ex)
                {
                    // Reported without interrupting the designer, so one bad type name does not
                    // block the editor.
                    ExceptionHandler.ReportSilentUIError(ex);
                }
            }
            
            // The order must match the PropertyBindingEditControl constructor; types come last as
            // an array.
            return new object[] { PropertyName, PropertyNotSelectedText, BrowseDialogTitle, NoBindingsText, types.ToArray() };
        }

        #endregion Methods
    }
}
