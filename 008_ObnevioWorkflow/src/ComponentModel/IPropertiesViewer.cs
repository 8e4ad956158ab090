/*
 * A backend properties panel that selects objects, edits and saves property values, groups
 * properties into categories and saves and loads its state as XML.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml;

namespace Obnevio.Workflow.ComponentModel
{
    public interface IPropertiesViewer : Obnevio.UI.IBackendItem, Obnevio.ComponentModel.ISupportEditMenu, Obnevio.ComponentModel.IPropertySelector
    {
        /// <summary>
        /// Holds visibility overrides keyed by property name; ShowProperty takes the same kind of
        /// name together with a bool.
        /// </summary>
        Dictionary<string, bool> PropertyVisibleOverrides { get; }

        int MaxLineLengthForValidationMessages { get; }

        ReadOnlyCollection<string> Categories { get; }

        string ActiveCategory { get; set; }

        bool CategorizeProperties { get; set; }

        bool ShowConnectionProfileProperties { get; set; }

        bool ContainsFocus { get; }

        void ShowProperty(string propertyName, bool show);

        void SaveCurrentValue();

        void SaveProperty(string propertyName);

        void Save(XmlWriter writer);

        void Load(XmlReader reader);

        void EditDefaultProperty();

        void EditSelectedProperty();

        void UpdateSelectedObject();

        /// <summary>
        /// Paired with ResumePropertyValueUpdates; code that runs between the two calls does so
        /// while value updates are suspended.
        /// </summary>
        void SuspendPropertyValueUpdates();

        void ResumePropertyValueUpdates();

        void ToggleCategory();
    }
}
