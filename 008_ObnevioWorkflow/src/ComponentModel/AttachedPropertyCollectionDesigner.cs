using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

using Obnevio;
using Obnevio.Workflow.ComponentModel;
using LFA = Obnevio.Workflow.ComponentModel.AttachedProperties;
using Obnevio.Workflow.UI.AttachedProperties;

namespace Obnevio.Workflow.ComponentModel
{
    public abstract class AttachedPropertyCollectionDesigner : IWorkflowNotifyTarget
    {
        /// <summary>
        /// Maps each collection type to the designer type found on it, so the attribute scan runs
        /// once per collection type. Only successful lookups are stored; a type with no usable
        /// designer is scanned again on every call. Each call to Create still returns a new
        /// designer instance.
        /// </summary>
        private static Dictionary<Type, Type> designerCache = new Dictionary<Type, Type>();

        /// <summary>
        /// A flag indicating whether the collection is read-only
        /// </summary>
        public bool ReadOnly { get; set; }

        /// <summary>
        /// Gets the delete propmt for removing the item
        /// </summary>
        public string DeletePrompt { get; set; }

        /// <summary>
        /// Gets the collection display name.
        /// </summary>
        public virtual string DisplayName
        {
            get
            {
                string displayName = AttributeHelper.GetEnumDisplayName(Collection.Type);
                // Properties of type Unknown have no useful enum display name, so the name comes
                // from the collection's own type and Name instead.
                if (Collection.Type == LFA.AttachedPropertyType.Custom)
                    displayName = AttributeHelper.GetDisplayName(Collection.GetType(), Collection.Name);

                return displayName;
            }
        }

        /// <summary>
        /// A flag indicating whether the collection should be published.
        /// </summary>
        /// <returns>True if the attached properties defined in this designer should be included when publishing, false otherwise.</returns>
        public virtual bool PublishToServer
        {
            get { return true; }
        }

        /// <summary>
        /// A flag indicating whether these collections should be published only if they are referenced by an activity.
        /// </summary>
        public virtual bool OnlyPublishIfReferenced
        {
            get { return true; }
        }

        /// <summary>
        /// A flag indicating whether these collections should be saved with the workflow only if they are referenced by an activity.
        /// </summary>
        public virtual bool OnlySaveIfReferenced
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the property display name.
        /// </summary>
        public virtual string GetPropertyDisplayName(LFA.IAttachedProperty property)
        {
            if (property is LFA.LinkedPropertyBase)
            {
                string name = ((LFA.LinkedPropertyBase)property).Name;
                // The "Not found" suffix appears only when both conditions hold. The base
                // IsPropertyNotFoundOnServer always returns false, so a derived designer must
                // override it to get the suffix.
                if (IsPropertyNotFoundOnServer(property) && HasFlag(LFA.AttachedPropertyDesignerFlags.SupportsReassign))
                {
                    return string.Format("{0} [{1}]", name, "Not found");
                }
                return name;
            }

            // Properties that are not linked use their ToString text. A null property gives an
            // empty string.
            return Convert.ToString(property);
        }

        /// <summary>
        /// Gets the collection designed by this designer
        /// </summary>
        /// <value>The selected attached property collection.</value>
        public LFA.IAttachedPropertyCollection Collection
        {
            get
            {
                // The collection is held through a WeakReference, so this designer does not keep
                // it alive. Once it is collected this returns null, and members that use
                // Collection directly, such as DeleteProperty and GetReferencedProperties, will
                // then throw.
                if (collection != null && collection.IsAlive)
                    return (LFA.IAttachedPropertyCollection)(collection.Target);
                return null;
            }
        }

        private WeakReference collection;
        /// <summary>
        /// Gets the container that holds the selected collection.
        /// </summary>
        /// <value>The selected attached property container.</value>
        public IAttachedPropertyContainer Container
        {
            get
            {
                // Held weakly like the collection. Null here makes every tree walk that starts at
                // Container.RootActivity throw.
                if (container != null && container.IsAlive)
                    return (IAttachedPropertyContainer)(container.Target);
                return null;
            }
        }

        private WeakReference container;
        /// <summary>
        /// Gets the collection's unique identifier
        /// </summary>
        /// <value>The selected attached property collection</value>
        public virtual string PropertyName
        {
            get { return string.Empty; }
        }

