/*
 * Wraps a ValueControl in the generic control host, typed with a string array, and exposes the
 * control's settings and operations through pass-through members. The constructor subscribes to
 * the control's CustomizeTokens and RequestValidation events and re-raises each through the host's
 * own event of the same name. The original sender and arguments are passed on, so handlers can
 * answer the request. Every property and method casts Control to ValueControl before forwarding.
 */
using System;
using Obnevio.UI.ControlHost;
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Workflow.UI.Parameters
{
    public class ValueControlHost : GenericControlHost<ValueControl, String[]>
    {
        #region Initialization

        public ValueControlHost()
            : base()
        {
            // The handlers are attached once, at construction, so every request the control raises
            // afterwards reaches the host's events.
            ValueControl valueControl = (ValueControl)this.Control;

            valueControl.CustomizeTokens += Control_CustomizeTokens;
            valueControl.RequestValidation += Control_RequestValidation;
        }

        #endregion

        #region Internal Events

        public event EventHandler<RequestEventArgs<TokenCollection>> CustomizeTokens;

        private void Control_CustomizeTokens(object sender, RequestEventArgs<TokenCollection> e)
        {
            // With no subscriber the request is dropped, and the event arguments keep whatever the
            // control put in them.
            if (CustomizeTokens != null)
            {
                CustomizeTokens(sender, e);
            }
        }

        #endregion
        #region Public Properties

        public string Instructions
        {
            get { return ((ValueControl)this.Control).Instructions; }
            set { ((ValueControl)this.Control).Instructions = value; }
        }

        public bool AllowMultipleValues
        {
            get { return ((ValueControl)this.Control).AllowMultipleValues; }
            set { ((ValueControl)this.Control).AllowMultipleValues = value; }
        }

        public bool AllowTokens
        {
            get { return ((ValueControl)this.Control).AllowTokens; }
            set { ((ValueControl)this.Control).AllowTokens = value; }
        }

        public IActivityProxyEx Activity
        {
            get { return ((ValueControl)this.Control).Activity; }
            set { ((ValueControl)this.Control).Activity = value; }
        }

        /// <summary>
        /// Read-only: validity is owned by the control, so this can only report it.
        /// </summary>
        public bool IsValueValid
        {
            get { return ((ValueControl)this.Control).IsValueValid; }
        }

        #endregion

        #region Validation events

        public event EventHandler<RequestEventArgs<string, string[]>> RequestValidation;

        private void Control_RequestValidation(object sender, RequestEventArgs<string, string[]> e)
        {
            // Same pattern as CustomizeTokens: with no subscriber, nothing answers the validation
            // request.
            if (RequestValidation != null)
            {
                RequestValidation(sender, e);
            }
        }
        #endregion

        #region Public Methods

        public void RefreshTokens()
        {
            ((ValueControl)this.Control).RefreshTokens();
        }

        public void ResetValidation()
        {
            ((ValueControl)this.Control).ResetValidation();
        }

        #endregion
    }
}
