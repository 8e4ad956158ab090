using System;

using System.Linq;


namespace Obnevio.Workflow.Activities
{
	/// <summary>
	/// Represents a base class for all application public tokens.
	/// </summary>
    public abstract class ActivityTokenAttribute : Attribute
    {
        /// <summary>
        /// Leaves typeName as string.Empty from its initializer, whereas the two-argument
        /// constructor stores whatever is passed, null included.
        /// </summary>
        public ActivityTokenAttribute(string tokenName) { this.tokenName = tokenName; }
        public ActivityTokenAttribute(string tokenName, string typeName) { this.tokenName = tokenName; this.typeName = typeName; }

		/// <summary>
		/// Gets the name of the token.
		/// </summary>
        public string TokenName { get { return LocalizeString(tokenName, null); } }

		/// <summary>
		/// Gets or sets the name of the proxy property.
		/// </summary>
        public string ProxyPropertyName { get { return proxyPropertyName; } set { proxyPropertyName = value; } }

		/// <summary>
		/// Gets or sets the token description.
		/// </summary>
        public virtual string Description { get { return LocalizeString(description, null); } set { description = value; } }
        

		/// <summary>
		/// Gets the raw name of the token,
		/// the token name without localization.
		/// </summary>
        public string RawTokenName { get { return tokenName; } protected set { tokenName = value; } }

        /// <summary>
        /// Unlike Description, this returns the stored text without passing it through
        /// LocalizeString.
        /// </summary>
        public string RawDescription { get { return description; } }

        /// <summary>
        /// VisibleToChildren and VisibleToSelf default to false, while VisibleToOthers defaults to
        /// true.
        /// </summary>
        public bool VisibleToChildren { get { return visibleToChildren; } set { visibleToChildren = value; } }
        public bool VisibleToSelf { get { return visibleToSelf; } set { visibleToSelf = value; } }
        public bool VisibleToOthers { get { return visibleToOthers; } set { visibleToOthers = value; } }

        public bool PrependActivityName { get { return prependActivityName; } protected set { prependActivityName = value; } }

        public string BindingPath { get { return bindingPath; } set { bindingPath = value; } }
        public string TypeName { get { return typeName; } set { typeName = value; } }
		/// <summary>
		/// Gets or sets the System.Type from type name of the token.
		/// </summary>
        public Type Type 
        { 
            get 
            {
                // Resolved from typeName on every read and not cached, so assigning TypeName
                // directly changes what this returns.
                return TypeGetter.FindType(typeName);
            }
            set 
            {
                // Null clears the name to null rather than string.Empty. Otherwise the
                // assembly-qualified name is stored so FindType can resolve it later.
                if (value == null)
                    typeName = null;
                else
                    typeName = value.AssemblyQualifiedName;
            }
        }

		/// <summary>
		/// Gets the value indicating if the token is a managed token.
		/// </summary>
        public bool IsManaged { get { return isManagedToken; } protected set { isManagedToken = value; } }

        /// <summary>
        /// Gets the value indicating if the token is a parent token.
        /// </summary>
        public virtual bool IsParentToken { get { return isParentToken; } }

        public virtual bool IsDynamic { get { return isDynamic; } }
        public virtual bool UseParentTokenName { get { return useParentTokenName; } }
        public virtual string DynamicTokenProviderType { get { return dynamicTokenProviderType; } }

		/// <summary>
        /// Gets or sets a combination of TokenMetaTypes indicating what meta information about a token that will be used at run-time.
		/// </summary>
        public TokenMetaTypes MetaTypes { get; set; }

		/// <summary>
		/// Gets or sets the value indicating if the token is multi-valued (an array of values).
		/// </summary>
        public bool MultiValued { get { return isMultiValued; } set { isMultiValued = value; } }

        public string[] CustomMetadata { get { return customMetadata; } set { customMetadata = value; } }

        public string GetTokenName(System.Globalization.CultureInfo culture)
        {
            return LocalizeString(tokenName, culture);
        }
        public string GetDescription(System.Globalization.CultureInfo culture)
        {
            return LocalizeString(description, culture);
        }

        /// <summary>
        /// Protected setters behind read-only public properties; derived attributes expose them, as
        /// PropertyTokenAttribute does with new.
        /// </summary>
        protected bool IsParentTokenBase { get { return isParentToken; } set { isParentToken = value; } }
        protected bool UseParentTokenNameBase { get { return useParentTokenName; } set { useParentTokenName = value; } }
        protected bool IsDynamicBase { get { return isDynamic; } set { isDynamic = value; } }

        /// <summary>
        /// Identity by default. TokenName and Description pass a null culture, and GetTokenName and
        /// GetDescription pass the caller's, so an override must accept null.
        /// </summary>
        protected virtual string LocalizeString(string value, System.Globalization.CultureInfo currentCulture) { return value; }

        /// <summary>
        /// Returns the same array instance as CustomMetadata, so changes to its elements show
        /// through both.
        /// </summary>
        protected virtual string[] GetMetadata() { return customMetadata; }

        protected virtual void SetDynamicTokenProviderType(string value)
        {
            dynamicTokenProviderType = value;
        }

        /// <summary>
        /// Fields without an initializer start as false or null; only these start non-default.
        /// </summary>
        private bool visibleToOthers = true;
        private bool prependActivityName = true;
        private string typeName = string.Empty;
        private bool useParentTokenName = true;
        private string metadataFile = string.Empty;

        private string tokenName;
        private string description;

        private string bindingPath;
        private bool visibleToChildren;
        private bool visibleToSelf;
        private bool isManagedToken;
        private bool isParentToken;
        private bool isMultiValued;
        private bool isDynamic;
        private string dynamicTokenProviderType;
        private string[] customMetadata;
        private string proxyPropertyName;
    }
}
