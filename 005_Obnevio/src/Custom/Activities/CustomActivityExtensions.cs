using System;
using System.Workflow.ComponentModel;
using System.Diagnostics;
using Obnevio.Workflow;
using Obnevio.Workflow.Activities;
using Obnevio.Connection;
using Obnevio.Connection.Lfso;

namespace Obnevio.Custom.Activities
{
    /// <summary>
    /// Extension methods for custom activities (and any classes implementing ICustomActivity).
    /// </summary>
    public static class CustomActivityExtensions
    {
        /// <summary>
        /// Returns an easier to use object for working with tokens. Extension method.
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public static WorkflowTokens GetTokensAPI(this ActivityExecutionContext context)
        {
            // A new wrapper is built on every call, and it throws at once if the context offers no
            // token service.
            return new WorkflowTokens(context);
        }

        /// <summary>
        /// Resolves the tokens in the given text, replacing them with their values from the workflow. Extension method.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="text"></param>
        /// <returns>The text with tokens resolved</returns>
        public static string ResolveTokensInText(this ActivityExecutionContext context, string text)
        {
            // Unlike WorkflowTokens, this path does not check for a missing token service before
            // use.
            ITokenService tokenService = ActivityUtils.GetTokenService(context);
            // Tokens resolve against context.Activity, the activity currently running, not against
            // any other activity.
            return tokenService.ResolveTokens(context.Activity, text);
        }

        /// <summary>
        /// The activity argument is ignored; resolution always uses the activity held by the
        /// context.
        /// </summary>
        public static string ResolveTokensInText(this Activity activity, ActivityExecutionContext context, string text)
        {
            // Forwards to the context overload, so both forms give identical results for the same
            // context.
            return ResolveTokensInText(context, text);
        }

        /// <summary>
        /// Sets the value of a token in the workflow. If includeActivityName = true, this activity's name is prepended to the token name. Extension method.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="tokenName"></param>
        /// <param name="includeActivityName"></param>
        /// <param name="tokenValue"></param>
        public static void SetToken(this Activity activity, ActivityExecutionContext context, string tokenName, bool includeActivityName, object tokenValue)
        {
            // The activity argument is ignored here as well; the token is named after
            // context.Activity.
            context.SetToken(tokenName, includeActivityName, tokenValue);
        }

        /// <summary>
        /// Sets the value of a token in the workflow. If includeActivityName = true, this activity's name is prepended to the token name. Extension method.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="tokenName"></param>
        /// <param name="includeActivityName"></param>
        /// <param name="tokenValue"></param>
        public static void SetToken(this ActivityExecutionContext context, string tokenName, bool includeActivityName, object tokenValue)
        {
            // The service is looked up again on each call, and its result is not checked for null.
            ITokenService tokenService = ActivityUtils.GetTokenService(context);

            // With true, the token is tied to the running activity, so the same name set by two
            // activities gives two distinct tokens; with false, the name is used as is.
            if (includeActivityName == true)
                tokenService.SetTokenValue(context.Activity, tokenName, tokenValue);
            else
                tokenService.SetTokenValue(tokenName, tokenValue);
        }

        /// <summary>
        /// Gets a AuthenticationInfo object that contains information about how to connect to a Obnevio application. Extension method.
        /// </summary>
        /// <param name="context">The activity execution context.</param>
        /// <returns>A AuthenticationInfo object.</returns>
        public static AuthenticationInfo GetAuthenticationInfo(this ActivityExecutionContext context)
        {
            // This is a direct cast, so a profile that is not an AuthenticationInfo throws
            // InvalidCastException rather than returning null.
            return (AuthenticationInfo)ActivityUtils.GetConnectionProfile(context);
        }

