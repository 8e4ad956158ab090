/*
 * Base for activity validators. Validate and ValidateDesign store the context that the proxy-based
 * AddError overload and the parameterless RequiresProfile read, so derived classes call them
 * first. Errors go into the context's error list, and SetAction passes an action string to an
 * optional validation form.
 */
using System;
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Workflow
{
	public abstract class LFValidatorBase
	{
		#region Public Properties

		public ValidationContext Context { get; set; }

		#endregion

		#region Protected Helpers

		public void AddError(MetadataValidationError error, ValidationContext context)
		{
			if (error == null)
			{
				return;
			}

			//General and connection errors are only added if they are the first of their set; all other errors are always added
			if (error.IsFirst || (error.ErrorType != ValidationErrorType.General && error.ErrorType != ValidationErrorType.UserConnectionError && error.ErrorType != ValidationErrorType.WorkflowConnectionError))
			{
				context.Errors.Add(error);
			}
		}

		/// <summary>
		/// Reads the stored Context, so it works only after Validate or ValidateDesign has set it;
		/// unlike the other overload, it adds the error without filtering.
		/// </summary>
		public void AddError(string error, IActivityProxyEx proxy, ErrorLevel errorLevel, bool onlyShowOnce = false)
		{
			MetadataValidationError newError = new MetadataValidationError(error, proxy, errorLevel);
			newError.OnlyShowOnce = onlyShowOnce;
			Context.Errors.Add(newError);
		}

		/// <summary>
		/// The enum value's description serves as a format string filled with name; without a
		/// description or a form, nothing is set.
		/// </summary>
		protected void SetAction(ValidationForm form, MetadataType type, string name)
		{
			string actionString = AttributeHelper.GetDescription<MetadataType>(type);
			if (actionString == null)
			{
				return;
			}
			actionString = String.Format(actionString, name);
			if (form != null)
			{
				form.SetActionString(actionString);
			}
		}

		protected static void SetAction(LFValidatorBase validator, ValidationForm form, MetadataType type, string name)
		{
			validator.SetAction(form, type, name);
		}

		protected void SetAction(ValidationForm form, string actionString)
		{
			if (form != null)
			{
				form.SetActionString(actionString);
			}
		}

		protected static void SetAction(LFValidatorBase validator, ValidationForm form, string actionString)
		{
			validator.SetAction(form, actionString);
		}

		#endregion

		public virtual void Validate(ValidationContext context)
		{
			Context = context;
		}

		public virtual void ValidateDesign(ValidationContext context)
		{
			Context = context;
		}

		public virtual bool RequiresProfile()
		{
			// False until a context is stored; true when the context's proxy implements
			// IConnectionProfile.
			if (Context != null && Context.Proxy is IConnectionProfile)
			{
				return true;
			}

			return false;
		}

		public virtual bool RequiresProfile(IActivityProxyEx proxy)
		{
			if ((proxy != null) && (proxy is IConnectionProfile))
			{
				return true;
			}

			return false;
		}
	}
}
