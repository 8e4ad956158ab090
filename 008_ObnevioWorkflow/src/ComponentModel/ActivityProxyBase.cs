using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Text;
using System.Workflow.ComponentModel.Compiler;
using System.Workflow.ComponentModel.Serialization;
using System.Workflow.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using Obnevio.ComponentModel;
using Obnevio.Serialization;
using Obnevio.UI.Properties;
using Obnevio.Workflow;
using Obnevio.Workflow.UI;
using Obnevio.Collections;

namespace Obnevio.Workflow.ComponentModel
{
	/// <summary>
	/// Class that represents a shell for an activity with properties.
	/// </summary>
	[System.ComponentModel.DefaultProperty("DisplayName")]
	[ActivityUI( typeof( ActivityUI ) )]
	[InvokeTargetSummary( "GetSummaryOfPropertyValues", false )]
	public abstract class ActivityProxyBase : IActivityProxyEx, IXmlSerializable, INameValidationService, ISupportRefreshNotifications<RefreshInfo>, ISupportReachability, ISupportValidationErrors, IActivityProxyExInternal, INamed, ILoading, IServiceProvider
	{
		#region Fields

		public const string DisplayNamePropertyName = "DisplayName"; //$NON-NLS-1$
		public const string EnabledPropertyName = "Enabled"; //$NON-NLS-1$
		public const string DescriptionPropertyName = "Description"; //$NON-NLS-1$
		public const string SafeNamePropertyName = "SafeName"; //$NON-NLS-1$
		public const string IsValidPropertyName = "IsValid"; //$NON-NLS-1$

		// the parent activity
		private ICompositeActivityProxyEx parent = null;

		// the name of the activity and its safe name
		private string name = string.Empty;

		//The max length of DisplayName properties of user-visible activities
		public const int DisplayNameMaxLength = 100;

		private string safeName = string.Empty;

		// the list of the allowed parent activities
		private List<Type> allowedParentTypes = new List<Type>();

		// the binding proxies mapped by structure names
		private Dictionary<string, ActivityBindingProxy> bindings = new Dictionary<string, ActivityBindingProxy>();

		// the activity description
		private ActivityDescription description;

		// defines it this activity is enabled
		private bool enabled = true;

		//Indicates if one of the parent activities requires this activity
		private bool isRequiredByParent = false;

		// the validation errors
		private List<ValidationError> validationErrors = new List<ValidationError>();

		// the activity key
		private string key = Guid.NewGuid().ToString();

		//Indicates if the activity has been initailzied
		private bool initialized = false;

		//Indicates that the activity is being deserialized
		private bool loading = false;

		//Read-only list of properties that can be bound
		private ReadOnlyCollection<string> bindableProperties = null;

		//Dynamic root if the activity was added dynamically
		private WeakReference dynamicRoot = null;

		//Number of times validation has been suspended
		private int suspendValidation = 0;

		// Controls if the activity subscribes to the workflow's ActivityDisplayNameChagned event
		private bool subscribeToAnyActivityDisplayNameChanged = false;

		// Controls if the activity subscribes to the workflow's ActivitySafeNameChanged event
		private bool subscribeToAnyActivitySafeNameChanged = false;

		// Controls if the activity subscribe to the workflow's ActivityPropertyChanged event
		private bool subscribeToAnyActivityPropertyChanged = false;

		// For comparing two ValidationError objects based on where they are defined in relation to SortableAttribute on display properties
		private ValidationComparer validationComparer = null;

		// Sorted (by SortableAttribute) list of all properties on the activity
		private List<string> sortedProperties = null;

		//Indicates that this activity is not reachable by a parent (such as IfElse)
		private bool unreachable = false;

		// the error generated when this activity is unreachable
		private static ValidationError unreachableError = new ValidationError(Obnevio.Workflow.Resources.Validation_Unreachable, -1, false, "NoPropertySpecified");

		#endregion

		#region Constructor

		/// <summary>
		/// Prepares the properties that common to any activity.
		/// </summary>
		protected ActivityProxyBase()
		{
			Type activityType = this.GetType();
			// The comparer takes its snapshot of the sorted property names here, before any
			// derived constructor has run, so the virtual GetPropertyNames runs on a partly built
			// object. The snapshot also fills the sortedProperties cache. Later calls to
			// ResetPropertyCache do not reach the comparer's copy.
			this.validationComparer = new ValidationComparer( this );

			// This suspends validation so that setting Description and DisplayName below does not
			// run RefreshPropertyValidationErrors. ValidateName would otherwise run while the
			// object is still being constructed.
			this.SuspendValidation();

			this.Description = new ActivityDescription( this );
			this.Description.Description = AttributeHelper.GetDescription( activityType );
			this.DisplayName = AttributeHelper.GetDisplayName( activityType, activityType.Name );

			this.ResumeValidation();
		}

		#endregion

		#region Events

		/// <summary>
		/// Occurs when a property is changed.
		/// </summary>
		public event EventHandler<PropertyChangedEventArgs> PropertyChanged;

		/// <summary>
		/// Occurs when the result of IsGuaranteedToRun is changed.
		/// </summary>
		public event EventHandler IsGuaranteedToRunChanged;

		/// <summary>
		/// Occurs when refresh notification is requested.
		/// </summary>
		public event EventHandler<EventArgs<RefreshInfo>> RefreshRequested;

		/// <summary>
		/// Event handler for the NameChanged event.
		/// </summary>
		event EventHandler INamed.NameChanged
		{
			add { this.nameChangedInternal += value; }
			remove { this.nameChangedInternal -= value; }
		}

        private event EventHandler nameChangedInternal;
		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the name of the activity.
		/// </summary>
		[SRDisplayName( "Activity_Name_Name" ), EditControlAttribute( typeof( NameWithValidationControl ), false )]
		[Sortable( 0 )]
		public virtual string DisplayName
		{
			get
			{
				return this.name;
			}
			set
			{
				if ( this.name != value )
				{
					string oldname = this.name;
					this.name = value;
					this.OnPropertyChanged( DisplayNamePropertyName, oldname, this.name );

					// update safe name
					string oldSafeName = this.safeName;
					// GetSafeName uniquifies against the other activities' safe names. Two
					// activities named "A b" therefore get distinct identifiers even though their
					// display names are the same.
					this.safeName = this.GetSafeName( this.name );
					this.OnPropertyChanged( SafeNamePropertyName, oldSafeName, this.safeName );

					if ( this.nameChangedInternal != null )
						nameChangedInternal( this, EventArgs.Empty );
				}
			}
		}

		/// <summary>
		/// Gets or sets the safe name of the activity.
		/// </summary>
		[Browsable( false )]
		public string SafeName
		{
			get
			{
				return this.safeName;
			}
			protected set
			{
				this.safeName = value;
			}
		}

		/// <summary>
		/// Defines if the activity is enabled/disabled.
		/// </summary>
		[Browsable( false )]
		public virtual bool Enabled
		{
			get
			{
				return this.enabled;
			}
			set
			{
				if ( this.enabled != value )
				{
					this.enabled = value;
					// fire the event
					this.OnPropertyChanged( EnabledPropertyName, !this.enabled, this.enabled );
				}
			}
		}

