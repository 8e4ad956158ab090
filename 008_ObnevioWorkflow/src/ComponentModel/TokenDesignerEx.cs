/*
 * Builds the workflow tokens a designer activity can use by reading token attributes on activity
 * types and their property values, and by asking activities that expose managed, dynamic or
 * filtering interfaces for extra tokens. The public methods first read the installed cultures from
 * the root activity, then call ProcessActivityTokens once per activity. ProcessActivityTokens uses
 * ProcessObjectTokens and ProcessPropertyAttribute, which recurse into nested property values.
 * ProcessComposite walks a composite's children in order and applies the rules for conditional,
 * parallel, loop and event execution styles to decide which earlier tokens stay visible.
 * Reflection results are held in static per-type dictionaries that every instance shares. Each
 * instance also keeps a five-second cache of RetrieveActivityTokens results, which
 * NotifyTokensChanged empties.
 */
using System;
using System.Linq;
using System.Workflow.ComponentModel;

using Obnevio.Workflow.Activities;
using Obnevio.Workflow;
using System.Reflection;
using System.Collections.Generic;
using Obnevio.Project;
using Obnevio.Project.Data;

namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// Server-based implementation of <see cref="Obnevio.Workflow.IProxyTokenService"/>
    /// </summary>
    public class TokenDesignerEx : IProxyTokenService
    {
        #region Public Events
        /// <summary>
        /// Backing delegate for TokensChanged; the accessors below change it only through
        /// compare-and-swap loops instead of plain assignment.
        /// </summary>
        EventHandler _tokensChanged;

        /// <summary>
        /// Notifies when tokens have changed
        /// </summary>
        public event EventHandler TokensChanged
        {
            // Combines the handler into the latest delegate and retries if another thread replaced
            // the field between the read and the swap. For example, if the field changes from A to
            // B meanwhile, CompareExchange returns B, the loop rebuilds B+value and tries again.
            add
            {
                EventHandler current = _tokensChanged;
                EventHandler comparand, combined;
                do
                {
                    comparand = current;
                    combined = (EventHandler)Delegate.Combine(comparand, value);
                    // CompareExchange returns the value the field held before the call, so the
                    // swap took effect only when that value equals comparand.
                    current = System.Threading.Interlocked.CompareExchange(ref _tokensChanged, combined, comparand);
                }
                while (current != comparand);
            }
            // Mirrors the add accessor. Removing a handler that was never added leaves the
            // delegate unchanged, and the loop ends after one successful swap.
            remove
            {
                EventHandler current = _tokensChanged;
                EventHandler comparand, remaining;
                do
                {
                    comparand = current;
                    remaining = (EventHandler)Delegate.Remove(comparand, value);
                    current = System.Threading.Interlocked.CompareExchange(ref _tokensChanged, remaining, comparand);
                }
                while (current != comparand);
            }
        }
        #endregion

        /// <summary>
        /// Notifies all listeners that the available tokens have changed
        /// </summary>
        public void NotifyTokensChanged()
        {
            // The cache is cleared before handlers run, so a handler that calls
            // RetrieveActivityTokens rebuilds the result instead of getting an entry that is still
            // inside its five-second window.
            shortTermTokenCache.Clear();

            // A null delegate means nobody is subscribed; invoking it would throw.
            if (_tokensChanged != null)
            {
                _tokensChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Determines if the specified <see cref="IActivityProxyEx"/> may 
        /// potentially provide dynamic tokens
        /// </summary>
        /// <param name="activity">The activity to inspect</param>
        /// <returns>
        /// <see langword="true"/> if the object may provide dynamic tokens; 
        /// <see langword="false"/> otherwise
        /// </returns>
        public bool ProvidesDynamicTokens(IActivityProxyEx activity)
        {
            // If the activity implements IDynamicTokenProvider, return true
            if (activity is IDynamicTokenProvider ||
                activity is IManageTokens ||
                activity is ITokenFilter)
            {
                // Only the activity's interfaces are checked here; its token attributes are not
                // inspected, unlike the object overload below.
                return true;
            }
            

            // Otherwise, we're done
            return false;
        }

        /// <summary>
        /// Determines if the specified value object may
        /// potentially provide dynamic tokens
        /// </summary>
        /// <param name="propertyValue">The value object's value to inspect</param>
        /// <returns>
        /// <see langword="true"/> if the object may provide dynamic tokens; 
        /// <see langword="false"/> otherwise
        /// </returns>
        public bool ProvidesDynamicTokens(object propertyValue)
        {
            // Gathers candidate attributes from three sources: the IPropertyTokens interface,
            // attributes on the class, and attributes on each public property, both the ordinary
            // and the dynamic kinds.
            List<ActivityTokenAttribute> attributes = new List<ActivityTokenAttribute>();

            // Process descriptions in the activity's property
            if (propertyValue is IPropertyTokens)
            {
                // Exceptions from a provider are swallowed here, so a failing provider just adds
                // no attributes to this check.
                try
                {
                    attributes.AddRange(((IPropertyTokens)propertyValue).GetPropertyTokens());
                }
                catch { }
            }

            CachedInfo classInfo;
            // A null value is not IPropertyTokens either, so the list stays empty and the method
            // returns false.
            if (propertyValue != null)
            {
                classInfo = GetCachedInfo(propertyValue.GetType());

                attributes.AddRange(classInfo.ClassAttributes);

                foreach (PropertyInfo property in classInfo.Properties)
                {
                    attributes.AddRange(classInfo.PropertiesPropertyAttributes[property]);
                    attributes.AddRange(classInfo.PropertiesDynamicAttributes[property]);
                }
            }

            // Returns true at the first dynamic attribute whose provider type name resolves. The
            // provider is only resolved, not created or asked for tokens, so a true result does
            // not mean any tokens exist.
            foreach (PropertyTokenAttribute attribute in attributes)
            {
                // Process dynamic token providers
                if (attribute.IsDynamic)
                {
                    Type dataType = TypeGetter.GetType(attribute.DynamicTokenProviderType);

                    if (dataType != null)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Enumerate all tokens for the specified activity and workflow
        /// </summary>
        /// <param name="contextActivity">The activity to enumerate tokens for</param>
        /// <returns>The token collection</returns>
        public TokenCollection RetrieveActivityTokens(IActivityProxyEx contextActivity)
        {
            // Passes includeChildren as false, so only the activity's own tokens are collected,
            // and they are cached under a separate key from the version with children.
            return RetrieveActivityTokens(contextActivity, false);
        }

        /// <summary>
        /// Enumerate all tokens for the specified activity and workflow
        /// </summary>
        /// <param name="contextActivity">The activity to enumerate tokens for</param>
        /// <param name="includeChildren">If <see langword="true"/> tokens for all children will also be returned</param>
        /// <returns>The token collection</returns>
        public TokenCollection RetrieveActivityTokens(IActivityProxyEx contextActivity, bool includeChildren)
        {
            // The key is built from the activity's SafeName and the flag, for example
            // "sendMail1_False", so the child and no-child results are cached separately.
            string cacheKey = string.Format("{0}_{1}", contextActivity.SafeName, includeChildren);

            // Check the cache            
            ActivityTokenCacheItem cacheItem;
            if (shortTermTokenCache.TryGetValue(cacheKey, out cacheItem))
            {
                // An expired entry is not removed here; it stays in the dictionary until it is
                // overwritten when the new result is stored below.
                if (cacheItem.ValidUntil > DateTime.Now)
                {
                    return cacheItem.Collection;
                }
            }

            // If the root is null or its "Cultures" property is not a CultureList, cultures stays
            // null and GetCultures yields only the current UI culture.
            ICompositeActivityProxyEx context = contextActivity.RootActivity;
            CultureList cultures = null;

            // Retrieve the culture list
            if (context != null)
            {
                cultures = context.GetProperty("Cultures") as CultureList;

                if (cultures != null)
                {
                    // Only the installed subset of the culture list is used for token names.
                    cultures = cultures.InstalledCultures;
                }
            }

            // Process the activity itself first
            TokenData activityData = new TokenData(contextActivity);
            // A null context and RetrievalFlags.All mean every attribute counts whatever its
            // visibility settings, and IManageTokens tokens are always requested.
            ProcessActivityTokens(null, contextActivity, activityData, RetrievalFlags.All, cultures);


            TokenCollection result = null;

            // Next, process its children if it's a composite activity
            if (includeChildren &&
                contextActivity is ICompositeActivityProxyEx)
            {
                // The target and the composite are the same activity. ProcessComposite looks for
                // the target among the activity's children, so each enabled child's tokens are
                // gathered as seen from outside that child.
                TokenCrawlContext rootContext = new TokenCrawlContext(contextActivity,
                                                                      contextActivity as ICompositeActivityProxyEx);

                ProcessComposite(rootContext, cultures);

                // The activity's own data is appended after the data collected from its children.
                rootContext.TokenData.Add(activityData);

                result = new TokenCollection(rootContext.TokenData);
            }
            else if (result == null)
            {
                result = new TokenCollection(new TokenData[] { activityData });
            }

            cacheItem = new ActivityTokenCacheItem();
            cacheItem.Collection = result;
            cacheItem.ContextActivity = contextActivity;
            // The entry stays valid for five seconds, or until NotifyTokensChanged clears the
            // cache.
            cacheItem.ValidUntil = DateTime.Now.AddSeconds(5);
            // The indexer replaces any expired entry stored under the same key.
            shortTermTokenCache[cacheKey] = cacheItem;

            // Return the results
            return cacheItem.Collection;
        }

        /// <summary>
        /// Determines whether or not the specified activity has one or more available tokens
        /// </summary>
        /// <param name="contextActivity">The activity to test</param>
        /// <returns><see langword="True"/> if the activity has at least one available token; <see langword="false"/> if otherwise</returns>
        public bool ActivityHasTokens(IActivityProxyEx contextActivity)
        {
            // Uses the same culture lookup as RetrieveActivityTokens but bypasses the cache and
            // never looks at children.
            ICompositeActivityProxyEx context = contextActivity.RootActivity;
            CultureList cultures = null;

            // Retrieve the culture list
            if (context != null)
            {
                cultures = context.GetProperty("Cultures") as CultureList;

                if (cultures != null)
                {
                    cultures = cultures.InstalledCultures;
                }
            }

            TokenData activityData = new TokenData(contextActivity);

            // Process the activity itself first
            ProcessActivityTokens(null, contextActivity, activityData, RetrievalFlags.All, cultures);

            // True when any managed or bound token survived visibility checks and filtering, in
            // any culture.
            return activityData.HasTokens;
        }


        /// <summary>
        /// Retrieve a token data collection from the context activity
        /// </summary>
        /// <param name="contextActivity">The activity to inspect</param>
        /// <returns>The token data collection</returns>
        public TokenCollection RetrieveTokenDataFromContextActivity(IActivityProxyEx contextActivity)
        {
            // Builds the full set of tokens visible to contextActivity. The root's global tokens
            // are split into buckets first, then the tree walk from the root adds the tokens of
            // the activities before the target.
            ICompositeActivityProxyEx context = contextActivity.RootActivity;
            CultureList cultures = null;

            // Retrieve the culture list
            if (context != null)
            {
                cultures = context.GetProperty("Cultures") as CultureList;

                if (cultures != null)
                {
                    cultures = cultures.InstalledCultures;
                }
            }



            ICompositeActivityProxyEx rootActivity = contextActivity.RootActivity;

            // The crawl starts at the root, with contextActivity as the target that
            // ProcessComposite searches for.
            TokenCrawlContext rootContext = new TokenCrawlContext(contextActivity, rootActivity);
            TokenData globalTokens = new TokenData(rootActivity, CommonWorkflowTokens.GlobalTokenItems);
            // Only the root tokens marked visible to children are gathered, because the context
            // activity is a descendant of the root.
            ProcessActivityTokens(rootContext, rootActivity, globalTokens, RetrievalFlags.VisibleToChildren, cultures);

            // Organize the parameter tokens into proper buckets
            TokenData inputParameterTokens = new TokenData(rootActivity, CommonWorkflowTokens.InputParametersTokenItems);
            TokenData outputParameterTokens = new TokenData(rootActivity, CommonWorkflowTokens.OutputParametersTokenItems);
            TokenData businessProcessTokens = new TokenData(rootActivity, CommonWorkflowTokens.BusinessProcessTokenItems);

            // Only managed tokens are sorted into buckets; bound tokens stay in the global bucket.
            // A token is checked against the flags in order, so one flagged both input and output
            // lands in the input bucket.
            foreach (Token t in globalTokens.ManagedTokens)
            {
                if (t.HasMetaFlag(TokenMetaFlags.InputParameter))
                {
                    inputParameterTokens.ManagedTokens.Add(t);
                }
                else if (t.HasMetaFlag(TokenMetaFlags.OutputParameter))
                {
                    outputParameterTokens.ManagedTokens.Add(t);
                }
                else if (t.HasMetaFlag(TokenMetaFlags.BusinessProcess))
                {
                    businessProcessTokens.ManagedTokens.Add(t);
                }
            }

            // Remove the metatokens from the global categroy
            globalTokens.ManagedTokens.ExceptWith(inputParameterTokens.ManagedTokens);
            globalTokens.ManagedTokens.ExceptWith(outputParameterTokens.ManagedTokens);
            globalTokens.ManagedTokens.ExceptWith(businessProcessTokens.ManagedTokens);

            // Apply the changes
            if (globalTokens.HasTokens)
            {
                rootContext.TokenData.Add(globalTokens);
            }
            if (inputParameterTokens.HasTokens)
            {
                rootContext.TokenData.Add(inputParameterTokens);
            }
            if (outputParameterTokens.HasTokens)
            {
                rootContext.TokenData.Add(outputParameterTokens);
            }
            if (businessProcessTokens.HasTokens)
            {
                rootContext.TokenData.Add(businessProcessTokens);
            }

            // Tokens from the walk are appended after the root buckets.
            ProcessComposite(rootContext, cultures);

            return new TokenCollection(rootContext.TokenData);
        }

        /// <summary>
        /// Retrieves the tokens with the "Root" tag
        /// </summary>
        /// <param name="rootActivity">the root activity</param>
        /// <param name="typesToExclude">the types to exclude</param>
        /// <returns>the root tokens</returns>
        public TokenCollection GetRootTokens(ICompositeActivityProxyEx rootActivity, RootTokenTypes typesToExclude = RootTokenTypes.None)
        {
            // Goes through the root's own token service, which may be a different object from this
            // instance. When there is no service, the method returns null rather than an empty
            // collection.
            IProxyTokenService service = rootActivity.GetTokenService();
            if (service != null)
            {
                // Retrieve the tokens from the entire composite and break them up 
                // according to the bit-mask defined by RootTokenTypes
                TokenCollection tc = service.RetrieveActivityTokens(rootActivity);
                TokenData global = new TokenData(rootActivity, CommonWorkflowTokens.GlobalTokenItems);
                TokenData input = new TokenData(rootActivity, CommonWorkflowTokens.InputParametersTokenItems);
                TokenData output = new TokenData(rootActivity, CommonWorkflowTokens.OutputParametersTokenItems);
                TokenData businessProcess = new TokenData(rootActivity, CommonWorkflowTokens.BusinessProcessTokenItems);

                foreach (Token t in tc.GetAllTokens())
                {
                    if (t.HasMetaFlag(TokenMetaFlags.InputParameter))
                    {
                        input.ManagedTokens.Add(t);
                    }
                    else if (t.HasMetaFlag(TokenMetaFlags.OutputParameter))
                    {
                        output.ManagedTokens.Add(t);
                    }
                    else if (t.HasMetaFlag(TokenMetaFlags.BusinessProcess))
                    {
                        businessProcess.ManagedTokens.Add(t);
                    }
                    else
                    {
                        global.ManagedTokens.Add(t);
                    }
                }

                List<TokenData> td = new List<TokenData>();
                // typesToExclude is a bit mask. For example, Global | InputParameters leaves only
                // the output-parameter and business-process buckets. With the default None, every
                // non-empty bucket is returned.
                if (!typesToExclude.HasFlag(RootTokenTypes.Global) && global.HasTokens) td.Add(global);
                if (!typesToExclude.HasFlag(RootTokenTypes.InputParameters) && input.HasTokens) td.Add(input);
                if (!typesToExclude.HasFlag(RootTokenTypes.OutputParameters) && output.HasTokens) td.Add(output);
                if (!typesToExclude.HasFlag(RootTokenTypes.BusinessProcess) && businessProcess.HasTokens) td.Add(businessProcess);

                return new TokenCollection(td);
            }

            return null;
        }

        #region Private Members
        /// <summary>
        /// Per-instance cache of RetrieveActivityTokens results, keyed by
        /// "SafeName_includeChildren"; NotifyTokensChanged clears it.
        /// </summary>
        private Dictionary<string, ActivityTokenCacheItem> shortTermTokenCache = new Dictionary<string, ActivityTokenCacheItem>();

        /// <summary>
        /// Processes tokens specific to object instances
        /// </summary>
        /// <param name="proxy">The object to retrieve the tokens for</param>
        /// <param name="value"></param>
        /// <param name="valueType"></param>
        /// <param name="binding"></param>
        /// <param name="parentName"></param>
        /// <param name="flags"></param>
        /// <param name="cultureInfo"></param>
        /// <returns></returns>
        private static List<Token> ProcessObjectTokens(IActivityProxyEx proxy, object value, Type valueType,
            string binding, string parentName, RetrievalFlags flags, System.Globalization.CultureInfo cultureInfo)
        {
            // Collects the tokens described by the attributes of valueType, and of value if it
            // implements IPropertyTokens. value may be null; the declared type is still reflected,
            // so tokens come from the type even when there is no instance.
            List<Token> objectTokens = new List<Token>();

            // A null type happens when a parent-token property has no type; the result is then an
            // empty list.
            if (valueType == null)
                return objectTokens;

            // Process descriptions in the activity's property
            if (value is IPropertyTokens)
            {
                // A failure while reading interface-supplied tokens is reported, and the class and
                // property attributes are still processed.
                try
                {
                    foreach (PropertyTokenAttribute attribute in ((IPropertyTokens)value).GetPropertyTokens())
                    {
                        ProcessPropertyAttribute(attribute, null, objectTokens, proxy, value, valueType,
                            binding, parentName, flags, cultureInfo);
                    }
                }
                catch (Exception ex)
                {
                    BaseProject.ShowErrorMessage(string.Format("Error retrieving property tokens for {0}", valueType), ex, false);
                }
            }

            CachedInfo classInfo = GetCachedInfo(valueType);

            // Process class attributes
            foreach (PropertyTokenAttribute attribute in classInfo.ClassAttributes)
            {
                // Each class attribute has its own try block, so one bad attribute does not stop
                // the others. Property attributes below have no such block, and their exceptions
                // reach the caller.
                try
                {
                    ProcessPropertyAttribute(attribute, null, objectTokens, proxy, value, valueType,
                        binding, parentName, flags, cultureInfo);
                }
                catch (Exception ex)
                {
                    BaseProject.ShowErrorMessage(string.Format("Error retrieving class tokens for {0}", valueType), ex, false);
                }
            }

            // Per property, ordinary token attributes are processed before dynamic ones, which
            // fixes the order of tokens in the returned list.
            foreach (PropertyInfo property in classInfo.Properties)
            {
                foreach (PropertyTokenAttribute attribute in classInfo.PropertiesPropertyAttributes[property])
                {
                    ProcessPropertyAttribute(attribute, property, objectTokens, proxy, value, valueType,
                        binding, parentName, flags, cultureInfo);
                }

                foreach (DynamicActivityTokenAttribute attribute in classInfo.PropertiesDynamicAttributes[property])
                {
                    ProcessPropertyAttribute(attribute, property, objectTokens, proxy, value, valueType,
                        binding, parentName, flags, cultureInfo);
                }
            }

            return objectTokens;
        }

        #region Nested Classes
        /// <summary>
        /// One context exists per composite level being walked. Target is carried down unchanged,
        /// and each level collects its own TokenData list, which the parent level then merges into
        /// its own.
        /// </summary>
        private class TokenCrawlContext
        {
            /// <summary>
            /// Creates a new crawl context
            /// </summary>
            /// <param name="target">The target activity</param>
            /// <param name="composite">The current composite activity</param>
            public TokenCrawlContext(IActivityProxyEx target, ICompositeActivityProxyEx composite)
            {
                Target = target;
                CurrentComposite = composite;
                TokenData = new List<TokenData>();
            }

            /// <summary>
            /// Creates a new crawl context
            /// </summary>            
            public TokenCrawlContext(TokenCrawlContext parentContext, ICompositeActivityProxyEx parentActivity)
            {
                // Keeps the original target so nested walks still look for the same activity.
                Target = parentContext.Target;
                CurrentComposite = parentActivity;
                TokenData = new List<TokenData>();
            }

            /// <summary>
            /// Gets the target activity
            /// </summary>
            public IActivityProxyEx Target { get; protected set; }

            /// <summary>
            /// Gets the current composite activity
            /// </summary>
            public ICompositeActivityProxyEx CurrentComposite { get; protected set; }

            /// <summary>
            /// Gets the token data list
            /// </summary>
            public List<TokenData> TokenData { get; protected set; }
        }

        /// <summary>
        /// Reflection results for one type: class-level token attributes, public instance
        /// properties, and each property's ordinary and dynamic token attributes.
        /// </summary>
        private class CachedInfo
        {
            public CachedInfo()
            {
                ClassAttributes = new List<PropertyTokenAttribute>();
                Properties = new List<PropertyInfo>();
                PropertiesPropertyAttributes = new Dictionary<PropertyInfo, PropertyTokenAttribute[]>();
                PropertiesDynamicAttributes = new Dictionary<PropertyInfo, DynamicActivityTokenAttribute[]>();
            }

            public List<PropertyTokenAttribute> ClassAttributes { get; private set; }
            public List<PropertyInfo> Properties { get; private set; }
            public Dictionary<PropertyInfo, PropertyTokenAttribute[]> PropertiesPropertyAttributes { get; private set; }
            public Dictionary<PropertyInfo, DynamicActivityTokenAttribute[]> PropertiesDynamicAttributes { get; private set; }
        }

        /// <summary>
        /// One cached RetrieveActivityTokens result together with its expiry time.
        /// </summary>
        private class ActivityTokenCacheItem
        {
            public TokenCollection Collection
            {
                get;
                set;
            }

            public IActivityProxyEx ContextActivity
            {
                get;
                set;
            }

            public DateTime ValidUntil
            {
                get;
                set;
            }
        }
        #endregion

        /// <summary>
        /// Static per-type reflection cache shared by every instance of this class.
        /// </summary>
        private static Dictionary<Type, CachedInfo> valueTypeCache = new Dictionary<Type, CachedInfo>();

        /// <summary>
        /// Static cache of ManagedTokenAttribute arrays, keyed by the runtime type of the activity
        /// proxy.
        /// </summary>
        private static Dictionary<Type, ManagedTokenAttribute[]> managedAttributesCache = new Dictionary<Type, ManagedTokenAttribute[]>();

        /// <summary>
        /// Gets the cached reflection information for the specified type
        /// </summary>
        /// <param name="valueType">the value type</param>
        /// <returns>the cached info</returns>
        private static CachedInfo GetCachedInfo(Type valueType)
        {
            // The first call for a type builds its CachedInfo; later calls return the same object
            // from the static dictionary.
            if (!valueTypeCache.ContainsKey(valueType))
            {
                CachedInfo info = new CachedInfo();

                // Find class attributes
                info.ClassAttributes.AddRange(AttributeHelper.GetAttributes<PropertyTokenAttribute>(valueType, true));

                // Find properties
                info.Properties.AddRange(valueType.GetProperties(BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.Public));

                foreach (PropertyInfo property in info.Properties)
                {
                    var pt = new List<PropertyTokenAttribute>();
                    foreach (PropertyTokenAttribute attribute in property.GetCustomAttributes(typeof(PropertyTokenAttribute), true))
                    {
                        pt.Add(attribute);
                    }
                    // Every listed property gets an entry, even an empty array, so lookups by
                    // property in ProvidesDynamicTokens and ProcessObjectTokens never miss a key.
                    info.PropertiesPropertyAttributes[property] = pt.ToArray();

                    var da = new List<DynamicActivityTokenAttribute>();
                    foreach (DynamicActivityTokenAttribute attribute in property.GetCustomAttributes(typeof(DynamicActivityTokenAttribute), true))
                    {
                        da.Add(attribute);
                    }
                    info.PropertiesDynamicAttributes[property] = da.ToArray();
                }



                valueTypeCache[valueType] = info;
            }

            return valueTypeCache[valueType];
        }

        /// <summary>
        /// Composes tokens from the provided value entries
        /// </summary>
        /// <param name="attributes">the list of attributes</param>
        /// <param name="property">the property</param>
        /// <param name="context">the crawl context</param>
        /// <param name="tokens">the list to load the tokens into</param>
        /// <param name="proxy">the proxy</param>
        /// <param name="value">the value</param>
        /// <param name="valueType">the value type</param>
        /// <param name="cultures">the list of cultures</param>
        /// <param name="binding">the property binding</param>
        /// <param name="parentName">the parent name</param>
        /// <param name="flags">the retrieval flags</param>
        private static void ProcessPropertyAttribute(ActivityTokenAttribute attribute, PropertyInfo property,
            List<Token> tokens, IActivityProxyEx proxy, object value, Type valueType, string binding, string parentName, RetrievalFlags flags, System.Globalization.CultureInfo cultureInfo)
        {
            // The name and type start from the property, and a non-null Type or BindingPath on the
            // attribute overrides them. For class-level attributes the property is null, so the
            // name stays empty unless BindingPath is set.
            string propertyName = string.Empty;
            Type propertyType = null;

            if (property != null)
            {
                propertyName = property.Name;
                propertyType = property.PropertyType;
            }

            if (attribute.Type != null)
                propertyType = attribute.Type;

            if (attribute.BindingPath != null)
                propertyName = attribute.BindingPath;

            // Skip any tokens which visibility flags do not allow to be enumerated in this context
            bool visibilityOk = flags == RetrievalFlags.All ||
                                (flags.HasFlag(RetrievalFlags.VisibleToOthers) && attribute.VisibleToOthers) ||
                                (flags.HasFlag(RetrievalFlags.VisibleToChildren) && attribute.VisibleToChildren) ||
                                (flags.HasFlag(RetrievalFlags.VisibleToSelf) && attribute.VisibleToSelf);

            if (visibilityOk)
            {
                // A parent token does not produce a token itself. The walk recurses into the
                // property's type and value, and the tokens found there are added instead.
                if (attribute.IsParentToken)
                {
                    string parentPrependName = string.Empty;

                    // Without UseParentTokenName the prefix stays empty, so nested token names are
                    // not prefixed.
                    if (attribute.UseParentTokenName)
                    {
                        // figure out name
                        parentPrependName = attribute.GetTokenName(cultureInfo);
                        if (string.IsNullOrEmpty(parentPrependName))
                        {
                            parentPrependName = propertyName;
                        }
                    }

                    object retrievedProperty = null;

                    // With no instance or no property, retrievedProperty stays null, and the
                    // recursion still lists tokens from propertyType.
                    if (value != null && property != null)
                    {
                        try
                        {
                            retrievedProperty = property.GetValue(value, null);
                        }
                        catch (Exception ex)
                        {
                            BaseProject.ShowErrorMessage(ex);
                        }
                    }

                    // Get the token collection
                    var subTokens = ProcessObjectTokens(proxy, retrievedProperty, propertyType,
                        string.Format("{0}.{1}", binding, propertyName), parentPrependName,
                        RetrievalFlags.All, cultureInfo);

                    // Set the required flags
                    foreach (Token t in subTokens)
                    {
                        // Each nested token is marked Bound and tagged with the parent attribute's
                        // meta types. CustomMetaTypes reflects whether the token carries a custom
                        // meta type.
                        t.SetMetaFlags(TokenMetaFlags.Child, (proxy) == value);
                        t.SetMetaFlags(TokenMetaFlags.Bound, true);
                        t.SetMetaTypes(attribute.MetaTypes, true);
                        t.SetMetaFlags(TokenMetaFlags.CustomMetaTypes, !string.IsNullOrEmpty(t.CustomMetaType));
                    }

                    // Add the tokens to the collection
                    tokens.AddRange(subTokens);
                }
                else
                {
                    // The provider type is resolved by name and instantiated again on every call,
                    // and it receives the activity proxy rather than the property value. A type
                    // that does not implement IDynamicTokenProvider adds nothing.
                    if (attribute.IsDynamic)
                    {
                        Type dataType = TypeGetter.GetType(attribute.DynamicTokenProviderType);

                        if (dataType != null)
                        {
                            // Exceptions from creating the provider or calling GetTokens are not
                            // caught here; they propagate to the caller.
                            IDynamicTokenProvider ppt = Activator.CreateInstance(dataType) as IDynamicTokenProvider;
                            if (ppt != null)
                            {
                                List<Token> dynamicTokens = ppt.GetTokens(proxy, cultureInfo);

                                if (dynamicTokens != null)
                                {
                                    foreach (Token t in dynamicTokens)
                                    {
                                        t.CultureInfo = cultureInfo;
                                        t.SetMetaFlags(TokenMetaFlags.Dynamic, true);
                                        t.SetMetaTypes(attribute.MetaTypes, true);
                                        t.SetMetaFlags(TokenMetaFlags.CustomMetaTypes, !string.IsNullOrEmpty(t.CustomMetaType));
                                    }

                                    tokens.AddRange(dynamicTokens);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Worked names: with parentName "Address" and property "City", the token
                        // is "Address_City", or "Address_Town" if the attribute names it "Town".
                        // Without a parent it is just "City" or "Town".
                        string tokenName;
                        string computedTokenName;
                        string bindingPath;

                        string sTokenName = attribute.GetTokenName(cultureInfo);
                        if (string.IsNullOrEmpty(parentName))
                        {
                            if (string.IsNullOrEmpty(sTokenName))
                            {
                                tokenName = propertyName;
                            }
                            else
                            {
                                tokenName = sTokenName;
                            }
                        }
                        else
                        {
                            if (string.IsNullOrEmpty(sTokenName))
                            {
                                tokenName = string.Format("{0}_{1}", parentName, propertyName);
                            }
                            else
                            {
                                tokenName = string.Format("{0}_{1}", parentName, sTokenName);
                            }
                        }

                        // propertyName already holds BindingPath when one is set, so the binding
                        // path is always binding plus that name. For example, binding "send1" and
                        // name "Subject" give "send1.Subject".
                        computedTokenName = propertyName;
                        if (!string.IsNullOrEmpty(attribute.BindingPath)
                            && !string.Equals(propertyName, attribute.BindingPath))
                        {
                            computedTokenName = attribute.BindingPath;
                        }

                        bindingPath = string.Format("{0}.{1}", binding, computedTokenName);

                        // The token belongs to the activity's SafeName, whichever nested object
                        // supplied the attribute.
                        var t = new Token(proxy.SafeName, tokenName, propertyType, bindingPath, false);
                        t.CultureInfo = cultureInfo;

                        t.SetMetaTypes(attribute.MetaTypes, true);
                        t.SetMetaFlags(TokenMetaFlags.Child, !(value == proxy));
                        t.SetMetaFlags(TokenMetaFlags.Bound, true);
                        t.SetMetaFlags(TokenMetaFlags.CustomMetaTypes, !string.IsNullOrEmpty(t.CustomMetaType));
                        t.SetMetaFlags(TokenMetaFlags.Multivalued, attribute.MultiValued);

                        // Save the token
                        tokens.Add(t);
                    }
                }
            }
        }

        /// <summary>
        /// Walks the children of the current composite and collects the tokens visible to the target
        /// </summary>
        /// <param name="context">the crawl context</param>
        /// <param name="cultures">the list of cultures</param>
        /// <returns><see langword="true"/> if the target activity was found within the composite</returns>
        private bool ProcessComposite(TokenCrawlContext context, CultureList cultures)
        {
            // Children are visited in order until the target is found; everything before it, minus
            // what branching or looping hides, is what the target can use.
            ISupportReachability composite = context.CurrentComposite;

            // Branches that do not run one after another hide the tokens of their siblings
            bool isolatedBranches = composite.ExecutionStyle == ChildrenExecutionStyle.Conditional ||
                                    composite.ExecutionStyle == ChildrenExecutionStyle.Parallel;

            // Repeated or event-driven children cannot guarantee their bound tokens outside
            bool repeatedChildren = composite.ExecutionStyle == ChildrenExecutionStyle.Loop ||
                                    composite.ExecutionStyle == ChildrenExecutionStyle.Event;

            // Set when the target is this child or lies inside it; the caller uses the returned
            // value to decide how to treat this composite's tokens.
            bool found = false;

            foreach (IActivityProxyEx child in context.CurrentComposite.Children)
            {
                TokenData childData = new TokenData(child);
                ChildrenExecutionStyle childStyle = child.ExecutionStyle;

                // The target is reached. In a conditional or parallel composite, earlier siblings
                // are in other branches, so their data is dropped. If the target itself is
                // event-style, only items whose ParentExecutionStyle is Sequential are kept.
                if (child == context.Target)
                {
                    if (isolatedBranches)
                    {
                        if (childStyle != ChildrenExecutionStyle.Event)
                        {
                            context.TokenData.Clear();
                        }
                        else
                        {
                            List<TokenData> sequential = new List<TokenData>();
                            foreach (TokenData item in context.TokenData)
                            {
                                if (item.ParentExecutionStyle == ChildrenExecutionStyle.Sequential)
                                {
                                    sequential.Add(item);
                                }
                            }

                            context.TokenData.Clear();
                            context.TokenData.AddRange(sequential);
                        }
                    }

                    // The target contributes only the tokens it exposes to itself.
                    ProcessActivityTokens(context, child, childData, RetrievalFlags.VisibleToSelf, cultures);
                    if (childData.HasTokens)
                    {
                        context.TokenData.Add(childData);
                    }

                    // Some activities may reference the tokens of their own children
                    CanReferenceChildrenTokensAttribute referenceAttribute = AttributeHelper.GetAttribute<CanReferenceChildrenTokensAttribute>(child);
                    // The cast assumes that an activity with this attribute is a composite. Its
                    // children are walked with the same target, and their data is labelled with
                    // the target's execution style.
                    if (referenceAttribute != null && referenceAttribute.Visible)
                    {
                        TokenCrawlContext childContext = new TokenCrawlContext(context, (ICompositeActivityProxyEx)child);
                        ProcessComposite(childContext, cultures);

                        foreach (TokenData item in childContext.TokenData)
                        {
                            context.TokenData.Add(item);
                            item.ParentExecutionStyle = childStyle;
                        }
                    }

                    found = true;
                    // Later siblings run after the target, so the walk stops here.
                    break;
                }

                // An enabled composite child is read first with VisibleToChildren, in case the
                // target lies inside it. If the walk does not find the target, its data is rebuilt
                // with VisibleToOthers. Disabled children, composite or not, add nothing, and a
                // target inside a disabled composite is never found.
                if (child is ICompositeActivityProxyEx && child.Enabled)
                {
                    TokenCrawlContext childContext = new TokenCrawlContext(context, (ICompositeActivityProxyEx)child);
                    ProcessActivityTokens(childContext, child, childData, RetrievalFlags.VisibleToChildren, cultures);

                    found = ProcessComposite(childContext, cultures);

                    if (!found)
                    {
                        childData = new TokenData(child);
                        ProcessActivityTokens(childContext, child, childData, RetrievalFlags.VisibleToOthers, cultures);
                    }

                    // Same branch pruning as above, applied when the target was found deeper
                    // inside this child.
                    if (isolatedBranches && found)
                    {
                        if (childStyle != ChildrenExecutionStyle.Event)
                        {
                            context.TokenData.Clear();
                        }
                        else
                        {
                            List<TokenData> sequential = new List<TokenData>();
                            foreach (TokenData item in context.TokenData)
                            {
                                if (item.ParentExecutionStyle == ChildrenExecutionStyle.Sequential)
                                {
                                    sequential.Add(item);
                                }
                            }

                            context.TokenData.Clear();
                            context.TokenData.AddRange(sequential);
                        }
                    }

                    if (childData.HasTokens)
                    {
                        // A loop or event child that does not contain the target cannot guarantee
                        // that its bound tokens are set afterwards, so only its managed tokens are
                        // kept.
                        if (!found &&
                            (childStyle == ChildrenExecutionStyle.Loop || childStyle == ChildrenExecutionStyle.Event))
                        {
                            childData.BoundTokens.Clear();
                        }

                        context.TokenData.Add(childData);
                    }

                    // Descendant items are labelled with this child's execution style, and the
                    // event-style pruning above reads that label.
                    foreach (TokenData item in childContext.TokenData)
                    {
                        context.TokenData.Add(item);
                        item.ParentExecutionStyle = childStyle;
                    }

                    if (found)
                    {
                        break;
                    }

                    // Skips the leaf handling below, which applies only to non-composite children.
                    continue;
                }

                // An ordinary enabled sibling before the target contributes the tokens it exposes
                // to other activities.
                if (child.Enabled)
                {
                    ProcessActivityTokens(context, child, childData, RetrievalFlags.VisibleToOthers, cultures);
                    if (childData.HasTokens)
                    {
                        context.TokenData.Add(childData);
                    }
                }
            }

            // When this composite repeats or is event-driven and the target was not inside it,
            // bound tokens are cleared on every collected item, nested ones included.
            if (!found && repeatedChildren)
            {
                foreach (TokenData item in context.TokenData)
                {
                    item.BoundTokens.Clear();
                }
            }

            return found;
        }

        /// <summary>
        /// Walks the tree to discover the list of explicit tokens
        /// </summary>
        /// <param name="proxy">the proxy activity</param>
        /// <param name="data">the activity's data collection</param>
        /// <param name="flags">the retrieval flags</param>
        /// <returns>the activity token data</returns>
        private TokenData ProcessActivityTokens(TokenCrawlContext context, IActivityProxyEx proxy, TokenData data, RetrievalFlags flags, CultureList cultures)
        {
            // The whole pass runs once per culture and adds into the same data, so each token is
            // produced per culture with that culture's CultureInfo and name.
            foreach (string culture in GetCultures(cultures))
            {
                // A failure in one culture, such as an unknown culture name, is logged and the
                // next culture is still processed. Tokens already added in the failed pass are
                // kept.
                try
                {
                    var cultureInfo = new System.Globalization.CultureInfo(culture);

                    string proxyName = proxy.SafeName;
                    string proxyDescription = proxy.SafeName;

                    // Trick to get the attributes of both the class and the interfaces it implements
                    Type type = proxy.GetType();
                    // The attribute array is cached by runtime type, so later calls reuse the
                    // first lookup.
                    if (!managedAttributesCache.ContainsKey(type))
                    {
                        managedAttributesCache[type] = AttributeHelper.GetAttributes<ManagedTokenAttribute>(type, true);
                    }


                    // Handle managed tokens
                    int managedTokenIndex = 0;
                    foreach (ManagedTokenAttribute attribute in managedAttributesCache[type])
                    {
                        // Skip any tokens which visibility flags do not allow to be enumerated in this context
                        bool visibilityOk = flags == RetrievalFlags.All ||
                                            (flags.HasFlag(RetrievalFlags.VisibleToOthers) && attribute.VisibleToOthers) ||
                                            (flags.HasFlag(RetrievalFlags.VisibleToChildren) && attribute.VisibleToChildren) ||
                                            (flags.HasFlag(RetrievalFlags.VisibleToSelf) && attribute.VisibleToSelf);

                        if (visibilityOk)
                        {
                            Type dataType = attribute.Type;

                            // Managed attributes without a Type are skipped.
                            if (dataType != null)
                            {
                                // Get the initial token         
                                string tokenName = attribute.GetTokenName(cultureInfo);
                                if (string.IsNullOrEmpty(tokenName))
                                    tokenName = string.Format("{0}_{1}", type.Name, managedTokenIndex++);


                                var t = new Token(proxy.SafeName, tokenName, attribute.Type, attribute.BindingPath, !attribute.PrependActivityName);
                                t.SetMetaFlags(TokenMetaFlags.Managed, true);
                                t.SetMetaFlags(TokenMetaFlags.CustomMetaTypes, !string.IsNullOrEmpty(t.CustomMetaType));
                                t.SetMetaFlags(TokenMetaFlags.Multivalued, attribute.MultiValued);
                                t.TypeFlags = attribute.MetaTypes;
                                t.CultureInfo = cultureInfo;

                                // Save the token
                                data.ManagedTokens.Add(t);
                            }
                        }
                    }

                    IManageTokens managed = proxy as IManageTokens;

                    if (managed != null)
                    {
                        // The interface's tokens are skipped when the proxy is the crawl target.
                        // When there is no context, as in the public entry points, they are always
                        // requested.
                        if (context == null || context.Target != managed)
                        {
                            try
                            {
                                var managedTokens = managed.GetManagedTokens(cultureInfo);
                                if (managedTokens != null)
                                {
                                    foreach (Token t in managedTokens)
                                    {
                                        t.CultureInfo = cultureInfo;
                                        t.SetMetaFlags(TokenMetaFlags.Managed, true);
                                        t.SetMetaFlags(TokenMetaFlags.CustomMetaTypes, !string.IsNullOrEmpty(t.CustomMetaType));
                                        data.ManagedTokens.Add(t);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                BaseProject.ShowErrorMessage(ex, false);
                            }
                        }
                    }

                    // Process tokens produced by class attributes
                    data.BoundTokens.UnionWith(ProcessObjectTokens(proxy, proxy, type, proxy.SafeName,
                        string.Empty, flags, cultureInfo));

                    // Process tokens produced via dynamic token provider
                    if (proxy is IDynamicTokenProvider)
                    {
                        IDynamicTokenProvider ppt = (IDynamicTokenProvider)proxy;

                        try
                        {
                            var dynamicTokens = ppt.GetTokens(proxy, cultureInfo);
                            if (dynamicTokens != null)
                            {
                                foreach (Token t in dynamicTokens)
                                {
                                    t.CultureInfo = cultureInfo;
                                    t.SetMetaFlags(TokenMetaFlags.Bound | TokenMetaFlags.Dynamic, true);
                                    t.SetMetaFlags(TokenMetaFlags.CustomMetaTypes, !string.IsNullOrEmpty(t.CustomMetaType));
                                }

                                data.BoundTokens.UnionWith(dynamicTokens);
                            }
                        }
                        catch (Exception ex)
                        {
                            BaseProject.ShowErrorMessage(ex, false);
                        }
                    }

                    // Process transform alterations
                    if (data.HasTokens && proxy is ITokenFilter)
                    {
                        ITokenFilter t = (ITokenFilter)proxy;
                        List<Token> remove = new List<Token>();

                        // Apply bound changes
                        foreach (Token tok in data.BoundTokens)
                        {
                            if (t.FilterToken(tok))
                            {
                                remove.Add(tok);
                            }
                        }

                        data.BoundTokens.ExceptWith(remove);

                        // Apply managed changes
                        remove.Clear();

                        foreach (Token tok in data.ManagedTokens)
                        {
                            if (t.FilterToken(tok))
                            {
                                remove.Add(tok);
                            }
                        }

                        data.ManagedTokens.ExceptWith(remove);
                    }

                }
                catch (Exception ex)
                {
                    ExceptionHandler.DiagnosticException(ex);
                }
            }

            return data;
        }

        /// <summary>
        /// Case-insensitive comparison keeps names differing only in case once, for example "en-US"
        /// and "en-us". The current UI culture is always included, even when the list is null.
        /// </summary>
        private IEnumerable<string> GetCultures(CultureList cultures)
        {
            HashSet<string> result = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            result.Add(System.Threading.Thread.CurrentThread.CurrentUICulture.Name);

            string tag = System.Threading.Thread.CurrentThread.CurrentUICulture.Name;

            // Culture List, while not part of the base designer, comes from the Workflow package
            // - idealy cultures will only have value for an inline activity
            if (cultures != null)
            {
                result.UnionWith(cultures);
            }

            return result;
        }
        #endregion
    }
}
