using System;
using System.Windows.Forms;
using static Obnevio.UI.MultivaluedControl;
using Microsoft.VisualBasic;
using Obnevio.Workflow.UI.FieldControls;
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// Implements a custom control for Address Fields.
    /// </summary>
    [System.Reflection.ObfuscationAttribute(Feature = "renaming", ApplyToMembers = false)]
    public partial class AddressFieldControl : System.Windows.Forms.UserControl, Obnevio.UI.MultivaluedControl.IValueControl, Obnevio.Workflow.UI.FieldControls.IValueInXml<AddressField>, Obnevio.Workflow.UI.FieldControls.IHaveTokenMenus
    {
        #region Fields

        private Obnevio.UI.MultivaluedItem parent;

        /// <summary>
        /// Occurs when the underlying text box gets an ENTER event
        /// </summary>
        public event EventHandler<Obnevio.ChangedEventArgs<string>> ValueCommitted;

        /// <summary>
        /// Occurs when the underlying text box gets an TextChanged event
        /// </summary>
        public event EventHandler ValueModified;

        /// <summary>
        /// Occurs when the underlying text box gets an KeyPressed event
        /// </summary>
        public event KeyEventHandler KeyPressed;
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the AddressFieldControl class
        /// </summary>
        public AddressFieldControl()
        {
            // The text boxes only exist once InitializeComponent has run, so the handlers must be
            // attached after it. A new address part must also be added here, in AllValuesEmpty,
            // ValueAsObject, the Value setter and SetProxyTokens.
            this.InitializeComponent();
            // All five parts share one handler, so ValueModified does not say which part changed.
            uxCity.TextBox.TextChanged += HandleTextChanged;
            uxCountry.TextBox.TextChanged += HandleTextChanged;
            uxStreet.TextBox.TextChanged += HandleTextChanged;
            uxState.TextBox.TextChanged += HandleTextChanged;
            uxZip.TextBox.TextChanged += HandleTextChanged;
        }
        #endregion
        #region IValueControl Members

        /// <summary>
        /// Gets or sets the parent MultivaluedItem that contains this valuecontrol. 
        /// </summary>
        public Obnevio.UI.MultivaluedItem Parent
        {
            get { return parent; }
            set { parent = value; }
        }

        /// <summary>
        /// Gets the display text for the current value.
        /// </summary>
        public string DisplayValue
        {
            // A new AddressField is built from the boxes on each read, so the text always reflects
            // what is currently typed.
            get { return this.ValueAsObject().DisplayValue; }
        }      

        /// <summary>
        /// Gets or sets the current value as an XML string.
        /// </summary>
        public string Value
        {
            get { return this.ValueAsXml(); }
            set 
            {
                // Every part is overwritten from the parsed XML, including parts the XML leaves
                // out.
                AddressField address = this.ValueFromXml(value);
                this.uxCity.Value = address.City;
                this.uxStreet.Value = address.Street;
                this.uxZip.Value = address.Zip;
                this.uxCountry.Value = address.Country;
                this.uxState.Value = address.State;
            }
        }
        #endregion
        /// <summary>
        /// Converts from an XML string using <code>LoadXml()</code>
        /// </summary>
        /// <param name="xml">XML string</param>
        public Obnevio.Workflow.UI.FieldControls.AddressField ValueFromXml(string xml)
        {
            // A new AddressField is returned on every call, so callers never share an instance
            // with this control.
            AddressField address = new AddressField();
            address.LoadXml(xml);
            return address;
        }

        /// <summary>
        /// Returns the current value as an XML string.
        /// </summary>
        public string ValueAsXml()
        {
            // An address with every box empty is returned as null rather than as XML with empty
            // parts. Emptiness is judged on each box's raw TextBox.Text, not on its Value.
            if (this.AllValuesEmpty)
            {
                return null;
            }
            AddressField address = this.ValueAsObject();
            return address.GetAsXml();
        }

        /// <summary>
        /// Returns true if all the text boxes are empty.
        /// </summary>
        public bool AllValuesEmpty
        {
            get
            {
                return (String.IsNullOrEmpty(this.uxZip.TextBox.Text) &&
                String.IsNullOrEmpty(this.uxCity.TextBox.Text) &&
                String.IsNullOrEmpty(this.uxCountry.TextBox.Text) &&
                String.IsNullOrEmpty(this.uxStreet.TextBox.Text) &&
                String.IsNullOrEmpty(this.uxState.TextBox.Text));
            }
        }

        /// <summary>
        /// Handles the TextChanged event of the textbox.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event arguments.</param>
        private void HandleTextChanged(object sender, EventArgs e)
        {
            // Skipped when nothing has subscribed.
            if (this.ValueModified != null)
            {
                // This control is passed as sender, not the inner text box that raised the event.
                this.ValueModified(this, e);
            }
        }

        /// <summary>
        /// Gets the current value as an address object.
        /// </summary>
        public AddressField ValueAsObject()
        {
            AddressField field = new AddressField() 
            {
                State = uxState.Value,
                Country = uxCountry.Value,
                City = uxCity.Value, 
                Zip = uxZip.Value,
                Street = uxStreet.Value
            };
            return field;
        }

        /// <summary>
        /// Sets the proxy tokens on all the controls
        /// </summary>
        /// <param name="proxy">The proxy to use for the tokens list</param>
        public void SetProxyTokens(IActivityProxyEx proxy)
        {
            // Every part gets the same proxy, so all five offer the same token list.
            uxCity.SetProxyTokens(proxy);
            uxStreet.SetProxyTokens(proxy);
            uxState.SetProxyTokens(proxy);
            uxCountry.SetProxyTokens(proxy);
            uxZip.SetProxyTokens(proxy);
        }
    }
}
