namespace Obnevio.Workflow.ComponentModel
{
    using Obnevio.Serialization;
    using Obnevio.Workflow.Activities;
    using System;
    using System.IO;
    using System.Security.Cryptography;
    using System.Workflow.ComponentModel;

   /// <summary>
   /// A class that stores the information required for invoking a parent instance of the 
   /// current workflow instance when the workflow has completed.
   /// </summary>
    [Serializable()]
    public class InstanceCallbackInformation
    {
       /// <summary>
       /// The property name used in a dependency property table to store an IntstanceCallbackInformation.
       /// </summary>
        public const String InstanceCallbackPropertyName = "InstanceCallback";

       /// <summary>
       /// The property name used in a dependency property table to indicate the ended parent 
       /// instance that the current instance is unable to invoke.
       /// </summary>
        public const String EndedParentPropertyName = "EndedParent";

       /// <summary>
       /// The DependencyProperty used by WorkflowRuntime properties so that we can store a serialized XML string in the DB.
       /// </summary>
        public static DependencyProperty InstanceCallbackProperty = DependencyProperty.RegisterAttached(InstanceCallbackPropertyName, typeof(InstanceCallbackInformation),
            typeof(InstanceCallbackInformation));

       /// <summary>
       /// The DependencyProperty used by WorkflowRuntime properties so that we can indicate whether the parent
       /// instance the current workflow instance tried to invoke has already ended.
       /// </summary>
        public static DependencyProperty EndedParentProperty = DependencyProperty.RegisterAttached(EndedParentPropertyName, typeof(Boolean),
            typeof(InstanceCallbackInformation));


        /// <summary>
        /// These fields are filled only by ProcessWorkflowParameters or the property setters. Which
        /// fields are set depends on Method: Workflow or WebService.
        /// </summary>
        private Guid invokingInstanceId;
        private Int32 workflowId;
        private String address;
        private String queueName;
        private String activityName;

        private String method;
        private String data;

        private String userName;
        private String password;

        /// <summary>
        /// A null value means default authentication is on. The string form keeps the raw parameter
        /// value that ProcessWorkflowParameters stores.
        /// </summary>
        private String defaultAuthentication;
        /// <summary>
        /// The salt is non-negative because ProcessWorkflowParameters masks off the sign bit. It
        /// stays zero when no password was given.
        /// </summary>
        private Int32 salt;

        /// <summary>
       /// Returns the instance ID of the instance that the current instance should invoke.
       /// </summary>
        public Guid InvokingInstanceId
        {
            get
            {
                return invokingInstanceId;
            }
            set
            {
                invokingInstanceId = value;
            }
        }

       /// <summary>
       /// Returns the workflow ID of invoking workflow instance the current instance should invoke.
       /// </summary>
        public Int32 WorkflowId
        {
            get
            {
                return workflowId;
            }
            set
            {
                workflowId = value;
            }
        }

       /// <summary>
        /// Returns the message queue name that the invoking instance uses.
       /// </summary>
        public String QueueName
        {
            get
            {
                return queueName;
            }
            set
            {
                queueName = value;
            }
        }

        /// <summary>
        /// Returns the activity name of the invoking activity in the invoking instance to callback.
        /// </summary>
        public String ActivityName
        {
            get
            {
                return activityName;
            }
            set
            {
                activityName = value;
            }
        }
        /// <summary>
        /// Returns the server address that the invoking instance uses.
        /// </summary>
        public String Address
        {
            get
            {
                return address;
            }
            set
            {
                address = value;
            }
        }

       /// <summary>
       /// Returns the data that the parent instance requested the callback instance to send back.
       /// </summary>
        public String Data
        {
            get
            {
                return data;
            }
            set
            {
                data = value;
            }
        }

       /// <summary>
       /// Returns the method of callback.
       /// </summary>
        public String Method
        {
            get
            {
                return method;
            }
            set
            {
                method = value;
            }
        }

        /// <summary>
        /// Returns the secure user name of a web service callback.
        /// </summary>
        public String UserName
        {
            get
            {
                return userName;
            }
            set
            {
                userName = value;
            }
        }

        /// <summary>
        /// Returns the secure password of a web service callback.
        /// </summary>
        public String Password
        {
            get
            {
                return password;
            }
            set
            {
                password = value;
            }
        }

        /// <summary>
        /// Returns true if the callback should be performed with the authentication the target 
        /// service is configured as; false if should be anonymous.
        /// </summary>
        public Boolean UseDefaultAuthentication
        {
            get
            {
                // Null, or any value starting with "T" or "t", counts as true. Anything else,
                // including an empty string, counts as false.
                return defaultAuthentication == null || defaultAuthentication.StartsWith("T", StringComparison.OrdinalIgnoreCase);
            }
            set
            {
                // True is stored as null and false as "F", so both values read back the same way
                // through the getter.
                defaultAuthentication = value ? null : "F";
            }
        }

