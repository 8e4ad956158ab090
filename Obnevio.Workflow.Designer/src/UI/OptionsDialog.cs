using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Obnevio.UI;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// The options dialog: every options page of the program, listed under its group (see
    /// <see cref="OptionGroupAttribute"/>) in the order of its rank (see
    /// <see cref="OptionRankAttribute"/>), one page shown at a time. OK applies the changes of
    /// every page, Cancel drops them.
    /// </summary>
    public class OptionsDialog : AbstractDialogForm
    {
        private readonly TreeView uxPages = new TreeView { Name = "uxPages" };
        private readonly Panel uxPageContainer = new Panel { Name = "uxPageContainer" };
        private readonly List<OptionsPageBase> pages = new List<OptionsPageBase>();
        private readonly HashSet<OptionsPageBase> shown = new HashSet<OptionsPageBase>();

        /// <summary>
        /// Creates the pages the assemblies hold.
        /// </summary>
        public OptionsDialog(params Assembly[] assemblies)
        {
            Text = "Options";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;

            foreach (Type type in assemblies.SelectMany(a => a.GetTypes()))
            {
                if (typeof(OptionsPageBase).IsAssignableFrom(type) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
                {
                    pages.Add((OptionsPageBase)Activator.CreateInstance(type));
                }
            }

            // the groups in the order of their first page, the pages by rank
            Size pageSize = new Size(400, 200);
            uxPages.HideSelection = false;
            foreach (IGrouping<string, OptionsPageBase> group in pages.OrderBy(p => OptionsPageBase.GetRank(p.GetType())).ThenBy(p => p.Text).GroupBy(GetGroup))
            {
                TreeNode groupNode = uxPages.Nodes.Add(group.Key);
                foreach (OptionsPageBase page in group)
                {
                    groupNode.Nodes.Add(new TreeNode(page.Text) { Tag = page });
                    pageSize = new Size(Math.Max(pageSize.Width, page.Width), Math.Max(pageSize.Height, page.Height));
                    page.Visible = false;
                    page.Dock = DockStyle.Fill;
                    uxPageContainer.Controls.Add(page);
                }
            }
            uxPages.ExpandAll();
            uxPages.AfterSelect += delegate { ShowPage(uxPages.SelectedNode.Tag as OptionsPageBase ?? (OptionsPageBase)uxPages.SelectedNode.Nodes[0].Tag); };

            Button uxOK = new Button { Name = "uxOK", Text = "OK", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            Button uxCancel = new Button { Name = "uxCancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            ClientSize = new Size(12 + 180 + 6 + pageSize.Width + 12, 12 + pageSize.Height + 12 + uxOK.Height + 12);
            uxPages.SetBounds(12, 12, 180, pageSize.Height);
            uxPages.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            uxPageContainer.SetBounds(uxPages.Right + 6, 12, pageSize.Width, pageSize.Height);
            uxPageContainer.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            uxCancel.Location = new Point(ClientSize.Width - 12 - uxCancel.Width, ClientSize.Height - 12 - uxCancel.Height);
            uxOK.Location = new Point(uxCancel.Left - 6 - uxOK.Width, uxCancel.Top);
            Controls.Add(uxPages);
            Controls.Add(uxPageContainer);
            Controls.Add(uxOK);
            Controls.Add(uxCancel);
            AcceptButton = uxOK;
            CancelButton = uxCancel;
        }

        /// <summary>
        /// Gets the pages, in no particular order.
        /// </summary>
        public IList<OptionsPageBase> Pages
        {
            get { return pages.AsReadOnly(); }
        }

        /// <summary>
        /// Gets the page shown.
        /// </summary>
        public OptionsPageBase SelectedPage
        {
            get { return pages.FirstOrDefault(p => p.Visible); }
        }

        /// <summary>
        /// Shows the page of the type (the first page when there is none of that type).
        /// </summary>
        public void SelectPage(Type pageType)
        {
            TreeNode[] nodes = uxPages.Nodes.Cast<TreeNode>().SelectMany(g => g.Nodes.Cast<TreeNode>()).ToArray();
            uxPages.SelectedNode = nodes.FirstOrDefault(n => n.Tag.GetType() == pageType) ?? nodes.FirstOrDefault();
        }

        /// <summary>
        /// Applies the changes of the pages (OK) or drops them.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            foreach (OptionsPageBase page in shown)
            {
                if (DialogResult == DialogResult.OK)
                {
                    page.ApplyChanges();
                }
                else
                {
                    page.CancelChanges();
                }
            }
            base.OnFormClosed(e);
        }

        private void ShowPage(OptionsPageBase page)
        {
            if (shown.Add(page))
            {
                page.BeforeShow();
            }
            foreach (OptionsPageBase other in pages)
            {
                other.Visible = other == page;
            }
        }

        private static string GetGroup(OptionsPageBase page)
        {
            OptionGroupAttribute group = (OptionGroupAttribute)Attribute.GetCustomAttribute(page.GetType(), typeof(OptionGroupAttribute));
            return group != null ? group.Group : string.Empty;
        }
    }
}