        /// <summary>
        /// Opens a connection to the Obnevio server by using the server, repository, username and password
        /// stored in the ServerConnection object in the current context. Extension method.
        /// </summary>
        /// <param name="context"></param>
        /// <returns>The lfsession object corresponding to Obnevio API 8.0 and below</returns>
        public static ConnectionWrapper OpenConnection80(this ActivityExecutionContext context)
        {
            // The OpenConnection methods below all follow one pattern; they differ only in the
            // server object version used to open the connection.
            ConnectionProfile profile = null;
            // An activity that supplies its own profile takes priority over the profile registered
            // in the context.
            IProfileActivityInternal internalActivity = context.Activity as IProfileActivityInternal;
            if(internalActivity != null)
            {
                profile = internalActivity.GetProfile(context);
            }
            else
            {
                // Only used when the activity does not supply a profile itself.
                profile = ActivityUtils.GetConnectionProfile(context);
            }
            // If the activity is not an ICustomActivity it becomes null and the connection opens
            // but is never tracked, so the caller must dispose it.
            return OpenConnection80(context.Activity as ICustomActivity, profile);
        }

        /// <summary>
        /// Gets the id of the workflow that the current activity belongs to. Extension method.
        /// </summary>
        /// <param name="context"></param>
        /// <returns>The workflow id</returns>
        public static int GetWorkflowId(this ActivityExecutionContext context)
        {
            // The id comes from the current activity in the context; no lookup is made on the
            // repository.
            return ActivityUtils.GetWorkflowId(context.Activity);
        }

        /// <summary>
        /// Opens a connection to the Obnevio server by using the server, repository, username and password
        /// stored in the ServerConnection object in the current context. Extension method.
        /// </summary>
        /// <returns>The lfsession object corresponding to Obnevio API 8.0 and below</returns>
        public static ConnectionWrapper OpenConnection80(this ICustomActivity activity, ConnectionProfile profile)
        {
            // Checked before opening so a missing profile never reaches the server object layer.
            if (profile == null)
                throw WER.NewArgumentNullException("ConnectionProfile");

            // The connection is opened here at once; a failed open throws before anything is
            // registered for cleanup.
            ConnectionWrapper connection = ConnectionWrapper.CreateConnection80(profile);
            if(activity != null)
            {
                // Registering it ties the connection's lifetime to the activity context, which
                // disposes it on unload.
                activity.AddDisposableRuntimeItem(connection);
            }

            // The returned wrapper is the same object registered for cleanup, so disposing it
            // early is fine because a second Dispose does nothing.
            return connection; 
        }

        /// <summary>
        /// Opens a connection to the Obnevio server by using the server, repository, username and password
        /// stored in the ServerConnection object in the current context. Extension method.
        /// </summary>
        /// <returns>The lfsession object corresponding to Obnevio API 8.0 and below</returns>
        public static ConnectionWrapper OpenConnection80(this ICustomActivity activity, AuthenticationInfo authenticationInfo)
        {
            
            // The parameter name given in the exception differs from the profile overload,
            // matching each method's own argument.
            if (authenticationInfo == null)
                throw WER.NewArgumentNullException("authenticationInfo");

            ConnectionWrapper connection = ConnectionWrapper.CreateConnection80(authenticationInfo);
            if (activity != null)
            {
                // Same lifetime rule as the profile overload: tracked only when an activity is
                // supplied.
                activity.AddDisposableRuntimeItem(connection);
            }

            return connection;
        }

        /// <summary>
        /// Opens a connection to the Obnevio server by using the server, repository, username and password
        /// stored in the ServerConnection object in the current context. Extension method.
        /// </summary>
        /// <param name="context"></param>
        /// <returns>The lfsession object corresponding to Obnevio API 8.1</returns>
        public static ConnectionWrapper OpenConnection81(this ActivityExecutionContext context)
        {
            // Same profile choice as OpenConnection80; only the server object version differs.
            ConnectionProfile profile = null;
            IProfileActivityInternal internalActivity = context.Activity as IProfileActivityInternal;
            if (internalActivity != null)
            {
                profile = internalActivity.GetProfile(context);
            }
            else
            {
                profile = ActivityUtils.GetConnectionProfile(context);
            }
            // A null activity here means the caller owns the returned connection and must dispose
            // it.
            return OpenConnection81(context.Activity as ICustomActivity, profile);
        }

