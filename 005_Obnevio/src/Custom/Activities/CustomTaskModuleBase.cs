/*
 * CustomTaskModuleBase is the base for custom task modules. Execute runs the subclass's OnExecute
 * into a results list. If that throws an LFSO error with code 790 or 9067, it sets
 * checkForTermination and runs OnExecute once more. Each OpenConnection method copies that flag
 * into its ConnectionInfo. Connections and entries handed out are queued in objectsToDispose and
 * disposed together by Dispose. Warnings and messages gathered while running are exposed for the
 * caller to collect.
 */
namespace Obnevio.Custom.Activities
{
    using Obnevio.Connection;
    using Obnevio.Connection.Lfso;
    using Obnevio.Custom;
    using Obnevio.Workflow;
    using Obnevio.Workflow.ComponentModel;
    using System;
    using System.Collections.Generic;

    public abstract class CustomTaskModuleBase : IDisposable
    {
        private bool cancelled;
        /// <summary>
        /// Holds both Exception and string entries, depending on which AddWarning overload was
        /// used.
        /// </summary>
        private List<object> warnings = new List<object>();
        private List<string> messages = new List<string>();
        /// <summary>
        /// The module owns everything in this list; Dispose disposes the items in the order they
        /// were added.
        /// </summary>
        private List<IDisposable> objectsToDispose = new List<IDisposable>();
        /// <summary>
        /// False until Execute retries, and from then on copied into every connection opened by
        /// this instance.
        /// </summary>
        private bool checkForTermination;

        protected CustomTaskModuleBase()
        {
        }

        /// <summary>
        /// May run twice in one Execute call. The results list is cleared between runs, but
        /// warnings, messages and queued disposables from the first run are kept.
        /// </summary>
        protected abstract void OnExecute(CustomTaskOptions options, List<object> results);

        public List<object> Warnings
        {
            get
            {
                return this.warnings;
            }
        }

        public List<string> Messages
        {
            get
            {
                return this.messages;
            }
        }

        public bool Cancelled
        {
            get
            {
                return this.cancelled;
            }
            set
            {
                this.cancelled = value;
            }
        }

        /// <summary>
        /// Example: the first OnExecute throws an LFSO error with code 9067, so the flag becomes
        /// true, retVal is emptied and OnExecute runs again. If the second run throws, its
        /// exception leaves Execute unhandled. Any other code, or any exception that is not an LFSO
        /// one, is rethrown by the bare throw with its stack intact.
        /// </summary>
        public List<object> Execute(CustomTaskOptions options)
        {
            List<object> retVal = new List<object>();

            try
            {
                this.OnExecute(options, retVal);
            }
            catch (Exception ex)
            {
                if (LFSOException.IsLFSOException(ex))
                {
                    LFSOException lfsoException = new LFSOException(ex);
                    if (lfsoException.ErrorCode == 790 || lfsoException.ErrorCode == 9067)
                    {
                        this.checkForTermination = true;
                        // Retry to get a response from the server. Allow the case where connection hasn't been flushed after configuration changed.
                        retVal.Clear();
                        this.OnExecute(options, retVal);
                        return retVal;
                    }
                }
                throw;
            }
            
            return retVal;
        }

        public void Dispose()
        {
            this.Dispose(true);
        }

        public virtual void ModifyTaskRetryOptions(CustomTaskRetryOptions options)
        {
        }