        private LFA.AttachedPropertyDesignerFlags flags;
        /// <summary>
        /// Gets the designer flags for this designer.
        /// </summary>
        /// <value>The attached property designer flags.</value>
        protected virtual LFA.AttachedPropertyDesignerFlags Flags
        {
            // Stored locally. HasFlag reads this virtual property, so overriding the getter
            // changes HasFlag.
            get { return flags; }
            set { flags = value; }
        }

        /// <summary>
        /// Creates the designer for the specified collection.
        /// </summary>
        /// <param name="collection">The attached property data.</param>
        /// <param name="container">The container that holds the collection.</param>
        /// <returns>AttachedProperytCollectionDesigner.</returns>
        public static AttachedPropertyCollectionDesigner Create(LFA.IAttachedPropertyCollection collection, IAttachedPropertyContainer container)
        {
            Type collectionType = collection.GetType();

            Type cachedCollectionType = null;
            if (designerCache.TryGetValue(collectionType, out cachedCollectionType))
            {
                AttachedPropertyCollectionDesigner designer = (AttachedPropertyCollectionDesigner)Activator.CreateInstance(cachedCollectionType);
                if (container != null)
                    designer.container = new WeakReference(container);
                if (collection != null)
                    designer.collection = new WeakReference(collection);
                return designer;
            }

            // Designer attributes are tried in the order returned. The first whose type name
            // resolves wins and is cached; names that do not resolve are skipped.
            System.ComponentModel.DesignerAttribute[] designers = AttributeHelper.GetDesigners(collection, typeof(AttachedPropertyCollectionDesigner));
            foreach (System.ComponentModel.DesignerAttribute da in designers)
            {
                Type designerType = TypeGetter.GetType(da.DesignerTypeName);
                if (designerType != null)
                {
                    AttachedPropertyCollectionDesigner designer = (AttachedPropertyCollectionDesigner)Activator.CreateInstance(designerType);
                    if (container != null)
                        designer.container = new WeakReference(container);
                    if (collection != null)
                        designer.collection = new WeakReference(collection);
                    designerCache[collectionType] = designerType;
                    return designer;
                }
            }

            // Null means no designer attribute on the collection named a loadable type.
            return null;
        }

        /// <summary>
        /// Initializes data for the attached properties being designed to the specified container.
        /// </summary>
        /// <param name="container">The attached property container.</param>
        public virtual void InitializeToContainer(IAttachedPropertyContainer container)
        { }

        #region IWorkflowNotifyTarget Members
        public virtual void OnActivityAdded(IWorkflow workflow, IActivityProxyEx activity)
        { }

        public virtual void OnActivityCopied(IWorkflow workflow, IActivityProxyEx source, IActivityProxyEx copy)
        { }

        public virtual void OnActivityUpdated(IWorkflow workflow, IActivityProxyEx activity, string reason)
        { }

        public virtual void OnActivityMoved(IWorkflow workflow, IActivityProxyEx activity, ICompositeActivityProxyEx previousParent, int previousIndex)
        { }

        public virtual void OnActivityRemoved(IWorkflow workflow, IActivityProxyEx activity, ICompositeActivityProxyEx previousParent, int previousIndex)
        { }
        #endregion

        /// <summary>
        /// Displays the designer's configuration user interface, prompting the user for data.
        /// </summary>
        /// <param name="options">The property designer options.</param>
        /// <returns>Returns true if the attribute properties are changed; false otherwise.</returns>
        public virtual bool Manage(LFA.PropertyDesignerOptions options)
        {
            // Without options there is no owner window or context activity, so no dialog is shown.
            if (options == null)
                return false;

            using (GenericManagerDialog f = new GenericManagerDialog(options.ContextActivity))
            {
                f.Options = options;
                f.SelectedDesigner = this;
                f.SelectedCollection = this.Collection;
                f.SelectedCollectionEditOnly = true;
                // The dialog is modal. The result of ShowDialogRtl is ignored.
                f.ShowDialogRtl(options.OwnerWindow);
                // Whatever local property the dialog ends with replaces options.SelectedProperty,
                // including null.
                options.SelectedProperty = f.SelectedLocalProperty;
                // Always true once the dialog has been shown, even if the user changed nothing or
                // cancelled.
                return true;
            }
        }