		/// <summary>
		/// Indicates if an ancestor activity of this activity is not enabled.
		/// </summary>
		[Browsable( false )]
		public bool IsAncestorDisabled
		{
			get
			{
				for ( ICompositeActivityProxyEx ancestor = this.Parent; ancestor != null; ancestor = ancestor.Parent )
				{
					if ( !ancestor.Enabled )
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Gets the description of the activity.
		/// </summary>
		[SRDisplayName( "Activity_Description_Name" ), EditControlAttribute( typeof( DescriptionEditControl ), false )]
		[DefaultVisible( true )]
		[Sortable( 1 )]
		public virtual ActivityDescription Description
		{
			get
			{
				return this.description;
			}
			set
			{
				if ( value == null )
					throw new ArgumentNullException( "value" ); //$NON-NLS-1$

				if ( this.description != value )
				{
					if ( this.description != null )
					{
						this.description.SummaryRefreshed -= new EventHandler( Description_SummaryRefreshed );
						this.description.ActivityProxy = null;
					}
					
					ActivityDescription oldDesc = this.description;
					
					this.description = value;
					
					if ( this.description != null )
					{
						this.description.ActivityProxy = this;
						this.description.SummaryRefreshed += new EventHandler( Description_SummaryRefreshed );
					}

					// notify observers
					this.OnPropertyChanged( DescriptionPropertyName, oldDesc, value );
				}
			}
		}

        /// <summary>
        /// Checks if the activity has no validation errors.
        /// </summary>
        [Browsable( false )]
        public virtual bool IsValid
        {
            get
            {
                return this.validationErrors.Count == 0;
            }
        }

        /// <summary>
        /// Checks if the activity has errors.
        /// </summary>
        [Browsable( false )]
        public virtual bool HasErrors
        {
            get
            {
                return this.validationErrors.Exists( delegate( ValidationError error ) { return !error.IsWarning; } );
            }
        }

        /// <summary>
        /// Checks if the activity has warnings.
        /// </summary>
        [Browsable( false )]
        public virtual bool HasWarnings
        {
            get
            {
                return this.validationErrors.Exists( delegate( ValidationError error ) { return error.IsWarning; } );
            }
        }

		/// <summary>
		/// Gets or sets a value indicating if this activity is required by a parent activity.
		/// If true, renaming is prevented.
		/// </summary>
		/// <value>
		/// <list type="table">
		///     <item>
		///         <term>true</term>
		///         <description>Parent requires this activity.</description>
		///     </item>
		///     <item>
		///         <term>false</term>
		///         <description>Parent does not require this activity.</description>
		///     </item>
		/// </list>
		/// </value>
		[Browsable( false )]
		public bool IsRequiredByParent
		{
			get
			{
				return this.isRequiredByParent;
			}
			protected set
			{
				this.isRequiredByParent = value;
			}
		}

		/// <summary>
		/// Returns the key uniquely identifying this activity.
		/// </summary>
		[Browsable( false )]
		public string Key
		{
			get
			{
				return this.key;
			}
		}

		/// <summary>
		/// Gets or sets the parent activity proxy if present.
		/// </summary>
		[Browsable( false )]
		public ICompositeActivityProxyEx Parent
		{
			get
			{
				return this.parent;
			}
			set
			{
				if ( this.parent != value )
				{
					ICompositeActivityProxyEx prev = this.parent;
					this.parent = value;
					
					// notify observers
					this.OnParentChanged( prev, value );
				}
			}
		}

		/// <summary>
		/// Gets the activity's root activity.
		/// </summary>
		[Browsable( false )]
		public virtual ICompositeActivityProxyEx RootActivity
		{
			get
			{
				// Dynamic activities will always tell you what the root was during construction
				ICompositeActivityProxyEx dynamicRoot = this.DynamicRootActivity;
				if ( dynamicRoot != null )
				{
					return dynamicRoot;
				}

				// This assumes that the parents are initialized
				for ( ICompositeActivityProxyEx i = this.Parent; i != null; i = i.Parent )
					if ( i.Parent == null )
					{
						if ( i.DynamicRootActivity != null )
						{
							return i.DynamicRootActivity;
						}

						return i;
					}

				// if no root found, return null
				return null;
			}
		}

		/// <summary>
		/// Gets the dynamic root activity if this activity was added dynamically.
		/// </summary>
		/// <remarks>Not the same as RootActivity, which gets the root activity of the constructed tree and does not account for dynamic trees.</remarks>
		[Browsable( false )]
		public ICompositeActivityProxyEx DynamicRootActivity
		{
			get
			{
				// A weak reference, so this activity does not keep a discarded dynamic root alive.
				// A collected root reads as null.
				if ( this.dynamicRoot != null && this.dynamicRoot.IsAlive )
				{
					return (ICompositeActivityProxyEx)this.dynamicRoot.Target;
				}

				return null;
			}
			private set
			{
				if ( value == null )
				{
					this.dynamicRoot = null;
				}
				else
				{
					this.dynamicRoot = new WeakReference( value );
				}
			}
		}

		/// <summary>
		/// Gets the list of allowed parent activities.
		/// </summary>
		[Browsable( false )]
		public virtual ReadOnlyCollection<Type> AllowedParentTypes
		{
			get
			{
				return this.allowedParentTypes.AsReadOnly();
			}
		}

		/// <summary>
		/// Gets if the list of validation errors.
		/// </summary>
		[Browsable( false )]
		public ReadOnlyCollection<ValidationError> ValidationErrors
		{
			get
			{
				return this.validationErrors.AsReadOnly();
			}
		}

		/// <summary>
		/// Gets the key uniquely identifying this activity.
		/// </summary>
		[Browsable( false )]
		string IActivityProxyExInternal.Key
		{
			get
			{
				return this.key;
			}
			set
			{
				this.key = value;
			}
		}
		/// <summary>
		/// Gets and sets a value indicating whether or not a parent can reach this activity.
		/// </summary>
		[Browsable( false )]
		bool IActivityProxyExInternal.Unreachable
		{
			get
			{
				return this.unreachable;
			}
			set
			{
				if ( this.unreachable != value )
				{
					this.unreachable = value;

					if ( this.unreachable )
					{
						// One static instance is shared by every activity. The Contains check
						// keeps that instance from being listed twice on the same activity.
						if ( !this.validationErrors.Contains( unreachableError ) )
						{
							((ISupportValidationErrors)this).AddValidationError( unreachableError, true );
						}
					}
					else
					{
						((ISupportValidationErrors)this).RemoveValidationError( unreachableError, true );
					}
				}
			}
		}

		#region ISupportReachability

		/// <summary>
		/// Indicates how the child activities are executed.
		/// </summary>
		[Browsable( false )]
		public virtual ChildrenExecutionStyle ExecutionStyle
		{
			get
			{
				return ChildrenExecutionStyle.NonComposite;
			}
		}

		/// <summary>
		/// Indicates if the activity is guaranteed to run.
		/// </summary>
		[Browsable( false )]
		public virtual bool IsGuaranteedToRun
		{
			get
			{
				return true;
			}
		}

		#endregion

		#region INamed Members

		/// <summary>
		/// Get the name. This will always be the same as DisplayName.
		/// </summary>
		[Browsable( false )]
		string INamed.Name
		{
			get { return this.DisplayName; }
		}

		#endregion

		/// <summary>
		/// Indicates that the activity is being deserialized.
		/// </summary>
		bool ILoading.IsLoading
		{
			get
			{
				return this.loading;
			}
		}

		/// <summary>
		/// Indicates if an activity has been initialized.
		/// </summary>
		protected bool IsInitialized
		{
			get
			{
				return this.initialized;
			}
		}

		/// <summary>
		/// If true, this activity receives call backs from the workflow when any activity's display name changed.
		/// </summary>
		protected bool SubscribeToAnyActivityDisplayNameChanged
		{
			get
			{
				return this.subscribeToAnyActivityDisplayNameChanged;
			}
			set
			{
				this.subscribeToAnyActivityDisplayNameChanged = value;
			}
		}

		/// <summary>
		/// If true, this activity receives call backs from the workflow when any activity's safe name changed.
		/// </summary>
		protected bool SubscribeToAnyActivitySafeNameChanged
		{
			get
			{
				return this.subscribeToAnyActivitySafeNameChanged;
			}
			set
			{
				this.subscribeToAnyActivitySafeNameChanged = value;
			}
		}

		/// <summary>
		/// If true, this activity receives call backs from the workflow when any activity property changed.
		/// </summary>
		protected bool SubscribeToAnyActivityPropertyChanged
		{
			get
			{
				return this.subscribeToAnyActivityPropertyChanged;
			}
			set
			{
				this.subscribeToAnyActivityPropertyChanged = value;
			}
		}
		#endregion

		#region Methods

		/// <summary>
		/// Gets the token service for this activity.
		/// </summary>
		/// <returns></returns>
		public virtual IProxyTokenService GetTokenService()
		{
			ICompositeActivityProxyEx rootActivity = this.RootActivity;
			if ( rootActivity != null )
			{
				// A root activity gets a new TokenDesignerEx. Other activities use their root's
				// service.
				if ( rootActivity == this )
					// no tokens available for root activities unless there is a flowchart
					return new TokenDesignerEx();
				else
					return rootActivity.GetTokenService();
			}

			return null;
		}

		/// <summary>
		/// Binds the given property to the specified activity proxy in its content.
		/// </summary>
		/// <param name="propertyName">The property of this activity.</param>
		/// <param name="proxy">The specified activity proxy.</param>
		public void SetBinding( string propertyName, ActivityBindingProxy proxy )
		{
			this.SetBinding( propertyName, proxy, false );
		}

		/// <summary>
		/// Binds the given property to the specified activity proxy in its content.
		/// </summary>
		/// <param name="propertyName">The property of this activity.</param>
		/// <param name="proxy">The specified activity proxy.</param>
		/// <param name="suppressChangedEvent">Indicates if the changed event is to be raised.</param>
		public void SetBinding( string propertyName, ActivityBindingProxy proxy, bool suppressChangedEvent )
		{
			Pair<string, ActivityBindingProxy> oldBinding = null;
			// A key that is already bound is replaced, or removed when proxy is null, without
			// asking IsBindingAllowed. Only a new key is checked, and a null proxy for an unbound
			// key adds nothing.
			if ( this.bindings.ContainsKey( propertyName ) )
			{
				oldBinding = new Pair<string, ActivityBindingProxy>( propertyName, this.bindings[ propertyName ] );
				if ( proxy == null )
				{
					this.bindings.Remove( propertyName );
				}
				else
				{
					this.bindings[ propertyName ] = proxy;
				}
			}
			else
			{
				oldBinding = new Pair<string, ActivityBindingProxy>( propertyName, null );
				if ( this.IsBindingAllowed( propertyName ) && proxy != null )
				{
					this.bindings.Add( propertyName, proxy );
				}
			}
			if ( !suppressChangedEvent )
			{
				Pair<string, ActivityBindingProxy> newBinding = new Pair<string, ActivityBindingProxy>( propertyName, proxy );
				// notify observers
				if ( oldBinding.Second != newBinding.Second )
				{
					// The property name passed on is prefixed, for example "BindingChanged: Url".
					// OnPropertyChanged therefore revalidates under that prefixed name, and this
					// next line then revalidates under the plain name.
					this.OnPropertyChanged( "BindingChanged: " + propertyName, oldBinding, newBinding ); //$NON-NLS-1$
					this.RefreshPropertyValidationErrors( propertyName );
					// update the description
					this.Description.RefreshSummary();
				}
			}
		}

		/// <summary>
		/// Returns the binding associated with the specified property.
		/// </summary>
		/// <param name="propertyName">The name of the property.</param>
		public ActivityBindingProxy GetBinding( string propertyName )
		{
			if ( this.bindings.ContainsKey( propertyName ) )
			{
				return this.bindings[ propertyName ];
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Indicates if the given property is bound.
		/// </summary>
		/// <param name="propertyName">The name of the property.</param>
		public bool IsBound( string propertyName )
		{
			return this.bindings.ContainsKey( propertyName );
		}

		/// <summary>
		/// Indicates that a property can be bound using Variable and Expression Binding.
		/// </summary>
		/// <param name="propertyName"></param>
		public virtual bool IsBindingAllowed( string propertyName )
		{
			PropertyInfo p = this.GetType().GetProperty( propertyName );
			BindingTargetBaseAttribute attribute = AttributeHelper.GetAttribute<BindingTargetBaseAttribute>( p );
			return attribute != null && attribute.IsBindable;
		}

		/// <summary>
		/// Indicates that a property can be bound using Variable and Expression Binding.
		/// </summary>
		/// <param name="propertyName"></param>
		public virtual bool IsAutoScopeBindingAllowed( string propertyName )
		{
			return this.IsBindingAllowed( propertyName );
		}

		/// <summary>
		/// Gets a sorted list of properties that can be bound.
		/// </summary>
		/// <returns></returns>
		public ReadOnlyCollection<string> GetBindableProperties()
		{
			// The list is computed once per instance. It uses BindingTargetAttribute, whereas
			// IsBindingAllowed checks BindingTargetBaseAttribute and IsBindable.
			if ( this.bindableProperties == null )
			{
				List<string> names = new List<string>();
				foreach ( PropertyInfo prop in this.GetType().GetProperties() )
				{
					if ( AttributeHelper.GetAttribute<BindingTargetAttribute>( prop ) != null )
					{
						names.Add( prop.Name );
					}
				}

				this.bindableProperties = names.AsReadOnly();
			}

			return this.bindableProperties;
		}

		/// <summary>
		/// Returns a copy of this activity proxy.
		/// </summary>
		/// <returns></returns>
		/// <exception cref="ArgumentNullException">if object is null.</exception>
		/// <exception cref="InvalidOperationException">if activity cannot be copied</exception>
		public virtual IActivityProxyEx Clone()
		{
			try
			{
				// Copying requires a public parameterless constructor on the derived type. Any
				// failure is shown to the user and results in null.
				IActivityProxyEx actCopy = (IActivityProxyEx)Activator.CreateInstance( this.GetType() );
				actCopy.SuspendValidation();

				// copy settings
				foreach ( string property in this.GetPropertyNames() )
				{
					object originalValue = this.GetProperty( property );
					object copiedValue = this.CopyProperty( property, originalValue, actCopy );
					// Values go through SetProperty, so setting the name on the copy also
					// generates a uniquified safe name.
					actCopy.SetProperty( property, copiedValue );
				}

				// copy the binding settings
				foreach ( KeyValuePair<string, ActivityBindingProxy> binding in this.bindings )
				{
					// The copy gets a new binding proxy with the same target fields, so editing
					// one activity's binding does not change the other's.
					ActivityBindingProxy newBinding = new ActivityBindingProxy();
					newBinding.BoundActivity = binding.Value.BoundActivity;
					newBinding.BoundProperty = binding.Value.BoundProperty;
					newBinding.BoundActivityProxy = binding.Value.BoundActivityProxy;

					actCopy.SetBinding( binding.Key, newBinding );
				}

				// copy the safe name
				if ( actCopy is ActivityProxyBase )
				{
					((ActivityProxyBase)actCopy).SafeName = this.SafeName;
				}

				// copy the children
				if ( this is ICompositeActivityProxyEx )
				{
					foreach ( IActivityProxyEx childActivity in ((ICompositeActivityProxyEx)this).Children )
					{
						try
						{
							// A child that fails to copy is reported and left out. The remaining
							// children are still copied.
							IActivityProxyEx childCopy = childActivity.Clone();
							((ICompositeActivityProxyEx)actCopy).AddChild( childCopy, -1 );
						}
						catch ( Exception ex )
						{
							Exception newEx = WER.NewException( WER.ErrorCode.FailedToCopyActivity, ex, childActivity.DisplayName );
							Obnevio.Project.BaseProject.ShowErrorMessage( newEx );
						}
					}
				}

				actCopy.ResumeValidation();
				return actCopy;
			}
			catch ( Exception ex )
			{
				Exception newEx = WER.NewException( WER.ErrorCode.FailedToCopyActivity, ex, this.DisplayName );
				Obnevio.Project.BaseProject.ShowErrorMessage( newEx );
				return null;
			}
		}

		/// <summary>
		/// Gets the list of a <see cref="PropertyInfo.Name"/>.
		/// </summary>
		/// <returns>The list of the names of all the properties.</returns>
		public virtual ReadOnlyCollection<string> GetPropertyNames()
		{
			return new List<string>()
                {
                    ActivityProxyBase.DisplayNamePropertyName,
                    ActivityProxyBase.EnabledPropertyName,
                    ActivityProxyBase.DescriptionPropertyName
                }.AsReadOnly();
		}

		/// <summary>
		/// Indicates if the specified property name is recognized by this activity.
		/// </summary>
		/// <param name="propertyName">The name of the property to check</param>
		/// <returns>true if this activity has the specified property; false otherwise</returns>
		public virtual bool ContainsProperty( string propertyName )
		{
			return this.GetSortedPropertyNames().Contains( propertyName );
		}

		/// <summary>
		/// Gets a sorted list of the names of all the properties.
		/// </summary>
		/// <returns></returns>
		public ReadOnlyCollection<string> GetSortedPropertyNames( IComparer<PropertyInfo> comparer = null )
		{
			// Once cached, the list is returned as it stands and the comparer argument is ignored.
			// ResetPropertyCache clears the cache.
			if ( this.sortedProperties != null )
				return this.sortedProperties.AsReadOnly();

			Type type = this.GetType();

			ReadOnlyCollection<string> propertyNames = this.GetPropertyNames();

			List<PropertyInfo> properties = new List<PropertyInfo>();
			List<string> unsortedProperties = new List<string>();
			foreach ( string name in propertyNames )
			{
				try
				{
					// There should not be ambiguities warnings on all the properties the subclass has access to, but wrap
					// this up in a try/catch just in case.
					PropertyInfo property = type.GetProperty( name );
					if ( property != null )
					{
						properties.Add( property );
					}
					else
					{
						unsortedProperties.Add( name );
					}
				}
				catch ( AmbiguousMatchException )
				{
					bool foundIt = false;
					try
					{
						// Try to find the correct one if this subclass has defined both
						foreach ( PropertyInfo prop in type.GetProperties() )
						{
							if ( prop.Name == name )
							{
								// The first match in GetProperties order is taken. If none is
								// found, the original exception is rethrown.
								properties.Add( prop );
								foundIt = true;
								break;
							}
						}

						if ( foundIt )
							continue;
					}
					catch
					{ }

					throw;
				}
			}

			if ( comparer == null )
				comparer = new PropertyComparer();

			properties.Sort( comparer );
			this.sortedProperties = new List<string>();
			foreach ( PropertyInfo property in properties )
			{
				this.sortedProperties.Add( property.Name );
			}
			// Names with no matching public property come after all sorted ones, in their listed
			// order.
			this.sortedProperties.AddRange( unsortedProperties );

			return this.sortedProperties.AsReadOnly();
		}

		private class PropertyComparer : IComparer<PropertyInfo>
		{
			// Have a map of all property to sortable rank since calls to GetAttribute are slow
			private Dictionary<string, int> map = new Dictionary<string, int>();
			#region IComparer<PropertyInfo> Members

			public int Compare( PropertyInfo first, PropertyInfo second )
			{
				int firstRank;
				if ( !this.map.TryGetValue( first.Name, out firstRank ) )
				{
					SortableAttribute firstRankAttribute = AttributeHelper.GetAttribute<SortableAttribute>( first );
					if ( firstRankAttribute != null )
					{
						firstRank = firstRankAttribute.Rank;
					}
					else
					{
						//unsortable
						firstRank = int.MaxValue;
					}

					// Ranks are cached per property name, because each comparer instance is used
					// for a single sort.
					this.map[ first.Name ] = firstRank;
				}

				int secondRank;
				if ( !this.map.TryGetValue( second.Name, out secondRank ) )
				{
					SortableAttribute secondRankAttribute = AttributeHelper.GetAttribute<SortableAttribute>( second );
					if ( secondRankAttribute != null )
					{
						secondRank = secondRankAttribute.Rank;
					}
					else
					{
						//unsortable
						secondRank = int.MaxValue;
					}
					this.map[ second.Name ] = secondRank;
				}

				int result = firstRank.CompareTo( secondRank );
				if ( result == 0 )
				{
					//alphabetize
					result = String.Compare( first.Name, second.Name );
				}

				return result;
			}

			#endregion
		}

		/// <summary>
		/// Gets the value of the specified <paramref name="propertyName"/>.
		/// </summary>
		/// <param name="propertyName">The name of the property.</param>
		/// <returns>The value of the specified <paramref name="propertyName"/>, or null if the property is not recognized.</returns>
		public virtual object GetProperty( string propertyName )
		{
			switch ( propertyName )
			{
				// "Name" is accepted as an alias for DisplayName in both getting and setting.
				case "Name":
				case ActivityProxyBase.DisplayNamePropertyName:
					return this.DisplayName;
				case ActivityProxyBase.EnabledPropertyName:
					return this.Enabled;
				case ActivityProxyBase.DescriptionPropertyName:
					return this.Description;
			}

			return null;
		}

		/// <summary>
		/// Sets the specified <paramref name="value"/> to the <paramref name="propertyName"/>.
		/// </summary>
		/// <param name="propertyName">The name of the property.</param>
		/// <param name="value">The value to set to the specified <paramref name="propertyName"/>.</param>
		/// <returns>false if the property is not recognized.</returns>
		public virtual bool SetProperty( string propertyName, object value )
		{
			// check if recognized
			switch ( propertyName )
			{
				case "Name":
				case ActivityProxyBase.DisplayNamePropertyName:
					// A value of the wrong type makes these casts throw.
					this.DisplayName = (string)value;
					return true;
				case ActivityProxyBase.EnabledPropertyName:
					this.Enabled = (bool)value;
					return true;
				case ActivityProxyBase.DescriptionPropertyName:
					this.Description = (ActivityDescription)value;
					return true;
			}

			return false;
		}

		/// <summary>
		/// Adds the current activity proxy to the given proxy publisher.
		/// </summary>
		/// <param name="publisher"></param>
		public virtual void Publish( IWorkflowProxyPublisher publisher )
		{
			// The context that is popped here is pushed back at the end of the method. If
			// the method exits early with an exception, the context is not restored.
			IDesignerSerializationManager serializationManager = publisher;

			// Remove AssignStatement context since the following might ask for StatementContext
			object lastContext = serializationManager.Context.Pop();

			// add the activity first
			if ( serializationManager.Context.Current != null )
			{
				// The activity is added only when a context remains on the stack after the pop.
				ExpressionContext context = serializationManager.Context.Current as ExpressionContext;
				
				ProxyForAttribute proxyForAttribute = AttributeHelper.GetAttribute<ProxyForAttribute>( this );

				if ( proxyForAttribute == null )
				{
					// check for deprecated attribute
					ProxyForLegacyAttribute legacyAttribute = AttributeHelper.GetAttribute<ProxyForLegacyAttribute>( this );

					if ( legacyAttribute != null )
					{
						publisher.AddActivity( this, legacyAttribute.Type, context.Expression );
					}
					else
					{
						// Publishing requires ProxyFor or ProxyForLegacy on the class.
						throw WER.NewInvalidOperationException( WER.ErrorCode.MissingRequiredAttribute, this.GetType().Name );
					}
				}
				else
				{
					publisher.AddActivity( this, proxyForAttribute.Type, context.Expression );
				}
			}

			// bind the properties
			foreach ( string property in this.bindings.Keys )
			{
				ActivityBindingProxy binding = this.GetBinding( property );

				this.OnPublishBinding( publisher, property, binding );
			}

			// set the basic activity properties
			publisher.AssignToProperty( this, "Name", this.SafeName );
			publisher.AssignToProperty( this, ActivityProxyBase.EnabledPropertyName, this.Enabled );
			publisher.AssignToProperty( this, ActivityProxyBase.DescriptionPropertyName, this.Description.Description );

			// Restore AssignStatement context
			serializationManager.Context.Push( lastContext );
		}

		/// <summary>
		/// Adds the specified binding to a proxy publisher.
		/// </summary>
		/// <param name="publisher"></param>
		/// <param name="binding"></param>
		/// <param name="bindingType"></param>
		/// <param name="proxy"></param>
		/// <param name="property"></param>
		public virtual void PublishBinding( IWorkflowProxyPublisher publisher, ActivityBindingProxy binding, Type bindingType, string proxy, string property )
		{
			publisher.AddBinding( proxy, property, bindingType, binding.BoundActivityProxy.SafeName, binding.BoundProperty );
		}

		/// <summary>
		/// Adds the token to the given proxy publisher.
		/// </summary>
		/// <param name="publisher"></param>
		/// <param name="token"></param>
		public virtual void PublishToken( IWorkflowProxyPublisher publisher, Token token )
		{
			publisher.AddToken( token );
		}

		/// <summary>
		/// Called when this activity is added/loaded to/in a workflow.
		/// </summary>
		/// <param name="workflow"></param>
		public virtual void Initialize( IWorkflow workflow )
		{
			//Do nothing if null, otherwise we will fail on ReloadWorkflow or RefreshWorkflow where there is no workflow to refresh
			if ( workflow != null )
			{
				foreach ( ActivityBindingProxy binding in this.bindings.Values )
				{
					if ( binding != null )
					{
						// Only recompute those that have the wrong workflow
						if ( binding.BoundActivityProxy == null || ( binding.BoundActivityProxy != null && binding.BoundActivityProxy.RootActivity != workflow.RootActivity ) )
						{
							binding.BoundActivityProxy = workflow.GetActivityByName( binding.BoundActivity );
						}
					}
				}

				// These special properties can have bindings, validate them
				if ( this is ISupportBindingValidation )
				{
					foreach ( string propertyToValidate in ( (ISupportBindingValidation)this ).GetPropertiesWithBindingsToValidate() )
					{
						ActivityBindingProxy[] bindingsForPropertyToValidate = ( (ISupportBindingValidation)this ).GetBindings( propertyToValidate );

						if ( bindingsForPropertyToValidate != null )
						{
							foreach ( ActivityBindingProxy binding in bindingsForPropertyToValidate )
							{
								if ( binding != null )
								{
									// Only recompute those that have the wrong workflow
									if ( binding.BoundActivityProxy == null || ( binding.BoundActivityProxy != null && binding.BoundActivityProxy.RootActivity != workflow.RootActivity )  )
									{
										binding.BoundActivityProxy = workflow.GetActivityByName(binding.BoundActivity);
									}
								}
							}
						}
					}
				}
				// The safe name is recomputed against the workflow the activity has just joined.
				this.SafeName = this.GetSafeName( this.DisplayName );
				
				if ( this.SubscribeToAnyActivityDisplayNameChanged )
				{
					workflow.ActivityDisplayNameChanged += new EventHandler<ChangedEventArgs<string>>( Workflow_ActivityDisplayNameChanged );
				}
				
				if ( this.SubscribeToAnyActivitySafeNameChanged )
				{
					workflow.ActivitySafeNameChanged += new EventHandler<ChangedEventArgs<string>>( Workflow_ActivitySafeNameChanged );
				}

				if ( this.SubscribeToAnyActivityPropertyChanged )
				{
					workflow.ActivityPropertyChanged += new EventHandler<PropertyChangedEventArgs>( Workflow_ActivityPropertyChanged );
				}

				this.initialized = true;
			}
		}

		/// <summary>
		/// Unitilizes an activity when removed from a workflow.
		/// </summary>
		/// <remarks>Don't forget to call the base class when overriding this.</remarks>
		/// <param name="workflow">The workflow the activity is being removed from.</param>
		public virtual void Uninitialize( IWorkflow workflow )
		{
			// Unsubscribing depends on the same flags as subscribing, so the flags must not change
			// while the activity is initialized.
			if ( this.SubscribeToAnyActivityDisplayNameChanged )
			{
				workflow.ActivityDisplayNameChanged -= new EventHandler<ChangedEventArgs<string>>( Workflow_ActivityDisplayNameChanged );
			}

			if ( this.SubscribeToAnyActivitySafeNameChanged )
			{
				workflow.ActivitySafeNameChanged -= new EventHandler<ChangedEventArgs<string>>( Workflow_ActivitySafeNameChanged );
			}

			if ( this.SubscribeToAnyActivityPropertyChanged )
			{
				workflow.ActivityPropertyChanged -= new EventHandler<PropertyChangedEventArgs>( Workflow_ActivityPropertyChanged );
			}

			this.initialized = false;
		}

		/// <summary>
		/// Refreshes all the validation errors.
		/// </summary>
		public void RefreshOtherValidationErrors()
		{
			// Errors are removed only when no suspension is active. This drops errors on
			// properties that are no longer listed, and then runs the full Validate.
			if ( this.suspendValidation == 0 )
			{
				bool oldValid = this.IsValid;

				/* 
				 * Remove all existing errors for properties that no longer exist.
				 */
				ICollection<string> propertyNames = this.GetSortedPropertyNames();
				
				// Create a copy of the list so we don't modify the enumeration
				ValidationError[] allErrors = this.validationErrors.ToArray();
				foreach ( ValidationError error in allErrors )
				{
					if ( !propertyNames.Contains( error.PropertyName ) )
					{
						( (ISupportValidationErrors)this ).RemoveValidationError( error, false );
					}
				}

				/* 
				 * Revalidate the activity.
				 */
				ActivityValidationErrorCollection collection = new ActivityValidationErrorCollection();
				this.Validate( collection );
				( (ISupportValidationErrors)this ).AddValidationErrors( collection.GenerateValidationErrors(), false );

				// IsValid is announced once, after both the removal and the re-add, instead of
				// once per error.
				if ( oldValid != this.IsValid )
				{
					this.OnPropertyChanged( IsValidPropertyName, oldValid, this.IsValid );
				}
			}
		}

		/// <summary>
		/// Refreshes the validation errors for a particular property.
		/// </summary>
		/// <param name="propertyName"></param>
		public void RefreshPropertyValidationErrors( string propertyName )
		{
			if ( this.suspendValidation == 0 )
			{
				// A derived class can redirect which property is revalidated when another property
				// changes.
				propertyName = this.RemapValidationPropertyName( propertyName );

				bool oldValid = this.IsValid;

				/* 
				 * Clears the errors into the collection.
				 */
				foreach ( ValidationError error in this.validationErrors.ToArray() )
				{
					if ( error.PropertyName == propertyName )
					{
						( (ISupportValidationErrors)this ).RemoveValidationError( error, false );
					}
				}

				/* 
				 * Validates the activity and puts the results into the collection.
				 */
				ActivityValidationErrorCollection collection = new ActivityValidationErrorCollection();
				this.ValidateProperty( propertyName, collection );
				( (ISupportValidationErrors)this ).AddValidationErrors( collection.GenerateValidationErrors( propertyName ), false );

				if ( oldValid != this.IsValid )
				{
					this.OnPropertyChanged( IsValidPropertyName, oldValid, this.IsValid );
				}
			}
		}

		/// <summary>
		/// Suspends the ValidationErrorCollection from being updated; used by Validate to avoid alot of unnecessary processing
		/// </summary>
		public void SuspendValidation()
		{
			this.suspendValidation++;
		}

		/// <summary>
		/// Resumes the ValidationErrorCollection being updated; used by Validate to avoid alot of unnecessary processing
		/// </summary>
		public void ResumeValidation()
		{
			this.suspendValidation--;
			// The count is clamped at zero, so an extra Resume cannot leave it negative. Calls
			// nest: two Suspends followed by one Resume leave the count at 1, and validation stays
			// off.
			this.suspendValidation = Math.Max( this.suspendValidation, 0 );
		}

		/// <summary>
		/// Returns a summary of the names and values of the properties defined by the derived activity.
		/// </summary>
		/// <returns></returns>
		public string GetSummaryOfPropertyValues()
		{
			StringBuilder sb = new StringBuilder();

			Type activityType = this.GetType();
			foreach ( string propertyName in this.GetSortedPropertyNames() )
			{
				try
				{
					PropertyInfo p = activityType.GetProperty( propertyName );
					// Only properties declared below this base class are included, so name,
					// description and enabled state never appear in the summary.
					if ( p != null && p.DeclaringType != typeof( ActivityProxyBase ) )
					{
						string name = AttributeHelper.GetDisplayName( p, propertyName );
						if ( string.IsNullOrEmpty( name ) )
						{
							name = p.Name;
						}

						string value = string.Empty;
						object propertyValue = this.GetProperty( propertyName );
						if ( propertyValue != null )
						{
							value = propertyValue.ToString();

							// Ignore default ToString call
							if ( !string.IsNullOrEmpty( value ) && value == propertyValue.GetType().FullName )
								value = string.Empty;

							// Clean-up the summary a bit
							if ( value.Contains( "\0" ) )
								value = value.Replace( "\0", string.Empty );
							// Environment.NewLine is removed first, then any single "\r" or "\n",
							// so each value stays on one summary line.
							if ( value.Contains( Environment.NewLine ) )
								value = value.Replace( Environment.NewLine, string.Empty );
							if ( value.Contains( "\r" ) )
								value = value.Replace( "\r", string.Empty );
							if ( value.Contains( "\n" ) )
								value = value.Replace( "\n", string.Empty );
						}

						if ( sb.Length > 0 )
							sb.AppendLine();
						// Each entry is a "Name: value" line. Lines are joined with newlines and
						// there is no trailing newline.
						sb.AppendFormat( "{0}: {1}", name, value );
					}
				}
				catch
				{ }
			}

			return sb.ToString();
		}

		/// <summary>
		/// Generates a new activity key
		/// </summary>
		/// <returns></returns>
		string IActivityProxyExInternal.GenerateNewKey()
		{
			return Guid.NewGuid().ToString();
		}

		/// <summary>
		/// Returns the activity name uniquified.
		/// </summary>
		/// <param name="displayName">
		/// The name to uniquify.
		/// </param>
		/// <returns>
		/// The uniquified name
		/// </returns>
		public virtual string UniquifyName( string displayName )
		{
			return this.UniquifyName( displayName, false );
		}

		/// <summary>
		/// Returns the "safe name" based on the specified name.
		/// </summary>
		/// <param name="displayName"></param>
		/// <returns></returns>
		public string GetSafeName( string displayName )
		{
			// MakeValid turns the display name into a valid code identifier. The result is then
			// made unique, case-insensitively, among the other safe names and the proxied type's
			// name.
			string safeName = System.Xml.Serialization.CodeIdentifier.MakeValid( displayName );
			return this.UniquifyName( safeName, true );
		}

		/// <summary>
		/// Validates the given activity name.
		/// </summary>
		/// <param name="displayName">The new activity name.</param>
		/// <param name="validationError">The error message if the activity name is invalid.</param>
		/// <returns>True if the given activity name is valid, otherwise false.</returns>
		public virtual bool ValidateName( string displayName, out string validationError )
		{
			StringBuilder sb = new StringBuilder();

			ICompositeActivityProxyEx rootActivity = this.RootActivity;
			ValidationUtility.ValidateActivityName( displayName, sb, this == rootActivity );

			// The literal "Name" is refused. It is the element name in WriteProperties and the
			// property that Publish assigns the safe name to.
			if ( displayName == "Name" )
			{
				sb.AppendLine( WorkflowErrors.ActivityNameCannotBeName );
			}
			ProxyForAttribute proxyForAttribute = AttributeHelper.GetAttribute<ProxyForAttribute>( this );

			// A display name equal to the proxied type's name is rejected. The same type name is
			// also added to the uniqueness lists.
			if ( proxyForAttribute != null && proxyForAttribute.Type != null && displayName == proxyForAttribute.Type.Name )
			{
				sb.AppendLine( string.Format( WorkflowErrors.ActivityNameSameAsProxyType, proxyForAttribute.Type.Name, AttributeHelper.GetDisplayName( this ) ) );
			}
			else if ( proxyForAttribute == null )
			{
				// check for deprecated attribute
				ProxyForLegacyAttribute legacyAttribute = AttributeHelper.GetAttribute<ProxyForLegacyAttribute>( this );
				if ( legacyAttribute != null && legacyAttribute.Type != null )
				{
					if ( displayName == legacyAttribute.Type.Name )
					{
						sb.AppendLine( string.Format( WorkflowErrors.ActivityNameSameAsProxyType, legacyAttribute.Type.Name, AttributeHelper.GetDisplayName( this ) ) );
					}
				}
				else
				{
					// Neither proxy attribute is present, so this message is added as an error on
					// the name.
					sb.AppendLine( string.Format( WorkflowErrors.MustHaveProxyForAttribute, GetType().Name ) );
				}
			}
			if ( !( proxyForAttribute != null && proxyForAttribute.Type != null && displayName == proxyForAttribute.Type.Name ) && !this.IsNameUnique( displayName ) )
			{
				// A clash with the root's name gets its own message in each direction. All other
				// clashes report that the name is not unique.
				if ( this != rootActivity && rootActivity != null && displayName == rootActivity.DisplayName )
				{
					sb.AppendLine( WorkflowErrors.ActivityNameSameAsWorkflowName );
				}
				else if ( this == rootActivity )
				{
					sb.AppendLine( string.Format( WorkflowErrors.WorkflowNameSameAsActivityName, displayName ) );
				}
				else
				{
					sb.AppendLine( string.Format( WorkflowErrors.ActivityNameNotUnique, displayName ) );
				}
			}

			if ( sb.Length > 0 )
			{
				// This drops the trailing newline that the last AppendLine added, so the message
				// ends without a line break.
				validationError = sb.ToString( 0, sb.Length - Environment.NewLine.Length );
				return false;
			}
			else
			{
				validationError = null;
				return true;
			}
		}

		#region IXmlSerializable

		/// <summary>
		/// ReadXmlSchema ;-)
		/// </summary>
		/// <exception cref="System.NotSupportedException">Thrown always by this method.</exception>
		public XmlSchema GetSchema()
		{
			// Can't really provide this information
			throw new NotSupportedException();
		}

		/// <summary>
		/// Reads activity proxy related properties from its XML serialization.
		/// </summary>
		public void ReadXml( XmlReader reader )
		{
			this.loading = true;
			this.SuspendValidation();

			// The key is replaced by the one stored in the XML, so a loaded activity keeps the
			// identity it was saved with.
			this.key = reader.GetAttribute( "Key" );

			try
			{
				// Failures in custom attributes are recorded on the reader as non-fatal, and
				// loading continues.
				this.ReadCustomXmlAttributes( reader );
			}
			catch ( Exception ex )
			{
				// Generic exception, XML not critical.
				XmlUtility.AddError( reader, ex, false );
			}

			// These are the only wrapper element names whose start tag is consumed here. The loop
			// below stops at the matching end tags.
			if ( reader.IsStartElement( "Activity" ) || 
				reader.IsStartElement( "SequentialWorkflowActivityProxy" ) ||
				reader.IsStartElement( "FlowchartWorkflowActivityProxy" ) )
				reader.ReadStartElement();

			try
			{
				this.ReadProperties( reader );
				this.ReadBindings( reader );
				this.ReadCustomXmlElements( reader );
			}
			catch ( Exception ex )
			{
				// Generic exception, XML not critical.
				XmlUtility.AddError( reader, ex, false );
			}

			// There shouldn't be any XML elements left that were not read
			bool read = true;
			StringBuilder report = new StringBuilder();
			// Every node left before the end tag is reported once and skipped. The loop stops at
			// EOF or when Read returns false.
			while ( !( reader.NodeType == XmlNodeType.EndElement && reader.Name == "Activity" ) &&
				!( reader.NodeType == XmlNodeType.EndElement && reader.Name == "SequentialWorkflowActivityProxy" ) &&
				!( reader.NodeType == XmlNodeType.EndElement && reader.Name == "FlowchartWorkflowActivityProxy" ) &&
				!reader.EOF && read != false )
			{
				if ( report.Length > 0 ) 
					report.AppendLine();
				report.AppendFormat( WorkflowErrors.UnexpectedXMLWhileLoadingActivity, reader.NodeType, this.DisplayName, this.GetType().FullName );
				read = reader.Read();
			}
			
			if ( report.Length > 0 )
			{
				XmlUtility.AddError( reader, new XmlException( report.ToString() ), false );
			}

			// The wrapper's end tag is consumed so the reader ends positioned after this activity.
			reader.ReadEndElement();

			this.ResumeValidation();
			this.loading = false;
		}

		/// <summary>
		/// Writes WorkflowActivityProxyBase related properties to its XML serialization.
		/// </summary>
		public void WriteXml( XmlWriter writer )
		{
			// The assembly-qualified type name is written so that the loader can create the right
			// derived class.
			writer.WriteAttributeString( "Type", this.GetType().AssemblyQualifiedName );
			writer.WriteAttributeString( "Key", this.key );

			this.WriteCustomXmlAttributes( writer );

			// The order of writes must match ReadXml: properties first, then bindings, then custom
			// elements.
			this.WriteProperties( writer );
			this.WriteBindings( writer );
			this.WriteCustomXmlElements( writer );
		}

		#endregion

		object IServiceProvider.GetService( Type serviceType )
		{
			return this.GetService( serviceType );
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Raises the IsGuaranteedToRunChanged event.
		/// </summary>
		protected virtual void OnIsGuaranteedToRunChanged()
		{
			if ( this.IsGuaranteedToRunChanged != null )
			{
				this.IsGuaranteedToRunChanged( this, EventArgs.Empty );
			}
		}

		/// <summary>
		/// Raises the PropertyChanged event to notify observers that activity property has changed.
		/// </summary>
		/// <param name="property">Name of property that had changed. See <see cref="WorkflowActivityProxyBase"/> const.</param>
		/// <param name="oldValue">The old value for the specified <paramref name="property"/>.</param>
		/// <param name="newValue">The new value for the specified property.</param>
		protected virtual void OnPropertyChanged( string property, object oldValue, object newValue )
		{
			// These notification names are excluded because AddValidationError and
			// RemoveValidationError raise them. Revalidating on them would add and remove errors
			// again and loop.
			if ( property != "ValidationErrorAdded" && //$NON-NLS-1$
				property != "ValidationErrorsAdded" && //$NON-NLS-1$
				property != "ValidationErrorRemoved" && //$NON-NLS-1$
				property != "Modified" ) //$NON-NLS-1$
			{
				// At this point the binding has been changed so recompute the errors for this property
				// Validate will clear any existing errors and re-validate all the properties
				this.RefreshPropertyValidationErrors( property );

				// Just DisplayName, Description and Enabled, don't assume anything about properties that subclasses might have
				// cause the summary to change.  Just check if it's in our sorted list of properties.
				if ( property != ActivityProxyBase.DisplayNamePropertyName && 
					property != ActivityProxyBase.DescriptionPropertyName && 
					property != ActivityProxyBase.EnabledPropertyName && 
					this.GetSortedPropertyNames().Contains( property ) )
				{
					// The summary is refreshed here only for properties that a derived class
					// lists. The three base properties never trigger it from this point.
					this.description.RefreshSummary();
				}
			}
			
			this.RaisePropertyChangedEvent( new PropertyChangedEventArgs( property, oldValue, newValue ) );
		}

		/// <summary>
		/// Resets the list of sorted properties. This method can be called when subclasses decide to support properties at
		/// runtime which could effect validation errors and the description summary.  Subclasses must call 
		/// RefreshPropertyValidationErrors and RefreshSummary when the newly supported properties are changed on the activity.
		/// </summary>
		protected virtual void ResetPropertyCache()
		{
			// Clearing this cache does not refresh the validation comparer's snapshot taken in the
			// constructor.
			this.sortedProperties = null;
		}

		/// <summary>
		/// Raises the PropertyChanged event.
		/// </summary>
		/// <param name="e">The PropertyChangedEventArgs object that contains the event data.</param>
		protected void RaisePropertyChangedEvent( PropertyChangedEventArgs e )
		{
			// notify subscribers
			if ( this.PropertyChanged != null )
			{
				this.PropertyChanged( this, e );
			}
		}


		/// <summary>
		/// Called when the parent activity of this is changed
		/// </summary>
		protected virtual void OnParentChanged( ICompositeActivityProxyEx previousParent, ICompositeActivityProxyEx newParent )
		{ }

		/// <summary>
		/// Called when one of the property bindings has changed.  Allows the activity to update it's code, etc for publishing.
		/// </summary>
		/// <param name="publisher"></param>
		/// <param name="property"></param>
		/// <param name="binding"></param>
		protected virtual void OnPublishBinding( IWorkflowProxyPublisher publisher, string property, ActivityBindingProxy binding )
		{
			// bound property
			if ( binding != null && binding.BoundActivityProxy != null )
			{
				Type propertyType = this.GetBindingPropertyType( publisher, property, binding );
				binding.BoundActivityProxy.PublishBinding( publisher, binding, propertyType, this.SafeName, property );
			}
		}

		/// <summary>
		/// Returns the type of the specified property.
		/// </summary>
		/// <param name="publisher">The workflow proxy publisher.</param>
		/// <param name="property">The name of the property.</param>
		/// <param name="binding">The binding proxy object.</param>
		/// <returns></returns>
		protected virtual System.Type GetBindingPropertyType( IWorkflowProxyPublisher publisher, string property, ActivityBindingProxy binding )
		{
			// default: the type to construct is defined by the assembly name
			ProxyForAttribute proxyForAttribute = AttributeHelper.GetAttribute<ProxyForAttribute>( this );
			if ( proxyForAttribute == null )
			{
				throw WER.NewInvalidOperationException( WER.ErrorCode.MissingRequiredAttribute, this.GetType().Name );
			}

			return proxyForAttribute.Type;
		}

		/// <summary>
		/// Returns a value indicating if the specified name is not already taken by another activity 
		/// in the workflow or a .NET type.
		/// </summary>
		/// <param name="name">The activity name</param>
		/// <returns>True if the name is not taken already, false otherwise</returns>
		protected virtual bool IsNameUnique( string name ) 
		{
			return this.IsNameUnique( name, false );
		}

		/// <summary>
		/// Returns a value indicating if the specified name is not already taken by another activity 
		/// in the workflow or a .NET type.
		/// </summary>
		/// <param name="name">The activity name</param>
		/// <param name="useSafeName">Indicates if the safe names are compared instead of the display names.</param>
		/// <returns>True if the name is not taken already, false otherwise</returns>
		protected virtual bool IsNameUnique( string name, bool useSafeName )
		{
			// make sure the activity name is unique
			List<string> allNames = new List<string>();

			foreach ( IActivityProxyEx activity in this.GetAllActivities() )
			{
				if ( activity != this )
				{
					allNames.Add( useSafeName ? activity.SafeName : activity.DisplayName );
				}
			}

			// make sure the proxy doesn't define a type pointing to a node using the same name
			ProxyForAttribute proxyForAttribute = AttributeHelper.GetAttribute<ProxyForAttribute>( this );
			if ( proxyForAttribute != null )
			{
				allNames.Add( proxyForAttribute.Type.Name );
			}

			// The comparison ignores case, so "Step1" and "step1" count as the same name.
			return !allNames.Contains( name, StringComparison.CurrentCultureIgnoreCase );
		}

		/// <summary>
		/// Uniquifies the specified name based on the activity names in the workflow.
		/// </summary>
		/// <param name="name">The name to be uniquified.</param>
		/// <returns>The uniquified name.</returns>
		protected string UniquifyName( string name, bool useSafeName )
		{
			HashSet<string> allNames = new HashSet<string>( StringComparer.OrdinalIgnoreCase );

			foreach ( IActivityProxyEx activity in this.GetAllActivities() )
			{
				if ( activity != this )
				{
					allNames.Add( useSafeName ? activity.SafeName : activity.DisplayName );
				}
			}

			// make sure the proxy doesn't define a type pointing to a node using the same name
			ProxyForAttribute proxyForAttribute = AttributeHelper.GetAttribute<ProxyForAttribute>( this );
			if ( proxyForAttribute != null )
			{
				allNames.Add( proxyForAttribute.Type.Name );
			}

			// When uniquifying safe names, the fourth argument is false. When uniquifying display
			// names, it is true.
			return name.Uniquify( allNames, false, false == useSafeName, true, StringComparison.CurrentCultureIgnoreCase );
		}

		public virtual void InitializeDynamicActivity( ICompositeActivityProxyEx rootActivity, string displayName )
		{
			// The root is set before the name, so uniquifying the name already sees the root's
			// workflow.
			this.DynamicRootActivity = rootActivity;
			this.DisplayName = displayName;

			if ( rootActivity is IDynamicActivityContainer )
			{
				( (IDynamicActivityContainer)rootActivity ).AddDynamicActivity( this );
			}
		}

		/// <summary>
		/// Gets a read-only collection of all activities in the workflow
		/// </summary>
		/// <returns>Read-only collection of activities</returns>
		protected ReadOnlyCollection<IActivityProxyEx> GetAllActivities()
		{
			return this.GetAllActivities( true );
		}

		/// <summary>
		/// Gets a read-only collection of all activities in the workflow
		/// </summary>
		/// <param name="includeDynamicActivities">True to include activities that haven't yet been added to the constructed workflow but are going to be</param>
		/// <returns>Read-only collection of activities</returns>
		protected ReadOnlyCollection<IActivityProxyEx> GetAllActivities( bool includeDynamicActivities )
		{
			List<IActivityProxyEx> activities = new List<IActivityProxyEx>();
			Stack<ICompositeActivityProxyEx> compositeActivities = new Stack<ICompositeActivityProxyEx>();

			ICompositeActivityProxyEx rootActivity = this.RootActivity;
			if ( rootActivity != null )
			{
				compositeActivities.Push( rootActivity );

				while ( compositeActivities.Count > 0 )
				{
					ICompositeActivityProxyEx composite = compositeActivities.Pop();
					// The traversal is depth-first from the root, with composites included.
					// Composites pushed later are visited first.
					activities.Add( composite );

					foreach ( IActivityProxyEx activity in composite.Children )
					{
						if ( activity is ICompositeActivityProxyEx )
						{
							compositeActivities.Push( (ICompositeActivityProxyEx)activity );
						}
						else
						{
							activities.Add( activity );
						}
					}

					// Dynamic activities are part of the list, so name checks see activities that
					// are not yet in the tree.
					if ( composite is IDynamicActivityContainer )
					{
						foreach ( IActivityProxyEx activity in ( (IDynamicActivityContainer)composite ).DynamicActivities )
						{
							if ( activity is ICompositeActivityProxyEx )
							{
								compositeActivities.Push( (ICompositeActivityProxyEx)activity );
							}
							else
							{
								activities.Add( activity );
							}
						}
					}
				}
			}

			return activities.AsReadOnly();
		}

		/// <summary>
		/// Validates this activity. Error, warnings, etc should be added to the appropriate collection.
		/// </summary>
		protected virtual void Validate( IValidationErrorCollection collection )
		{
		}

		/// <summary>
		/// Validates a specific property.  This allows controls that are editing a specific
		/// property to have correct error state without worrying about errors on other properties.
		/// </summary>
		/// <param name="propertyName">The name of the property to validate</param>
		/// <param name="collection"></param>
		/// <returns></returns>
		protected virtual void ValidateProperty( string propertyName, IValidationErrorCollection collection )
		{
			string specificValidationError;
			switch ( propertyName )
			{
				case DisplayNamePropertyName: // Name
					if ( !this.ValidateName( this.DisplayName, out specificValidationError ) )
					{
						collection.AddError( specificValidationError );
					}
					break;
			}
		}

		void ISupportValidationErrors.AddValidationError( ValidationError error, bool fireChangedEvent )
		{
			bool oldValid = this.IsValid;

			this.validationErrors.Add( error );
			// Sort each time to ensure stable sorting which is depended on throughout
			this.validationErrors.Sort( this.validationComparer );

			// If we're firing a changed event and it's valid state has changed
			if ( fireChangedEvent && oldValid != this.IsValid )
			{
				this.OnPropertyChanged( IsValidPropertyName, oldValid, this.IsValid );
			}

			// Always notify the events
			this.OnPropertyChanged( "ValidationErrorAdded", null, error );
		}

		void ISupportValidationErrors.AddValidationErrors( IEnumerable<ValidationError> errors, bool fireChangedEvent )
		{
			bool oldValid = this.IsValid;

			this.validationErrors.AddRange( errors );
			// Sort each time to ensure stable sorting which is depended on throughout
			this.validationErrors.Sort( this.validationComparer );

			// If we're firing a changed event and it's valid state has changed
			if ( fireChangedEvent && oldValid != this.IsValid )
			{
				this.OnPropertyChanged( IsValidPropertyName, oldValid, this.IsValid );
			}

			// Always notify the events
			this.OnPropertyChanged( "ValidationErrorsAdded", null, errors );
		}

		void ISupportValidationErrors.RemoveValidationError( ValidationError error, bool fireChangedEvent )
		{
			bool oldValid = this.IsValid;

			// Remove matches the first entry that is equal to the error. The removal notification
			// fires only when an entry was actually taken out.
			bool removed = this.validationErrors.Remove( error );

			// If we're firing a changed event and it's valid state has changed
			if ( fireChangedEvent && oldValid != this.IsValid )
			{
				this.OnPropertyChanged( IsValidPropertyName, oldValid, this.IsValid );
			}

			//Don't notify observers if the error wasn't actually removed (i.e., it wasn't in the activity's error list)
			if ( removed )
			{
				this.OnPropertyChanged( "ValidationErrorRemoved", null, error );
			}
		}

		/// <summary>
		/// Reads custom XML data defined by a derived class.
		/// </summary>
		/// <param name="reader">The XmlReader to read the data from. The read pointer must be on the actual element.</param>
		protected virtual void ReadCustomXmlAttributes( XmlReader reader ) { }

		/// <summary>
		/// Writes custom XML data in addition to the standard data defined by this class.
		/// </summary>
		/// <param name="writer">The XmlWriter to write the data to. This must be in the middle of
		/// an element (between WriteStartElement and WriteEndElement calls), not an
		/// element nor attribute.</param>
		protected virtual void WriteCustomXmlAttributes( XmlWriter writer ) { }

		/// <summary>
		/// Reads activity properties from XmL.
		/// </summary>
		/// <param name="reader">XML reader to use when reading.</param>
		protected virtual void ReadProperties( XmlReader reader )
		{
			string oldname = this.name;
			// The field is set directly, bypassing the DisplayName setter, so the saved safe name
			// is not recomputed and uniquified. A fallback applies only when the SafeName element
			// is absent.
			this.name = reader.ReadElementString( "Name" );
			this.OnPropertyChanged( DisplayNamePropertyName, oldname, this.name );

			// Read the safe name if it's there, otherwise make it as before
			if ( reader.IsStartElement( ActivityProxyBase.SafeNamePropertyName ) )
			{
				this.safeName = reader.ReadElementString( ActivityProxyBase.SafeNamePropertyName );
			}
			else
			{
				this.safeName = this.GetSafeName( this.name );
			}

			// Elements are read in the fixed order Name, SafeName, Enabled, Description, which is
			// the order WriteProperties writes them. Enabled must hold text that bool.Parse
			// accepts.
			this.Enabled = bool.Parse( reader.ReadElementString( ActivityProxyBase.EnabledPropertyName ) );

			// read element
			this.Description.ReadXml( reader );
		}

		/// <summary>
		/// Writes WorkflowActivityProxyBase properties to XML.
		/// </summary>
		protected virtual void WriteProperties( XmlWriter writer )
		{
			writer.WriteElementString( "Name", this.DisplayName );
			writer.WriteElementString( ActivityProxyBase.SafeNamePropertyName, this.SafeName );
			writer.WriteElementString( ActivityProxyBase.EnabledPropertyName, this.Enabled.ToString() );

			this.Description.WriteXml( writer );
		}

		/// <summary>
		/// Reads custom XML data defined by a derived class. Data such as child activities should be added by this method.
		/// </summary>
		/// <param name="reader">The XmlReader to read the data from. The read pointer must be on the actual element.</param>
		protected virtual void ReadCustomXmlElements( XmlReader reader ) { }

		/// <summary>
		/// Writes custom XML data in addition to the standard data defined by this class. Data such as child activities should be 
		/// added by this method.
		/// </summary>
		/// <param name="writer">The XmlWriter to write the data to. This must be in the middle of
		/// an element (between WriteStartElement and WriteEndElement calls), not an
		/// element nor attribute.</param>
		protected virtual void WriteCustomXmlElements( XmlWriter writer ) { }

		/// <summary>
		/// Copies the specified property to a new activity
		/// </summary>
		/// <param name="propertyName">The name of the property</param>
		/// <param name="originalValue">The original property value</param>
		/// <param name="copy">The new activity</param>
		/// <returns></returns>
		/// <remarks>
		/// The description is cloned for the new activity; any other non-null value is cloned as well.
		/// </remarks>
		protected virtual object CopyProperty( string propertyName, object originalValue, IActivityProxyEx copy )
		{
			if ( propertyName == ActivityProxyBase.DescriptionPropertyName )
			{
				// The description must be a non-null ActivityDescription. It is cloned and bound
				// to the new activity rather than shared.
				return ((ActivityDescription)originalValue).Clone( copy );
			}
			else if ( originalValue != null )
			{
				// copy by value
				return originalValue.Clone();
			}

			return null;
		}

		/// <summary>
		/// This gets called when another activity's display name is changed.
		/// </summary>
		/// <param name="activity"></param>
		/// <param name="e"></param>
		protected virtual void OnAnyActivityDisplayNameChanged( IActivityProxyEx activity, ChangedEventArgs<string> e )
		{ }

		/// <summary>
		/// This gets called when another activity's safe name is changed.
		/// </summary>
		/// <param name="activity"></param>
		/// <param name="e"></param>
		protected virtual void OnAnyActivitySafeNameChanged( IActivityProxyEx activity, ChangedEventArgs<string> e )
		{ }

		/// <summary>
		/// This gets called when another activity's property is changed.
		/// </summary>
		/// <param name="activity"></param>
		/// <param name="e"></param>
		protected virtual void OnAnyActivityPropertyChanged( IActivityProxyEx activity, PropertyChangedEventArgs e )
		{ }

		/// <summary>
		/// Adds the specified activity to the list of allowed parent types.
		/// </summary>
		/// <param name="parentType">Activity to add to list of allowed parent types.</param>
		protected virtual void AddAllowedParentType( Type parentType )
		{
			this.allowedParentTypes.Add( parentType );
		}

		/// <summary>
		/// Removes the specified activity from the list of allowed parent types.
		/// </summary>
		/// <param name="parentType">Activity to remove from list of allowed parent types.</param>
		protected virtual void RemoveAllowedParentType( Type parentType )
		{
			this.allowedParentTypes.Remove( parentType );
		}

		/// <summary>
		/// Raises the <see cref="RefreshRequested"/> event with the <paramref name="propertyName"/>
		/// and specifying what to refresh.
		/// </summary>
		/// <param name="propertyName">The property to refresh.</param>
		/// <param name="refreshValue">Indicates if the property value is to be refreshed.</param>
		/// <param name="refreshContext">Indicates if the property context is to be refreshed.</param>
		/// <param name="updateValue">Indicates the property grid is to update its value.</param>
		protected void NotifyPropertyRefresh( string propertyName, bool refreshValue, bool refreshContext, bool updateValue )
		{
			if ( this.RefreshRequested != null )
			{
				this.RefreshRequested( this, new EventArgs<RefreshInfo>( new RefreshInfo( propertyName, refreshValue, refreshContext, updateValue ) ) );
			}
		}

		/// <summary>
		/// Raises the <see cref="RefreshRequested"/> event with the given <paramref name="propertyName"/> and <paramref name="message"/>.
		/// </summary>
		/// <param name="propertyName">The name of the property to send the message to.</param>
		/// <param name="message">The message to send.</param>
		protected void SendPropertyMessage( string propertyName, object message, object data )
		{
			if ( this.RefreshRequested != null )
			{
				this.RefreshRequested( this, new EventArgs<RefreshInfo>( new RefreshInfo( propertyName, message, data ) ) );
			}
		}

		/// <summary>
		/// Returns the designer service by the specified type.
		/// </summary>
		protected T GetService<T>()
		{
			return (T)this.GetService( typeof( T ) );
		}

		/// <summary>
		/// Returns the designer service by the specified type.
		/// </summary>
		/// <param name="serviceType"></param>
		/// <returns></returns>
		protected virtual object GetService( Type serviceType )
		{
			if ( typeof( IActivityProxyEx ) == serviceType )
			{
				return this;
			}

			return null;
		}

		/// <summary>
		/// Calls RefreshSummary on the root activity's description
		/// </summary>
		protected virtual void RefreshRootSummary()
		{
			ICompositeActivityProxyEx rootActivity = this.RootActivity;
			if ( rootActivity != null )
			{
				rootActivity.Description.RefreshSummary();
			}
		}

		/// <summary>
		/// Returns the name of the property whose validation errors are refreshed when the specified property changes.
		/// </summary>
		/// <param name="propertyName">The name of the changed property.</param>
		/// <returns>The name of the property to validate.</returns>
		protected virtual string RemapValidationPropertyName( string propertyName )
		{
			return propertyName;
		}
		#endregion

		#region Private Methods
		// because property bindings are also serialized to XML
		// Used by ActivityProxyBase to write AND read properties (saves adding separate source code for read)
		private void WriteBindings( XmlWriter writer )
		{
			foreach ( KeyValuePair<string, ActivityBindingProxy> item in this.bindings )
			{
				writer.WriteStartElement( "Binding" );

				writer.WriteAttributeString( "Name", item.Key );
				// Each binding is written as a Binding element, with the property name in the Name
				// attribute.
				item.Value.WriteXml( writer, null );

				writer.WriteEndElement();
			}
		}

		private void ReadBindings( XmlReader reader )
		{
			// Existing bindings are discarded, so the bindings after loading are exactly those in
			// the XML.
			bindings.Clear();

			while ( reader.IsStartElement( "Binding" ) )
			{
				// The names of the bindings come only from the XML attributes. IsBindingAllowed is
				// not checked on load.
				string name = reader.GetAttribute( "Name" );
				reader.ReadStartElement( "Binding" );

				ActivityBindingProxy value = new ActivityBindingProxy();
				value.ReadXml( reader, null, null );
				this.bindings.Add( name, value );

				reader.ReadEndElement();
			}
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Handler for the description's summary refreshed event.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Description_SummaryRefreshed( object sender, EventArgs e )
		{
			// A summary refresh is passed on to observers as a PropertyChanged event with no
			// values. It bypasses revalidation.
			this.RaisePropertyChangedEvent( new PropertyChangedEventArgs( "SummaryRefreshed", null, null ) );
		}

		/// <summary>
		/// This gets called when another activity's display name is changed.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Workflow_ActivityDisplayNameChanged( object sender, ChangedEventArgs<string> e )
		{
			this.OnAnyActivityDisplayNameChanged( (IActivityProxyEx)sender, e );
		}

		/// <summary>
		/// This gets called when another activity's safe name is changed.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Workflow_ActivitySafeNameChanged( object sender, ChangedEventArgs<string> e )
		{
			this.OnAnyActivitySafeNameChanged( (IActivityProxyEx)sender, e );
		}

		/// <summary>
		/// This gets called when another activity's property is changed.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Workflow_ActivityPropertyChanged( object sender, PropertyChangedEventArgs e )
		{
			this.OnAnyActivityPropertyChanged( (IActivityProxyEx)sender, e );
		}

		#endregion

        /// <summary>
        /// Compares to ValidationErrors so the errors can be sorted
        /// </summary>
        private class ValidationComparer : IComparer<ValidationError>
        {
            private ReadOnlyCollection<string> sortedProperties;

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="activity">Parent activity proxy</param>
            public ValidationComparer( ActivityProxyBase activity )
            {
                this.sortedProperties = activity.GetSortedPropertyNames();
            }

            #region IComparer<ValidationError> Members

            /// <summary>
            /// Compare two ValidationErrors defined in the same activity so they can be displayed in the ErrorList
            /// </summary>
            /// <param name="first">First ValidationError</param>
            /// <param name="second">Second ValidationError</param>
            /// <returns>Relational result based on the properties of each validation error</returns>
            public int Compare( ValidationError first, ValidationError second )
            {
                // Compare errors in the same property based on the error text
                if ( first.PropertyName == second.PropertyName )
                {
                    // Stable sort, errors will also get in the same order since we sort each time we add them
                    if ( first.ErrorNumber == second.ErrorNumber )
                    {
                        // Errors on the same property sort by error number, then by text, so
                        // repeated sorts give the same order.
                        return first.ErrorText.CompareTo( second.ErrorText );
                    }

                    return first.ErrorNumber.CompareTo( second.ErrorNumber );
                }

                // Compare errors across properties based on the sorted list we got in the constructor
                int firstValue = int.MaxValue;
                // Errors with no property name, or with a name missing from the list, sort after
                // all listed properties.
                if ( !string.IsNullOrEmpty( first.PropertyName ) )
                {
                    firstValue = this.sortedProperties.IndexOf( first.PropertyName );
                }

                int secondValue = int.MaxValue;
                if ( !string.IsNullOrEmpty( second.PropertyName ) )
                {
                    secondValue = this.sortedProperties.IndexOf( second.PropertyName );
                }

                // -1 if it's not in the list, should be at the end
                if ( firstValue == -1 )
                    firstValue = int.MaxValue;
                if ( secondValue == -1 )
                    secondValue = int.MaxValue;

                int result = firstValue.CompareTo( secondValue );
                if ( result == 0 )
                {
                    // The names are the tie-breaker, so the order stays deterministic for errors
                    // that share the same position.
                    result = string.Compare( first.PropertyName, second.PropertyName );
                }

                return result;
            }

            #endregion
        }
	}
}
