// Stands in for WF3's DependencyObject and ActivityBind (System.Workflow.ComponentModel.dll, empty on
// Mono): each object keeps its dependency-property values and bindings.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace System.Workflow.ComponentModel
{
    public abstract class DependencyObject
    {
        private readonly Dictionary<DependencyProperty, object> values = new Dictionary<DependencyProperty, object>();
        private readonly Dictionary<DependencyProperty, ActivityBind> bindings = new Dictionary<DependencyProperty, ActivityBind>();

        protected DependencyObject() { }

        /// <summary>
        /// Always true: no workflow runtime initializes objects for execution in this stand-in.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected internal bool DesignMode { get { return true; } }

        /// <summary>
        /// The value set on this object, the bound value when a binding is set, else the default.
        /// </summary>
        public object GetValue(DependencyProperty dependencyProperty)
        {
            if (dependencyProperty == null) throw new ArgumentNullException("dependencyProperty");
            ActivityBind bind;
            if (bindings.TryGetValue(dependencyProperty, out bind))
            {
                return GetBoundValue(bind, dependencyProperty.PropertyType);
            }
            return GetValueBase(dependencyProperty);
        }

        public object GetValueBase(DependencyProperty dependencyProperty)
        {
            if (dependencyProperty == null) throw new ArgumentNullException("dependencyProperty");
            object value;
            return values.TryGetValue(dependencyProperty, out value) ? value : dependencyProperty.DefaultMetadata.DefaultValue;
        }

        public void SetValue(DependencyProperty dependencyProperty, object value)
        {
            if (dependencyProperty == null) throw new ArgumentNullException("dependencyProperty");
            ActivityBind bind;
            if (value is ActivityBind)
            {
                SetBinding(dependencyProperty, (ActivityBind)value);
            }
            else if (bindings.TryGetValue(dependencyProperty, out bind))
            {
                SetBoundValue(bind, value);
            }
            else
            {
                SetValueBase(dependencyProperty, value);
            }
        }

        public void SetValueBase(DependencyProperty dependencyProperty, object value)
        {
            if (dependencyProperty == null) throw new ArgumentNullException("dependencyProperty");
            values[dependencyProperty] = value;
        }

        public ActivityBind GetBinding(DependencyProperty dependencyProperty)
        {
            if (dependencyProperty == null) throw new ArgumentNullException("dependencyProperty");
            ActivityBind bind;
            return bindings.TryGetValue(dependencyProperty, out bind) ? bind : null;
        }

        /// <summary>
        /// Binds the property to another activity's member; a null bind removes the binding.
        /// </summary>
        public void SetBinding(DependencyProperty dependencyProperty, ActivityBind bind)
        {
            if (dependencyProperty == null) throw new ArgumentNullException("dependencyProperty");
            values.Remove(dependencyProperty);
            if (bind == null)
            {
                bindings.Remove(dependencyProperty);
            }
            else
            {
                bindings[dependencyProperty] = bind;
            }
        }

        public bool IsBindingSet(DependencyProperty dependencyProperty)
        {
            if (dependencyProperty == null) throw new ArgumentNullException("dependencyProperty");
            return bindings.ContainsKey(dependencyProperty);
        }

        /// <summary>
        /// Removes the value and the binding; true when there was either.
        /// </summary>
        public bool RemoveProperty(DependencyProperty dependencyProperty)
        {
            if (dependencyProperty == null) throw new ArgumentNullException("dependencyProperty");
            bool removedValue = values.Remove(dependencyProperty);
            bool removedBinding = bindings.Remove(dependencyProperty);
            return removedValue || removedBinding;
        }

        protected virtual object GetBoundValue(ActivityBind bind, Type targetType)
        {
            return bind.GetRuntimeValue(BindingActivity, targetType);
        }

        protected virtual void SetBoundValue(ActivityBind bind, object value)
        {
            bind.SetRuntimeValue(BindingActivity, value);
        }

        private Activity BindingActivity
        {
            get
            {
                Activity activity = this as Activity;
                if (activity == null) throw new InvalidOperationException("Bindings resolve only on activities.");
                return activity;
            }
        }
    }

    /// <summary>
    /// Binds a property to a member of another activity: Name names the activity, Path the member
    /// (dotted property path).
    /// </summary>
    public sealed class ActivityBind
    {
        public ActivityBind() : this(string.Empty, string.Empty) { }

        public ActivityBind(string name) : this(name, string.Empty) { }

        public ActivityBind(string name, string path)
        {
            Name = name;
            Path = path;
        }

        [DefaultValue("")]
        public string Name { get; set; }

        [DefaultValue("")]
        public string Path { get; set; }

        public object GetRuntimeValue(Activity activity, Type targetType)
        {
            object target = ResolveSource(activity);
            string[] members = (Path ?? string.Empty).Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string member in members)
            {
                target = GetMember(target, member).GetValue(target, null);
            }
            return target;
        }

        public void SetRuntimeValue(Activity activity, object value)
        {
            object target = ResolveSource(activity);
            string[] members = (Path ?? string.Empty).Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            if (members.Length == 0) throw new InvalidOperationException("The binding has no path to set.");
            for (int i = 0; i < members.Length - 1; i++)
            {
                target = GetMember(target, members[i]).GetValue(target, null);
            }
            GetMember(target, members[members.Length - 1]).SetValue(target, value, null);
        }

        private Activity ResolveSource(Activity activity)
        {
            if (activity == null) throw new ArgumentNullException("activity");
            Activity source = activity.GetActivityByName(Name);
            if (source == null)
            {
                throw new InvalidOperationException(string.Format("The activity '{0}' named by the binding does not exist.", Name));
            }
            return source;
        }

        private static PropertyInfo GetMember(object target, string name)
        {
            if (target == null) throw new InvalidOperationException(string.Format("The binding path reaches null before '{0}'.", name));
            // Only public instance properties resolve in this stub. WF3 bindings can also reach
            // fields.
            PropertyInfo property = target.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            if (property == null)
            {
                throw new InvalidOperationException(string.Format("'{0}' has no public property '{1}'.", target.GetType().FullName, name));
            }
            return property;
        }
    }
}