        /// <summary>
        /// Opens a connection to the Obnevio server by using the server, repository, username and password
        /// stored in the ServerConnection object in the current context. Extension method.
        /// </summary>
        /// <returns>The lfsession object corresponding to Obnevio API 8.1</returns>
        public static ConnectionWrapper OpenConnection81(this ICustomActivity activity, ConnectionProfile profile)
        {
            if (profile == null)
                throw WER.NewArgumentNullException("ConnectionProfile");

            // Opens with the version 8.1 server objects.
            ConnectionWrapper connection = ConnectionWrapper.CreateConnection81(profile);
            if (activity != null)
            {
                activity.AddDisposableRuntimeItem(connection);
            }

            return connection;
        }

        /// <summary>
        /// Opens a connection to the Obnevio server by using the server, repository, username and password
        /// stored in the ServerConnection object in the current context. Extension method.
        /// </summary>
        /// <returns>The lfsession object corresponding to Obnevio API 8.1</returns>
        public static ConnectionWrapper OpenConnection81(this ICustomActivity activity, AuthenticationInfo authenticationInfo)
        {
            if (authenticationInfo == null)
                throw WER.NewArgumentNullException("authenticationInfo");

            ConnectionWrapper connection = ConnectionWrapper.CreateConnection81(authenticationInfo);
            if (activity != null)
            {
                activity.AddDisposableRuntimeItem(connection);
            }

            return connection;
        }

        /// <summary>
        /// Opens a connection to the Obnevio server by using the server, repository, username and password
        /// stored in the ServerConnection object in the current context. Extension method.
        /// </summary>
        /// <param name="context"></param>
        /// <returns>The lfsession object corresponding to Obnevio API 8.2 and below</returns>
        public static ConnectionWrapper OpenConnection82(this ActivityExecutionContext context)
        {
            // Same profile choice; the activity's own profile comes first.
            ConnectionProfile profile = null;
            IProfileActivityInternal internalActivity = context.Activity as IProfileActivityInternal;
            if (internalActivity != null)
            {
                profile = internalActivity.GetProfile(context);
            }
            else
            {
                profile = ActivityUtils.GetConnectionProfile(context);
            }
            return OpenConnection82(context.Activity as ICustomActivity, profile);
        }

        /// <summary>
        /// Opens a connection to the Obnevio server by using the server, repository, username and password
        /// stored in the ServerConnection object in the current context. Extension method.
        /// </summary>
        /// <returns>The lfsession object corresponding to Obnevio API 8.2 and below</returns>
        public static ConnectionWrapper OpenConnection82(this ICustomActivity activity, ConnectionProfile profile)
        {
            if (profile == null)
                throw WER.NewArgumentNullException("ConnectionProfile");

            // Opens with the version 8.2 server objects.
            ConnectionWrapper connection = ConnectionWrapper.CreateConnection82(profile);
            if (activity != null)
            {
                activity.AddDisposableRuntimeItem(connection);
            }

            return connection;
        }

        /// <summary>
        /// Opens a connection to the Obnevio server by using the server, repository, username and password
        /// stored in the ServerConnection object in the current context. Extension method.
        /// </summary>
        /// <returns>The lfsession object corresponding to Obnevio API 8.2 and below</returns>
        public static ConnectionWrapper OpenConnection82(this ICustomActivity activity, AuthenticationInfo authenticationInfo)
        {
            if (authenticationInfo == null)
                throw WER.NewArgumentNullException("authenticationInfo");

            ConnectionWrapper connection = ConnectionWrapper.CreateConnection82(authenticationInfo);
            if (activity != null)
            {
                activity.AddDisposableRuntimeItem(connection);
            }

            return connection;
        }


        /// <summary>
        /// Opens a connection to the Obnevio server by using the server, repository, username and password
        /// stored in the ServerConnection object in the current context. Extension method.
        /// </summary>
        /// <param name="context"></param>
        /// <returns>The lfsession object corresponding to Obnevio API 8.3 and below</returns>
        public static ConnectionWrapper OpenConnection83(this ActivityExecutionContext context)
        {
            // Same profile choice; the activity's own profile comes first.
            ConnectionProfile profile = null;
            IProfileActivityInternal internalActivity = context.Activity as IProfileActivityInternal;
            if (internalActivity != null)
            {
                profile = internalActivity.GetProfile(context);
            }
            else
            {
                profile = ActivityUtils.GetConnectionProfile(context);
            }
            return OpenConnection83(context.Activity as ICustomActivity, profile);
        }

