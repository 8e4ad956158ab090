using System;
using System.Collections.Generic;
using Obnevio.Connection;
using Obnevio.Connection.Lfso;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.ComponentModel.DataContracts;
using Obnevio.Workflow;
using Obnevio.Workflow.Objects;
using Obnevio.Collections;
using Obnevio.Workflow.Objects.DirectoryServices;
using Obnevio.Workflow.Actions;
using Obnevio.Workflow.Objects.Options;

namespace Obnevio.Workflow
{
    /// <summary>
    /// Helper class that wraps around validation activities, useful for caching efficiency for Repository objects
    /// Works keeping the PropertyBag passed along on validation process, and only gets objects from server when
    /// they are not already available.
    /// </summary>
    public static class ValidationCacheHelper
    {
        #region Private variables
        /// <summary>
        /// Outer cache key, formatted with the profile Guid. Its value is either a PropertyBag of
        /// repository lookups for that profile or a single connection error that stands in for all
        /// of them. ValidateProfile writes to this key as well.
        /// </summary>
        static string LFProfileKey = "LFProfile_{0}";
        /// <summary>
        /// Outer cache key, formatted with a workflow server name. Its value is a PropertyBag of
        /// linked-object lookups and PDF results for that server, or a WorkflowConnectionError that
        /// replaces the whole bag.
        /// </summary>
        static string WFLinkedObjectsKey = "WFLinkedObjects_{0}";
        /// <summary>
        /// Flat key for data source connection tests, formatted with the data source name. A null
        /// value means the test passed.
        /// </summary>
        static string DatabaseKey = "Database_{0}";
        /// <summary>
        /// Flat key for processing-server tests. TestConnection formats it with the server name,
        /// and TestModuleAvailability formats it with a longer composite string.
        /// </summary>
        static string DpsKey = "Dps_{0}";
        static string DpsModuleKey = "DpsModule_{0}";
        /// <summary>
        /// Outer cache key, formatted with the qualified directory name. Its value is a bag of
        /// trustees (or per-user errors) keyed by qualified user, or one directory-level error.
        /// </summary>
        static string TrusteeDirectoriesKey = "TrusteeDirectories_{0}";
        /// <summary>
        /// Inner key within the linked-object bag for a PDF result that has no password, formatted
        /// with the document id: id 7 gives "PDF_7".
        /// </summary>
        static string WFPDFKey = "PDF_{0}";
        /// <summary>
        /// Inner key for a password-specific PDF result, formatted with the cipher first and the id
        /// second, giving "PDF_{cipher}_{id}".
        /// </summary>
        static string WFPDFPasswordKey = "PDF_{0}_{1}";
        #endregion

        /// <summary>
        /// Gets a repository field by name
        /// </summary>
        /// <param name="field"></param>
        /// <param name="profile"></param>
        /// <returns></returns>
        public static object GetField(string field, IWorkflowProfile profile, IActivityProxyEx proxy, PropertyBag cache)
        {
            // Each of these public lookups forwards to GetLFObject with its MetadataType. The
            // caller gets back the repository object, a MetadataValidationError, or null when the
            // profile or its connection profile is missing.
            return GetLFObject(field, profile, proxy, cache, MetadataType.Field);
        }

        /// <summary>
        /// Gets a repository template by name
        /// </summary>
        /// <param name="template"></param>
        /// <param name="profile"></param>
        /// <returns></returns>
        public static object GetTemplate(string template, IWorkflowProfile profile, IActivityProxyEx proxy, PropertyBag cache)
        {
            return GetLFObject(template, profile, proxy, cache, MetadataType.Template);
        }

        /// <summary>
        /// Gets a repository Tag by name
        /// </summary>
        /// <param name="tag"></param>
        /// <param name="profile"></param>
        /// <returns></returns>
        public static object GetTag(string tag, IWorkflowProfile profile, IActivityProxyEx proxy, PropertyBag cache)
        {
            return GetLFObject(tag, profile, proxy, cache, MetadataType.Tag);
        }

        /// <summary>
        /// Gets a repository Stamp by name
        /// </summary>
        /// <param name="stamp"></param>
        /// <param name="profile"></param>
        /// <returns></returns>
        public static object GetStamp(string stamp, IWorkflowProfile profile, IActivityProxyEx proxy, PropertyBag cache)
        {
            return GetLFObject(stamp, profile, proxy, cache, MetadataType.Stamp);
        }

        /// <summary>
        /// Gets a repository volume by name
        /// </summary>
        /// <param name="volume"></param>
        /// <param name="profile"></param>
        /// <returns></returns>
        public static object GetVolume(string volume, IWorkflowProfile profile, IActivityProxyEx proxy, PropertyBag cache)
        {
            return GetLFObject(volume, profile, proxy, cache, MetadataType.Volume);
        }

        /// <summary>
        /// Gets a repository volume by name
        /// </summary>
        /// <param name="volume"></param>
        /// <param name="profile"></param>
        /// <returns></returns>
        public static object GetVolume(string volume, ConnectionProfile profile, Guid profileId, IActivityProxyEx proxy, PropertyBag cache)
        {
            // This overload takes a raw ConnectionProfile and Guid instead of an IWorkflowProfile,
            // so it skips the null-profile check in the six-argument GetLFObject and goes straight
            // to the cached lookup.
            return GetLFObject(volume, null, profile, profileId, proxy, cache, MetadataType.Volume);
        }

