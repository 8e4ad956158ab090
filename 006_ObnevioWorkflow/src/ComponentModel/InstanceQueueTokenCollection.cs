namespace Obnevio.Workflow.ComponentModel
{
    using System;
    using System.Collections.Generic;
    using System.Workflow.ComponentModel;

    /// <summary>
    /// Contains message queues and their queue tokens.
    /// </summary>
    [Serializable()]
    public class InstanceQueueTokenCollection : List<InstanceQueueToken>
    {
        /// <summary>
        /// The property name used in a dependency property table to store an InstanceQueueTokenCollection.
        /// </summary>
        public const String InstanceQueueTokenCollectionPropertyName = "InstanceQueueTokenCollection";

        /// <summary>
        /// The DependencyProperty used by WorkflowRuntime properties so that we can store a serialized XML string in the DB.
        /// </summary>
        public static DependencyProperty InstanceQueueTokenCollectionProperty = DependencyProperty.RegisterAttached(InstanceQueueTokenCollectionPropertyName, 
                typeof(InstanceQueueTokenCollection), typeof(InstanceQueueTokenCollection));

    }
}
