using System;
using System.Collections.Generic;
using System.Workflow.ComponentModel;

using Obnevio.Workflow.ComponentModel;
using Obnevio.Project;

namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// List of culture names attached to a workflow instance so the selection is persisted with it.
    /// </summary>
    [Serializable]
    public sealed class CultureList : List<String>
    {
        #region Dependency Property.

        /// <summary>
        /// The property name used for saving the value to the WorkflowInstance tables. 
        /// </summary>
        public const string CultureListPropertyName = "CultureList";

        /// <summary>
        /// The property used by the execution context to save the culture list value.
        /// </summary>
        public static DependencyProperty CultureListProperty;


        static CultureList()
        {
            //Attach the culture list to the WorkflowInstance so that it can be persisted.
            CultureListProperty = DependencyProperty.RegisterAttached(CultureListPropertyName, typeof(CultureList), typeof(CultureList), new PropertyMetadata(DependencyPropertyOptions.Metadata));
        }
        #endregion

        #region Constructors, Destructors and Finalizers
        /// <summary>
        /// Not serialized, so after deserialization the installed list is rebuilt from the current
        /// machine's resources.
        /// </summary>
        [NonSerialized]
        private CultureList installedCultures;

        #endregion

        #region Properties.

        /// <summary>
        /// Gets the cultures of this list whose resources are installed.
        /// </summary>
        public CultureList InstalledCultures
        {
            get
            {
                // Filtered once and then cached, so cultures added to this list afterwards do not
                // appear until a fresh instance is used.
                if (installedCultures == null)
                {
                    CultureList installedCultureList = new CultureList();
                    foreach (string c in this)
                    {
                        // Keeps the original order of this list and drops cultures whose resources
                        // are not available.
                        if (BaseProject.AreCultureResourcesAvailable(c))
                        {
                            installedCultureList.Add(c);
                        }
                    }
                    installedCultures = installedCultureList;
                }
                return installedCultures;
            }
        }

        #endregion
    }
}
