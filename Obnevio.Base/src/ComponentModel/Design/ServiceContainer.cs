namespace Obnevio.ComponentModel.Design
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design;

    /// <summary>
    /// A service container that answers from its own services first, then from its parent;
    /// the parent can be changed (or cleared so the container no longer holds on to it).
    /// </summary>
    public class ServiceContainer : IServiceContainer
    {
        private readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        public ServiceContainer()
        {
        }

        public ServiceContainer(IServiceProvider parent)
        {
            this.Parent = parent;
        }

        public IServiceProvider Parent { get; set; }

        public void AddService(Type serviceType, object serviceInstance)
        {
            this.services[serviceType] = serviceInstance;
        }

        public void AddService(Type serviceType, object serviceInstance, bool promote)
        {
            this.AddService(serviceType, serviceInstance);
        }

        public void AddService(Type serviceType, ServiceCreatorCallback callback)
        {
            this.services[serviceType] = callback;
        }

        public void AddService(Type serviceType, ServiceCreatorCallback callback, bool promote)
        {
            this.AddService(serviceType, callback);
        }

        public void RemoveService(Type serviceType)
        {
            this.services.Remove(serviceType);
        }

        public void RemoveService(Type serviceType, bool promote)
        {
            this.RemoveService(serviceType);
        }

        public object GetService(Type serviceType)
        {
            object service;
            if (this.services.TryGetValue(serviceType, out service))
            {
                ServiceCreatorCallback callback = service as ServiceCreatorCallback;
                return callback != null ? callback(this, serviceType) : service;
            }
            return this.Parent != null ? this.Parent.GetService(serviceType) : null;
        }
    }

    /// <summary>
    /// The context a type converter or editor works in: the container, the object whose
    /// property is used and the property, with the services of a provider.
    /// </summary>
    public class TypeDescriptorContext : ITypeDescriptorContext
    {
        public TypeDescriptorContext(IContainer container, object instance, PropertyDescriptor propertyDescriptor)
        {
            this.Container = container;
            this.Instance = instance;
            this.PropertyDescriptor = propertyDescriptor;
        }

        public IContainer Container { get; private set; }

        public object Instance { get; private set; }

        public PropertyDescriptor PropertyDescriptor { get; private set; }

        public IServiceProvider ServiceProvider { get; set; }

        public object GetService(Type serviceType)
        {
            return this.ServiceProvider != null ? this.ServiceProvider.GetService(serviceType) : null;
        }

        public bool OnComponentChanging()
        {
            return true;
        }

        public void OnComponentChanged()
        {
        }
    }
}
