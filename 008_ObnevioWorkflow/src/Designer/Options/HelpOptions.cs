/*
 * Shows the designer's help settings on an options page. These are whether help is online, whether
 * the internet connection may be checked, and a UseLFSOForConnections flag whose checkbox stays
 * hidden unless that setting is on or F12 is pressed. Settings are loaded into the boxes on first
 * show, written back on apply and reloaded on cancel. The valuesLoaded flag keeps the first load
 * from marking the page dirty.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

using Obnevio.UI;
using Obnevio.Workflow.UI;

namespace Obnevio.Workflow.Designer.Options
{
    [SROptionGroup("OptionGroup_Designer", "WFdesigner")]
    [OptionRank(80)]
    public partial class HelpOptions : OptionsPageBase
    {
        private bool valuesLoaded = false;

        #region "constructor and controls"

        public HelpOptions()
        {
            InitializeComponent();
            base.HelpTopic = "Help";
            using (Icon wfIcon = new Icon(Resources.Help, 16, 16))
                Image = wfIcon.ToBitmap();
        }
        #endregion

        #region "override methods"
        protected override void OnBeforeShow()
        {
            if (!valuesLoaded)
            {
                // Runs before valuesLoaded is set, so the CheckedChanged events raised by loading
                // do not call SetDirty.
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

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // F12 only reveals the hidden box, and the key still passes on to the base handler.
            // Only a reload through SetValuesToUI can hide the box again.
            if (keyData == System.Windows.Forms.Keys.F12)
            {
                this.uxUseLFSO.Visible = true;
            }
            return base.ProcessDialogKey(keyData);
        }

        private void SetValuesToUI() 
        {
            // Any HelpMethod other than Local shows as checked, and GetValuesFromUI writes a
            // checked box back as Online.
            this.uxUseOnline.Checked = WFSettings.Current.HelpMethod != Project.HelpProviderMethod.Local;
            this.uxCheckConnection.Checked = WFSettings.Current.HelpCanCheckForInternetConnection;
            this.uxUseLFSO.Checked = WFSettings.Current.UseLFSOForConnections;
            // Visibility follows the stored setting, so a cancel hides the box again when the
            // setting is off, even if F12 had revealed it.
            this.uxUseLFSO.Visible = WFSettings.Current.UseLFSOForConnections;
        }

        private void GetValuesFromUI() 
        {
            WFSettings.Current.HelpCanCheckForInternetConnection = this.uxCheckConnection.Checked;
            WFSettings.Current.HelpMethod = this.uxUseOnline.Checked ? Project.HelpProviderMethod.Online : Project.HelpProviderMethod.Local;
            WFSettings.Current.UseLFSOForConnections = this.uxUseLFSO.Checked;
        }
        #endregion

        #region "control events"

        private void OptionCheckedChanged(object sender, EventArgs e)
        {
            if (this.valuesLoaded)
            {
                this.SetDirty();
            }
        }

        /// <summary>
        /// Behaves the same as OptionCheckedChanged. Only changes made after the first load mark
        /// the page dirty.
        /// </summary>
        private void uxUseLFSO_CheckedChanged(object sender, EventArgs e)
        {
            if (this.valuesLoaded)
            {
                this.SetDirty();
            }
        }

        #endregion
    }
}
