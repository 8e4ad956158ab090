/*
 * The workflow document model. It owns the root composite activity, the undo manager and the
 * modified flag; it looks up, creates and enables or disables activity proxies; and it validates
 * and publishes code. It also notifies subscribed IWorkflowNotifyTarget objects. Tree edits come
 * through the inherited IWorkflowProcessor members.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;

namespace Obnevio.Workflow.ComponentModel
{
    public interface IWorkflow : IWorkflowProcessor, IXmlSerializable, IDisposable, IServiceProvider
    {
        /// <summary>
        /// These events use the generic EventHandler with PropertyChangedEventArgs rather than the
        /// PropertyChangedEventHandler delegate.
        /// </summary>
        event EventHandler<PropertyChangedEventArgs> PropertyChanged;

        event EventHandler<Obnevio.ChangedEventArgs<string>> ActivityDisplayNameChanged;

        event EventHandler<Obnevio.ChangedEventArgs<string>> ActivitySafeNameChanged;

        event EventHandler<PropertyChangedEventArgs> ActivityPropertyChanged;

        bool Modified { get; set; }

        Obnevio.ComponentModel.IUndo<UndoOperation> UndoManager { get; }

        ICompositeActivityProxyEx RootActivity { get; }

        string FileExtension { get; }

        bool HasActivityProxyStubs { get; }

        ReadOnlyCollection<IActivityProxyEx> GetAllActivities();

        /// <summary>
        /// Activities can be found by key, by display name or by safe name.
        /// </summary>
        IActivityProxyEx GetActivity(string key);

        IActivityProxyEx GetActivityByName(string name);

        IActivityProxyEx GetActivityBySafeName(string safename);

        bool CanPublish();

        bool HasWarnings();

        /// <summary>
        /// Publish writes code either to a TextWriter together with an assembly version, or to a
        /// file path.
        /// </summary>
        void Publish(TextWriter codeText, string assemblyVersion);

        void Publish(string codefile);

        void SubscribeToNotifications(IWorkflowNotifyTarget target);

        void UnsubscribeFromNotifications(IWorkflowNotifyTarget target);

        void RefreshValidation();

        bool IsActivityTypeAllowed(Type type);

        /// <summary>
        /// IsActivityTypeAllowed takes the same Type that CreateActivity accepts.
        /// </summary>
        IActivityProxyEx CreateActivity(Type type);

        IActivityProxyEx CreateActivityCopy(IActivityProxyEx source);

        void EnableDisableActivity(IActivityProxyEx activity, bool enable);

        void EnableDisableActivities(ReadOnlyCollection<IActivityProxyEx> activities, bool enable);
    }
}
