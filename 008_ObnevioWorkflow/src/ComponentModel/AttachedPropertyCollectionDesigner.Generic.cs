using System;
using System.Collections.Generic;
using System.Linq;
using System.Workflow.ComponentModel;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.ComponentModel.AttachedProperties;
using System.Collections.ObjectModel;
using Obnevio.Collections;

namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// Abstract AttachedPropertyCollectionDesigner. 
    /// </summary>
    public abstract class AttachedPropertyCollectionDesigner<T> : AttachedPropertyCollectionDesigner where T : IAttachedProperty
    {
        /// <summary>
        /// Return the name of the property that is used for T (example, emails or entries)
        /// </summary>
        public abstract string ActivityPropertyName { get; }

        /// <summary>
        /// Return the type of the property T (example, entries or literals)
        /// </summary>
        public abstract AttachedPropertyType ActivityPropertyType { get; }

        /// <summary>
        /// Compares to see if the properties are equal.
        /// </summary>
        /// <param name="sourceProperty">Source Property</param>
        /// <param name="targetProperty">Target Property</param>
        /// <returns>true if equal</returns>
        protected abstract bool PropertiesAreEqual(T sourceProperty, T targetProperty);

        /// <summary>
        /// Gets whether the offline property is on the local system
        /// This is never called for these.
        /// </summary>
        /// <param name="property"></param>
        /// <returns></returns>
        public override bool IsPropertyOffline(IAttachedProperty property)
        {
            return false;
        }

        /// <summary>
        /// Gets whether the offline property is synchronized.
        /// </summary>
        /// <param name="attachedProperty">Linked Property</param>
        /// <returns></returns>
        public override bool IsPropertyNotFoundOnServer(IAttachedProperty attachedProperty)
        {
            LinkedPropertyBase linkedProperty = attachedProperty as LinkedPropertyBase;
            if (linkedProperty != null)
            {
                // Only Definition-type linked properties with a negative Id count as missing.
                // ProcessLinkedButNotSynchedItemDefault sets the Id to -1 for this check.
                return linkedProperty.Id < 0 && linkedProperty.PropertyType == LinkedPropertyType.Offline;
            }

            return base.IsPropertyNotFoundOnServer(attachedProperty);
        }

        /// <summary>
        /// Gets whether a default property should be added for activities after activity addition
        /// Activities have this automatically assigned on newly added activities.
        /// </summary>
        protected virtual bool AddDefaultPropertyToNewActivities { get { return true; } }

        /// <summary>
        /// Gets whether the server still supports a default item.
        /// </summary>
        protected virtual bool ServerSupportedDefaultItem { get { return false; } }

        /// <summary>
        /// When an activity is added, find all of the activities we need to handle
        /// </summary>
        /// <param name="workflow"></param>
        /// <param name="activity"></param>
        public override void OnActivityAdded(IWorkflow workflow, IActivityProxyEx activity)
        {
            ILoading loader = Container as ILoading;
            // Defaults are not assigned while the container is loading, so activities that are
            // deserialized without a property are left as they were saved.
            if (loader == null || !loader.IsLoading)
            {
                var attachedActivity = activity as IAttachedPropertyActivity<T>;
                // An activity that already holds a reference, for example a pasted one, keeps it.
                // Only an empty id receives the default.
                if (attachedActivity != null && this.AddDefaultPropertyToNewActivities && string.IsNullOrEmpty(attachedActivity.AttachedPropertyId))
                {
                    var item = this.Collection.GetProperty(this.Collection.DefaultInternaId);
                    // If no default is set or its id is not found, the activity is left without a
                    // property.
                    if (item != null)
                    {
                        attachedActivity.AttachedPropertyId = item.InternalId;
                    }
                }
            }
        }

        /// <summary>
        /// Transfers attached properties from one canvas to another
        /// </summary>
        /// <param name="sourceCanvas">Source Canvas</param>
        /// <param name="targetCanvas">Targer Canvas</param>
        /// <param name="sourceContainer">Source Attached Property Container</param>
        /// <param name="targetContainer">Target Attached Property Container</param>
        /// <param name="activities">Activities to be Copied/Pasted</param>
        public override void TransferToCanvas(IWorkflowUI sourceCanvas, IWorkflowUI targetCanvas, IAttachedPropertyContainer sourceContainer, IAttachedPropertyContainer targetContainer, ReadOnlyCollection<IActivityProxyEx> activities)
        {
            IAttachedPropertyCollection localProperties = this.Collection;
            IAttachedPropertyCollection remoteProperties = targetContainer.GetAttachedPropertyContainer(this.PropertyName);

            // The target collection is rebuilt as a copy so that added clones do not change the
            // target's existing collection until SetPropertyCollection runs.
            IAttachedPropertyCollection targetProperties = CreateCollection();
            if (remoteProperties != null)
            {
                foreach (object target in remoteProperties)
                {
                    targetProperties.Add(target);
                }
            }

            {
                Dictionary<string, string> translationTable = new Dictionary<string, string>();
            
                // we need a unique collection of the ids so that we do not handle multiple properties that
                // are the same multiple times, but we still handle them all.
                ReadOnlyCollection<string> ids = this.GetIdsFromActivities(activities);
                foreach (string id in ids)
                {
                    // after this, we do not need to check for null or "" anymore in
                    // the child methods
                    if (String.IsNullOrEmpty(id))
                    {
                        continue;
                    }

                    bool found = false;
                    // An id that is not found in the source collection is left out of the
                    // translation table, so activities that hold it keep the unchanged id.
                    IAttachedProperty sourceProperty = localProperties.GetProperty(id);
                    IAttachedProperty targetProperty = null;
                    if (sourceProperty != null)
                    {
                        foreach (IAttachedProperty candidate in targetProperties)
                        {
                            // The first equal property already on the target is reused, so pasting
                            // the same setting twice does not create duplicates.
                            if (this.PropertiesAreEqual((T)sourceProperty, (T)candidate))
                            {
                                targetProperty = candidate;
                                translationTable[id] = candidate.InternalId;
                                found = true;
                                break;
                            }
                        }

                        if (!found)
                        {
                            // We'll just transfer the property as is. If it is a synched one, we
                            // do not synchronize it because it is against just one server.
                            IAttachedProperty newProperty = (IAttachedProperty)sourceProperty.Clone();
                            newProperty.InternalId = Guid.NewGuid().ToString();
                            targetProperty = newProperty;

                            targetProperties.Add(newProperty);
                            translationTable[id] = newProperty.InternalId;
                        }

                        // This is called for both reused and newly cloned properties. createdNew
                        // tells the override which case applies.
                        this.UpdateAdditionalPropertiesDuringCanvasTransfer((T)sourceProperty, (T)targetProperty, sourceContainer, targetContainer, !found);
                    }
                }

                // now we need to replace the source collection on the canvas
                // with a copy of the items, since copies may have changed internal ids.
                if (targetProperties.Count > 0)
                {
                    targetContainer.SetPropertyCollection(targetProperties);
                }

                // we have arrays of ids & the ids that they should be changed to
                // now replace all of the attached property ids with the corresponding new ids
                this.UpdatePropertyIds(activities, translationTable.AsReadOnly());
            }
        }

        /// <summary>
        /// If you need to transfer additional items during a canvas transfer (copy/paste), override this
        /// method and add the additional logic.
        /// </summary>
        /// <param name="sourceProperty">Source Property</param>
        /// <param name="targetProperty">Target Property</param>
        /// <param name="sourceContainer">Source Container</param>
        /// <param name="targetContainer">Target Container</param>
        /// <param name="createdNew">Target Property is new for the target collection</param>
        protected virtual void UpdateAdditionalPropertiesDuringCanvasTransfer(T sourceProperty, T targetProperty, IAttachedPropertyContainer sourceContainer, IAttachedPropertyContainer targetContainer, bool createdNew)
        {
        }

        /// <summary>
        /// Searches in the tree for the Attached Property Ids and replaces them with the corresponding entries from the translation table
        /// </summary>
        /// <param name="activities">Set of the selected activities</param>
        /// <param name="translationTable">Dictionary with the equivalences from the source id to the translated id.</param>
        protected virtual void UpdatePropertyIds(ReadOnlyCollection<IActivityProxyEx> activities, Obnevio.Collections.ReadOnlyDictionary<string,string> translationTable)
        {
            foreach (IActivityProxyEx activity in activities)
            {
                IAttachedPropertyActivity<T> ipActivity = activity as IAttachedPropertyActivity<T>;
                if (ipActivity != null)
                {
                    // A null id is skipped because ContainsKey would throw on a null key. Ids that
                    // are not in the table stay unchanged.
                    if (ipActivity.AttachedPropertyId != null && translationTable.ContainsKey(ipActivity.AttachedPropertyId))
                    {
                        ipActivity.AttachedPropertyId = translationTable[ipActivity.AttachedPropertyId];
                    }
                }
                else if (activity.GetProperty(this.ActivityPropertyName) != null)
                {
                    // In the case the designer doesn't support IAttachedPropertyActivity<T> but support ActivityPropertyName, we still update them. Example: IEmailActivity.
                    string id = (string)activity.GetProperty(this.ActivityPropertyName);
                    if (id != null && translationTable.ContainsKey(id))
                    {
                        activity.SetProperty(ActivityPropertyName, translationTable[id]);
                    }
                }

                if (activity is ICompositeActivityProxyEx)
                {
                    this.UpdatePropertyIds(((ICompositeActivityProxyEx)activity).Children, translationTable);
                }

                // Reassignment is applied for every pair in the table, not only the activity's own
                // id. The implementation decides which ids it actually holds.
                if (activity is IReassignAttachedProperties<T>)
                {
                    IReassignAttachedProperties<T> additionalAttachedProperty = (IReassignAttachedProperties<T>)activity;
                    foreach (KeyValuePair<string, string> kvp in translationTable)
                    {
                        additionalAttachedProperty.ReassignProperty(kvp.Key, kvp.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Method that returns the Set of the Attached Property IDs, plus any additional id found in the Activities 
        /// inside the sequence.
        /// </summary>
        /// <param name="activities">a set of the selected IActivityProxyExs</param>
        /// <returns>A Set of the selected IDs.</returns>
        protected virtual ReadOnlyCollection<string> GetIdsFromActivities(ReadOnlyCollection<IActivityProxyEx> activities)
        {
            // The HashSet removes duplicates across the whole tree. It can also hold null or an
            // empty id, which TransferToCanvas skips.
            HashSet<string> ids = new HashSet<string>();

            foreach (IActivityProxyEx activity in activities)
            {
                IAttachedPropertyActivity<T> ipActivity = activity as IAttachedPropertyActivity<T>;
                if(ipActivity != null)
                {
                    string id = ipActivity.AttachedPropertyId;
                    ids.Add(id);
                }
                else if (activity.GetProperty(this.ActivityPropertyName) != null)
                {
                    // In the case the designer doesn't support IAttachedPropertyActivity<T> but support ActivityPropertyName, we still update them. Example: IEmailActivity.
                    string id = (string)activity.GetProperty(this.ActivityPropertyName);
                    ids.Add(id);
                }

                if (activity is IAdditionalAttachedProperty<T>)
                {
                    IAdditionalAttachedProperty<T> additionalAttachedProperty = (IAdditionalAttachedProperty<T>) activity;
                    foreach (string id in additionalAttachedProperty.AdditionalAttachedPropertyIds)
                    {
                        ids.Add(id);
                    }
                }

                if (activity is ICompositeActivityProxyEx)
                {
                    ReadOnlyCollection<string> nIds = this.GetIdsFromActivities(((ICompositeActivityProxyEx)activity).Children);
                    foreach (var linkedEmail in nIds)
                    {
                        ids.Add(linkedEmail);
                    }
                }
            }

            // The HashSet gives no defined order, so callers must not depend on the order of the
            // ids.
            return new List<string>(ids).AsReadOnly();
        }

        /// <summary>
        /// When an attached property is deleted, then the property must
        /// be removed from all of the activities. This does that
        /// </summary>
        /// <param name="selectedProperty"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        public override bool DeleteProperty(IAttachedProperty selectedProperty, PropertyDesignerOptions options)
        {
            if (base.DeleteProperty(selectedProperty, options))
            {
                // References are cleared only after the base deletion succeeds. Passing null as
                // the new property makes ChangeProperty write an empty id.
                this.ProcessCompositeForDeletion(this.Container.RootActivity, selectedProperty, null);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Traverses in the composite selected and replaces the linked item id with the one in the 
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="deletedProperty"></param>
        /// <param name="newProperty"></param>
        protected virtual void ProcessCompositeForDeletion(ICompositeActivityProxyEx parent, IAttachedProperty deletedProperty, IAttachedProperty newProperty)
        {
            // Only the children are visited, not the parent itself, so an attached property on the
            // root activity is not cleared.
            foreach (IActivityProxyEx activity in parent.Children)
            {
                this.ChangeProperty(deletedProperty, newProperty, activity);
                if (activity is ICompositeActivityProxyEx)
                {
                    ProcessCompositeForDeletion((ICompositeActivityProxyEx)activity, deletedProperty, newProperty);
                }
            }
        }

        /// <summary>
        /// Returns all the properties on the properties on the tree
        /// </summary>
        /// <param name="parent">Activity in the tree to start searching from</param>
        /// <param name="ids">HasSet of Ids to store the ids</param>
        /// <returns>set of all the ids used on the sequence</returns>
        protected virtual HashSet<string> ReturnAllUsedProperties(ICompositeActivityProxyEx parent, HashSet<string> ids = null)
        {
            if (ids == null)
            {
                ids = new HashSet<string>();
            }

            foreach (IActivityProxyEx activity in parent.Children)
            {
                IAttachedPropertyActivity<T> ipActivity = activity as IAttachedPropertyActivity<T>;
                if (ipActivity != null)
                {
                    // Empty ids are left out here, unlike GetIdsFromActivities, so the result
                    // lists only real references.
                    if (!string.IsNullOrEmpty(ipActivity.AttachedPropertyId))
                    {
                        ids.Add(ipActivity.AttachedPropertyId);
                    }
                }
                else if (activity.GetProperty(ActivityPropertyName) != null)
                {
                    // In the case the designer doesn't support IAttachedPropertyActivity<T> but support ActivityPropertyName, we still update them. Example: IEmailActivity.
                    string linkedEmailId = (string)activity.GetProperty(ActivityPropertyName);
                    if (!string.IsNullOrEmpty(linkedEmailId))
                    {
                        ids.Add(linkedEmailId);
                    }
                }

                if (activity is ICompositeActivityProxyEx)
                {
                    ReturnAllUsedProperties((ICompositeActivityProxyEx) activity, ids);
                }

                if (activity is IAdditionalAttachedProperty<T>)
                {
                    // Additional ids are added without an empty check.
                    ids.UnionWith(((IAdditionalAttachedProperty<T>)activity).AdditionalAttachedPropertyIds);
                }
            }
            return ids;
        }

        /// <summary>
        /// Synchronizes all of the linked properties.
        /// </summary>
        /// <returns></returns>
        public override Exception Synchronize(PropertyDesignerOptions options)
        {
            IAttachedPropertyCollection collection = this.Collection;
            if (collection != null && this.HasFlag(AttachedPropertyDesignerFlags.SupportsSynchronize))
            {
                WorkflowConnection browser = options.WorkflowConnection;
                bool createBrowser = browser == null;

                if (createBrowser)
                {
                    browser = WorkflowConnection.CreateDefaultConnection();
                }

                try
                {
                    List<T> serverItems = GetAllLinkedPropertiesFromServer(browser);

                    List<T> localItems = new List<T>();
                    List<T> linkedButNotSynchedItems = new List<T>();
                    foreach (T localProperty in collection)
                    {
                        localItems.Add(localProperty);
                    }

                    List<IAttachedProperty> synchedItems = new List<IAttachedProperty>();                    
                    // Local items are walked from the end so that RemoveAt(i) never shifts an
                    // index still to be visited. The inner loop also runs backwards so RemoveAt(j)
                    // is safe, and it stops at the first match, so each server item can claim at
                    // most one local item.
                    for (int i = localItems.Count - 1; i >= 0; i--)
                    {
                        T localItem = localItems[i];
                        bool processed = false;
                        for (int j = serverItems.Count - 1; j >= 0; j--)
                        {
                            T serverItem = serverItems[j];
                            // An exact match is tried first. The name-only match applies only when
                            // options.SynchronizeOnNameOnly is set, so two items with the same
                            // name but different data still pair up in that mode.
                            if (this.PropertiesAreEqual(localItem, serverItem, true) || (options.SynchronizeOnNameOnly && PropertiesAreEqualByName(localItem, serverItem)))
                            {
                                this.SynchronizeLocalItem(localItem, serverItem);
                                processed = true;
                                // The matched server item is dropped here so that it is not added
                                // a second time when the unmatched server items are appended
                                // below.
                                serverItems.RemoveAt(j);
                                break;
                            }
                        }
                        if (processed)
                        {
                            synchedItems.Add(localItem);
                            localItems.RemoveAt(i);
                        }
                        else if (this.GetPropertyReferenceCount(localItem) > 0 && ProcessLinkedButNotSynchedItem(localItem, options))
                        {
                            linkedButNotSynchedItems.Add(localItem);
                            localItems.RemoveAt(i);

                            // we want the property not synchronized to be at the sames place that it was, the position on the list
                            // depends of the GetString, and we allow overridding it to change the text to 'Not Synchronized - ' + pEmailMessage.Name
                            synchedItems.Add(localItem);
                        }
                    }

                    // on the synchedItems we hold all of the items that are both synchronized, and items that are local
                    // that are not on the server, we add the ones that are not synced, because those could be items that are not
                    // available.  We sort them at the end.
                    synchedItems.AddRange(serverItems.Cast<IAttachedProperty>());

                    // Localitems at this point only contains items that are on the local machine but not on the server
                    // now we need to handle it. These we can always delete
                    synchedItems.Reverse();
                    // This runs before the collection is cleared. The default handler uses the
                    // root activity tree, not the collection, to clear references to the items
                    // that are being dropped.
                    this.HandleSynchronizedItemNotFound(synchedItems, localItems, options);

                    // The collection is rebuilt from synchedItems. Any local item not placed in
                    // that list is gone after this point.
                    collection.Clear();

                    // sort the collection
                    synchedItems.Sort(ItemComparer);
                    foreach (IAttachedProperty synchedItem in synchedItems)
                    {
                        collection.Add(synchedItem);
                        // When several items count as default, the last one in sorted order wins.
                        if(this.ServerSupportedDefaultItem && this.IsDefaultItem((T)synchedItem))
                        {
                            this.Collection.DefaultInternaId = synchedItem.InternalId;
                        }
                    }

                    // now we need to update the validation error count on the properties.
                    // we can only do not synchronized properites on the local machine, 
                    // and that's all we loop through
                    foreach (T linkedProperty in linkedButNotSynchedItems)
                    {
                        IAttachedProperty val = linkedProperty;
                        foreach (IActivityProxyEx activity in this.GetAllActivitiesLinkedToItem(val))
                        {
                            activity.RefreshPropertyValidationErrors(this.ActivityPropertyName);
                        }
                    }

                    // Sets the properties on the current container
                    this.Container.SetPropertyCollection(this.Collection);
                }
                catch (Exception ex)
                {
                    // A failure is returned rather than thrown. The collection may already have
                    // been cleared or partly refilled at that point, and the base Synchronize is
                    // not called on this path.
                    return ex;
                }
                finally
                {
                    // Only a connection created here is disposed. A connection passed in through
                    // options belongs to the caller.
                    if (createBrowser)
                    {
                        browser.Dispose();
                    }
                }
            }
            // This is also reached after a successful synchronize, so the base logic always runs
            // after the local pass unless an exception occurred.
            return base.Synchronize(options);
        }

        /// <summary>
        /// Deal with a linked item that was not found on the server.
        /// </summary>
        /// <param name="linkedItem">linked property</param>
        /// <param name="options">property designer options</param>
        /// <returns>true to continue the synchronize, false to not</returns>
        protected virtual bool ProcessLinkedButNotSynchedItem(T linkedItem, PropertyDesignerOptions options)
        {
            return this.ProcessLinkedButNotSynchedItemDefault(linkedItem, options);
        }

        /// <summary>
        /// Deal with a linked item that was not found on the server.
        /// </summary>
        /// <param name="linkedItem">linked property</param>
        /// <param name="options">property designer options</param>
        /// <returns>true to continue the synchronize, false to not</returns>
        protected virtual bool ProcessLinkedButNotSynchedItemDefault(IAttachedProperty linkedItem,  PropertyDesignerOptions options)
        {
            if (linkedItem is LinkedPropertyBase)
            {
                ((LinkedPropertyBase)linkedItem).Id = -1;
                if (options != null && options.AddedProperties != null)
                {
                    foreach (IAttachedProperty item in options.AddedProperties)
                    {
                        // When a property with the same name was just added, references move to it
                        // and false is returned. The item then stays in localItems and is handled
                        // as not found.
                        if (item != null && item is LinkedPropertyBase && ((LinkedPropertyBase)item).Name == ((LinkedPropertyBase)linkedItem).Name)
                        {
                            // we need to reassign references to this property to the new property.
                            this.ReassignProperty(linkedItem, item, null);
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns true if the passed in item is the default item.
        /// </summary>
        /// <param name="synchedItem">Item to check</param>
        /// <returns></returns>
        protected virtual bool IsDefaultItem(T synchedItem)
        {
            return false;
        }

        /// <summary>
        /// Compares x and y to see which should sort first.
        /// </summary>
        /// <param name="x">first item</param>
        /// <param name="y">second item</param>
        /// <returns>x - y</returns>
        protected virtual int ItemComparer(IAttachedProperty x, IAttachedProperty y)
        {
            string textX = this.GetPropertyDisplayName(x);
            string textY = this.GetPropertyDisplayName(y);
            // The comparison is culture-sensitive and null-tolerant. A null sorts before any
            // string.
            return String.Compare(textX, textY);
        }

        /// <summary>
        /// Update a property using a server item that has info on what to change
        /// </summary>
        /// <param name="localItem">item to change</param>
        /// <param name="serverItem">item from the server</param>
        protected virtual void SynchronizeLocalItem(T localItem, T serverItem)
        {
            if (localItem is ILinkedProperty)
            {
                ILinkedProperty localAtt = localItem as ILinkedProperty;
                ILinkedProperty serverAtt = serverItem as ILinkedProperty;
                if (localAtt != null && serverAtt != null)
                {
                    localAtt.Id = serverAtt.Id;
                }
            }
        }

        /// <summary>
        /// If an item is not found on the server, process the change that is needed. The default implementation is to delete
        /// the items
        /// </summary>
        /// <param name="synchedItems"></param>
        /// <param name="items"></param>
        /// <param name="options"></param>
        protected virtual void HandleSynchronizedItemNotFound(IEnumerable<IAttachedProperty> synchedItems, IEnumerable<T> items, PropertyDesignerOptions options)
        {
            foreach (T localProperty in items)
            {
                ProcessCompositeForDeletion(this.Container.RootActivity, localProperty, null);
            }
        }

        /// <summary>
        /// Get all of the linked properties that the server knows about
        /// </summary>
        /// <param name="connection">Connection to the server</param>
        /// <returns></returns>
        protected virtual List<T> GetAllLinkedPropertiesFromServer(WorkflowConnection connection)
        {
            return new List<T>();
        }

        /// <summary>
        /// Compares to see if the properties are equal.  Defaults to Property equality
        /// </summary>
        /// <param name="sourceProperty">Source Property</param>
        /// <param name="targetProperty">Target Property</param>
        /// <returns>true if equal</returns>
        protected virtual bool PropertiesAreEqual(T sourceProperty, T targetProperty, bool forServerSynchronization)
        {
            return this.PropertiesAreEqual(sourceProperty, targetProperty);
        }

        /// <summary>
        /// Compares properties by name.
        /// </summary>
        /// <param name="sourceProperty">Source Property</param>
        /// <param name="targetProperty">Target Property</param>
        protected virtual bool PropertiesAreEqualByName(T sourceProperty, T targetProperty)
        {
            if (sourceProperty is LinkedPropertyBase && targetProperty is LinkedPropertyBase)
            {
                LinkedPropertyBase source = sourceProperty as LinkedPropertyBase;
                LinkedPropertyBase target = targetProperty as LinkedPropertyBase;

                // This copies logic from the server class's assertIsEqual
                return String.Equals(source.Name, target.Name);
            }

            // This falls back to InternalId when either item is not a LinkedPropertyBase.
            return sourceProperty.InternalId == targetProperty.InternalId;            
        }

        #region UI Handling

        /// <summary>
        /// Gets whether the property should be displayed
        /// </summary>
        /// <param name="property"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        protected internal sealed override bool GetItemIsVisible(IAttachedProperty property, PropertyDesignerOptions options)
        {
            // The sealed overrides cast to T, so the collection must hold only T items or this
            // throws InvalidCastException.
            return this.GetItemIsVisible((T)property, options);
        }

        /// <summary>
        /// Gets whether the item should be visible
        /// </summary>
        /// <param name="property">Item to check</param>
        /// <param name="options">property designer options</param>
        /// <returns></returns>
        protected virtual bool GetItemIsVisible(T property, PropertyDesignerOptions options)
        {
            return base.GetItemIsVisible(property, options);
        }

        /// <summary>
        /// Gets the text that corresponds to a certain column for the item.
        /// </summary>
        /// <param name="column">Column request</param>
        /// <param name="property">Property to check</param>
        /// <param name="options">property desginer options</param>
        /// <returns></returns>
        protected internal sealed override string GetItemText(ItemColumn column, IAttachedProperty property, PropertyDesignerOptions options)
        {
            return this.GetItemText(column, (T)property, options);
        }

        /// <summary>
        /// Gets the item text
        /// </summary>
        /// <param name="column">column</param>
        /// <param name="property">property</param>
        /// <param name="options">designer options</param>
        /// <returns></returns>
        protected virtual string GetItemText(ItemColumn column, T property, PropertyDesignerOptions options)
        {
            return base.GetItemText(column, property, options);
        }

        /// <summary>
        /// Gets the description for the property.  This is the summary/description item in the bottom
        /// pane of the UI
        /// </summary>
        /// <param name="property">Property that is to be described</param>
        /// <param name="options">designer options</param>
        /// <returns></returns>
        protected internal sealed override string GetItemDescription(IAttachedProperty property, PropertyDesignerOptions options)
        {
            return this.GetItemDescription((T)property, options);
        }

        /// <summary>
        /// Gets the item description
        /// </summary>
        /// <param name="property">property</param>
        /// <param name="options">designer options</param>
        /// <returns></returns>
        protected virtual string GetItemDescription(T property, PropertyDesignerOptions options)
        {
            return String.Empty;
        }

        #endregion

        #region Validation against server

        /// <summary>
        /// Check to see if the property is used by
        /// the specified activity
        /// </summary>
        /// <param name="activity"></param>
        /// <returns></returns>
        public override bool IsPropertyUsed(IActivityProxyEx activity, IAttachedProperty property)
        {
            IAttachedPropertyActivity<T> ipActivity = activity as IAttachedPropertyActivity<T>;
            if (ipActivity != null)
            {
                // The id is compared as an ordinal string. A null id never matches a property that
                // has an id.
                if (ipActivity.AttachedPropertyId == property.InternalId)
                {
                    return true;
                }
            }
            else if (activity.GetProperty(this.ActivityPropertyName) != null) 
            {
                // check activities which have similar designer/api for the activity - like Email's EmailProperty
                string id = (string)activity.GetProperty(this.ActivityPropertyName);
                if (id == property.InternalId)
                {
                    return true;
                }
            }

            if (activity is IAdditionalAttachedProperty<T>)
            {
                foreach (string id in ((IAdditionalAttachedProperty<T>) activity).AdditionalAttachedPropertyIds)
                {
                    if (string.Equals(id, property.InternalId))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Change the property from oldProperty to newProperty on the activity
        /// </summary>
        /// <param name="oldProperty"></param>
        /// <param name="newProperty"></param>
        /// <param name="activity"></param>
        /// <returns></returns>
        public override void ChangeProperty(IAttachedProperty oldProperty, IAttachedProperty newProperty, IActivityProxyEx activity)
        {
            // A null property becomes an empty id. Passing null as the old property therefore
            // matches activities whose id is exactly empty, and a null new property clears the
            // reference to empty.
            string oldPropertyId = oldProperty == null ? String.Empty : oldProperty.InternalId;
            string newPropertyId = newProperty == null ? String.Empty : newProperty.InternalId;

            // We move from IdUpdateableActivity to IAttachedPropertyActivity<T> because we have to check for both every time.
            IAttachedPropertyActivity<T> ipActivity = activity as IAttachedPropertyActivity<T>;
            if (ipActivity != null)
            {
                if (ipActivity.AttachedPropertyId == oldPropertyId)
                {
                    ipActivity.AttachedPropertyId = newPropertyId;
                }
            }
            else if (activity.GetProperty(this.ActivityPropertyName) != null)
            {
                // check activities which have similar designer/api for the activity - like Email's EmailProperty
                string id = (string)activity.GetProperty(this.ActivityPropertyName);
                if (id == oldPropertyId)
                {
                    activity.SetProperty(this.ActivityPropertyName, newPropertyId);
                }
            }

            // if the activity has any additional properties, we reassign them to the new one.
            if (activity is IReassignAttachedProperties<T>)
            {
                IReassignAttachedProperties<T> additionalAttachedProperty = (IReassignAttachedProperties<T>)activity;
                additionalAttachedProperty.ReassignProperty(oldPropertyId, newPropertyId);
            }
        }

#endregion

    }
}
