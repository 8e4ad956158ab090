/*
 * Builds a toolbox description of one activity type from its attributes and public properties,
 * computing everything once in the constructor and exposing it through read-only properties. The
 * constructor also has a side effect: it registers the type's image in the toolbox's ImageList
 * when that key is not already present. AddToToolbox then creates items from the stored values,
 * one per category or one for a given category, and merges the lowercase search keywords into
 * items that accept them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.ComponentModel;
using Obnevio.UI.Toolbox2;
using Obnevio.Workflow.UI;
using System.Reflection;
using Obnevio.ComponentModel;

namespace Obnevio.Workflow.ComponentModel
{
    public class ActivityTypeInfo
    {
        private Type type;
        private string dataKey;
        private string displayName;
        private string description;
        private string[] categories;
        private string imageKey;
        private string[] metadata;

        /// <summary>
        /// Fallbacks keep every text field usable: display name falls back to the type's Name,
        /// description falls back to an empty string, and categories fall back to the custom
        /// category.
        /// </summary>
        public ActivityTypeInfo(IToolbox toolbox, Type activityType)
        {
            type = activityType;

            // Data key and image key are both the assembly-qualified name, so each type has one
            // image entry that all its toolbox items share.
            dataKey = activityType.AssemblyQualifiedName;

            imageKey = activityType.AssemblyQualifiedName;

            System.ComponentModel.DisplayNameAttribute displayAttr = AttributeHelper.GetAttribute<System.ComponentModel.DisplayNameAttribute>(activityType);
            // A missing attribute and an empty DisplayName both end at activityType.Name.
            displayName = displayAttr != null ? displayAttr.DisplayName : activityType.Name;
            if (string.IsNullOrEmpty(displayName))
            {
                displayName = activityType.Name;
            }

            //description
            System.ComponentModel.DescriptionAttribute desciptionAttr = AttributeHelper.GetAttribute<System.ComponentModel.DescriptionAttribute>(activityType);
            this.description = desciptionAttr != null ? desciptionAttr.Description : string.Empty;
            if (this.description == null)
                this.description = string.Empty;
            
            //image
            if (!(toolbox.ImageList.ContainsKey(imageKey)))
            {
                // The image is created only when no entry exists under the key yet. A null image
                // adds nothing, so ImageKey can name a key absent from the list.
                Image image = ActivityUIFactory.GetActivityImage(activityType, 1.0m, false);
                if (image != null)
                {
                    toolbox.ImageList.Add(imageKey, image);
                }
            }

            //categories
            HashSet<string> categorySet = new HashSet<string>();
            // Category and DesignerCategory names go into one set, so a name given by both appears
            // once; null or empty names are skipped.
            System.ComponentModel.CategoryAttribute[] categoryAttributes = AttributeHelper.GetAttributes<System.ComponentModel.CategoryAttribute>(activityType, false);
            if (categoryAttributes != null && categoryAttributes.Length > 0)
            {
                for (int i = 0; i < categoryAttributes.Length; ++i)
                {
                    if (!string.IsNullOrEmpty(categoryAttributes[i].Category))
                    {
                        categorySet.Add(categoryAttributes[i].Category);
                    }
                }
            }

            System.ComponentModel.DesignerCategoryAttribute[] breadcrumbCategoryAttributes = AttributeHelper.GetAttributes<System.ComponentModel.DesignerCategoryAttribute>(activityType, false);
            if (breadcrumbCategoryAttributes != null && breadcrumbCategoryAttributes.Length > 0)
            {
                for (int i = 0; i < breadcrumbCategoryAttributes.Length; ++i)
                {
                    if (!string.IsNullOrEmpty(breadcrumbCategoryAttributes[i].Category))
                    {
                        categorySet.Add(breadcrumbCategoryAttributes[i].Category);
                    }
                }
            }

            // The default category is added only when neither attribute gave a usable name.
            if (categorySet.Count == 0)
            {
                categorySet.Add(Resources.Toolbox_CustomCategory);
            }

            // The array holds each distinct category once; AddToToolbox creates one item for each.
            categories = new List<string>(categorySet).ToArray();

            // Metadata
            List<string> tempmetadata = new List<string>();
            // Metadata entries are lowercased before the duplicate check, so "Email" and "EMAIL"
            // give a single keyword.
            Obnevio.ComponentModel.MetadataAttribute[] metadataAttributes = AttributeHelper.GetAttributes<Obnevio.ComponentModel.MetadataAttribute>(activityType, false);
            if (metadataAttributes != null && metadataAttributes.Length > 0)
            {
                foreach (Obnevio.ComponentModel.MetadataAttribute metadataAttribute in metadataAttributes)
                {

                    foreach (string metadataItem in metadataAttribute.Metadata)
                    {

                        if (!tempmetadata.Contains(metadataItem.ToLower()))
                        {
                            tempmetadata.Add(metadataItem.ToLower());
                        }
                    }
                }
            }

            // Any exception while scanning properties is passed to
            // ExceptionHandler.DiagnosticException. Construction then continues with the keywords
            // gathered up to that point.
            try
            {
                // Only public instance properties are scanned, and DisplayName and Description are
                // excluded by name.
                System.Reflection.PropertyInfo[] properties = activityType.GetProperties(BindingFlags.Instance | BindingFlags.Public);
                foreach (System.Reflection.PropertyInfo property in properties)
                {
                    if (property.Name != "DisplayName" && property.Name != "Description")
                    {
                        System.ComponentModel.BrowsableAttribute propertyBrowsable = AttributeHelper.GetAttribute<System.ComponentModel.BrowsableAttribute>(property, false, null);
                        bool isBrowsable = propertyBrowsable == null || propertyBrowsable.Browsable;
                        // GetGetMethod and GetSetMethod without arguments return only public
                        // accessors, so a property with a private setter is skipped.
                        bool hasGet = property.GetGetMethod() != null;
                        bool hasSet = property.GetSetMethod() != null;
                        // The keyword is whatever AttributeHelper.GetDisplayName returns, with the
                        // property name passed as the fallback, lowercased. An empty result is
                        // turned into null and never added.
                        string displayOrPropertyName = AttributeHelper.GetDisplayName(property, property.Name);
                        displayOrPropertyName = string.IsNullOrEmpty(displayOrPropertyName) ? null : displayOrPropertyName.ToLower();

                        // only properties that are browsable should make it into the search keywords - so there's
                        // no HiddenOption2, Error surprises when searching
                        if (hasGet && hasSet && isBrowsable)
                        {
                            if (!string.IsNullOrEmpty(displayOrPropertyName) && !tempmetadata.Contains(displayOrPropertyName))
                            {
                                tempmetadata.Add(displayOrPropertyName);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // something's wrong with one of our own activities
                ExceptionHandler.DiagnosticException(ex);
            }

            metadata = tempmetadata.ToArray();
        }

        public Type Type
        {
            get { return type; }
        }

        public string DataKey
        {
            get { return dataKey; }
        }

        public string DisplayName
        {
            get { return displayName; }
        }

        public string Description
        {
            get { return description; }
        }

        public string[] Categories
        {
            get { return categories; }
        }

        public string ImageKey
        {
            get { return imageKey; }
        }

        public string[] Metadata
        {
            get { return metadata; }
        }

        /// <summary>
        /// Adds one item per stored category, all sharing the same display name, data key,
        /// description and image key. The returned array follows the order of Categories.
        /// </summary>
        public IToolboxItem[] AddToToolbox(IToolbox toolbox)
        {
            List<IToolboxItem> createdItems = new List<IToolboxItem>();

            IToolboxItem item;
            foreach (string category in Categories)
            {
                item = toolbox.AddItem(this.DisplayName, this.DataKey, this.Description, category, this.ImageKey, -1);
                if (item is IActivityToolboxItem)
                {
                    ((IActivityToolboxItem)item).Metadata.UnionWith(this.Metadata);
                }

                createdItems.Add(item);
            }

            return createdItems.ToArray();
        }

        /// <summary>
        /// Adds a single item under the given category, which need not be one of Categories;
        /// keyword merging is the same as in the per-category overload.
        /// </summary>
        public IToolboxItem AddToToolbox(IToolbox toolbox, string category)
        {
            IToolboxItem item = toolbox.AddItem(this.DisplayName, this.DataKey, this.Description, category, this.ImageKey, -1);
            if (item is IActivityToolboxItem)
            {
                ((IActivityToolboxItem)item).Metadata.UnionWith(this.Metadata);
            }

            return item;
        }
    }
}
