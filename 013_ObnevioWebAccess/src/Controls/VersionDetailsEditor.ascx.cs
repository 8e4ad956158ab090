/*
 * Edits a version's comment and labels in one user control. The host page calls Configure to
 * choose which rows show, may seed the labels with AddLabels, and reads Comment and Labels back on
 * postback. Setting either error message reveals its row and records the control that
 * FocusControlId reports, so the page can focus the field with the problem. The hidden
 * IsLabelPlaceholder input marks the labels box as holding a placeholder; while it is set, OnLoad
 * clears the box on postback and Labels returns an empty array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Controls;
using Obnevio.WebAccess.Resources;
using Brettle.Web.NeatUpload;
using LFSO91Lib;
using System.Web.Services;
using System.Web.Script.Serialization;
using Obnevio.WebAccessHandlers;

namespace Obnevio.WebAccess.Controls
{
    public partial class VersionDetailsEditor : System.Web.UI.UserControl
    {
        /// <summary>
        /// Control to focus, chosen by the error message setters; null until one of them runs.
        /// </summary>
        private Control m_focusControl;

        /// <summary>
        /// Convenient way to programmetically access string resource
        /// </summary>
        public string GetString(string key)
        {
            return StringTable.GetString(key);
        }

        public string FocusControlId
        {
            get
            {
                // Without an error-driven choice, focus falls to the comment box if its row shows,
                // then to the labels box, and otherwise to an empty id.
                if (m_focusControl==null)
                {
                    if(CommentRow.Visible)
                        return CommentTextBox.ClientID;
                    else if(LabelRow.Visible)
                        return LabelsTextBox.ClientID;
                    else
                        return "";
                }
                return m_focusControl.ClientID;
            }
        }

        public string[] Labels
        {
            get
            {
                //  the placeholder is thrown here in order to pop out the hidden input properly
                if (!StringUtil.IsYesTrueOrOne(IsLabelPlaceholder.Value))
                {
                    // Splits on semicolons before trimming, so "a; a;b" gives "a", " a" and "b",
                    // which the trimming below collapses to "a" and "b". Keys are compared
                    // case-sensitively, so "A" and "a" both survive.
                    string[] rawLablesValues = LabelsTextBox.Value.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    // trim each item and make a dictionary to get rid of duplicate entries
                    Dictionary<string, bool> trimmedLabels = new Dictionary<string, bool>(); 
                    foreach (string rawLablesValue in rawLablesValues)
                    {
                        trimmedLabels[rawLablesValue.Trim()] = true;
                    }
                    // get the trimmed keys
                    return trimmedLabels.Keys.ToArray(); 
                }
                else
                    return new string[0]; 
            }
        }

        public bool AllowEditingLabels
        {
            get
            {
                return !LabelsTextBox.Disabled;
            }
            set
            {
                LabelsTextBox.Disabled = !value;
            }
        }

        /// <summary>
        /// Replaces the box's text instead of adding to it: labels "x" and "y" become "x;y;". A
        /// null or empty collection leaves the box untouched.
        /// </summary>
        public void AddLabels(ILFCollection labels)
        {
            if (labels != null && labels.Count > 0)
            {
                //  since repo 8.0 does not have AddRangeLabelAssignment, we have to merge the arrays to add label assignments from other versions
                LabelsTextBox.Value = string.Join(";", labels.Cast<string>().ToArray())+ ";";
            }
        }

        /// <summary>
        /// Unparsed box text, with separators, spaces and duplicates still in it, unlike Labels.
        /// </summary>
        public string LabelsRawValue
        {
            get { return LabelsTextBox.Value; }
        }

        public string Comment
        {
            get { return CommentTextBox.Text; }
            set { CommentTextBox.Text = value; }
        }

        public string LabelsErrorMessage
        {
            get
            {
                return this.LabelErrorMsg.InnerText;
            }
            set
            {
                LabelErrorRow.Visible = true;
                LabelErrorMsg.InnerText = value;
                // Takes focus only when none is set yet, so a comment error set earlier keeps the
                // focus; the comment setter below always takes it.
                if (this.m_focusControl == null)
                {
                    this.m_focusControl = this.LabelsTextBox;
                }
            }
        }

        public string CommentErrorMessage
        {
            get
            {
                return this.CommentErrorMsg.InnerText;
            }
            set
            {
                CommentErrorRow.Visible = true;
                CommentErrorMsg.InnerText = value;
                m_focusControl = CommentTextBox;
            }
        }

        #region Event
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.CommentTextBox.CssClass = "PropertiesInput";
            // Each error row is shown only when its message holds non-whitespace text, so blank
            // messages keep the rows hidden.
            LabelErrorRow.Visible = !string.IsNullOrEmpty(LabelErrorMsg.InnerText.Trim());
            CommentErrorRow.Visible = !string.IsNullOrEmpty(CommentErrorMsg.InnerText.Trim());

            //  when it is a postback triggered by attaching files, everything should be retained, except when
            //  new labels replace  the existing ones
            if (this.IsPostBack && StringUtil.IsYesTrueOrOne(IsLabelPlaceholder.Value))
            {
                LabelsTextBox.Value = "";
            }
        }
        #endregion

        /// <summary>
        /// Show/hide the various rows/elements
        /// </summary>
        public void Configure(bool showCommentPrompt, bool showCommentTextBox, bool showLabelPrompt, bool showLabelTextBox)
        {
            this.CommentRow.Visible = showCommentTextBox;
            // A prompt's visibility is set only when its row is shown; for a hidden row the prompt
            // keeps its previous state.
            if (CommentRow.Visible)
            {
                CommentPrompt.Visible = showCommentPrompt;
            }

            this.LabelRow.Visible = showLabelTextBox;
            if (LabelRow.Visible)
            {
                LabelsPrompt.Visible = showLabelPrompt;
            }
        }
    }
}
