/*
 * Collects a class name, a style (8.0 or 8.3), an LFSO support option, an entry count and a task
 * flag, and maps them to a base activity class name. Every selection event leads into
 * DetermineBaseActivity, which sets baseActivity and then refreshes the read-only info box through
 * UpdateInfoBoxText and GetDescription. OK recomputes the base activity, marks the form accepted
 * and closes it, so callers read Accepted and the other properties after the dialog closes. A
 * regex check on the class name textbox turns the OK button on and off.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Obnevio.Workflow.CustomActivityTemplateWizard
{
    public partial class UserInputForm : Form
    {
        /// <summary>
        /// Empty until the constructor first calls DetermineBaseActivity; after that it is
        /// recomputed on every selection change.
        /// </summary>
        private string baseActivity = string.Empty;
        private string description = string.Empty;

        public UserInputForm()
        {
            InitializeComponent();
            // This list matches the 8.3 style list in MajorSelectionsChanged, because the designer
            // starts with the 8.3 style radio checked.
            uxLFSOComboBox.Items.Clear();
            uxLFSOComboBox.Items.AddRange(new object[]
                                              {
                                                  "None",
                                                  "LFSO80",
                                                  "LFSO81",
                                                  "LFSO82",
                                                  "LFSO83",
                                                  "LFSO90",
                                                  "Repository Access 8.2",
                                                  "Repository Access 9.1"
                                              });
            // Because the combo box is a DropDownList, setting Text selects the matching item
            // rather than typing free text.
            uxLFSOComboBox.Text = "LFSO90";
            
            // Replaces the designer's initial name with the default, giving
            // "CustomActivityProjectActivity", and the explicit DetermineBaseActivity call fills
            // the info box even if no change event has fired yet.
            uxActivityClassNameTextbox.Text = DefaultProjectName + "Activity";
            DetermineBaseActivity();
        }

        private string defaultProjectName = "CustomActivityProject";
        public string DefaultProjectName
        {
            get
            {
                return defaultProjectName;
            }
            set
            {
                // Null or empty values are ignored, keeping the previous name and textbox text.
                // "Activity" is appended only if it appears nowhere in the value, ignoring case:
                // "Invoice" becomes "InvoiceActivity", while "myactivityTool" is kept as is.
                // Setting the textbox raises TextChanged, which re-runs the name validation.
                if (!string.IsNullOrEmpty(value))
                {
                    uxActivityClassNameTextbox.Text = value.IndexOf("Activity", StringComparison.OrdinalIgnoreCase) >= 0 ? value : value + "Activity";
                    defaultProjectName = value;
                }
            }
        }

        public string DialogTitle
        {
            get
            {
                return Text;
            }
            set
            {
                Text = value;
            }
        }

        public string BaseActivity
        {
            get
            {
                return baseActivity;
            }
        }

        public string LFSOSupportType
        {
            get
            {
                // Returns the displayed item text, for example "Repository Access 9.1", not an
                // index.
                return uxLFSOComboBox.Text;
            }
        }

        public bool LegacyStyle
        {
            get
            {
                return ux80styleRadio.Checked;
            }
        }

        public bool IsTask
        {
            get
            {
                // The checkbox sits inside ux83stylePanel, which is disabled in 8.0 style, and a
                // control reports Enabled as false while its parent is disabled. So a box left
                // checked from 8.3 style does not count once 8.0 style is chosen.
                return uxTaskCheckBox.Checked && uxTaskCheckBox.Enabled;
            }
        }

        /// <summary>
        /// Stays false if the dialog is closed any way other than OK, such as from the title bar.
        /// </summary>
        private bool accepted;
        public bool Accepted
        {
            get
            {
                return accepted;
            }
        }

        public string ClassName
        {
            get
            {
                return uxActivityClassNameTextbox.Text;
            }
        }

        private void uxAcceptClick(object sender, EventArgs e)
        {
            // Recomputing here makes sure BaseActivity matches the final selections at the moment
            // the dialog closes.
            DetermineBaseActivity();

            accepted = true;
            Close();
        }

        /// <summary>
        /// Handles CheckedChanged for both style radios, so a single switch runs it twice, once for
        /// the radio being unchecked and once for the one being checked; the result is the same
        /// each time.
        /// </summary>
        private void MajorSelectionsChanged(object sender, EventArgs e)
        {
            ux83stylePanel.Enabled = ux83styleRadio.Checked;
            uxLFSOComboBox.Items.Clear();
            if (ux83styleRadio.Checked)
            {
                uxLFSOComboBox.Items.AddRange(new object[]
                                              {
                                                  "None",
                                                  "LFSO80",
                                                  "LFSO81",
                                                  "LFSO82",
                                                  "LFSO83",
                                                  "LFSO90",
                                                  "Repository Access 8.2",
                                                  "Repository Access 9.1"
                                              });


            }
            else
            {
                // The 8.0 style list has no "None" and no Repository Access entries.
                uxLFSOComboBox.Items.AddRange(new object[]
                                              {
                                                  "LFSO80",
                                                  "LFSO81",
                                                  "LFSO82",
                                                  "LFSO83",
                                                  "LFSO90"
                                              });
            }
            // Both lists contain "LFSO83", so this selection always succeeds and resets the choice
            // after every style switch.
            uxLFSOComboBox.Text = "LFSO83";
            DetermineBaseActivity();
        }

        private void SelectionsChanged(object sender, EventArgs e)
        {
            DetermineBaseActivity();
        }

        private void DetermineBaseActivity()
        {
            if (ux80styleRadio.Checked)
            {
                // In 8.0 style the base class depends only on the LFSO version. Any other text,
                // such as an empty selection, falls back to ObnevioActivity83.
                switch (uxLFSOComboBox.Text)
                {
                    case "LFSO90": baseActivity = "ObnevioActivity90"; break;
                    case "LFSO83": baseActivity = "ObnevioActivity83"; break;
                    case "LFSO82": baseActivity = "ObnevioActivity82"; break;
                    case "LFSO81": baseActivity = "ObnevioActivity81"; break;
                    case "LFSO80": baseActivity = "ObnevioActivity80"; break;
                    default: baseActivity = "ObnevioActivity83"; break;
                }
            }
            else
            {
                // In 8.3 style the LFSO choice matters only for No Entries, where "None" picks the
                // plain activity and any other value picks the profile activity. For example, No
                // Entries with LFSO90 and Task checked gives CustomProfileTaskActivity. If no
                // entry radio is checked, baseActivity keeps its previous value.
                bool isTask = uxTaskCheckBox.Checked;
                if (uxNoEntriesRadio.Checked)
                {
                    if (uxLFSOComboBox.Text == "None")
                    {
                        baseActivity = isTask
                                           ? "CustomTaskActivity"
                                           : "CustomActivity";
                    }
                    else
                    {
                        baseActivity = isTask
                                           ? "CustomProfileTaskActivity"
                                           : "CustomProfileActivity";
                    }
                }
                else if (uxSingleEntriesRadio.Checked)
                {
                    baseActivity = isTask
                                       ? "CustomSingleEntryTaskActivity"
                                       : "CustomSingleEntryActivity";
                }
                else if (uxDoubleEntryRadio.Checked)
                {
                    baseActivity = isTask
                                       ? "CustomDoubleEntryTaskActivity"
                                       : "CustomDoubleEntryActivity";
                }
            }

            UpdateInfoBoxText();
        }

        private void UpdateInfoBoxText()
        {
            description = GetDescription();
            // Assigning Lines replaces the whole text with three lines: the class, a blank line
            // and the description.
            uxInfoBox.Lines = new string[]
                              {
                                    string.Format("Class: {0}", baseActivity),
                                    string.Empty,
                                    string.Format("Description: {0}", description)
                              };
        }

        private void uxActivityClassNameTextbox_TextChanged(object sender, EventArgs e)
        {
            // Requires an ASCII letter first, followed only by ASCII letters or digits.
            // "My1Activity" passes, while "1Act", "My_Act", "My Act" and an empty string fail,
            // which disables OK and shows the error icon with its tooltip.
            var nameFormat = new System.Text.RegularExpressions.Regex("^[a-zA-Z][0-9a-zA-Z]*$");
            if (nameFormat.IsMatch(uxActivityClassNameTextbox.Text))
            {
                uxAccept.Enabled = true;
                uxError.Visible = false;
                uxErrorTooltip.Active = false;
            }
            else
            {
                uxAccept.Enabled = false;
                uxError.Visible = true;
                uxErrorTooltip.Active = true;
            }
        }

        private string GetDescription()
        {
            // Keys on the value DetermineBaseActivity has just set. Any name not listed, including
            // an empty one, gives an empty description.
            switch (baseActivity)
            {
                case "CustomActivity":
                    return "A basic Workflow Activity with no Obnevio connection. Use for simple tasks.";

                case "CustomTaskActivity":
                    return "A basic Workflow Task Activity with no Obnevio connection. Use for simple tasks.";

                case "CustomProfileTaskActivity":
                    return "A simple task activity with a Obnevio connection but no reference to an entry.";

                case "CustomProfileActivity":
                    return "A simple activity with a Obnevio connection but no reference to an entry.";

                case "CustomSingleEntryTaskActivity":
                    return "A task activity with a Obnevio connection and a reference to a single entry.";

                case "CustomSingleEntryActivity":
                    return "An activity with a Obnevio connection and a reference to a single entry.";

                case "CustomDoubleEntryTaskActivity":
                    return "A task activity with a Obnevio connection and references to two entries.";

                case "CustomDoubleEntryActivity":
                    return "An activity with a Obnevio connection and references to two entries.";

                case "ObnevioActivity80":
                    return "An activity that uses a base class from Obnevio 8.0 and has a Obnevio connection. This activity uses the Obnevio 8.0 SDK.";

                case "ObnevioActivity81":
                    return "An activity that uses a base class from Obnevio 8.0 and has a Obnevio connection. This activity uses the Obnevio 8.1 SDK.";

                case "ObnevioActivity82":
                    return "An activity that uses a base class from Obnevio 8.0 and has a Obnevio connection. This activity uses the Obnevio 8.2 SDK.";

                case "ObnevioActivity83":
                    return "An activity that uses a base class from Obnevio 8.0 and has a Obnevio connection. This activity uses the Obnevio 8.3 SDK.";

                case "ObnevioActivity90":
                    return "An activity that uses a base class from Obnevio 8.0 and has a Obnevio connection. This activity uses the Obnevio 9.0 SDK.";

                default:
                    return string.Empty;
            }
        }
    }
}