        /// <summary>
        /// Opens a connection to the Obnevio server by using the server, repository, username and password
        /// stored in the ServerConnection object in the current context. Extension method.
        /// </summary>
        /// <returns>The lfsession object corresponding to Obnevio API 8.3 and below</returns>
        public static ConnectionWrapper OpenConnection83(this ICustomActivity activity, ConnectionProfile profile)
        {
            if (profile == null)
                throw WER.NewArgumentNullException("ConnectionProfile");

            // Opens with the version 8.3 server objects.
            ConnectionWrapper connection = ConnectionWrapper.CreateConnection83(profile);
            if (activity != null)
            {
                activity.AddDisposableRuntimeItem(connection);
            }

            return connection;
        }

        /// <summary>
        /// Opens a connection to the Obnevio server by using the server, repository, username and password
        /// stored in the ServerConnection object in the current context. Extension method.
        /// </summary>
        /// <returns>The lfsession object corresponding to Obnevio API 8.3 and below</returns>
        public static ConnectionWrapper OpenConnection83(this ICustomActivity activity, AuthenticationInfo authenticationInfo)
        {
            if (authenticationInfo == null)
                throw WER.NewArgumentNullException("authenticationInfo");

            ConnectionWrapper connection = ConnectionWrapper.CreateConnection83(authenticationInfo);
            if (activity != null)
            {
                activity.AddDisposableRuntimeItem(connection);
            }

            return connection;
        }

        /// <summary>
        /// Opens a connection to the Obnevio server by using the server, repository, username and password
        /// stored in the ServerConnection object in the current context. Extension method.
        /// </summary>
        /// <param name="context"></param>
        /// <returns>The lfsession object corresponding to Obnevio API 9.0 and below</returns>
        public static ConnectionWrapper OpenConnection90(this ActivityExecutionContext context)
        {
            // Same profile choice; the activity's own profile comes first.
            ConnectionProfile profile = null;
            IProfileActivityInternal internalActivity = context.Activity as IProfileActivityInternal;
            if (internalActivity != null)
            {
                profile = internalActivity.GetProfile(context);
            }
            else
            {
                profile = ActivityUtils.GetConnectionProfile(context);
            }
            return OpenConnection90(context.Activity as ICustomActivity, profile);
        }

        /// <summary>
        /// Opens a connection to the Obnevio server by using the server, repository, username and password
        /// stored in the ServerConnection object in the current context. Extension method.
        /// </summary>
        /// <returns>The lfsession object corresponding to Obnevio API 9.0 and below</returns>
        public static ConnectionWrapper OpenConnection90(this ICustomActivity activity, ConnectionProfile profile)
        {
            if (profile == null)
                throw WER.NewArgumentNullException("ConnectionProfile");

            // Opens with the version 9.0 server objects.
            ConnectionWrapper connection = ConnectionWrapper.CreateConnection90(profile);
            if (activity != null)
            {
                activity.AddDisposableRuntimeItem(connection);
            }

            return connection;
        }

        /// <summary>
        /// Opens a connection to the Obnevio server by using the server, repository, username and password
        /// stored in the ServerConnection object in the current context. Extension method.
        /// </summary>
        /// <returns>The lfsession object corresponding to Obnevio API 9.0 and below</returns>
        public static ConnectionWrapper OpenConnection90(this ICustomActivity activity, AuthenticationInfo authenticationInfo)
        {
            if (authenticationInfo == null)
                throw WER.NewArgumentNullException("authenticationInfo");

            ConnectionWrapper connection = ConnectionWrapper.CreateConnection90(authenticationInfo);
            if (activity != null)
            {
                activity.AddDisposableRuntimeItem(connection);
            }

            return connection;
        }