        /// <summary>
        /// Gets a citation link by source and target names
        /// </summary>
        /// <param name="name"></param>
        /// <param name="profile"></param>
        /// <param name="proxy"></param>
        /// <param name="cache"></param>
        /// <param name="alsoCheckReverseRule">Whether to also check linktype in reverse order (target to source)</param>
        /// <returns></returns>
        public static object GetLink(string name, Pair<String, String> link, IWorkflowProfile profile, IActivityProxyEx proxy, PropertyBag cache, bool alsoCheckReverseRule = false)
        {
            // The order matters: GetLFObject reads index 0 as the source, index 1 as the target
            // and index 2 as the reverse flag. The cache key comes only from name, not from the
            // link pair.
            object[] linkInfo = new object[] { link.First, link.Second, alsoCheckReverseRule };
            return GetLFObject(name, linkInfo, profile, proxy, cache, MetadataType.Link);
        }

        static object GetLFObject(string name, IWorkflowProfile profile, IActivityProxyEx proxy, PropertyBag cache, MetadataType type)
        {
            // Forwards with no extra info; only Link lookups use the info argument.
            return GetLFObject(name, null, profile, proxy, cache, type);
        }
        static object GetLFObject(string name, object info, IWorkflowProfile profile, IActivityProxyEx proxy, PropertyBag cache, MetadataType type)
        {
            // When there is no profile or connection profile, the method returns null and writes
            // nothing to the cache.
            if (profile == null || profile.ConnectionProfile == null)
            {
                return null;
            }

            return GetLFObject(name, info, profile.ConnectionProfile, profile.ProfileId, proxy, cache, type);
        }

        /// <summary>
        /// Checks a profile by opening a connection and disposing it at once. A null profile or a
        /// working connection returns null, and nothing is cached for that case.
        /// </summary>
        public static object ValidateProfile(ConnectionProfile profile, Guid profileId, IActivityProxyEx activity, PropertyBag cache)
        {
            String key = String.Format(LFProfileKey, profileId.ToString());
            if (profile != null)
            {
                try
                {
                    ConnectionInfo info = profile.ToConnectionInfo();
                    using (LFConnection conn = LFConnection.OpenConnection(info))
                    { // just need to check the connection works
                    }
                }
                catch (Exception ex)
                {
                    // The failure is stored under the same LFProfile key that GetLFObject uses,
                    // replacing any bag for that profile. Later GetLFObject calls for this profile
                    // then return this error through GetExistingObject without reconnecting.
                    MetadataValidationError error = new MetadataValidationError(ex, String.Empty, activity, ErrorLevel.Error, profile.ProfileName, ValidationErrorType.ConnectionError, true);
                    cache[key] = error;
                    return error;
                }
            }
            return null;
        }

        /// <summary>
        /// Core repository lookup. It checks the profile's cached bag first and otherwise opens a
        /// new connection for the single name being requested. A successful connection caches
        /// whatever the repository returned, even null. A lookup failure caches a Warning-level
        /// error for that name. A connection failure caches an Error-level ConnectionError for the
        /// whole profile.
        /// </summary>
        static object GetLFObject(string name, object info, ConnectionProfile profile, Guid profileId, IActivityProxyEx proxy, PropertyBag cache, MetadataType type)
        {
            bool addProfileToCache = false;
            string repoKey = String.Format(LFProfileKey, profileId.ToString());
            // The per-type template gives inner keys such as "LFTemplate_Invoice" for a template
            // named Invoice, so names of different types never collide within one profile bag.
            String objectKey = String.Format(GetKey(type), name);

            PropertyBag repo;

            // On a cache miss, a new bag is built here and is added to the cache only once a
            // lookup succeeds or the connection fails.
            if (!cache.ContainsKey(repoKey))
            {
                repo = new PropertyBag();
                addProfileToCache = true;
            }
            else
            {
                // This call returns a cached connection error, a cached object, a copy of a cached
                // lookup error, or the bag when this name has not been looked up yet. Only the bag
                // case goes on to the server.
                object existing = GetExistingObject(repoKey, objectKey, cache, name, proxy);
                if (existing is PropertyBag)
                {
                    repo = (PropertyBag)existing;
                }
                else
                {
                    return existing;
                }
            }