        /// <summary>
        /// Synchronizes this collection with the workflow server.
        /// </summary>
        public virtual Exception Synchronize(LFA.PropertyDesignerOptions options)
        {
            // Null means synchronization succeeded or had nothing to do. Failures are returned,
            // not thrown.
            return null;
        }

        /// <summary>
        /// Adds an item to the collection. Note that this should purely add an item to the collection and
        /// does not do anything regarding managing a canvas or visual representation on a design surface.
        /// </summary>
        public virtual IEnumerable<LFA.IAttachedProperty> AddItem(LFA.PropertyDesignerOptions options)
        {
            // Null, not an empty sequence, means the base designer adds nothing. Callers must
            // handle null.
            return null;
        }

        /// <summary>
        /// Edits an item.
        /// </summary>
        /// <param name="property">The property value to edit.</param>
        /// <param name="options">The property designer options.</param>
        /// <returns></returns>
        public virtual bool EditItem(LFA.IAttachedProperty property, LFA.PropertyDesignerOptions options)
        {
            return false;
        }

        /// <summary>
        /// Validates the collection configuration and returns any issues found.
        /// </summary>
        public virtual IEnumerable<string> Validate()
        {
            // An empty list means no issues. The base never returns null.
            return new List<string>();
        }

        /// <summary>
        /// Transfers the attached properties to the specified canvas being modified.
        /// </summary>
        /// <param name="sourceCanvas">The source canvas.</param>
        /// <param name="targetCanvas">The target canvas.</param>
        /// <param name="sourceContainer">The source container.</param>
        /// <param name="targetContainer">The target container.</param>
        /// <param name="activities">The activities being transfered.</param>
        public virtual void TransferToCanvas(IWorkflowUI sourceCanvas, IWorkflowUI targetCanvas, IAttachedPropertyContainer sourceContainer, IAttachedPropertyContainer targetContainer, ReadOnlyCollection<IActivityProxyEx> activities)
        { }

        /// <summary>
        /// Deletes the specified property
        /// </summary>
        /// <param name="selectedProperty">The selected property to delete</param>
        /// <param name="options">The property designer options</param>
        /// <returns>True if the selected property was deleted. False otherwise</returns>
        public virtual bool DeleteProperty(LFA.IAttachedProperty selectedProperty, LFA.PropertyDesignerOptions options)
        {
            // The property is removed from the collection only. Activities that still reference it
            // are not updated here, so callers needing that should reassign first.
            Collection.Remove(selectedProperty);
            return true;
        }

        /// <summary>
        /// Determines whether the designer has the specified flag.
        /// </summary>
        /// <param name="designerFlag">The designer flag.</param>
        /// <returns>True if the designer's flags contains the specified flag; false otherwise.</returns>
        public virtual bool HasFlag(LFA.AttachedPropertyDesignerFlags designerFlag)
        {
            // True only when every bit of designerFlag is set, so a combined value needs all of
            // its flags. A zero flag always returns true.
            return (Flags & designerFlag) == designerFlag;
        }

        /// <summary>
        /// Returns whether or not an attached property is being used by the specified activity.
        /// </summary>
        /// <param name="activity">The activity to check.</param>
        /// <param name="property">The attached property.</param>
        /// <returns>True if the activity uses the specified attached property.</returns>
        public abstract bool IsPropertyUsed(IActivityProxyEx activity, LFA.IAttachedProperty property);

        /// <summary>
        /// Returns whether or not an attached property is being used in any of the activities or their descendants.
        /// </summary>
        /// <param name="property">The attached property.</param>
        /// <returns>True if any of the activities uses the specified attached property.</returns>
        public virtual bool IsPropertyUsed(LFA.IAttachedProperty property)
        {
            // Starts at the root, and the composite overload checks the root itself as well as all
            // its descendants.
            return IsPropertyUsed(Container.RootActivity, property);
        }

        /// <summary>
        /// Returns whether or not an attached property is being used in any of the activities or their descendants.
        /// </summary>
        /// <param name="parent">The parent activity to start searching in.</param>
        /// <param name="property">The attached property.</param>
        /// <returns>True if any of the activities uses the specified attached property.</returns>
        public virtual bool IsPropertyUsed(ICompositeActivityProxyEx parent, LFA.IAttachedProperty property)
        {
            // The parent itself counts as a use. The reference count and the linked-activity list
            // below start at the children, so they never include the starting activity.
            if (IsPropertyUsed((IActivityProxyEx)parent, property))
                return true;

            foreach (IActivityProxyEx child in parent.Children)
            {
                if (IsPropertyUsed(child, property))
                    return true;

                // A composite child has already been checked once above; the recursive call checks
                // it again before its children. The result is unchanged, but IsPropertyUsed may
                // run twice for each composite.
                if (child is ICompositeActivityProxyEx)
                {
                    if (IsPropertyUsed((ICompositeActivityProxyEx)child, property))
                        return true;
                }
            }

            return false;
        }

