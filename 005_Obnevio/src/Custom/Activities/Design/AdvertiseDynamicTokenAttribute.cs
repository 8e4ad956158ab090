using System;

using Obnevio.Workflow.Activities;
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Custom.Activities.Design
{
    /// <summary>
    /// Represents an attribute that specifies which dynamic token advertisers appear in the available variables pane.
    /// </summary>
    /// <remarks>
    /// An activity can implement the <see cref="IDynamicTokenProvider"/> interface to supply a dynamic list of variables
    /// to display in the available variables pane. Specify the type of the class which implements this <see cref="IDynamicTokenProvider"/>
    /// interface to advertise those variables in the available variables pane.
    /// This attribute can be specified multiple times for an activity proxy class.
    /// </remarks>
    public class AdvertiseDynamicTokenAttribute : DynamicActivityTokenAttribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AdvertiseDynamicTokenAttribute"/> class.
        /// </summary>
        /// <param name="dynamicTokenProviderType">Type of the workflow IDynamicTokenProvider.</param>
        /// <exception cref="ArgumentException">The type specified by dymamicTokenProviderType does not implement the <see cref="IDynamicTokenProvider"/> interface or is not a class.</exception>
        public AdvertiseDynamicTokenAttribute(Type dynamicTokenProviderType)
            : base(dynamicTokenProviderType)
        {
        }
    }
}
