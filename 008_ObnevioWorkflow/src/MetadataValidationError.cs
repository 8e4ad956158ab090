/*
 * Represents one validation problem found for a workflow activity and renders it as a single-line
 * message. Four constructors cover a raw exception with full context, a System.Workflow compiler
 * ValidationError, and plain strings. The compiler and string forms all set the type to
 * SetupError, set isFirst to true and leave the profile name empty. ToString picks a resource
 * format by ValidationErrorType and fills it with the activity name, the profile name when
 * present, and the flattened message. Copy rebuilds an instance through the full constructor.
 */
using System;

using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Workflow
{
    public class MetadataValidationError
    {
        /// <summary>
        /// Holds the exception whose Message becomes the text. The string constructors wrap their
        /// text in a new Exception, so every instance reads its message the same way.
        /// </summary>
        Exception error;
        string name;
        IActivityProxyEx activity;
        /// <summary>
        /// Read only by ToString, where an empty value selects the two-argument format.
        /// </summary>
        string profileName;
        ErrorLevel errorLevel;
        ValidationErrorType type;
        bool isFirst;
        bool onlyShowOnce;

        /// <summary>
        /// error must be non-null, since its InnerException is read at once. Only one level is
        /// unwrapped: an exception with two nested inner exceptions keeps the middle one.
        /// </summary>
        public MetadataValidationError(Exception error, string name, IActivityProxyEx activity, ErrorLevel errorLevel, 
            string profileName, ValidationErrorType type, bool isFirst)
        {
            //Simplify exception stack trace
            if (error.InnerException == null)
                this.error = error;
            else
                this.error = error.InnerException;

            this.name = name;
            this.activity = activity;
            this.errorLevel = errorLevel;
            this.type = type;
            this.isFirst = isFirst;
            this.profileName = profileName;
        }

        /// <summary>
        /// proxy must be non-null because DisplayName is read from it. A compiler warning maps to
        /// DesignWarning, and anything else maps to Error.
        /// </summary>
        public MetadataValidationError(System.Workflow.ComponentModel.Compiler.ValidationError error, IActivityProxyEx proxy)
        {
            this.error = new Exception(error.ErrorText);
            this.name = proxy.DisplayName;
            this.activity = proxy;

            this.errorLevel = (error.IsWarning) ? ErrorLevel.DesignWarning : ErrorLevel.Error;
            this.type = ValidationErrorType.SetupError;
            this.isFirst = true;
            this.profileName = string.Empty;
        }

        public MetadataValidationError(string error, IActivityProxyEx proxy)
        {
            this.error = new Exception(error);
            this.name = proxy.DisplayName;
            this.activity = proxy;

            this.errorLevel = ErrorLevel.DesignWarning;
            this.type = ValidationErrorType.SetupError;
            this.isFirst = true;
            this.profileName = string.Empty;
        }

        /// <summary>
        /// helpLink is stored on the wrapped exception's HelpLink, so callers reach it through
        /// Error. The default null leaves it unset.
        /// </summary>
        public MetadataValidationError(string error, IActivityProxyEx proxy, ErrorLevel errorLevel, string helpLink=null)
        {
            this.error = new Exception(error);
            this.error.HelpLink = helpLink;
            this.name = proxy.DisplayName;
            this.activity = proxy;

            this.errorLevel = errorLevel;
            this.type = ValidationErrorType.SetupError;
            this.isFirst = true;
            this.profileName = string.Empty;
        }

        public Exception Error
        {
            get { return this.error; }
        }

        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        public IActivityProxyEx Activity
        {
            get { return this.activity; }
            set { this.activity = value; }
        }

        public bool IsError
        {
            // Compares by the enum's order, so Error and any level declared after it count as
            // errors, while levels declared before it do not.
            get { return this.errorLevel.CompareTo(ErrorLevel.Error) >= 0; }
        }

        public bool OnlyShowOnce
        {
            get { return this.onlyShowOnce; }
            set { this.onlyShowOnce = value; }
        }

        public ErrorLevel ErrorLevel
        {
            get { return this.errorLevel; }
        }

        public bool IsFirst
        {
            get { return this.isFirst; }
            set { this.isFirst = value; }
        }

        public ValidationErrorType ErrorType
        {
            get { return this.type; }
            set { this.type = value; }
        }

        /// <summary>
        /// The stored error goes back through the full constructor, which unwraps it again if it
        /// has an InnerException of its own. OnlyShowOnce is not passed, so the copy starts with it
        /// false.
        /// </summary>
        public MetadataValidationError Copy()
        {
            return new MetadataValidationError(this.error, this.name, this.activity, this.errorLevel, 
                this.profileName, this.type, this.isFirst);
        }

        public override string ToString()
        {
            // A null error yields the WorkflowErrors.Null text instead of failing here.
            string errorMessage = (this.error == null) ? WorkflowErrors.Null : this.error.Message;

            // Newlines become spaces so a multi-line exception message fits on one line; on
            // Windows, "Bad\r\nvalue" becomes "Bad value".
            errorMessage = errorMessage.Replace(Environment.NewLine, " ");

            // The three connection types format only the profile name and message; the activity
            // name is not used.
            if (this.type == ValidationErrorType.ConnectionError)
                return String.Format(Resources.ValidationConnectionError, 
                    this.profileName, errorMessage);

            else if (this.type == ValidationErrorType.WorkflowConnectionError)
                return String.Format(Resources.ValidationWorkflowConnectionError,
                    this.profileName, errorMessage);

            else if (this.type == ValidationErrorType.UserConnectionError)
                return String.Format(Resources.ValidationUserConnectionError,
                    this.profileName, errorMessage);

            else if (this.type == ValidationErrorType.SetupError)
            {
                // Returns the unflattened message, so line breaks are kept. this.error must be
                // non-null here because no null check applies on this path.
                return this.error.Message;
            }
            else
            {

                // Any type without a matching template returns an empty string rather than a
                // message.
                string template;

                if (this.type == ValidationErrorType.FieldError)
                    template = Resources.ValidationFieldError;
                else if (this.type == ValidationErrorType.TemplateError)
                    template = Resources.ValidationTemplateError;
                else if (this.type == ValidationErrorType.TagError)
                    template = Resources.ValidationTagError;
                else if (this.type == ValidationErrorType.VolumeError)
                    template = Resources.ValidationVolumeError;
                else if (this.type == ValidationErrorType.UserError)
                    template = Resources.ValidationUserError;
                else if (this.type == ValidationErrorType.GroupError)
                    template = Resources.ValidationGroupError;
                else if (this.type == ValidationErrorType.TrusteeError)
                    template = Resources.ValidationTrusteeError;
                else if (this.type == ValidationErrorType.DatabaseError)
                   template = Resources.ValidationDatabaseError;
                else if (this.type == ValidationErrorType.AttachmentError)
                    template = Resources.ValidationAttachmentError;
                else if (this.type == ValidationErrorType.DataSourceError)
                    template = Resources.ValidationDataSourceError;
                else if (this.type == ValidationErrorType.EmailServerError)
                    template = Resources.ValidationEmailServerError;
                else if (this.type == ValidationErrorType.DistributedProcessingError)
                    template = Resources.ValidationDpsError;
                else if (this.type == ValidationErrorType.CertificateError)
                    template = Resources.ValidationCertificateError;
                else if (this.type == ValidationErrorType.WorkflowError)
                    template = Resources.ValidationWorkflowError;
                else if (this.type == ValidationErrorType.LinkError)
                    template = Resources.ValidationLinkError;
                else if (this.type == ValidationErrorType.StampError)
                    template = Resources.ValidationStampError;
                else
                    return string.Empty;

                // With no profile name the template gets {0}=name and {1}=message; otherwise it
                // gets {0}=name, {1}=profile and {2}=message. A template that expects three
                // arguments but receives two throws FormatException. That exception is reported
                // silently, and the flattened message alone is returned.
                try
                {
                    if (string.IsNullOrEmpty(this.profileName))
                        return String.Format(template, this.name, errorMessage);
                    else
                        return String.Format(template, this.name, this.profileName, errorMessage);
                }
                catch (Exception e)
                {
                    ExceptionHandler.ReportSilentUIError(e);
                    return errorMessage;
                }
            }
        }
    }
}