        /// <summary>
        /// Returns the salt of a secure user name and password of a web service callback.
        /// </summary>
        public Int32 Salt
        {
            get
            {
                return salt;
            }
            set
            {
                salt = value;
            }
        }

       /// <summary>
       /// Populates the InstanceCallbackInformation property with callback properties
       /// </summary>
       /// <param name="context"></param>
       /// <param name="rootActivity"></param>
       /// <param name="parameters"></param>
        internal static void ProcessWorkflowParameters(ActivityExecutionContext context, System.Workflow.ComponentModel.Activity rootActivity, 
            WorkflowParameters parameters)
        {
            InstanceCallbackInformation info = new InstanceCallbackInformation();

            // The whole property is set only when $SyncMethod is present and not blank. Otherwise
            // the root activity gets no callback information.
            object syncMethod;
            // SyncMethod is the only required actual parameter
            if (parameters.Parameters.TryGetValue("$SyncMethod", out syncMethod))
            {
                info.method = Convert.ToString(syncMethod);

                // if no method is set we won't add an actual InstanceCallbackInformation property
                if (!String.IsNullOrWhiteSpace(info.method))
                {
                    // Method names are matched without regard to case. A value that matches
                    // neither name still stores its callback, with Data only.
                    if (String.Equals(info.method, "Workflow", StringComparison.OrdinalIgnoreCase))
                    {
                        info.activityName = GetParameterAsString("$SyncActivityName", parameters, context);
                        String invokeWfId = GetParameterAsString("InvokeWorkflowID", parameters, context);
                        // A failed parse leaves InvokingInstanceId as Guid.Empty. The error is
                        // only tracked and processing goes on.
                        if (!Guid.TryParse(invokeWfId, out info.invokingInstanceId))
                        {
                            context.TrackData(TrackingEvent.Error, String.Format("Invalid guid {0} for property: {1} is required and missing", invokeWfId, "InvokeWorkflowID"));
                        }
                        String wfId = GetParameterAsString("$SyncWfId", parameters, context);
                        // A failed parse leaves WorkflowId at zero. The error is tracked and
                        // processing continues.
                        if (!Int32.TryParse(wfId, out info.workflowId))
                        {
                            context.TrackData(TrackingEvent.Error, String.Format("Invalid integer {0} for property: {1} is required and missing", wfId, "$SyncWfId"));
                        }
                        info.address = GetParameterAsString("$SyncNotifyQueue", parameters, context);
                        info.queueName = GetParameterAsString("$SyncWfQueue", parameters, context);
                    }
                    else if (String.Equals(info.method, "WebService", StringComparison.OrdinalIgnoreCase))
                    {
                        // A null context means these optional parameters are not tracked as errors
                        // when they are missing.
                        info.data = GetParameterAsString("$SyncData", parameters, null);
                        info.address = GetParameterAsString("$SyncWebAddress", parameters, context);
                        info.userName = GetParameterAsString("$SyncWebUser", parameters, null);
                        info.password = GetParameterAsString("$SyncWebPass", parameters, null);
                        info.defaultAuthentication = GetParameterAsString("$DefaultAuth", parameters, null);

                        if (!String.IsNullOrEmpty(info.password))
                        {
                            using (RandomNumberGenerator saltGen = RandomNumberGenerator.Create())
                            {
                                byte[] saltBytes = new byte[4];
                                saltGen.GetBytes(saltBytes);
                                // Masking with Int32.MaxValue clears the sign bit, so the salt is
                                // 0 or more and its decimal text has no minus sign.
                                info.salt = BitConverter.ToInt32(saltBytes, 0) & Int32.MaxValue;
                            }

                            // add the nonce to the front of the password to defend against man-in-the-middle
                            info.password = info.salt.ToString() + info.password;

                            // cipher the password and store it, never store it clear-text 
                            Obnevio.SecureString sstr = new Obnevio.SecureString(info.password);
                            // After this line, Password holds only the cipher text and never the
                            // plain value.
                            info.password = sstr.Cipher;
                        }
                    }
                    else
                    {
                        // Data is optional for other methods
                        info.data = GetParameterAsString("$SyncData", parameters, null);
                    }

                    // The value is attached to the root activity even when required fields failed
                    // to parse. Those failures are only tracked.
                    rootActivity.SetValue(InstanceCallbackInformation.InstanceCallbackProperty, info);
                }
            }
        }

        /// <summary>
        /// A missing parameter returns null. A present value is converted with Convert.ToString. An
        /// error is tracked only when a context is given and the value is blank.
        /// </summary>
        private static String GetParameterAsString(String name, WorkflowParameters parameters, ActivityExecutionContext context)
        {
            object parameter;
            String value = null;
            if (parameters.Parameters.TryGetValue(name, out parameter))
            {
                value = Convert.ToString(parameter);
            }

            if (String.IsNullOrWhiteSpace(value) && context != null)
            {
                context.TrackData(TrackingEvent.Error, String.Format("Synchronization property: {0} is required and missing", name));
            }

            return value;
        }

    }
}