        /// <summary>
        /// Marked obsolete, so each call site gets a compiler warning pointing to
        /// OpenConnectionRA91.
        /// </summary>
        [Obsolete("Use OpenConnectionRA91")]
        public static ConnectionWrapper OpenConnectionRA(this ActivityExecutionContext context)
        {
            ConnectionProfile profile = null;
            IProfileActivityInternal internalActivity = context.Activity as IProfileActivityInternal;
            if (internalActivity != null)
            {
                profile = internalActivity.GetProfile(context);
            }
            else
            {
                profile = ActivityUtils.GetConnectionProfile(context);
            }
            return OpenConnectionRA(context.Activity as ICustomActivity, profile);
        }

        [Obsolete("Use OpenConnectionRA91")]
        public static ConnectionWrapper OpenConnectionRA(this ICustomActivity activity, ConnectionProfile profile)
        {
            if (profile == null)
                throw WER.NewArgumentNullException("ConnectionProfile");

            // Opens with the version 8.2.1 server objects, not 9.1; the separate 9.1 methods use a
            // different version.
            ConnectionWrapper connection = ConnectionWrapper.CreateConnectionRA(profile);
            if (activity != null)
            {
                activity.AddDisposableRuntimeItem(connection);
            }

            return connection;
        }

        [Obsolete("Use OpenConnectionRA91")]
        public static ConnectionWrapper OpenConnectionRA(this ICustomActivity activity, AuthenticationInfo authenticationInfo)
        {
            if (authenticationInfo == null)
                throw WER.NewArgumentNullException("authenticationInfo");

            ConnectionWrapper connection = ConnectionWrapper.CreateConnectionRA(authenticationInfo);
            if (activity != null)
            {
                activity.AddDisposableRuntimeItem(connection);
            }

            return connection;
        }

        /// <summary>
        /// Opens a connection to the Obnevio server by using the server, repository, username and password
        /// stored in the ServerConnection object in the current context. Extension method.
        /// </summary>
        /// <param name="context"></param>
        /// <returns>The lfsession object corresponding to Obnevio API 9.1 and below</returns>
        public static ConnectionWrapper OpenConnectionRA91(this ActivityExecutionContext context)
        {
            // Same profile choice; the activity's own profile comes first.
            ConnectionProfile profile = null;
            IProfileActivityInternal internalActivity = context.Activity as IProfileActivityInternal;
            if (internalActivity != null)
            {
                profile = internalActivity.GetProfile(context);
            }
            else
            {
                profile = ActivityUtils.GetConnectionProfile(context);
            }
            return OpenConnectionRA91(context.Activity as ICustomActivity, profile);
        }

        /// <summary>
        /// Opens a connection to the Obnevio server by using the server, repository, username and password
        /// stored in the ServerConnection object in the current context. Extension method.
        /// </summary>
        /// <returns>The lfsession object corresponding to Obnevio API 9.1 and below</returns>
        public static ConnectionWrapper OpenConnectionRA91(this ICustomActivity activity, ConnectionProfile profile)
        {
            if (profile == null)
                throw WER.NewArgumentNullException("ConnectionProfile");

            // Opens with the version 9.1 server objects.
            ConnectionWrapper connection = ConnectionWrapper.CreateConnectionRA91(profile);
            if (activity != null)
            {
                activity.AddDisposableRuntimeItem(connection);
            }

            return connection;
        }

        /// <summary>
        /// Opens a connection to the Obnevio server by using the server, repository, username and password
        /// stored in the ServerConnection object in the current context. Extension method.
        /// </summary>
        /// <returns>The lfsession object corresponding to Obnevio API 9.1 and below</returns>
        public static ConnectionWrapper OpenConnectionRA91(this ICustomActivity activity, AuthenticationInfo authenticationInfo)
        {
            if (authenticationInfo == null)
                throw WER.NewArgumentNullException("authenticationInfo");

            ConnectionWrapper connection = ConnectionWrapper.CreateConnectionRA91(authenticationInfo);
            if (activity != null)
            {
                activity.AddDisposableRuntimeItem(connection);
            }

            return connection;
        }
    }
}
