/*
 * Validates and maintains bindings, which link an activity property to a property of another
 * activity in a tree of activity proxies. ValidateBindings checks each binding of one property. A
 * null binding stands for a schedulable root's start entry and needs an enabled flow modifier that
 * sets it; any other binding needs an existing, enabled source whose property has an accepted type
 * and is reachable in the tree that GetActivityBindingTree builds. ReachabilityUtil builds that
 * tree and calls back into ResolveData and ConstructNode while those handlers are attached.
 * RefreshValidationOfBindings reacts to workflow edits: it repoints bindings at added or removed
 * activities and refreshes validation where bindings are affected. Bindable properties per binding
 * type and proxy type are found by reflection and kept in a static cache shared by all callers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;

namespace Obnevio.Workflow.ComponentModel
{
  public static class ActivityBindingUtil
  {
    /// <summary>
    /// Builds the list on the first call and keeps it in a static field; each call returns a new
    /// array, so callers can't change the kept list. The list holds EntryInformation82 and
    /// EntryInformationCollection, plus a third type only when the lookup by assembly-qualified
    /// name returns one, so the result has two or three entries.
    /// </summary>
    public static Type[] GetEntryBindingTypes()
    {
      if (entryBindingTypes == null)
      {
        List<Type> result = new List<Type>();
        result.Add(typeof(EntryInformation82));
        result.Add(typeof(EntryInformationCollection));
        // This type is looked up by name instead of typeof, and it is added only when the lookup
        // returns a non-null type.
        Type entryListingType = TypeGetter.GetType("Obnevio.Workflow.ComponentModel.EntryListing, Obnevio.Workflow.Activities.83, Version=8.3.0.0, Culture=neutral, PublicKeyToken=d8428ff9263e6cda");
        if (entryListingType != null)
        {
          result.Add(entryListingType);
        }
        // The field is assigned only after the list is complete, so a caller never sees a partly
        // filled list through it.
        entryBindingTypes = result;
      }
      return entryBindingTypes.ToArray();
    }

    /// <summary>
    /// Repoints a binding at a replacement activity. It finds the first mapping key whose
    /// DisplayName equals the binding's BoundActivity name and sets BoundActivityProxy to that
    /// key's mapped value. Matching is by name, not by the proxy the binding holds now. A null
    /// binding, or no key with that name, leaves the binding unchanged. Example: mapping {A → A2}
    /// and BoundActivity "A" gives BoundActivityProxy = A2.
    /// </summary>
    public static void ReplaceBoundActivity(ActivityBindingProxy binding, IDictionary<IActivityProxyEx, IActivityProxyEx> mapping)
    {
      if (binding == null)
      {
        return;
      }
      IActivityProxyEx proxyToReplace = null;
      if (proxyToReplace == null)
      {
        // When two keys share a display name, the dictionary's enumeration order decides which one
        // wins.
        foreach (KeyValuePair<IActivityProxyEx, IActivityProxyEx> kvp in mapping)
        {
          if (kvp.Key.DisplayName == binding.BoundActivity)
          {
            proxyToReplace = kvp.Key;
            break;
          }
        }
      }

      if (proxyToReplace != null && mapping.ContainsKey(proxyToReplace))
      {
        binding.BoundActivityProxy = mapping[proxyToReplace];
      }
    }

    /// <summary>
    /// For each activity that supports binding validation, checks every property that has bindings
    /// to validate, and calls RefreshPropertyValidationErrors for that property when
    /// IsBindingAffectedByChange reports the change touches its bindings. Other activities are
    /// skipped. On Added and Removed changes, IsBindingAffectedByChange also rewrites
    /// BoundActivityProxy, so this call is also how bindings follow activities that enter or leave
    /// the tree.
    /// </summary>
    public static void RefreshValidationOfBindings(IEnumerable<IActivityProxyEx> activities, IActivityProxyEx activityChanged, WorkflowChange change)
    {
      foreach (IActivityProxyEx activity in activities)
      {
        if (activity is ISupportBindingValidation)
        {
          IEnumerable<string> properties = (((ISupportBindingValidation)activity).GetPropertiesWithBindingsToValidate());
          foreach (string p in properties)
          {
            ActivityBindingProxy[] bindings = ((ISupportBindingValidation)activity).GetBindings(p);
            // Runs once per property, and on Added or Removed changes it may change the bindings
            // in this array as a side effect.
            if (IsBindingAffectedByChange(activity, bindings, activityChanged, change))
            {
              activity.RefreshPropertyValidationErrors(p);
            }
          }
        }
      }
    }

    /// <summary>
    /// Returns the error messages for the bindings of one property in the order they are found; an
    /// empty list means the property is valid, and a property with no bindings is valid. It works
    /// in two passes. The first handles null, incomplete and disabled bindings and drops them from
    /// bindingList. The second checks the type and reachability of the bindings that remain, and a
    /// type error takes precedence. bindingTypeForValidationMessage only selects the wording of the
    /// messages.
    /// </summary>
    public static IEnumerable<string> ValidateBindings(ISupportBindingValidation activity, string propertyName, BindingTypeForValidationMessage bindingTypeForValidationMessage)
    {
      List<string> errors = new List<string>();
      ActivityBindingProxy[] bindings = activity.GetBindings(propertyName);
      // Resolved only when a null binding is met, and reused for later null bindings once found.
      ISchedulable rootSchedulable = null;
      if (bindings != null && bindings.Length > 0)
      {
        List<ActivityBindingProxy> bindingList = new List<ActivityBindingProxy>(bindings);
        // Iterates over a copy because entries are removed from bindingList inside the loop, and
        // removing from the list being enumerated would throw.
        foreach (ActivityBindingProxy binding in bindingList.ToArray())
        {
          // empty string property value = set activity to schedule entry start
          if (binding == null)
          {
            // The root is reached only through ActivityProxyBase. If the activity isn't one, or
            // the root isn't ISchedulable or isn't schedulable, the start-entry check is skipped
            // and the null binding is dropped without an error.
            if (rootSchedulable == null && activity is ActivityProxyBase)
            {
              ICompositeActivityProxyEx root = ((ActivityProxyBase)activity).RootActivity;
              if (root is ISchedulable)
              {
                rootSchedulable = (ISchedulable)root;
              }
            }
            if (rootSchedulable != null && rootSchedulable.IsSchedulable)
            {
              // Ensure that the schedulable has a flow modifier that is set to start entry
              bool pathExist = false;
              // Searches breadth first through the tree of activities reachable from this one with
              // EntryInformation82 bindings, looking for an enabled activity whose
              // FlowModificationAttribute includes SetsStartingEntry; the first such node ends the
              // search.
              ActivityBindingNode tree = GetActivityBindingTree((IActivityProxyEx)activity, new Type[] { typeof(EntryInformation82) });
              if (tree != null)
              {
                Queue<ActivityBindingNode> queue = new Queue<ActivityBindingNode>();
                queue.Enqueue(tree);
                while (queue.Count > 0)
                {
                  ActivityBindingNode node = queue.Dequeue();
                  FlowModificationAttribute attribute = AttributeHelper.GetAttribute<FlowModificationAttribute>(node.Activity);
                  if (attribute != null && attribute.Style.HasFlag(FlowModificationStyle.SetsStartingEntry) && node.Activity.Enabled)
                  {
                    pathExist = true;
                    break;
                  }
                  foreach (ActivityBindingNode child in node.Children)
                  {
                    queue.Enqueue(child);
                  }
                }
              }

              // One error is added per null binding, so two null bindings without such a path give
              // the message twice.
              if (!pathExist)
              {
                errors.Add(Obnevio.Workflow.Resources.Validation_BindingTargetStartEntry);
              }
            }

            // Remove takes out the first null in the list. Each null is removed when it is
            // visited, so every null is gone by the end of the loop.
            bindingList.Remove(binding);
            continue;
          }

          // Data is incomplete
          if (binding.BoundActivityProxy == null)
          {
            // Without a resolved proxy, a missing activity name or property name means the binding
            // was never completed; when both names are present, the source activity is reported as
            // missing.
            if (string.IsNullOrEmpty(binding.BoundActivity) || string.IsNullOrEmpty(binding.BoundProperty))
            {
              errors.Add(Obnevio.Workflow.Resources.Validation_BindingActivityOrPropertyNotSpecified);
            }
            else
            {
              string fmt = GenerateValidationMessage(ValidationReason.SourceIsMissing, binding, bindingTypeForValidationMessage);
              errors.Add(fmt);
            }
            bindingList.Remove(binding);
            continue;
          }
          // Data is bound to a disabled activity
          else if (!binding.BoundActivityProxy.Enabled || binding.BoundActivityProxy.IsAncestorDisabled)
          {
            // A source is rejected when it is disabled or when any of its ancestors is disabled.
            string fmt = GenerateValidationMessage(ValidationReason.SourceIsDisabled, binding, bindingTypeForValidationMessage);
            errors.Add(fmt);
            bindingList.Remove(binding);
            continue;
          }
        }

        // Only bindings that passed the first pass reach this point, so every entry left in
        // bindingList is non-null and has a BoundActivityProxy, which both checks below read.
        Type[] bindingTypes = activity.GetBindingTypes(propertyName);

        // Data is bound to an unexpected type
        bool[] isTypeOk = IsBindingOfCorrectType(bindingList.ToArray(), bindingTypes);
        // Data is unreachable
        bool[] isReachable = IsBindingReachable((IActivityProxyEx)activity, bindingList.ToArray(), bindingTypes);

        // isTypeOk and isReachable are indexed in step with bindingList. A wrong type gives only
        // the type error, even when the source is also unreachable.
        for (int i = 0; i < bindingList.Count; ++i)
        {
          // Type mismatch
          if (!isTypeOk[i])
          {
            string fmt = GenerateValidationMessage(ValidationReason.TargetHasWrongType, bindingList[i], bindingTypeForValidationMessage, ((IActivityProxyEx)activity).DisplayName);
            errors.Add(fmt);
          } // Or from the wrong scope
          else if (!isReachable[i])
          {
            // An unreachable source that still exists by name under the root is out of scope; if
            // the root has no activity with that name, the binding is reported as missing instead.
            bool keyExists = ((IActivityProxyEx)activity).RootActivity.GetActivityByName(bindingList[i].BoundActivity) != null;
            if (keyExists)
            {
              string fmt = GenerateValidationMessage(ValidationReason.SourceIsUnreachable, bindingList[i], bindingTypeForValidationMessage, ((IActivityProxyEx)activity).DisplayName);
              errors.Add(fmt);
            }
            else
            {
              string fmt = GenerateValidationMessage(ValidationReason.SourceIsMissing, bindingList[i], bindingTypeForValidationMessage);
              errors.Add(fmt);
            }
          }
        }
      }

      return errors;
    }

    /// <summary>
    /// Builds the reachability tree of activities visible from proxy; each node's data is the list
    /// of bindable properties that match bindingTypes. The two static handlers are attached only
    /// for this call and are detached in finally even when the build throws, so later users of
    /// ReachabilityUtil&lt;BindablePropertyInfo&gt; don't get these callbacks. ResolveData casts
    /// the event's Filter to Type[], so the filter handed through must be a Type[] such as
    /// bindingTypes.
    /// </summary>
    public static ActivityBindingNode GetActivityBindingTree(IActivityProxyEx proxy, Type[] bindingTypes)
    {
      try
      {
        ReachabilityUtil<BindablePropertyInfo>.ResolveData += new System.EventHandler<ReachabilityUtil<ActivityBindingUtil.BindablePropertyInfo>.ResolveDataEventArgs>(ActivityBindingUtil_ResolveData);
        ReachabilityUtil<BindablePropertyInfo>.ConstructNode += new System.EventHandler<ReachabilityUtil<ActivityBindingUtil.BindablePropertyInfo>.ConstructNodeEventArgs>(ActivityBindingUtil_ConstructNode);
        // The cast works because ConstructNode, attached above, creates every node as an
        // ActivityBindingNode.
        return (ActivityBindingNode)ReachabilityUtil<BindablePropertyInfo>.GetReachablilityTree(proxy, bindingTypes);
      }
      finally
      {
        // Removing with a new delegate instance works because delegates compare equal when they
        // have the same target and method.
        ReachabilityUtil<BindablePropertyInfo>.ConstructNode -= new System.EventHandler<ReachabilityUtil<ActivityBindingUtil.BindablePropertyInfo>.ConstructNodeEventArgs>(ActivityBindingUtil_ConstructNode);
        ReachabilityUtil<BindablePropertyInfo>.ResolveData -= new System.EventHandler<ReachabilityUtil<ActivityBindingUtil.BindablePropertyInfo>.ResolveDataEventArgs>(ActivityBindingUtil_ResolveData);
      }
    }

    /// <summary>
    /// Returns one flag per binding, in the same order as the bindings array; a null binding gives
    /// false.
    /// </summary>
    public static bool[] IsBindingOfCorrectType(ActivityBindingProxy[] bindings, Type[] bindingTypes)
    {
      bool[] result = new bool[bindings.Length];
      for (int i = 0; i < bindings.Length; ++i)
      {
        result[i] = IsBindingOfCorrectType(bindings[i], bindingTypes);
      }
      return result;
    }

    /// <summary>
    /// True when the binding's BoundProperty names one of the bindable properties of the source
    /// proxy's type for bindingTypes, after the source has adjusted that list if it implements
    /// IManageBindingSources. Example: if the source exposes Entry and Result, BoundProperty
    /// "Result" gives true and "Other" gives false. A null binding gives false; ValidateBindings
    /// calls this only for bindings that have a source proxy, because proxy.GetType() needs one.
    /// </summary>
    public static bool IsBindingOfCorrectType(ActivityBindingProxy binding, Type[] bindingTypes)
    {
      if (binding != null)
      {
        IActivityProxyEx proxy = binding.BoundActivityProxy;
        IList<BindablePropertyInfo> properties = GetBindableProperties(proxy.GetType(), bindingTypes);
        // ManageBindings receives a new list from GetBindableProperties, so adding or removing
        // entries leaves the cached array unchanged.
        if (proxy is IManageBindingSources)
        {
          ManageBindingsContext context = new ManageBindingsContext();
          context.BindingTypes = bindingTypes;
          ((IManageBindingSources)proxy).ManageBindings(properties, context);
        }
        foreach (BindablePropertyInfo info in properties)
        {
          if (info.PropertyName == binding.BoundProperty)
          {
            return true;
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Finds a display name for a property in three steps. First, the matching entry from the
    /// activity's managed bindable properties, when the activity implements IManageBindingSources
    /// and bindingTypes is given. Next, the DisplayNameAttribute on a public property with that
    /// name. Last, the property name itself. A null activity gives null.
    /// </summary>
    public static string GetBindingDisplayName(IActivityProxyEx activity, string propertyName, Type[] bindingTypes)
    {
      if (activity == null)
      {
        return null;
      }
      Type type = activity.GetType();
      // Managed sources can hold entries built by name with no PropertyInfo, so this list is
      // checked before reflection is tried.
      if (activity is IManageBindingSources && bindingTypes != null)
      {
        IList<BindablePropertyInfo> properties = ActivityBindingUtil.GetBindableProperties(type, bindingTypes);
        ManageBindingsContext context = new ManageBindingsContext();
        context.BindingTypes = bindingTypes;
        ((IManageBindingSources)activity).ManageBindings(properties, context);
        foreach (BindablePropertyInfo info in properties)
        {
          if (info.PropertyName == propertyName)
          {
            return info.DisplayName;
          }
        }
      }
      // GetProperty matches the name only; because inherit is true, a DisplayNameAttribute
      // declared on an overridden base property also counts.
      PropertyInfo property = type.GetProperty(propertyName);
      if (property != null)
      {
        Attribute[] attributes = (Attribute[]) property.GetCustomAttributes(typeof(DisplayNameAttribute), true);
        if (attributes != null && attributes.Length > 0)
        {
          DisplayNameAttribute attribute = (DisplayNameAttribute) attributes[0];
          return attribute.DisplayName;
        }
      }
      return propertyName;
    }

    /// <summary>
    /// Walks up from the activity's parent and returns a new binding to the first ancestor that
    /// exposes at least one bindable property of the types this property accepts, using that
    /// ancestor's first such property. The root itself is never chosen, because the loop stops when
    /// parent.Parent is null. Example: for an activity inside Loop, inside Sequence, inside the
    /// root, Loop is checked, then Sequence, and the root is skipped. The result is null when the
    /// activity doesn't support binding validation or no ancestor below the root qualifies.
    /// </summary>
    public static ActivityBindingProxy GetMostInScopeBindingTarget(IActivityProxyEx activity, string property)
    {
      if (activity is ISupportBindingValidation)
      {
        for (ICompositeActivityProxyEx parent = activity.Parent; parent != null && parent.Parent != null; parent = parent.Parent)
        {
          Type[] bindingTypes = ((ISupportBindingValidation)activity).GetBindingTypes(property);
          IList<BindablePropertyInfo> infos = GetBindableProperties(parent.GetType(), bindingTypes);
          if (parent is IManageBindingSources)
          {
            ManageBindingsContext context = new ManageBindingsContext();
            context.BindingTypes = bindingTypes;
            ((IManageBindingSources)parent).ManageBindings(infos, context);
          }
          // infos[0] depends on the order of the binding types and of reflection, after any change
          // made by ManageBindings.
          if (infos.Count > 0)
          {
            return new ActivityBindingProxy { BoundActivityProxy = parent, BoundProperty = infos[0].PropertyName };
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Every node ReachabilityUtil creates during GetActivityBindingTree comes from here as an
    /// ActivityBindingNode wrapping the activity passed in UserData, which is what the cast in
    /// GetActivityBindingTree needs.
    /// </summary>
    private static void ActivityBindingUtil_ConstructNode(object sender, ReachabilityUtil<ActivityBindingUtil.BindablePropertyInfo>.ConstructNodeEventArgs e)
    {
      e.Value = new ActivityBindingNode(e.UserData);
    }
    /// <summary>
    /// Supplies each node's data: the bindable properties of the activity's type for the filter's
    /// binding types, adjusted by the activity itself when it implements IManageBindingSources. A
    /// null activity gets an empty list, so node data is never null from here.
    /// </summary>
    private static void ActivityBindingUtil_ResolveData(object sender, ReachabilityUtil<ActivityBindingUtil.BindablePropertyInfo>.ResolveDataEventArgs e)
    {
      if (e.Activity == null)
      {
        e.Data = new List<BindablePropertyInfo>();
      }
      else
      {
        Type[] bindingTypes = (Type[])e.Filter;
        IList<BindablePropertyInfo> infos = GetBindableProperties(e.Activity.GetType(), bindingTypes);
        if (e.Activity is IManageBindingSources)
        {
          ManageBindingsContext context = new ManageBindingsContext();
          context.BindingTypes = bindingTypes;
          ((IManageBindingSources)e.Activity).ManageBindings(infos, context);
        }
        e.Data = infos;
      }
    }

    /// <summary>
    /// Collects, for each binding type in order, the public properties of proxyType that carry a
    /// BindingSourceBaseAttribute with IsBindable set and whose type is assignable to or from the
    /// binding type. Results are cached by binding type and then by proxy type, so reflection runs
    /// once per pair. The returned list is new on each call, but its BindablePropertyInfo objects
    /// are shared with the cache. A property that matches two binding types appears twice, and an
    /// empty bindingTypes array gives an empty list.
    /// </summary>
    private static IList<BindablePropertyInfo> GetBindableProperties(Type proxyType, Type[] bindingTypes)
    {
      List<BindablePropertyInfo> result = new List<BindablePropertyInfo>();
      foreach (Type bindingType in bindingTypes)
      {
        // The outer and inner cache levels are created on first use and kept in static fields, so
        // they last across all calls.
        if (!bindablePropertiesCache.ContainsKey(bindingType))
        {
          bindablePropertiesCache[bindingType] = new BindableProperties();
        }
        BindableProperties cached = bindablePropertiesCache[bindingType];
        if (!cached.ContainsKey(proxyType))
        {
          List<BindablePropertyInfo> infos = new List<BindablePropertyInfo>();
          PropertyInfo[] properties = proxyType.GetProperties();
          foreach (PropertyInfo propertyInfo in properties)
          {
            // Property is property of the desired type
            if (bindingType.IsAssignableFrom(propertyInfo.PropertyType))
            {
              BindingSourceBaseAttribute bindingAttribute = propertyInfo.GetAttribute<BindingSourceBaseAttribute>(true);
              if (bindingAttribute != null)
              {
                if (bindingAttribute.IsBindable)
                {
                  // Properties with no attribute, or with IsBindable false, are left out;
                  // VisibleToChildrenOnly is copied from the attribute.
                  infos.Add(new BindablePropertyInfo(propertyInfo, bindingAttribute.VisibleToChildrenOnly));
                }
              }
            }
            else if (propertyInfo.PropertyType.IsAssignableFrom(bindingType))
            {
              // Reached when the property's type is a base type or interface of the binding type.
              // Example: a property typed object matches here for any binding type, because object
              // is assignable from every type.
              BindingSourceBaseAttribute bindingAttribute = propertyInfo.GetAttribute<BindingSourceBaseAttribute>(true);
              if (bindingAttribute != null)
              {
                if (bindingAttribute.IsBindable)
                {
                  infos.Add(new BindablePropertyInfo(propertyInfo, bindingAttribute.VisibleToChildrenOnly));
                }
              }
            }
          }
          // The cache keeps its own array copy, and result gets the entries separately, so the
          // list handed to the caller is never the cached object.
          cached[proxyType] = infos.ToArray();
          result.AddRange(infos);
        }
        else
        {
          result.AddRange(cached[proxyType]);
        }
      }
      return result;
    }

    /// <summary>
    /// Attaches an unresolved binding, one with no proxy yet, to the added activity or to a
    /// descendant whose DisplayName equals BoundActivity. The search is depth first and keeps the
    /// first match, because later recursive calls find the proxy already set and stop. A binding
    /// that already has a proxy is left alone.
    /// </summary>
    private static void UpdateBindingDueToActivityAdded(ActivityBindingProxy binding, IActivityProxyEx activityAdded)
    {
      if (binding != null && binding.BoundActivityProxy == null)
      {
        if (binding.BoundActivity == activityAdded.DisplayName)
        {
          binding.BoundActivityProxy = activityAdded;
        }
        else if (activityAdded is ICompositeActivityProxyEx)
        {
          foreach (IActivityProxyEx child in ((ICompositeActivityProxyEx)activityAdded).Children)
          {
            UpdateBindingDueToActivityAdded(binding, child);
          }
        }
      }
    }

    /// <summary>
    /// Clears the proxy of a binding that points at the removed activity or at any of its
    /// descendants. BoundActivity and BoundProperty stay as they are, so a later Added change can
    /// resolve the binding again by name.
    /// </summary>
    private static void UpdateBindingDueToActivityRemoved(ActivityBindingProxy binding, IActivityProxyEx activityRemoved)
    {
      if (binding != null)
      {
        if (binding.BoundActivityProxy == activityRemoved)
        {
          binding.BoundActivityProxy = null;
        }
        else  if (activityRemoved is ICompositeActivityProxyEx)
        {
          foreach (IActivityProxyEx child in ((ICompositeActivityProxyEx)activityRemoved).Children)
          {
            UpdateBindingDueToActivityRemoved(binding, child);
          }
        }
      }
    }

    /// <summary>
    /// Decides whether one property's bindings need revalidation after activityChanged went through
    /// change, using activityChanged and all its descendants as the affected set.
    /// SchedulableChanged affects only properties that have a null, start-entry binding. Moved
    /// affects the activity when it lies inside the moved subtree, and any binding whose source is
    /// in that subtree. Added and Removed also rewrite BoundActivityProxy. EnabledChanged and
    /// AvailableBindingsChanged affect bindings whose source is in the subtree; any other change
    /// gives false.
    /// </summary>
    private static bool IsBindingAffectedByChange(IActivityProxyEx activity, ActivityBindingProxy[] bindings, IActivityProxyEx activityChanged, WorkflowChange change)
    {
      if (change == WorkflowChange.SchedulableChanged)
      {
        if (bindings != null)
        {
          foreach (ActivityBindingProxy binding in bindings)
          {
            if (binding == null)
            {
              return true;
            }
          }
        }
        return false;
      }

      // Computed once per call and includes activityChanged itself; each Contains below is a
      // linear scan of this list.
      ReadOnlyCollection<IActivityProxyEx> affectedActivities = GetDescendents(activityChanged);

      if (change == WorkflowChange.Moved)
      {
        if (IsAncestorOrSelf(activityChanged, activity))
        {
          // If this activity is the activity whose parent has changed, then its parent's descendents will change and its local descendents do not.
          // So this activity needs to refresh validation of its bindings.
          return true;
        }
        else if (bindings != null)
        {
          foreach (ActivityBindingProxy binding in bindings)
          {
            if (binding != null && affectedActivities.Contains(binding.BoundActivityProxy))
            {
              return true;
            }
          }
        }
      }
      else if (change == WorkflowChange.Added)
      {
        bool isBindingAffected = false;
        if (bindings != null)
        {
          foreach (ActivityBindingProxy binding in bindings)
          {
            if (binding != null)
            {
              // Resolves first and tests afterwards, so an unresolved binding that now points into
              // the added subtree counts as affected. Example: a binding named "Approve" has no
              // proxy; adding a Sequence that contains Approve sets the proxy to Approve, which is
              // in the affected set, so the result is true.
              UpdateBindingDueToActivityAdded(binding, activityChanged);
              // Using |= instead of returning at the first hit lets every remaining binding
              // resolve against the added activity.
              isBindingAffected |= affectedActivities.Contains(binding.BoundActivityProxy);
            }
          }
        }
        return isBindingAffected;
      }
      else if (change == WorkflowChange.Removed)
      {
        bool isBindingAffected = false;
        if (bindings != null)
        {
          foreach (ActivityBindingProxy binding in bindings)
          {
            if (binding != null)
            {
              // Tests before clearing: once the proxy is null, Contains would no longer find it,
              // so this order is what makes the removal count as affecting the binding.
              isBindingAffected |= affectedActivities.Contains(binding.BoundActivityProxy);
              UpdateBindingDueToActivityRemoved(binding, activityChanged);
            }
          }
        }
        return isBindingAffected;
      }
      else if (change == WorkflowChange.EnabledChanged || change == WorkflowChange.AvailableBindingsChanged)
      {
        if (bindings != null)
        {
          foreach (ActivityBindingProxy binding in bindings)
          {
            if (binding != null && affectedActivities.Contains(binding.BoundActivityProxy))
            {
              return true;
            }
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Breadth-first list of target and every activity under it, with target first.
    /// </summary>
    private static ReadOnlyCollection<IActivityProxyEx> GetDescendents(IActivityProxyEx target)
    {
      List<IActivityProxyEx> descendents = new List<IActivityProxyEx>();
      Queue<IActivityProxyEx> queue = new Queue<IActivityProxyEx>();
      queue.Enqueue(target);
      while (queue.Count > 0)
      {
        IActivityProxyEx proxy = queue.Dequeue();
        descendents.Add(proxy);
        if (proxy is ICompositeActivityProxyEx)
        {
          foreach (IActivityProxyEx child in ((ICompositeActivityProxyEx)proxy).Children)
          {
            queue.Enqueue(child);
          }
        }
      }
      return descendents.AsReadOnly();
    }

    /// <summary>
    /// Walks up target's Parent chain and compares by reference; true when source is target or one
    /// of its ancestors, and false for a null target.
    /// </summary>
    private static bool IsAncestorOrSelf(IActivityProxyEx source, IActivityProxyEx target)
    {
      while (target != null)
      {
        if (source == target)
        {
          return true;
        }
        target = target.Parent;
      }
      return false;
    }

    /// <summary>
    /// Returns one flag per binding: true only when the binding's source appears as a node in the
    /// tree built from proxy and that node's data includes BoundProperty. Nullable flags record
    /// whether each binding has been decided; a binding whose source never appears in the tree
    /// stays undecided and ends up false. A null argument gives an empty array.
    /// </summary>
    private static bool[] IsBindingReachable(IActivityProxyEx proxy, ActivityBindingProxy[] bindings, Type[] bindingTypes)
    {
      if (bindings == null || proxy == null || bindingTypes == null)
      {
        return new bool[0];
      }
      bool?[] activityBindingReachable = new bool?[bindings.Length];
      for (int i = 0; i < bindings.Length; i++)
      {
        ActivityBindingProxy binding = bindings[i];
        // Unresolved bindings are decided here because they can never match a node. Every entry
        // must be non-null, since BoundActivityProxy is read directly.
        if (binding.BoundActivityProxy == null)
        {
          activityBindingReachable[i] = false;
        }
      }
      ActivityBindingNode root = GetActivityBindingTree(proxy, bindingTypes);
      if (root != null)
      {
        Queue<ActivityBindingNode> queue = new Queue<ActivityBindingNode>();
        queue.Enqueue(root);
        while (queue.Count > 0)
        {
          ActivityBindingNode node = queue.Dequeue();
          // If a source appears in more than one node, any node that has the property sets true. A
          // false from an earlier node is overwritten by a later match, but a true is never reset.
          for (int i = 0; i < bindings.Length; i++)
          {
            ActivityBindingProxy binding = bindings[i];
            if (node.Activity == binding.BoundActivityProxy)
            {
              // Check if the node has a binding field that is equal to the desired bound property
              foreach (BindablePropertyInfo data in node.Data)
              {
                if (data.PropertyName == binding.BoundProperty)
                {
                  activityBindingReachable[i] = true;
                  break;
                }
              }

              if (!activityBindingReachable[i].HasValue)
              {
                activityBindingReachable[i] = false;
              }
            }
          }
          foreach (ActivityBindingNode child in node.Children)
          {
            queue.Enqueue(child);
          }
        }
      }

      // Entries whose source never appeared in the tree are still undecided and become false.
      bool[] isReachable = new bool[activityBindingReachable.Length];
      for (int i = 0; i < bindings.Length; i++)
      {
        if (activityBindingReachable[i].HasValue)
        {
          isReachable[i] = activityBindingReachable[i].Value;
        }
        else
        {
          isReachable[i] = false;
        }
      }
      return isReachable;
    }

    /// <summary>
    /// Single-binding form of the search. It stops at the first node for the bound source and
    /// answers from that node alone; an unresolved binding or a source not found in the tree gives
    /// false.
    /// </summary>
    private static bool IsBindingReachable(IActivityProxyEx proxy, ActivityBindingProxy binding, Type[] bindingTypes)
    {
      if (binding.BoundActivityProxy == null)
      {
        return false;
      }
      ActivityBindingNode root = GetActivityBindingTree(proxy, bindingTypes);
      if (root != null)
      {
        Queue<ActivityBindingNode> queue = new Queue<ActivityBindingNode>();
        queue.Enqueue(root);
        while (queue.Count > 0)
        {
          ActivityBindingNode node = queue.Dequeue();
          if (node.Activity == binding.BoundActivityProxy)
          {
            foreach (BindablePropertyInfo data in node.Data)
            {
              if (data.PropertyName == binding.BoundProperty)
              {
                return true;
              }
            }
            return false;
          }
          foreach (ActivityBindingNode child in node.Children)
          {
            queue.Enqueue(child);
          }
        }
      }
      return false;
    }

    /// <summary>
    /// A cached lookup of bindable properties per type per scope
    /// (binding type) -> (proxy type) -> (properties)
    /// </summary>
    private static Dictionary<Type, BindableProperties> bindablePropertiesCache = new Dictionary<Type, BindableProperties>();

    /// <summary>
    /// Picks a resource format by binding kind and reason, then passes the bound activity name, the
    /// bound property and activityName as format arguments 0, 1 and 2. Cookie uses the Other texts,
    /// and EmailAttachment uses the RoutingEmailAttachment texts. A combination with no branch
    /// leaves the format empty, which gives an empty message.
    /// </summary>
    private static string GenerateValidationMessage(ValidationReason errorType, ActivityBindingProxy binding, BindingTypeForValidationMessage bindingType, string activityName = null)
    {
      string message = string.Empty;
      if (bindingType == BindingTypeForValidationMessage.Entry)
      {
        if (errorType == ValidationReason.SourceIsUnreachable)
        {
          message = Obnevio.Workflow.Resources.Validation_UnreachableBinding_Entry;
        }
        else if (errorType == ValidationReason.SourceIsMissing)
        {
          message = Obnevio.Workflow.Resources.Validation_BindingTargetMissing_Entry;
        }
        else if (errorType == ValidationReason.SourceIsDisabled)
        {
          message = Obnevio.Workflow.Resources.Validation_BindingTargetIsDisabled_Entry;
        }
        else if (errorType == ValidationReason.TargetHasWrongType)
        {
          message = Obnevio.Workflow.Resources.Validation_BindingTargetIsWrongType_Entry;
        }
      }
      else if (bindingType == BindingTypeForValidationMessage.Annotation)
      {
        if (errorType == ValidationReason.SourceIsUnreachable)
        {
          message = Obnevio.Workflow.Resources.Validation_UnreachableBinding_Annotation;
        }
        else if (errorType == ValidationReason.SourceIsMissing)
        {
          message = Obnevio.Workflow.Resources.Validation_BindingTargetMissing_Annotation;
        }
        else if (errorType == ValidationReason.SourceIsDisabled)
        {
          message = Obnevio.Workflow.Resources.Validation_BindingTargetIsDisabled_Annotation;
        }
        else if (errorType == ValidationReason.TargetHasWrongType)
        {
          message = Obnevio.Workflow.Resources.Validation_BindingTargetIsWrongType_Annotation;
        }
      } 
      else if (bindingType == BindingTypeForValidationMessage.CollectionOfEntries)
      {
        if (errorType == ValidationReason.SourceIsUnreachable)
        {
          message = Obnevio.Workflow.Resources.Validation_UnreachableBinding_CollectionOfEntries;
        }
        else if (errorType == ValidationReason.SourceIsMissing)
        {
          message = Obnevio.Workflow.Resources.Validation_BindingTargetMissing_CollectionOfEntries;
        }
        else if (errorType == ValidationReason.SourceIsDisabled)
        {
          message = Obnevio.Workflow.Resources.Validation_BindingTargetIsDisabled_CollectionOfEntries;
        }
        else if (errorType == ValidationReason.TargetHasWrongType)
        {
          message = Obnevio.Workflow.Resources.Validation_BindingTargetIsWrongType_CollectionOfEntries;
        }
      }
      else if (bindingType == BindingTypeForValidationMessage.CollectionOfFiles)
      {
        if (errorType == ValidationReason.SourceIsUnreachable)
        {
          message = Obnevio.Workflow.Resources.Validation_UnreachableBinding_CollectionOfFiles;
        }
        else if (errorType == ValidationReason.SourceIsMissing)
        {
          message = Obnevio.Workflow.Resources.Validation_BindingTargetMissing_CollectionOfFiles;
        }
        else if (errorType == ValidationReason.SourceIsDisabled)
        {
          message = Obnevio.Workflow.Resources.Validation_BindingTargetIsDisabled_CollectionOfFiles;
        }
        else if (errorType == ValidationReason.TargetHasWrongType)
        {
          message = Obnevio.Workflow.Resources.Validation_BindingTargetIsWrongType_CollectionOfFiles;
        }
      }
      else if (bindingType == BindingTypeForValidationMessage.CollectionOfResults)
      {
        if (errorType == ValidationReason.SourceIsUnreachable)
        {
          message = Obnevio.Workflow.Resources.Validation_UnreachableBinding_CollectionOfResults;
        }
        else if (errorType == ValidationReason.SourceIsMissing)
        {
          message = Obnevio.Workflow.Resources.Validation_BindingTargetMissing_CollectionOfResults;
        }
        else if (errorType == ValidationReason.SourceIsDisabled)
        {
          message = Obnevio.Workflow.Resources.Validation_BindingTargetIsDisabled_CollectionOfResults;
        }
        else if (errorType == ValidationReason.TargetHasWrongType)
        {
          message = Obnevio.Workflow.Resources.Validation_BindingTargetIsWrongType_CollectionOfResults;
        }
      }
      else if (bindingType == BindingTypeForValidationMessage.CollectionOfUsers)
      {
        if (errorType == ValidationReason.SourceIsUnreachable)
        {
          message = Obnevio.Workflow.Resources.Validation_UnreachableBinding_CollectionOfUsers;
        }
        else if (errorType == ValidationReason.SourceIsMissing)
        {
          message = Obnevio.Workflow.Resources.Validation_BindingTargetMissing_CollectionOfUsers;
        }
        else if (errorType == ValidationReason.SourceIsDisabled)
        {
          message = Obnevio.Workflow.Resources.Validation_BindingTargetIsDisabled_CollectionOfUsers;
        }
        else if (errorType == ValidationReason.TargetHasWrongType)
        {
          message = Obnevio.Workflow.Resources.Validation_BindingTargetIsWrongType_CollectionOfUsers;
        }
      }
      else if (bindingType == BindingTypeForValidationMessage.FileToAttach)
      {
        if (errorType == ValidationReason.SourceIsUnreachable)
        {
          message = Obnevio.Workflow.Resources.Validation_UnreachableBinding_FileToAttach;
        }
        else if (errorType == ValidationReason.SourceIsMissing)
        {
          message = Obnevio.Workflow.Resources.Validation_BindingTargetMissing_FileToAttach;
        }
        else if (errorType == ValidationReason.SourceIsDisabled)
        {
          message = Obnevio.Workflow.Resources.Validation_BindingTargetIsDisabled_FileToAttach;
        }
        else if (errorType == ValidationReason.TargetHasWrongType)
        {
          message = Obnevio.Workflow.Resources.Validation_BindingTargetIsWrongType_FileToAttach;
        }
      }
      else if (bindingType == BindingTypeForValidationMessage.RoutingEmailAttachment || bindingType == BindingTypeForValidationMessage.EmailAttachment)
      {
        if (errorType == ValidationReason.SourceIsUnreachable)
        {
          message = Obnevio.Workflow.Resources.Validation_UnreachableBinding_RoutingEmailAttachment;
        }
        else if (errorType == ValidationReason.SourceIsMissing)
        {
          message = Obnevio.Workflow.Resources.Validation_BindingTargetMissing_RoutingEmailAttachment;
        }
        else if (errorType == ValidationReason.SourceIsDisabled)
        {
          message = Obnevio.Workflow.Resources.Validation_BindingTargetIsDisabled_RoutingEmailAttachment;
        }
        else if (errorType == ValidationReason.TargetHasWrongType)
        {
          message = Obnevio.Workflow.Resources.Validation_BindingTargetIsWrongType_RoutingEmailAttachment;
        }
      }
      else if (bindingType == BindingTypeForValidationMessage.Trustee)
      {
        if (errorType == ValidationReason.SourceIsUnreachable)
        {
          message = Obnevio.Workflow.Resources.Validation_UnreachableBinding_Trustee;
        }
        else if (errorType == ValidationReason.SourceIsMissing)
        {
          message = Obnevio.Workflow.Resources.Validation_BindingTargetMissing_Trustee;
        }
        else if (errorType == ValidationReason.SourceIsDisabled)
        {
          message = Obnevio.Workflow.Resources.Validation_BindingTargetIsDisabled_Trustee;
        }
        else if (errorType == ValidationReason.TargetHasWrongType)
        {
          message = Obnevio.Workflow.Resources.Validation_BindingTargetIsWrongType_Trustee;
        }
      } 
      else if (bindingType == BindingTypeForValidationMessage.ParticipantCollection)
      {
        if (errorType == ValidationReason.SourceIsUnreachable)
        {
          message = Obnevio.Workflow.Resources.Validation_UnreachableBinding_ParticipantCollection;
        }
        else if (errorType == ValidationReason.SourceIsMissing)
        {
          message = Obnevio.Workflow.Resources.Validation_BindingTargetMissing_ParticipantCollection;
        }
        else if (errorType == ValidationReason.SourceIsDisabled)
        {
          message = Obnevio.Workflow.Resources.Validation_BindingTargetIsDisabled_ParticipantCollection;
        }
        else if (errorType == ValidationReason.TargetHasWrongType)
        {
          message = Obnevio.Workflow.Resources.Validation_BindingTargetIsWrongType_ParticipantCollection;
        }
      }
      else if (bindingType == BindingTypeForValidationMessage.Cookie)
      {
        if (errorType == ValidationReason.SourceIsUnreachable)
        {
          message = Obnevio.Workflow.Resources.Validation_UnreachableBinding_Other; // There is no special message for cookies, use the other type
        }
        else if (errorType == ValidationReason.SourceIsMissing)
        {
          message = Obnevio.Workflow.Resources.Validation_BindingTargetMissing_Other;
        }
        else if (errorType == ValidationReason.SourceIsDisabled)
        {
          message = Obnevio.Workflow.Resources.Validation_BindingTargetIsDisabled_Other;
        }
        else if (errorType == ValidationReason.TargetHasWrongType)
        {
          message = Obnevio.Workflow.Resources.Validation_BindingTargetIsWrongType_Other;
        }
      }
      else if (bindingType == BindingTypeForValidationMessage.Other)
      {
        if (errorType == ValidationReason.SourceIsUnreachable)
        {
          message = Obnevio.Workflow.Resources.Validation_UnreachableBinding_Other;
        }
        else if (errorType == ValidationReason.SourceIsMissing)
        {
          message = Obnevio.Workflow.Resources.Validation_BindingTargetMissing_Other;
        }
        else if (errorType == ValidationReason.SourceIsDisabled)
        {
          message = Obnevio.Workflow.Resources.Validation_BindingTargetIsDisabled_Other;
        }
        else if (errorType == ValidationReason.TargetHasWrongType)
        {
          message = Obnevio.Workflow.Resources.Validation_BindingTargetIsWrongType_Other;
        }
      }
      // Callers pass no activityName for missing and disabled sources; string.Format writes a null
      // argument as an empty string.
      return string.Format(message, binding.BoundActivity, binding.BoundProperty, activityName);
    }

    /// <summary>
    /// Describes one property a binding may target. It is built either from reflection, taking its
    /// display name and description from the property's attributes, or by name with no PropertyInfo
    /// for entries marked by IsDynamic. It also serves as node data for ReachabilityUtil through
    /// ISupportAdvancedReachability.
    /// </summary>
    public class BindablePropertyInfo : ISupportAdvancedReachability, ICloneable
    {
      private string name;
      private string displayName;
      private PropertyInfo propertyInfo;
      private bool visibleToChildrenOnly;
      private bool isDynamic;
      private string description;
      private Type propertyType;
      
      /// <summary>
      /// On this path propertyType stays null and isDynamic stays false; only the other constructor
      /// sets them.
      /// </summary>
      public BindablePropertyInfo(PropertyInfo info, bool visibleToChildrenOnly)
      {
        this.name = info.Name;
        this.displayName = AttributeHelper.GetDisplayName(info, info.Name);
        this.propertyInfo = info;
        this.visibleToChildrenOnly = visibleToChildrenOnly;
        this.description = AttributeHelper.GetDescription(info, string.Empty);
      }

      /// <summary>
      /// Leaves the PropertyInfo null, so Details returns null for entries built this way.
      /// </summary>
      public BindablePropertyInfo(string name, string displayName, string description, bool visibleToChildrenOnly, bool isDynamic, Type propertyType)
      {
        this.name = name;
        this.displayName = displayName;
        this.description = description;
        this.visibleToChildrenOnly = visibleToChildrenOnly;
        this.isDynamic = isDynamic;
        this.propertyType = propertyType;
      }

      public bool IsDynamic{
        get{
          return isDynamic;
        }
      }

      public string PropertyName
      {
        get
        {
          return name;
        }
        set
        {
          name = value;
        }
      }

      public string DisplayName
      {
        get
        {
          return displayName;
        }
        set
        {
          displayName = value;
        }
      }

      public string Description
      {
        get
        {
          return description;
        }
        set
        {
          description = value;
        }
      }

      [Obsolete]
      public PropertyInfo Details
      {
        get
        {
          return propertyInfo;
        }
      }

      public bool VisibleToChildrenOnly
      {
        get
        {
          return visibleToChildrenOnly;
        }
      }

      /// <summary>
      /// Fixed at false for every instance, whichever constructor or attribute produced it.
      /// </summary>
      public bool VisibleToSelf
      {
        get
        {
          return false;
        }
      }

      /// <summary>
      /// MemberwiseClone makes a shallow copy: the strings, the PropertyInfo and the Type are
      /// shared references, and changing a string through a setter on one copy doesn't change the
      /// other.
      /// </summary>
      public BindablePropertyInfo Clone()
      {
        BindablePropertyInfo bindableProperty = (BindablePropertyInfo)this.MemberwiseClone();
        return bindableProperty;
      }

      object ICloneable.Clone()
      {
        return this.Clone();
      }
    }
    /// <summary>
    /// Carries the binding types of the current lookup into IManageBindingSources.ManageBindings;
    /// each call site here fills BindingTypes with the same array used to build the list it passes.
    /// </summary>
    public class ManageBindingsContext
    {
      public Type[] BindingTypes
      {
        get;
        set;
      }
    }

    /// <summary>
    /// Inner level of the cache, mapping a proxy type to its bindable properties for one binding
    /// type.
    /// </summary>
    private class BindableProperties : Dictionary<Type, BindablePropertyInfo[]>
    {
    }

    /// <summary>
    /// Node type created by ConstructNode; it adds nothing to the base node but gives the tree the
    /// type that GetActivityBindingTree casts to.
    /// </summary>
    public class ActivityBindingNode : ReachabilityUtil<BindablePropertyInfo>.ActivityNode
    {
      public ActivityBindingNode(IActivityProxyEx activity)
        :base(activity)
      {
      }
    }

    /// <summary>
    /// Chooses only which message texts GenerateValidationMessage uses; EmailAttachment and
    /// RoutingEmailAttachment share texts, and so do Cookie and Other.
    /// </summary>
    public enum BindingTypeForValidationMessage
    {
      Entry,
      Annotation,
      CollectionOfFiles,
      CollectionOfEntries,
      CollectionOfResults,
      CollectionOfUsers,
      EmailAttachment,
      FileToAttach,
      RoutingEmailAttachment,
      Trustee,
      ParticipantCollection,
      Cookie,
      Other,
    }

    /// <summary>
    /// Why a binding failed validation; for each binding kind, each value selects one message text.
    /// </summary>
    private enum ValidationReason
    {
      SourceIsUnreachable,
      SourceIsDisabled,
      SourceIsMissing,
      TargetHasWrongType
    }

    // Holds the possible EntryType used as the binding type
    private static List<Type> entryBindingTypes;

    /// <summary>
    /// Lets an activity adjust the bindable properties found by reflection for its type before they
    /// are used for type checks, display names, scope searches and reachability data.
    /// </summary>
    public interface IManageBindingSources
    {
      ReadOnlyCollection<string> GetDependentProperties();
      /// <summary>
      /// Receives a new list that it may change in place; its entries are cached
      /// BindablePropertyInfo objects, shared by every call for the same types.
      /// </summary>
      void ManageBindings(IList<ActivityBindingUtil.BindablePropertyInfo> bindings, ManageBindingsContext context);
    }
  }
}
