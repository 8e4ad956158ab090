/*
 * Binds three properties-pane settings to checkboxes on an options page. Values are loaded on
 * first show, saved on apply and reloaded on cancel. One box is stored inverted. The valuesLoaded
 * flag keeps the checkbox events raised by the first load from calling SetDirty.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

using Obnevio.UI;
using Obnevio.Workflow.UI;

namespace Obnevio.Workflow.Designer.Options
{
    [OptionRank(55)]
    [SROptionGroup("OptionGroup_Designer", "WFdesigner")]
    public partial class PropertiesPaneOptions : OptionsPageBase
    {
        private bool valuesLoaded = false;

        #region "constructor"

        public PropertiesPaneOptions()
        {
            InitializeComponent();
            base.HelpTopic = "Properties Pane";
            using (Icon wfIcon = new Icon(Resources.Properties, 16, 16))
                Image = wfIcon.ToBitmap();
        }
        #endregion

        #region "overriden methods"

        protected override void OnBeforeShow()
        {
            if (!valuesLoaded)
            {
                // Loading comes before the flag is set, so the designer's default checked states
                // being overwritten here does not count as an edit.
                SetValuesToUI();
                valuesLoaded = true;
            }
            base.OnBeforeShow();
        }

        protected override void OnCancelChanges()
        {
            this.SetValuesToUI();
            base.OnCancelChanges();
        }

        #endregion

        #region "get and set from and to UI"
        protected override void OnApplyChanges()
        {
            this.GetValuesFromUI();
            base.OnApplyChanges();            
        }
        
        private void SetValuesToUI() 
        {
            // The box's checked state equals CategorizePropertiesInPropertiesPane directly, with
            // no negation.
            this.uxDisableCategories.Checked = WFSettings.Current.CategorizePropertiesInPropertiesPane;
            // The box means hide while the setting means show, so both directions negate. With
            // ShowConnectionProfileProperties true, the box is unchecked, and apply writes !false,
            // which is true, back.
            this.uxHideConnectionProfiles.Checked = !WFSettings.Current.ShowConnectionProfileProperties;
            this.uxResolveEmails.Checked = WFSettings.Current.AutomaticallyResolveEmails;
        }

        private void GetValuesFromUI() 
        {
            WFSettings.Current.CategorizePropertiesInPropertiesPane = this.uxDisableCategories.Checked;
            WFSettings.Current.ShowConnectionProfileProperties = !this.uxHideConnectionProfiles.Checked;
            WFSettings.Current.AutomaticallyResolveEmails = this.uxResolveEmails.Checked;
        }
        #endregion

        #region "control events"

        private void OptionCheckedChanged(object sender, EventArgs e)
        {
            // Only edits made after the first SetValuesToUI count as changes.
            if (this.valuesLoaded)
            {
                this.SetDirty();
            }
        }
        #endregion
    }
}