        public virtual List<IActivityProxyEx> GetAllActivitiesLinkedToItem(LFA.IAttachedProperty property)
        {
            List<IActivityProxyEx> activities = new List<IActivityProxyEx>();
            GetAllActivitiesLinkedToItem(Container.RootActivity, property, activities);
            return activities;
        }

        /// <summary>
        /// Collects the activities among the parent's descendants that use the attached property.
        /// </summary>
        /// <param name="parent">The parent activity to start searching in.</param>
        /// <param name="property">The property to find among the parent activity's children.</param>
        /// <param name="activities">The list to add activities that link to the property.</param>
        /// <returns>The number of activities that link to the property.</returns>
        public virtual int GetAllActivitiesLinkedToItem(ICompositeActivityProxyEx parent, LFA.IAttachedProperty property, List<IActivityProxyEx> activities)
        {
            // The returned count always equals the number of activities this call appended to the
            // list. Activities already in the list before the call are not counted, and duplicates
            // are not filtered.
            int activitiesLinked = 0;
            foreach (IActivityProxyEx child in parent.Children)
            {
                if (IsPropertyUsed(child, property))
                {
                    activities.Add(child);
                    activitiesLinked++;
                }

                if (child is ICompositeActivityProxyEx)
                    activitiesLinked += GetAllActivitiesLinkedToItem((ICompositeActivityProxyEx)child, property, activities);
            }

            return activitiesLinked;
        }

        /// <summary>
        /// Returns the number of times an attached property is being used in the activities and their descendants.
        /// </summary>
        /// <param name="property">The attached property.</param>
        /// <returns>The number of activities that contain the attached property.</returns>
        public virtual int GetPropertyReferenceCount(LFA.IAttachedProperty property)
        {
            return GetPropertyReferenceCount(Container.RootActivity, property);
        }

        /// <summary>
        /// Returns the number of times an attached property is being used in the activities and their descendants.
        /// </summary>
        /// <param name="parent">The activity to start scanning in.</param>
        /// <param name="property">The attached property.</param>
        /// <returns>The number of activities that contain the attached property.</returns>
        public virtual int GetPropertyReferenceCount(ICompositeActivityProxyEx parent, LFA.IAttachedProperty property)
        {
            // Counts activities, not occurrences. An activity that uses the property several times
            // adds one. The starting activity is excluded, so the root is never counted.
            int refCount = 0;
            foreach (IActivityProxyEx child in parent.Children)
            {
                if (IsPropertyUsed(child, property))
                    refCount += 1;

                if (child is ICompositeActivityProxyEx)
                    refCount += GetPropertyReferenceCount((ICompositeActivityProxyEx)child, property);
            }

            return refCount;
        }

        /// <summary>
        /// Returns a collection of attached properties that are referenced in the container's activities.
        /// </summary>
        /// <returns>A collection of the referenced attached properties.</returns>
        public LFA.IAttachedPropertyCollection GetReferencedProperties(bool includeOfflineProperties)
        {
            // The result is a new collection from CreateCollection, not a filtered view. Adding to
            // it leaves Collection unchanged.
            LFA.IAttachedPropertyCollection referencedProperties = CreateCollection();

            foreach (LFA.IAttachedProperty property in Collection)
            {
                // Offline properties are kept only when requested, even if no activity uses them.
                // Every property is checked with a full tree walk, so the cost grows with
                // properties times activities.
                if (IsPropertyUsed(Container.RootActivity, property) ||
                    (includeOfflineProperties && IsPropertyOffline(property)))
                {
                    referencedProperties.Add(property);
                }
            }

            return referencedProperties;
        }

        /// <summary>
        /// Returns whether or not this attached property is an offline attached property.
        /// </summary>
        /// <param name="property">The attached property.</param>
        /// <returns>True if the attached property is offline; false otherwise.</returns>
        public abstract bool IsPropertyOffline(LFA.IAttachedProperty property);

