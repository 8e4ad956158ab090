/*
 * Copies caller-supplied workflow parameters and gives static helpers that turn well-known keys of
 * a parameter dictionary into Initiator, EntryInformation82 and ObnevioWorkflowInformation
 * objects. Each helper stores its result in a caller-owned property map under a fixed key,
 * overwriting any earlier value there. The helpers share no state and need no instance, so they
 * can be called in any order. A missing key leaves its out variable null. Convert.ToString turns
 * that null into an empty string, and Convert.ToInt32 turns it into 0.
 */
using System;
using System.Collections.Generic;
using System.Workflow.Activities;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.Runtime;
using System.Workflow.ComponentModel.Serialization;
using Obnevio.Workflow.ComponentModel.AttachedProperties;
using System.Workflow.ComponentModel;

namespace Obnevio.Workflow.Activities
{
    /// <summary>
    /// Encapsulates the user parameters that are passed to the workflow.
    /// </summary>
    [Serializable]
    public class WorkflowParameters
    {
        ///<summary>
        /// The upper case name of the WorkflowParameters DependencyProperty.
        ///</summary>
        public const string WorkflowParametersPropertyName = "WorkflowParameters";

        /// <summary>
        /// The dependency property used to store the parameters in the Microsoft Activity's PropertyMap.
        /// </summary>
        public static DependencyProperty WorkflowParametersProperty = DependencyProperty.RegisterAttached(WorkflowParametersPropertyName, typeof(WorkflowParameters), typeof(WorkflowParameters));


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parameters">The dictionary of parameters with the key being the parameter name</param>
        public WorkflowParameters(IDictionary<string, object> parameters)
        {
            // The copy uses the default, case-sensitive key comparer whatever the source used, and
            // later changes to the caller's dictionary do not show through Parameters; a null
            // argument makes the Dictionary constructor throw.
            this.parameters = new Dictionary<string, object>(parameters);
        }
        private Dictionary<string, object> parameters;
        /// <summary>
        /// Retrieves the internal dictionary of parameters with the key being the parameter name.
        /// </summary>
        public IDictionary<string, object> Parameters { get { return parameters; } }

        /// <summary>
        /// Reads LfUser, LfUserSID and LfUserEmail; a key that is absent leaves its out variable
        /// null rather than failing.
        /// </summary>
        public static Initiator SetInitiator(Dictionary<string,object> parameters, Dictionary<string,object> propertyMap)
        {
            Initiator initiator = new Initiator();
            object user;
            parameters.TryGetValue("LfUser", out user);
            object sid;
            parameters.TryGetValue("LfUserSID", out sid);
            object email;
            parameters.TryGetValue("LfUserEmail", out email);

            // Convert.ToString on a null object yields an empty string, so Name, SID and Email are
            // never null here.
            initiator.Name = Convert.ToString(user);
            initiator.SID = Convert.ToString(sid);
            initiator.Email = Convert.ToString(email);

            // Any Initiator already stored under this key is replaced.
            propertyMap["Initiator"] = initiator;
            return initiator;
        }

        public static EntryInformation82 SetStartingEntry(Dictionary<string, object> parameters, Dictionary<string, object> propertyMap)
        {
            EntryInformation82 e = new EntryInformation82();
            object path;
            parameters.TryGetValue("LfEntryPath", out path);
            object entryId;
            parameters.TryGetValue("LfEntryId", out entryId);
            object entryGuid;
            parameters.TryGetValue("LfEntryGuid", out entryGuid);
            object server;
            parameters.TryGetValue("LfServer", out server);
            object repository;
            parameters.TryGetValue("LfRepository", out repository);
            e.FullPath = Convert.ToString(path);
            // Convert.ToInt32 accepts numbers or numeric strings ("42" gives 42) and returns 0 for
            // a missing key, but throws FormatException on text such as "abc".
            e.Id = Convert.ToInt32(entryId);
            // A Guid value is used as is, and a string is parsed, throwing on malformed text; any
            // other type, or null, leaves e.Guid unassigned here.
            if (entryGuid != null && entryGuid is Guid)
            {
                e.Guid = (Guid)entryGuid;
            }
            else if (entryGuid is string)
            {
                e.Guid = new Guid((string)entryGuid);
            }
            e.Server = Convert.ToString(server);
            e.Repository = Convert.ToString(repository);

            propertyMap["EntryInformation"] = e;
            return e;
        }

        public static void SetWorkflowInformation(Dictionary<string, object> parameters, Dictionary<string, object> propertyMap)
        {
            ObnevioWorkflowInformation wi = new ObnevioWorkflowInformation();
            object user;
            object id;
            object ruleName;
            object version;
            object displayName;
            parameters.TryGetValue("DisplayName", out displayName);
            parameters.TryGetValue("LfUser", out user);
            parameters.TryGetValue("WorkflowId", out id);
            parameters.TryGetValue("RuleName", out ruleName);
            // A present "Version" key wins even if its value is null, since TryGetValue returns
            // true for any existing key; "WorkflowVersion" is consulted only when "Version" is
            // absent.
            if (!parameters.TryGetValue("Version", out version))
            {
                parameters.TryGetValue("WorkflowVersion", out version);
            }

            object invokeWorkflowInstanceId;
            Guid invokeGuid;
            // The ID is accepted as a Guid or any value whose ToString parses as one; a missing,
            // null or unparsable value such as "abc" sets ParentWorkflowId to null instead of
            // throwing.
            if (parameters.TryGetValue("InvokeWorkflowID", out invokeWorkflowInstanceId) 
                && invokeWorkflowInstanceId != null 
                && Guid.TryParse(invokeWorkflowInstanceId.ToString(), out invokeGuid))
            {
                wi.ParentWorkflowId = invokeGuid;
            }
            else
            {
                wi.ParentWorkflowId = null;
            }

            wi.DisplayName = Convert.ToString(displayName);
            wi.User = Convert.ToString(user);
            wi.WorkflowId = Convert.ToInt32(id);
            wi.RuleName = Convert.ToString(ruleName);
            // A missing version becomes 0; a non-numeric one throws FormatException.
            wi.Version = Convert.ToInt32(version);

            propertyMap["WorkflowInformation"] = wi;
        }
    }
}