            if (profile != null)
            {
                try
                {
                    ConnectionInfo connectionInfo = profile.ToConnectionInfo();
                    // A new connection is opened for every uncached name, and the using block
                    // disposes it on every path out.
                    using (LFConnection conn = LFConnection.OpenConnection(connectionInfo))
                    {
                        try
                        {
                            LFRepository db = conn.Repository;
                            object retval = null;
                            if (type == MetadataType.Field)
                            {
                                retval = db.GetTemplateFieldByName(name);
                            }
                            else if (type == MetadataType.Template)
                            {
                                retval = db.GetTemplateByName(name);
                            }
                            else if (type == MetadataType.Tag)
                            {
                                retval = db.GetTagByName(name);
                            }
                            else if (type == MetadataType.Volume)
                            {
                                retval = db.GetVolumeByName(name);
                            }
                            else if (type == MetadataType.Link)
                            {
                                // Unpacks the array built by GetLink; a bad array shape throws
                                // here and is reported through the inner catch as a LinkError.
                                Pair<string, string> linkInfo = new Pair<string, string>((info as object[])[0] as string, (info as object[])[1] as string);
                                bool alsoCheckReverse = (bool)((info as object[])[2]);
                                retval = GetLinkInternal(linkInfo.First, linkInfo.Second, alsoCheckReverse, db);
                            }
                            else if (type == MetadataType.Stamp)
                            {
                                retval = db.GetPublicStampByName(name);
                            }

                            // A null result is cached too, so a name the repository returned
                            // nothing for is not looked up again.
                            repo.Add(objectKey, retval);
                            // The bag joins the cache only on this path; before this point the
                            // outer key may still be missing.
                            if (addProfileToCache)
                            {
                                cache.Add(repoKey, repo);
                            }

                            return retval;
                        }
                        catch (Exception error)
                        {
                            // Lookup failures are Warnings with the error type for this kind of
                            // metadata (for example TemplateError), and they are stored under the
                            // object's own key so that only this name is affected.
                            MetadataValidationError retVal = new MetadataValidationError(error, name, proxy, ErrorLevel.Warning, profile.ProfileName, GetErrorType(type), true);
                            repo.Add(objectKey, retVal);
                            return retVal;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // if the connection's bad we don't know if the name's correct
                    MetadataValidationError retVal = new MetadataValidationError(ex, string.Empty, proxy, ErrorLevel.Error, profile.ProfileName, ValidationErrorType.ConnectionError, true);

                    // Add is used when the outer key was absent and the indexer when it already
                    // held a bag; in both cases the bag is replaced by one profile-wide connection
                    // error.
                    if (addProfileToCache)
                    {
                        cache.Add(repoKey, retVal);
                    }
                    else
                    {
                        cache[repoKey] = retVal;
                    }

                    return retVal;
                }

            }
            // Reached only when the profile is null: nothing is looked up and nothing is cached.
            return null;
        }

        /// <summary>
        /// Does a linear scan of every link type in the repository. A link type matches when its
        /// source and target names equal the request, or the reverse when alsoCheckReverse is set.
        /// With source A and target B, a type A→B always matches, and a type B→A matches only with
        /// the flag.
        /// </summary>
        static object GetLinkInternal(string source, string target, bool alsoCheckReverse, LFRepository db)
        {
            var links = db.GetAllLinkTypes();

            foreach (LFLinkType l in links)
            {
                if ((source == l.SourceName && target == l.TargetName) ||
                    (alsoCheckReverse && source == l.TargetName && target == l.SourceName))
                {
                    return l;
                }
            }
            // Throwing here means the caller's inner catch turns "no such link" into a cached
            // LinkError warning.
            throw new Exception(Resources.Validation_NoLinkFound);
        }

        /// <summary>
        /// Gets a Trustee by name/user
        /// </summary>
        /// <param name="qualifiedUser"></param>
        /// <param name="qualifiedDirectory"></param>
        /// <param name="name">Friendly name that will be set into the error</param>
        /// <param name="checkGroup"></param>
        /// <param name="checkUser"></param>
        /// <param name="provider"></param>
        /// <param name="proxy"></param>
        /// <param name="cache"></param>
        /// <returns></returns>
        public static object GetTrustee(string qualifiedUser, string qualifiedDirectory, string name, bool checkGroup, bool checkUser, string provider, IActivityProxyEx proxy, PropertyBag cache)
        {
            // get the trustee directory, this will have all users
            string trusteeDirectoryKey = String.Format(TrusteeDirectoriesKey, qualifiedDirectory);

            PropertyBag repo;
            // This flag is true when the directory is already cached, which is
            // the opposite of the flag in the other lookups; the branches below read it in that
            // sense.
            bool alreadyCached = cache.ContainsKey(trusteeDirectoryKey);
            if (!alreadyCached)
            {
                repo = new PropertyBag();
            }
            else
            {
                // The directory bag is keyed by qualifiedUser, so a hit returns the Trustee or a
                // copy of a per-user error, and a miss returns the bag.
                object existing = GetExistingObject(trusteeDirectoryKey, qualifiedUser, cache, name, proxy);
                if (existing is PropertyBag)
                {
                    repo = (PropertyBag)existing;
                }
                else if (existing is MetadataValidationError)
                {
                    (existing as MetadataValidationError).IsFirst = false;
                    // A directory-level error is stored without a name or activity of its own, so
                    // a copy is fitted to this call. UserConnectionError copies are returned as
                    // they are, while other errors take this caller's name, proxy and error type.
                    var validationError = (existing as MetadataValidationError).Copy();

                    if (validationError.ErrorType != ValidationErrorType.UserConnectionError)
                    {
                        validationError.Name = name;
                        validationError.Activity = proxy;
                        // Error-type choice: both flags give TrusteeError, only checkGroup gives
                        // GroupError, and anything else (only checkUser, or neither) gives
                        // UserError. The same mapping is repeated for a trustee that is not found.
                        if (checkGroup && checkUser != false)
                        {
                            validationError.ErrorType = ValidationErrorType.TrusteeError;
                        }
                        else if (checkGroup)
                        {
                            validationError.ErrorType = ValidationErrorType.GroupError;
                        }
                        else
                        {
                            validationError.ErrorType = ValidationErrorType.UserError;
                        }
                    }
                    return validationError;
                }
                else
                {
                    // cached and we have the object, check whether the retrieved object is a group if
                    // the activity is for group, or viceversa, or if is user for an activity specifying a user or user/group
                    if ((checkGroup != checkUser) && (checkGroup != ((Trustee)existing).IsGroup))
                    {
                        // A mismatch is checked only when exactly one flag is set. With
                        // checkGroup=true, checkUser=false and a cached trustee whose IsGroup is
                        // false, this returns a GroupError saying the group is a user.
                        return CreateMismatchError(name, proxy, provider, checkGroup);
                    }
                    return existing;
                }
            }

            // Obtain the trustee directory, which will contain the users
            List<TrusteeDirectory> dirs = new List<TrusteeDirectory>();
            MetadataValidationError dpsError = null;
            try
            {
                // Directories are fetched on every call that reaches this point, including calls
                // that found a cached bag but no entry for this user.
                dirs.AddRange(ActivityActions.GetTrusteeDirectories());
            }
            catch (Exception e)
            {
                dpsError = new MetadataValidationError(e, name, proxy, ErrorLevel.Error, provider, ValidationErrorType.UserConnectionError, true);
            }

            if (dpsError == null)
            {
                // Get the TrusteeDirectory by specifying said source in the qualifiedDirectory
                var d = dirs.Find(x => x.QualifiedName == qualifiedDirectory);
                // A directory list that loads but lacks qualifiedDirectory is treated the same as
                // a failure to load directories: a UserConnectionError.
                if (d == null)
                {
                    string source = String.Format(Resources.ValidationTrusteeSourceNotFound, provider);
                    dpsError = new MetadataValidationError(new Exception(source), name, proxy, ErrorLevel.Error, provider, ValidationErrorType.UserConnectionError, true);
                }
            }

            if (dpsError != null)
            {
                // A directory error replaces the whole bag, so every later lookup in this
                // directory returns it through GetExistingObject.
                if (!alreadyCached)
                {
                    cache.Add(trusteeDirectoryKey, dpsError);
                }
                else
                {
                    cache[trusteeDirectoryKey] = dpsError;
                }
                return dpsError;
            }

            // With neither flag set, only the directory's existence is checked. The method returns
            // true before the bag is added to the cache, so nothing for this directory is stored
            // on that path.
            if ((!checkUser) && (!checkGroup))
            {
                return true;
            }

            // A cached bag is already in the cache; only a newly built one needs adding.
            if (!alreadyCached)
            {
                cache.Add(trusteeDirectoryKey, repo);
            }
            Trustee trustee = null;
            try
            {
                trustee = ActivityActions.GetTrustee(qualifiedUser, dirs);

                if (trustee != null)
                {
                    // The trustee is cached before the type check, so a later mismatch is caught
                    // by the cached branch above rather than by this one.
                    repo.Add(qualifiedUser, trustee);
                    if ((checkGroup != checkUser) && (checkGroup != trustee.IsGroup))
                    {
                        return CreateMismatchError(name, proxy, provider, checkGroup);
                    }
                    return trustee;
                }
                string error_message = Resources.ValidationTrusteeNotFound;
                ValidationErrorType validationErrorType;
                if (checkGroup && checkUser != false)
                {
                    validationErrorType = ValidationErrorType.TrusteeError;
                }
                else if (checkGroup)
                {
                    validationErrorType = ValidationErrorType.GroupError;
                }
                else
                {
                    validationErrorType = ValidationErrorType.UserError;
                }

                // A trustee that is not found becomes a Warning stored under the user's key, so a
                // repeat check returns a copy of it with the new caller's name.
                MetadataValidationError ex = new MetadataValidationError(new Exception(error_message), name, proxy, ErrorLevel.Warning, provider, validationErrorType, true);
                repo.Add(qualifiedUser, ex);
                return ex;
            }
            catch (Exception error)
            {
                // Exceptions from the trustee lookup are cached per user as UserConnectionError
                // warnings, which leaves the rest of the directory bag in place.
                MetadataValidationError retVal = new MetadataValidationError(error, name, proxy, ErrorLevel.Warning, provider, ValidationErrorType.UserConnectionError, true);

                // User will be null when used for Assign to Activity User
                if (qualifiedUser == null)
                {
                    qualifiedUser = string.Empty;
                }

                // The indexer writes to the empty-string key in place of null; an earlier entry
                // under that key is overwritten.
                repo[qualifiedUser] = retVal;
                return retVal;
            }
        }

        /// <summary>
        /// The isGroup flag says what the activity expected. When true, the found trustee was a
        /// user, so the message is ValidationGroupIsUser with GroupError. When false, the found
        /// trustee was a group, so the message is ValidationUserIsGroup with UserError.
        /// </summary>
        static MetadataValidationError CreateMismatchError(string name, IActivityProxyEx proxy, string provider, bool isGroup)
        {
            string errorMsg;
            ValidationErrorType type;
            if (isGroup)
            {
                errorMsg = string.Format(Resources.ValidationGroupIsUser, name);
                type = ValidationErrorType.GroupError;
            }
            else
            {
                errorMsg = string.Format(Resources.ValidationUserIsGroup, name);
                type = ValidationErrorType.UserError;
            }
            return new MetadataValidationError(new Exception(errorMsg), name, proxy, ErrorLevel.Warning, provider, type, true);
        }

        /// <summary>
        /// Gets an attachment by its document ID
        /// </summary>
        /// <param name="name"></param>
        /// <param name="id"></param>
        /// <param name="proxy"></param>
        /// <param name="cache"></param>
        /// <returns></returns>
        public static object GetAttachment(string name, int id, IActivityProxyEx proxy, PropertyBag cache)
        {
            // These id-based lookups all use the default server's linked-object bag through the
            // five-argument GetLinkedObject.
            return GetLinkedObject(MetadataType.Attachment, name, id, proxy, cache);
        }

        /// <summary>
        /// Gets an email server by its connection id
        /// </summary>
        /// <param name="name"></param>
        /// <param name="id"></param>
        /// <param name="proxy"></param>
        /// <param name="cache"></param>
        /// <returns></returns>
        public static object GetEmailServer(string name, int id, IActivityProxyEx proxy, PropertyBag cache)
        {
            return GetLinkedObject(MetadataType.EmailServer, name, id, proxy, cache);
        }

        /// <summary>
        /// Gets a dps server by its connection id
        /// </summary>
        /// <param name="name"></param>
        /// <param name="id"></param>
        /// <param name="proxy"></param>
        /// <param name="cache"></param>
        /// <returns></returns>
        public static object GetDistributedProcessingServer(string name, int id, IActivityProxyEx proxy, PropertyBag cache)
        {
            return GetLinkedObject(MetadataType.DistributedProcessingServer, name, id, proxy, cache);
        }

        /// <summary>
        /// Gets a datasource by its connection id
        /// </summary>
        /// <param name="name"></param>
        /// <param name="id"></param>
        /// <param name="proxy"></param>
        /// <param name="cache"></param>
        /// <returns></returns>
        public static object GetDataSource(string name, int id, IActivityProxyEx proxy, PropertyBag cache)
        {
            return GetLinkedObject(MetadataType.DataSource, name, id, proxy, cache);
        }

        /// <summary>
        /// Gets a certificate by its name
        /// </summary>
        /// <param name="name"></param>
        /// <param name="id"></param>
        /// <param name="proxy"></param>
        /// <param name="cache"></param>
        /// <returns></returns>
        public static object GetCertificate(string name, int id, IActivityProxyEx proxy, PropertyBag cache)
        {
            return GetLinkedObject(MetadataType.Certificate, name, id, proxy, cache);
        }

        /// <summary>
        /// Gets a workflow by its name
        /// </summary>
        /// <param name="name"></param>
        /// <param name="id"></param>
        /// <param name="workflowServer"></param>
        /// <param name="proxy"></param>
        /// <param name="cache"></param>
        /// <returns></returns>
        public static object GetWorkflow(string name, int id, string workflowServer, IActivityProxyEx proxy, PropertyBag cache)
        {
            // Only this lookup passes an explicit server name, which both picks the outer cache
            // bag and is used to open the connection.
            return GetLinkedObject(MetadataType.Workflow, name, id, workflowServer, proxy, cache);
        }

        static object GetLinkedObject(MetadataType type, string name, int id, IActivityProxyEx proxy, PropertyBag cache)
        {
            // Uses the configured default server name only to build the outer cache key; the other
            // types still connect through CreateDefaultConnection.
            return GetLinkedObject(type, name, id, WorkflowApplication.Default.Configuration.ServerName, proxy, cache);
        }

        /// <summary>
        /// Workflow-server lookup with caching. Workflow and Certificate entries are keyed by name,
        /// and other types by id when the id is not negative. Otherwise innerKey stays null and
        /// results are neither read from nor written to the per-object cache. A connection failure
        /// replaces the server's whole bag with one WorkflowConnectionError.
        /// </summary>
        static object GetLinkedObject(MetadataType type, string name, int id, string wfServer, IActivityProxyEx proxy, PropertyBag cache)
        {
            PropertyBag repo;
            string innerKey = null;
            bool keyByName = GetKeyByName(type);

            // For example, an attachment with id 12 gets the inner key "WFAttachment_12", while a
            // certificate named Sign gets "Certificate_Sign" whatever its id.
            if (keyByName)
            {
                innerKey = String.Format(GetKey(type), name);
            }
            else if (id >= 0)
            {
                innerKey = String.Format(GetKey(type), id);
            }
            string linkedObjectKey = String.Format(WFLinkedObjectsKey, wfServer);
            bool alreadyCached = cache.ContainsKey(linkedObjectKey);

            if (!alreadyCached)
            {
                repo = new PropertyBag();
            }
            else
            {
                //this preserves connection exceptions, so it skips getting again
                object existing = GetExistingObject(linkedObjectKey, innerKey, cache, name, proxy);
                if (existing is PropertyBag)
                {
                    repo = (PropertyBag)existing;
                }
                else
                {
                    // A cached outer connection error, an object found earlier, or a copied
                    // per-object error ends the call here without connecting.
                    return existing;
                }
            }

            try
            {
                // Published workflows are read from the named server; every other type uses the
                // default connection.
                using (WorkflowConnection conn = type == MetadataType.Workflow ?
                        WorkflowConnection.CreateConnection(wfServer, WorkflowApplication.Default.ApplicationName) :
                        WorkflowConnection.CreateDefaultConnection())
                {
                    object retVal = null;

                    Exception error = null;

                    try
                    {
                        // A negative id is rejected for attachments, processing servers and data
                        // sources by throwing; the inner catch turns that into a cached error.
                        // Email servers are not rejected here and still go on to GetItem.
                        if (id < 0)
                        {
                            switch (type)
                            {
                                case MetadataType.Attachment:
                                    throw WER.NewInvalidOperationException(654, name);
                                case MetadataType.DistributedProcessingServer:
                                    throw WER.NewInvalidOperationException(729, name);
                                case MetadataType.DataSource:
                                    throw WER.NewInvalidOperationException(452, name);
                            }
                        }

                        if (type == MetadataType.Attachment)
                        {
                            retVal = conn.Settings.Attachments.GetItem(id, false);
                        }
                        if (type == MetadataType.DataSource)
                        {
                            retVal = conn.Settings.DataSources.GetItem(id, false);
                        }
                        if (type == MetadataType.EmailServer)
                        {
                            retVal = conn.Settings.EmailServers.GetItem(id, false);
                        }
                        if (type == MetadataType.DistributedProcessingServer)
                        {
                            retVal = conn.Settings.DistributedProcessingServers.GetItem(id, false);
                        }
                        if (type == MetadataType.Workflow)
                        {
                            // Workflows and certificates are fetched by name; the four settings
                            // collections above are fetched by id.
                            retVal = conn.Database.GetPublishedWorkflow(name, false);
                        }
                        if (type == MetadataType.Certificate)
                        {
                            retVal = conn.Settings.Certificates.GetItem(name, false);
                        }
                        // A null result becomes a not-found error and is not cached as null. This
                        // differs from GetLFObject, which caches null results.
                        if (retVal == null)
                        {
                            if (type == MetadataType.Workflow)
                            {
                                error = new Exception(WER.FormatTrackingMessage(516, new string[] { name }));
                            }
                            else if (type == MetadataType.TrusteeDirectory)
                            {
                                error = new Exception(WER.FormatTrackingMessage(518, new string[] { name }));
                            }
                            else
                            {
                                error = new Exception(WorkflowErrors.ObjectNotFound);
                            }
                        }
                        else
                        {
                            // Successful results are cached only when there is an inner key; the
                            // finally block still adds a new bag to the cache before this return
                            // completes.
                            if (innerKey != null)
                            {
                                repo.Add(innerKey, retVal);
                            }
                            return retVal;
                        }
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                    }
                    finally
                    {
                        // Runs on success, on a not-found result and on exceptions alike, so a new
                        // bag is always stored in the cache once the connection is open.
                        if (!alreadyCached)
                        {
                            cache.Add(linkedObjectKey, repo);
                        }
                    }

                    // Lookup failures here are Error level and carry the type-specific error type,
                    // such as AttachmentError or WorkflowError.
                    MetadataValidationError retVal2 = new MetadataValidationError(error, name, proxy, ErrorLevel.Error, string.Empty, GetErrorType(type), true);
                    if (innerKey != null)
                    {
                        repo.Add(innerKey, retVal2);
                    }
                    return retVal2;
                }
            }
            catch (Exception ex)
            {
                // if the connection's bad we don't know if the name's correct
                MetadataValidationError retVal = new MetadataValidationError(ex, string.Empty, proxy, ErrorLevel.Error, wfServer, ValidationErrorType.WorkflowConnectionError, true);

                // The connection error takes the place of the whole server bag, so every later
                // linked-object lookup and PDF lookup for this server gets this error.
                if (!alreadyCached)
                {
                    cache.Add(linkedObjectKey, retVal);
                }
                else
                {
                    cache[linkedObjectKey] = retVal;
                }

                return retVal;
            }
        }

        /// <summary>
        /// Name-keyed types are those whose inner cache key comes from the name rather than the id.
        /// </summary>
        static bool GetKeyByName(MetadataType type)
        {
            return type == MetadataType.Workflow || type == MetadataType.Certificate;
        }

        /// <summary>
        /// Gets a cached PDF result by its id and cipher
        /// </summary>
        /// <param name="name"></param>
        /// <param name="id"></param>
        /// <param name="proxy"></param>
        /// <param name="cache"></param>
        /// <returns></returns>
        public static object GetPDFResult(string name, int id, string cipher, IActivityProxyEx proxy, PropertyBag cache)
        {
            // Reads a PDF result from the default server's linked-object bag and never contacts a
            // server. It returns null when that bag does not exist yet, so PDF results only live
            // alongside linked objects already cached for that server.
            String innerKey = String.Format(WFPDFKey, id);

            string wfServer = WorkflowApplication.Default.Configuration.ServerName;
            string linkedObjectKey = String.Format(WFLinkedObjectsKey, wfServer);

            // check the linked object cache
            bool alreadyCached = cache.ContainsKey(linkedObjectKey);

            if (!alreadyCached)
            {
                return null;
            }
            else
            {
                // Looks up the plain "PDF_{id}" key first. A stored value there, or a copy of a
                // stored error, is returned directly through the else branch below. Only when that
                // key is missing does the password-specific key get tried.
                object existing = GetExistingObject(linkedObjectKey, innerKey, cache, name, proxy);

                if (existing is PropertyBag)
                {
                    PropertyBag bag = existing as PropertyBag;
                    object result;

                    // Try to get the most specific result, that is, with the password
                    if (bag.TryGetValue(String.Format(WFPDFPasswordKey, cipher, id), out result))
                    {
                        return result;
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    // Also covers a WorkflowConnectionError that replaced the server bag.
                    return existing;
                }
            }
        }

        /// <summary>
        /// Stores under the plain "PDF_{id}" key.
        /// </summary>
        public static MetadataValidationError SetPDFResult(string name, int id, IActivityProxyEx proxy, object result, PropertyBag cache)
        {
            return SetPDFResult(name, id, null, proxy, result, false, cache);
        }
        /// <summary>
        /// Stores under the password-specific key built from the cipher and id.
        /// </summary>
        public static MetadataValidationError SetPDFResult(string name, int id, IActivityProxyEx proxy, object result, string cipher, PropertyBag cache)
        {
            return SetPDFResult(name, id, cipher, proxy, result, true, cache);
        }
        private static MetadataValidationError SetPDFResult(string name, int id, string cipher, IActivityProxyEx proxy, object result, Boolean isPasswordResult, PropertyBag cache)
        {
            // For id 7 and cipher c, a password result goes to "PDF_c_7" and a plain result to
            // "PDF_7".
            String innerKey = isPasswordResult ? String.Format(WFPDFPasswordKey, cipher, id) : String.Format(WFPDFKey, id);

            string wfServer = WorkflowApplication.Default.Configuration.ServerName;
            string linkedObjectKey = String.Format(WFLinkedObjectsKey, wfServer);

            // check the linked object cache
            bool alreadyCached = cache.ContainsKey(linkedObjectKey);

            // Nothing is stored when the server bag has not been created by an earlier
            // GetLinkedObject call for this server.
            if (!alreadyCached)
            {
                return null;
            }
            else
            {
                // A bag is returned only when innerKey is absent, so the Add calls below never
                // meet an existing key. If a value is already stored, or the server entry is an
                // error, nothing is written.
                object existing = GetExistingObject(linkedObjectKey, innerKey, cache, null, null);
                if (existing is PropertyBag)
                {
                    // An Exception result is wrapped as an Error-level AttachmentError, cached and
                    // returned. Any other result is cached as it is and null is returned.
                    if (result is Exception)
                    {
                        MetadataValidationError error = new MetadataValidationError(result as Exception, name, proxy, ErrorLevel.Error, string.Empty, ValidationErrorType.AttachmentError, true);
                        (existing as PropertyBag).Add(innerKey, error);
                        return error;
                    }
                    (existing as PropertyBag).Add(innerKey, result);
                }

                return null;
            }
        }

        /// <summary>
        /// Test to see if we can connect to a datasource
        /// </summary>
        /// <param name="source"></param>
        /// <param name="proxy"></param>
        /// <param name="cache"></param>
        /// <returns></returns>
        public static MetadataValidationError TestConnection(DataSource source, IActivityProxyEx proxy, PropertyBag cache)
        {
            // Results are cached flat by data source name, and a null value records a passed test.
            String key = String.Format(DatabaseKey, source.Name);

            // ContainsKey is what tells a passed test (stored null) apart from a test that has not
            // run yet.
            if (cache.ContainsKey(key))
            {
                MetadataValidationError cachedError = (MetadataValidationError)cache[key];

                if (cachedError == null)
                {
                    return null;
                }

                // The stored error is marked as not first, and the copy is given this caller's
                // name and activity, leaving the cached entry unchanged.
                cachedError.IsFirst = false;
                MetadataValidationError copy = cachedError.Copy();
                copy.Name = source.Name;
                copy.Activity = proxy;
                return copy;
            }

            Exception error = null;
            try
            {
                // Both a returned Exception and a thrown one are treated as a failure in the same
                // way.
                error = source.TestConnection();
            }
            catch (Exception ex)
            {
                error = ex;
            }

            if (error == null)
            {
                cache.Add(key, null);
                return null;
            }
            else
            {
                // A data source failure is a Warning-level DatabaseError.
                MetadataValidationError retVal = new MetadataValidationError(error, source.Name, proxy, ErrorLevel.Warning, string.Empty, ValidationErrorType.DatabaseError, true);
                cache.Add(key, retVal);
                return retVal;
            }
        }

        /// <summary>
        /// Test to see if we can connect to a distributed processing server
        /// </summary>
        /// <param name="server"></param>
        /// <param name="proxy"></param>
        /// <param name="cache"></param>
        /// <returns></returns>
        public static MetadataValidationError TestConnection(DistributedProcessingServer server, IActivityProxyEx proxy, PropertyBag cache)
        {
            // Keyed by server name only, for example "Dps_S1"; module checks use longer keys under
            // the same prefix.
            String key = String.Format(DpsKey, server.Name);

            if (cache.ContainsKey(key))
            {
                MetadataValidationError cachedError = (MetadataValidationError)cache[key];

                if (cachedError == null)
                {
                    return null;
                }

                cachedError.IsFirst = false;
                MetadataValidationError copy = cachedError.Copy();
                copy.Name = server.Name;
                copy.Activity = proxy;
                return copy;
            }

            DistributedProcessingNodeInfo node;
            Exception error = null;

            DistributedProcessingServerOptions options;
            try
            {
                options = server.GetConfigurationOptions();
                // With no configuration options, no test is run and the server is recorded as
                // passing.
                if (options != null)
                {
                    // A node that reports an error message is turned into an exception so that it
                    // follows the same failure path as a thrown error.
                    node = server.TestConnection(options);
                    if (node != null && !string.IsNullOrEmpty(node.ErrorMessage))
                    {
                        throw new Exception(node.ErrorMessage);
                    }
                }
            }
            catch (Exception ex)
            {
                error = ex;
            }

            if (error == null)
            {
                cache.Add(key, null);
                return null;
            }
            else
            {
                // A failed server connection is an Error-level DistributedProcessingError; module
                // checks below use Warning level for the same error type.
                MetadataValidationError retVal = new MetadataValidationError(error, server.Name, proxy, ErrorLevel.Error, string.Empty, ValidationErrorType.DistributedProcessingError, true);
                cache.Add(key, retVal);
                return retVal;
            }
        }

        /// <summary>
        /// Test to see if a distributed processing server has a given module
        /// </summary>
        /// <param name="server"></param>
        /// <param name="moduleType"></param>
        /// <param name="proxy"></param>
        /// <param name="cache"></param>
        /// <returns></returns>
        public static MetadataValidationError TestModuleAvailability(DistributedProcessingServer server, DistributedProcessingModuleType moduleType, IActivityProxyEx proxy, PropertyBag cache)
        {
            // One key for each server and module: server S1 with module Desc M, Id 3 and Version 2
            // gives "Dps_S1_M_3_2", so each module version is tested once.
            String key = String.Format(DpsKey, String.Format("{0}_{1}_{2}_{3}", server.Name, moduleType.Desc, moduleType.Id, moduleType.Version));

            if (cache.ContainsKey(key))
            {
                MetadataValidationError cachedError = (MetadataValidationError)cache[key];

                if (cachedError == null)
                {
                    return null;
                }

                cachedError.IsFirst = false;
                MetadataValidationError copy = cachedError.Copy();
                copy.Name = server.Name;
                copy.Activity = proxy;
                return copy;
            }

            DistributedProcessingNodeInfo node;
            Exception error = null;

            DistributedProcessingServerOptions options;
            try
            {
                options = server.GetConfigurationOptions();
                // Options are passed even if null; unlike TestConnection, there is no null check
                // before testing.
                node = server.TestModuleAvailability(options, moduleType);
                if (node != null && !string.IsNullOrEmpty(node.ErrorMessage))
                {
                    // Keeps the node's inner exception when it has one, so the cached error
                    // carries it.
                    throw node.InnerException == null ? new Exception(node.ErrorMessage) : new Exception(node.ErrorMessage, node.InnerException);
                }
            }
            catch (Exception ex)
            {
                error = ex;
            }

            if (error == null)
            {
                cache.Add(key, null);
                return null;
            }
            else
            {
                MetadataValidationError retVal = new MetadataValidationError(error, server.Name, proxy, ErrorLevel.Warning, string.Empty, ValidationErrorType.DistributedProcessingError, true);
                cache.Add(key, retVal);
                return retVal;
            }
        }

        /// <summary>
        /// Shared first step for the two-level caches; callers must have checked that outerKey is
        /// present, since the indexer is read without a check. On every cache hit it sets IsFirst
        /// to false on the stored error.
        /// </summary>
        static object GetExistingObject(string outerKey, string innerKey, PropertyBag cache, string name, IActivityProxyEx proxy)
        {
            // An outer error means the connection itself failed, so it is returned as the stored
            // instance and not copied.
            object retVal = cache[outerKey];

            // A null innerKey will skip checking the inner errors return it as the object wasn't found
            if (retVal is MetadataValidationError)
            {
                (retVal as MetadataValidationError).IsFirst = false;
                return retVal;
            }

            PropertyBag bag = retVal as PropertyBag;
            // With innerKey present, the stored value is returned; a miss or a null innerKey
            // returns the bag so that the caller can fill it.
            if (null != innerKey && bag.ContainsKey(innerKey))
            {
                object o = bag[innerKey];
                if (o is MetadataValidationError)
                {
                    (o as MetadataValidationError).IsFirst = false;
                    // Name and Activity are set on the result of Copy(), not on the stored entry,
                    // so each caller gets an error naming its own activity.
                    MetadataValidationError error = (o as MetadataValidationError).Copy();
                    error.Name = name;
                    error.Activity = proxy;
                    return error;
                }
                else
                {
                    return o;
                }
            }
            else
            {
                return bag;
            }
        }

        /// <summary>
        /// Returns the inner-key template for each metadata type. Types without a case, such as
        /// TrusteeDirectory, get String.Empty.
        /// </summary>
        static string GetKey(MetadataType type)
        {
            switch (type)
            {
                case MetadataType.Field:
                    return "LFField_{0}";
                case MetadataType.Template:
                    return "LFTemplate_{0}";
                case MetadataType.Tag:
                    return "LFTag_{0}";
                case MetadataType.Volume:
                    return "LFVolume_{0}";
                case MetadataType.Link:
                    return "LFLinkType_{0}";
                case MetadataType.Attachment:
                    return "WFAttachment_{0}";
                case MetadataType.DataSource:
                    return "WFDataSource_{0}";
                case MetadataType.EmailServer:
                    return "WFEmailServer_{0}";
                case MetadataType.DistributedProcessingServer:
                    return "WFDistributedProcessingServer_{0}";
                case MetadataType.Workflow:
                    return "Workflow_{0}";
                case MetadataType.Certificate:
                    return "Certificate_{0}";
                case MetadataType.Stamp:
                    return "CommonStamp_{0}";
            }
            return String.Empty;
        }

        /// <summary>
        /// Maps a metadata type to the error type placed on lookup failures. Types without a case
        /// fall back to UnknownError.
        /// </summary>
        static ValidationErrorType GetErrorType(MetadataType type)
        {
            switch (type)
            {
                case MetadataType.Field:
                    return ValidationErrorType.FieldError;
                case MetadataType.Template:
                    return ValidationErrorType.TemplateError;
                case MetadataType.Tag:
                    return ValidationErrorType.TagError;
                case MetadataType.Attachment:
                    return ValidationErrorType.AttachmentError;
                case MetadataType.DataSource:
                    return ValidationErrorType.DataSourceError;
                case MetadataType.EmailServer:
                    return ValidationErrorType.EmailServerError;
                case MetadataType.DistributedProcessingServer:
                    return ValidationErrorType.DistributedProcessingError;
                case MetadataType.Database:
                    return ValidationErrorType.TagError;
                case MetadataType.Workflow:
                    return ValidationErrorType.WorkflowError;
                case MetadataType.Link:
                    return ValidationErrorType.LinkError;
                case MetadataType.Certificate:
                    return ValidationErrorType.CertificateError;
                case MetadataType.Volume:
                    return ValidationErrorType.VolumeError;
                case MetadataType.Stamp:
                    return ValidationErrorType.StampError;
            }
            return ValidationErrorType.UnknownError;
        }

    }
}