        /// <summary>
        /// Each OpenConnection method follows the same steps and differs only in the LfsoVersion
        /// passed. authenticationInfo must be a ConnectionProfile, or the cast throws
        /// InvalidCastException.
        /// </summary>
        protected virtual ConnectionWrapper OpenConnection80(AuthenticationInfo authenticationInfo)
        {
            ConnectionProfile profile = (ConnectionProfile)authenticationInfo;
            ConnectionInfo info = profile.ToConnectionInfo();
            info.CheckForTermination = this.checkForTermination;

            // Runs after CheckForTermination is set, so an override sees the final info and can
            // still change it before the connection opens.
            this.BeforeOpenConnection(info);
            LFConnection connection = LFConnection.OpenConnection(info, LfsoVersion.v800);

            // Server-reported connection notices are moved into this module's warnings and
            // messages before the wrapper is handed out.
            ProcessConnectionErrors(connection);

            ConnectionWrapper wrapper = new ConnectionWrapper(connection);
            // Queued so Dispose closes the connection; callers must not outlive the module with
            // it.
            this.objectsToDispose.Add(wrapper);
            return wrapper;
        }

        protected virtual ConnectionWrapper OpenConnection81(AuthenticationInfo authenticationInfo)
        {
            ConnectionProfile profile = (ConnectionProfile)authenticationInfo;
            ConnectionInfo info = profile.ToConnectionInfo();
            info.CheckForTermination = this.checkForTermination;

            this.BeforeOpenConnection(info);
            LFConnection connection = LFConnection.OpenConnection(info, LfsoVersion.v810);

            ProcessConnectionErrors(connection);

            ConnectionWrapper wrapper = new ConnectionWrapper(connection);
            this.objectsToDispose.Add(wrapper);
            return wrapper;
        }

        protected virtual ConnectionWrapper OpenConnection82(AuthenticationInfo authenticationInfo)
        {
            ConnectionProfile profile = (ConnectionProfile)authenticationInfo;
            ConnectionInfo info = profile.ToConnectionInfo();
            info.CheckForTermination = this.checkForTermination;

            this.BeforeOpenConnection(info);
            LFConnection connection = LFConnection.OpenConnection(info, LfsoVersion.v820);

            ProcessConnectionErrors(connection);

            ConnectionWrapper wrapper = new ConnectionWrapper(connection);
            this.objectsToDispose.Add(wrapper);
            return wrapper;
        }

        protected virtual ConnectionWrapper OpenConnection83(AuthenticationInfo authenticationInfo)
        {
            ConnectionProfile profile = (ConnectionProfile)authenticationInfo;
            ConnectionInfo info = profile.ToConnectionInfo();
            info.CheckForTermination = this.checkForTermination;

            this.BeforeOpenConnection(info);
            LFConnection connection = LFConnection.OpenConnection(info, LfsoVersion.v830);

            ProcessConnectionErrors(connection);

            ConnectionWrapper wrapper = new ConnectionWrapper(connection);
            this.objectsToDispose.Add(wrapper);
            return wrapper;
        }

        protected virtual ConnectionWrapper OpenConnection90(AuthenticationInfo authenticationInfo)
        {
            ConnectionProfile profile = (ConnectionProfile)authenticationInfo;
            ConnectionInfo info = profile.ToConnectionInfo();
            info.CheckForTermination = this.checkForTermination;

            this.BeforeOpenConnection(info);
            LFConnection connection = LFConnection.OpenConnection(info, LfsoVersion.v900);

            ProcessConnectionErrors(connection);

            ConnectionWrapper wrapper = new ConnectionWrapper(connection);
            this.objectsToDispose.Add(wrapper);
            return wrapper;
        }

        protected virtual ConnectionWrapper OpenConnectionRA(AuthenticationInfo authenticationInfo)
        {
            ConnectionProfile profile = (ConnectionProfile)authenticationInfo;
            ConnectionInfo info = profile.ToConnectionInfo();
            info.CheckForTermination = this.checkForTermination;

            this.BeforeOpenConnection(info);
            // This method opens with LfsoVersion.v821.
            LFConnection connection = LFConnection.OpenConnection(info, LfsoVersion.v821);

            ProcessConnectionErrors(connection);

            ConnectionWrapper wrapper = new ConnectionWrapper(connection);
            this.objectsToDispose.Add(wrapper);
            return wrapper;
        }