        /// <summary>
        /// Creates the collection for the attached property designer
        /// </summary>
        /// <returns>A collection for the attached property designer.</returns>
        public abstract LFA.IAttachedPropertyCollection CreateCollection();

        /// <summary>
        /// Reassigns the old property to the new property for all activities in this container that use the specified
        /// old attached property.
        /// </summary>
        /// <param name="oldProperty">The attached property to replace.</param>
        /// <param name="newProperty">The new attached property to be used as the data source.</param>
        /// <param name="targetActivitySafeNames">Safe names of the activity that the activity should be changed</param>
        /// <remarks>The attached property must not be null</remarks>
        public virtual void ReassignProperty(LFA.IAttachedProperty oldProperty, LFA.IAttachedProperty newProperty, HashSet<string> targetActivitySafeNames)
        {
            // Starts from the root, so the root activity itself is never passed to ChangeProperty.
            ReassignProperty(Container.RootActivity, oldProperty, newProperty, targetActivitySafeNames);
        }

        /// <summary>
        /// Returns whether the attached property could not be found on the server.
        /// </summary>
        /// <param name="attachedProperty">The attached property to check.</param>
        /// <returns>True if the attached property was not found on the server; false otherwise.</returns>
        public virtual bool IsPropertyNotFoundOnServer(LFA.IAttachedProperty attachedProperty)
        {
            return false;
        }


        protected internal class ItemColumn
        {
            /// <summary>
            /// The column name for the name column
            /// </summary>
            public const string ColumnName_Name = "Name";

            /// <summary>
            /// The column name for the references column
            /// </summary>
            public const string ColumName_References = "References";

            /// <summary>
            /// The description for the description column
            /// </summary>
            public const string ColumnName_Description = "Description";

            /// <summary>
            /// Creates an item column
            /// </summary>
            public ItemColumn()
            {
                // Default width used by the two-argument constructor and by object initializers
                // that do not set Width.
                Width = 75;
            }

            /// <summary>
            /// Creates an item column
            /// </summary>
            /// <param name="name">The name of the item column</param>
            /// <param name="text">The text to be displayed for the item column</param>
            public ItemColumn(string name, string text)
                : this()
            {
                this.Name = name;
                this.Text = text;
            }

            /// <summary>
            /// Creates an item column.
            /// </summary>
            /// <param name="name">The name of the item column.</param>
            /// <param name="text">The text that will be displayed for the item column.</param>
            /// <param name="width">The width of the item column.</param>
            public ItemColumn(string name, string text, int width)
                : this(name, text)
            {
                this.Width = width;
            }

            /// <summary>
            /// Gets an instance of the name column
            /// </summary>
            /// <value>An instance of the name column</value>
            public static ItemColumn NameColumn
            {
                get
                {
                    // Each access returns a new instance, so a caller that changes its Width or
                    // Text does not affect other callers.
                    return new ItemColumn()
                        {
                            Name = ColumnName_Name,
                            Text = Resources.ColumnName_Name,
                            Width = 150
                        };
                }
            }

            /// <summary>
            /// Gets an instance of the references column
            /// </summary>
            /// <value>An instance of the references column</value>
            public static ItemColumn ReferencesColumn
            {
                get
                {
                    return new ItemColumn()
                        {
                            Name = ColumName_References,
                            Text = Resources.ColumnName_References,
                            Width = 75
                        };
                }
            }

            /// <summary>
            /// Gets an instance of the description column
            /// </summary>
            /// <value>An instance of the description column</value>
            public static ItemColumn DescriptionColumn
            {
                get
                {
                    return new ItemColumn()
                        {
                            Name = ColumnName_Description,
                            Text = Resources.ColumnName_Description,
                            Width = 125
                        };
                }
            }

            /// <summary>
            /// Gets the text of the column
            /// </summary>
            public string Text
            {
                get;
                set;
            }

            /// <summary>
            /// Gets the name of the column
            /// </summary>
            public string Name
            {
                get;
                set;
            }

