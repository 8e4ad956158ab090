using System;
using System.Data;
using System.ComponentModel;
using System.Windows.Forms;
using Obnevio.ComponentModel;
using Obnevio.UI.EditPanel;
using Resources = Obnevio.Workflow.Resources;
using INameValidation = Obnevio.ComponentModel.INameValidation;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// A name text box that contains validator and handles property grid edit menu.
    /// </summary>
    public class NameWithValidationControl : EditPanelControlBase, ISupportEditMenu, ICustomSelectionFocus
    {
        #region ISupportEditMenu Members
        public bool CanUndo()
        {
            return this.uxName.CanUndo();
        }

        public bool CanRedo()
        {
            return this.uxName.CanRedo();
        }

        public bool CanCut()
        {
            return this.uxName.CanCut();
        }

        public bool CanCopy()
        {
            return this.uxName.CanCopy();
        }

        public bool CanPaste()
        {
            return this.uxName.CanPaste();
        }

        public bool CanDelete()
        {
            return this.uxName.CanDelete();
        }

        public bool CanSelectAll()
        {
            return this.uxName.CanSelectAll();
        }

        public void Undo()
        {
            this.uxName.Undo();
        }

        public void Redo()
        {
            this.uxName.Redo();
        }

        public void Cut()
        {
            this.uxName.Cut();
        }

        public void Copy()
        {
            this.uxName.Copy();
        }

        public void Paste()
        {
            this.uxName.Paste();
        }

        public void Delete()
        {
            this.uxName.Delete();
        }

        public void SelectAll()
        {
            this.uxName.SelectAll();
        }

        #endregion

        public NameWithValidationControl()
        {
            InitializeComponent();

            // Saving on lost focus commits typed text even when the user leaves the box without
            // pressing a key that triggers EditValue or Save.
            this.uxName.LostFocus += new EventHandler(Name_LostFocus);
        }

        #region ICustomSelectionFocus Members

        /// <summary>
        /// The text is selected before focusing, whichever direction the focus arrives from, so
        /// typing replaces the whole name.
        /// </summary>
        public void SetSelectionFocus(bool fromBack)
        {
            this.uxName.SelectAll();
            this.uxName.Focus();
        }

        #endregion

        /// <summary>
        /// Save the text in the editing control to <see cref="EditPanelControlBase.Value">.Value</see>
        /// </summary>
        public override void Save()
        {
            // The stored value is always trimmed, so leading or trailing spaces typed by the user
            // never reach the property.
            Value = this.uxName.Text.Trim();
        }

        /// <summary>
        /// Load the <see cref="EditPanelControlBase.Value">.Value</see> into appropriate place in control
        /// </summary>
        public override void Load()
        {
            // A null Value shows as an empty text box.
            this.uxName.Text = (string)Value;
        }

        /// <summary>
        /// Edit the value in the control.
        /// </summary>
        /// <remarks>
        /// Control will mostly select the control.  If the control is already in editing 
        /// state, then the control can display an "editor" if there's need.
        /// </remarks>
        public override void EditValue()
        {
            // A second EditValue while the box already has focus moves to the next property.
            // Otherwise it only selects the text.
            if (this.uxName.ContainsFocus)
            {
                this.SelectNextProperty();
            }
            else
            {
                this.uxName.SelectAll();
                this.uxName.Select();
            }
        }

        /// <summary>
        /// Gain the focus for first time editing
        /// </summary>
        /// <remarks>
        /// Selects the text in the text box and focus on the text box.
        /// </remarks>
        public override void EditProperty()
        {
            this.uxName.SelectAll();
            this.uxName.Select();
        }

        protected override void OnReadOnlyChanged()
        {
            base.OnReadOnlyChanged();

            this.uxName.ReadOnly = ReadOnly;
        }

        protected override void OnContextChanged()
        {
            base.OnContextChanged();

            // The validator is the edited object itself when it implements INameValidation. Any
            // other instance, or no context, leaves the box with no validator.
            this.uxName.Validator = Context != null ?
                Context.Instance as Obnevio.ComponentModel.INameValidation : null;
        }

        protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);

            // Reloading after every value change keeps the box in step with changes made outside
            // this control, such as undo or another editor.
            Load();
        }

        /// <summary>
        /// Saves the text if the text is changed.
        /// </summary>
        void Name_LostFocus(object sender, EventArgs e)
        {
            string trimmedText = this.uxName.Text.Trim();
            // Compare trimmed text so that adding only surrounding whitespace does not count as an
            // edit and raise a redundant value change.
            if (trimmedText != (string)this.Value)
            {
                Save();
            }
        }

        #region Component Designer generated code

        private NameWithValidationTextBox uxName;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NameWithValidationControl));
            this.uxName = new NameWithValidationTextBox();
            this.SuspendLayout();
            // 
            // uxName
            // 
            resources.ApplyResources(this.uxName, "uxName");
            this.uxName.Name = "uxName";
            this.uxName.MaxLength = 100;
            // 
            // NameWithValidationControl
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.uxName);
            this.Name = "NameWithValidationControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