        protected virtual ConnectionWrapper OpenConnectionRA91(AuthenticationInfo authenticationInfo)
        {
            ConnectionProfile profile = (ConnectionProfile)authenticationInfo;
            ConnectionInfo info = profile.ToConnectionInfo();
            info.CheckForTermination = this.checkForTermination;

            this.BeforeOpenConnection(info);
            // This method opens with LfsoVersion.LFSO910.
            LFConnection connection = LFConnection.OpenConnection(info, LfsoVersion.LFSO910);

            ProcessConnectionErrors(connection);

            ConnectionWrapper wrapper = new ConnectionWrapper(connection);
            this.objectsToDispose.Add(wrapper);
            return wrapper;
        }

        /// <summary>
        /// When shortcuts are resolved, the shortcut entry is disposed at once and only its target
        /// is queued. The returned BackingObject stays owned by the queued entry, so it is only
        /// valid until Dispose.
        /// </summary>
        protected virtual object GetEntry(ConnectionWrapper wrapper, int entryId, bool resolveShortcuts)
        {
            ILFEntry entry = wrapper.LiteConnection.Repository.GetEntryById(entryId);

            if (resolveShortcuts && entry.IsShortcut)
            {
                ILFEntry realEntry = ((ILFShortcut)entry).EntryReferenced;
                entry.Dispose();
                this.objectsToDispose.Add(realEntry);
                return realEntry.BackingObject;
            }

            this.objectsToDispose.Add(entry);
            return entry.BackingObject;
        }

        /// <summary>
        /// Same steps as the id-based overload, but looks the entry up by repository path.
        /// </summary>
        protected virtual object GetEntry(ConnectionWrapper wrapper, string entryPath, bool resolveShortcuts)
        {
            ILFEntry entry = wrapper.LiteConnection.Repository.GetEntryByPath(entryPath);

            if (resolveShortcuts && entry.IsShortcut)
            {
                ILFEntry realEntry = ((ILFShortcut)entry).EntryReferenced;
                entry.Dispose();
                this.objectsToDispose.Add(realEntry);
                return realEntry.BackingObject;
            }

            this.objectsToDispose.Add(entry);
            return entry.BackingObject;
        }

        protected virtual void BeforeOpenConnection(ConnectionInfo connectionInformation)
        {
        }

        /// <summary>
        /// Items are disposed in order; if one throws, the loop stops there and the exception
        /// propagates. The list is never emptied.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            foreach (IDisposable o in this.objectsToDispose)
            {
                o.Dispose();
            }
        }

        protected virtual void AddWarning(Exception warning)
        {
            this.warnings.Add(warning);
        }

        protected virtual void AddWarning(string warning)
        {
            this.warnings.Add(warning);
        }

        protected virtual void AddMessage(string message)
        {
            this.messages.Add(message);
        }

        /// <summary>
        /// Lets subclasses hand over ownership of their own disposables, so they are disposed along
        /// with the connections and entries.
        /// </summary>
        protected virtual void QueueItemDispose(IDisposable item)
        {
            this.objectsToDispose.Add(item);
        }

        /// <summary>
        /// Works only when the connection has errors and the server option
        /// RetrieveConnectionErrorMessage is true. Entries with IsError become warnings and the
        /// rest become messages. The list is cleared only on that path, so with the option off the
        /// errors stay on the connection.
        /// </summary>
        private void ProcessConnectionErrors(LFConnection connection)
        {
            if (connection.ConnectionErrors != null && connection.ConnectionErrors.Count > 0 && (bool)ServerApplication.GetOptions().GetServerOption(WorkflowServerOptionType.RetrieveConnectionErrorMessage))
            {
                foreach (LFConnectionError error in connection.ConnectionErrors)
                {
                    if (error.IsError)
                    {
                        this.AddWarning(error.Message);
                    }
                    else
                    {
                        this.AddMessage(error.Message);
                    }
                }

                connection.ConnectionErrors.Clear();
            }
        }
    }
}