            /// <summary>
            /// Gets the width of the column
            /// </summary>
            public int Width
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Returns the columns that should be added when this collection is shown
        /// </summary>
        /// <returns>The list of item columns to add</returns>
        protected internal virtual IEnumerable<ItemColumn> GetItemColumns(Obnevio.Workflow.ComponentModel.AttachedProperties.PropertyDesignerOptions options)
        {
            // The base shows name and reference count. Description is only shown when an override
            // adds DescriptionColumn.
            return new List<ItemColumn>()
            {
                ItemColumn.NameColumn,
                ItemColumn.ReferencesColumn
            };
        }

        /// <summary>
        /// Returns if the item is visible
        /// </summary>
        /// <param name="property">The property to check</param>
        /// <param name="options">The property designer options</param>
        /// <returns>True if the item is visible and false otherwise.</returns>
        protected internal virtual bool GetItemIsVisible(LFA.IAttachedProperty property, Obnevio.Workflow.ComponentModel.AttachedProperties.PropertyDesignerOptions options)
        {
            // Null entries are hidden. Every non-null property is visible by default.
            return property != null;
        }

        /// <summary>
        /// Returns the text for the item column
        /// </summary>
        /// <param name="options">The property designer options.</param>
        /// <returns>The item column text</returns>
        protected internal virtual string GetItemText(ItemColumn column, LFA.IAttachedProperty property, Obnevio.Workflow.ComponentModel.AttachedProperties.PropertyDesignerOptions options)
        {
            // Columns are matched by Name, not by their displayed Text. A column with an unknown
            // Name shows an empty string.
            if (column.Name == ItemColumn.ColumnName_Name)
                return GetPropertyDisplayName(property);

            // Each row walks the whole activity tree again to count references.
            if (column.Name == ItemColumn.ColumName_References)
                return StringConvert.GetString(GetPropertyReferenceCount(property));

            if (column.Name == ItemColumn.ColumnName_Description)
                return GetItemDescription(property, options);

            return string.Empty;
        }

        /// <summary>
        /// Builds a summary of the properties that have been referenced for the summary text of the Design > Attached Properties... gediting experience
        /// </summary>
        protected internal virtual string GetSummaryOfAttachedProperties()
        {
            // Don't actually make it display by default
            return string.Empty;
        }

        /// <summary>
        /// Returns a description for the item.
        /// </summary>
        /// <param name="property">The attached property to generate the description of.</param>
        /// <param name="options">The property designer options.</param>
        /// <returns>The description for the item</returns>
        protected internal virtual string GetItemDescription(LFA.IAttachedProperty property, Obnevio.Workflow.ComponentModel.AttachedProperties.PropertyDesignerOptions options)
        {
            // The base has no description, so the description column is blank unless this method
            // is overridden.
            return string.Empty;
        }

        /// <summary>
        /// Reassigns the old property to the new property for all activities in the specified activity and its children (if applicable) that use
        /// the specified old attached property.
        /// </summary>
        /// <param name="parent">The activity to start the reassignment in.</param>
        /// <param name="oldProperty">The attached property to replace.</param>
        /// <param name="newProperty">The new attached property to be used as the data source.</param>
        protected virtual void ReassignProperty(ICompositeActivityProxyEx parent, LFA.IAttachedProperty oldProperty, LFA.IAttachedProperty newProperty, HashSet<string> targetActivitySafeNames)
        {
            // Only descendants of the parent are changed; the parent itself never is. A null set
            // means every descendant is changed. Otherwise only children whose SafeName is in the
            // set are changed.
            foreach (IActivityProxyEx child in parent.Children)
            {
                if (targetActivitySafeNames == null || targetActivitySafeNames.Contains(child.SafeName))
                {
                    ChangeProperty(oldProperty, newProperty, child);
                }

                // The walk goes into every composite child even when that child is not in the
                // target set, so targeted activities nested inside untargeted ones are still
                // reached.
                if (child is ICompositeActivityProxyEx)   // recursion ...
                    ReassignProperty((ICompositeActivityProxyEx)child, oldProperty, newProperty, targetActivitySafeNames);
            }
        }

        /// <summary>
        /// Replaces the old attached property reference with the new attached property reference
        /// for the specified activity.
        /// </summary>
        /// <param name="oldProperty">The old attached property.</param>
        /// <param name="newProperty">The new attached property.</param>
        /// <param name="activity">The activity to change.</param>
        public abstract void ChangeProperty(LFA.IAttachedProperty oldProperty, LFA.IAttachedProperty newProperty, IActivityProxyEx activity);
    }
}
