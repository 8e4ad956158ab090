using System.Linq;
using System.Windows.Forms;
using Obnevio.UI;
using Obnevio.Workflow.Designer.Options;
using Obnevio.Workflow.UI;
using Xunit;
using static Workflow.Tests.DesignerApp.DesignTests;

namespace Workflow.Tests.DesignerApp
{
    [Collection("Designer")]
    public class OptionsTests
    {
        [Fact]
        public void ToolsOptionsListsEveryPageByGroupAndRankAndAppliesTheirChangesOnOK()
        {
            // The setting persists beyond the test, so its value is kept here and restored in
            // finally.
            bool confirm = WFSettings.Current.RuleManagerConfirmDeleteRule;
            try
            {
                Designer.Run(designer =>
                {
                    string[] pages = null;
                    Designer.WhenShown<OptionsDialog>(dialog =>
                    {
                        // Each group is read as "Group: page, page", in the order the dialog lists
                        // them.
                        pages = Designer.Find<TreeView>(dialog, "uxPages").Nodes.Cast<TreeNode>()
                            .Select(g => g.Text + ": " + string.Join(", ", g.Nodes.Cast<TreeNode>().Select(n => n.Text))).ToArray();
                        // The dialog opens on the Canvas page.
                        Assert.IsType<CanvasOptions>(dialog.SelectedPage);
                        // a page's change is applied on OK
                        dialog.SelectPage(typeof(ConfirmationOptions));
                        CheckBox box = Designer.Find<CheckBox>(dialog.SelectedPage, "uxConfirmDeleteRule");
                        // The box is flipped, whichever state it was in.
                        box.Checked = !box.Checked;
                        Designer.Find<Button>(dialog, "uxOK").PerformClick();
                    });
                    Command("Tools.Options");
                    Assert.Equal(new[]
                    {
                        "Workflows: Canvas, Publishing Wizard",
                        "Workflow Designer: Toolbox, Confirmations, Tooltips, Rule Manager, Properties Pane, Search, Help",
                    }, pages);
                    // OK applied the flipped value.
                    Assert.NotEqual(confirm, WFSettings.Current.RuleManagerConfirmDeleteRule);

                    // opened at the page asked for (as the rule manager asks); Cancel drops the change
                    Designer.WhenShown<OptionsDialog>(dialog =>
                    {
                        Assert.IsType<RuleManagerOptions>(dialog.SelectedPage);
                        dialog.SelectPage(typeof(ConfirmationOptions));
                        // The box is set back to the original value, but Cancel discards that
                        // change.
                        Designer.Find<CheckBox>(dialog.SelectedPage, "uxConfirmDeleteRule").Checked = confirm;
                        Designer.Find<Button>(dialog, "uxCancel").PerformClick();
                    });
                    // Asked for a page type, the dialog opens on that page.
                    designer.ShowOptionsDialog(typeof(RuleManagerOptions));
                    // The value stays flipped because the Cancel change was dropped.
                    Assert.NotEqual(confirm, WFSettings.Current.RuleManagerConfirmDeleteRule);
                });
            }
            finally
            {
                WFSettings.Current.RuleManagerConfirmDeleteRule = confirm;
            }
        }

        [Fact]
        public void ThePublishingWizardPageSavesTheAddressClearedWhileTerminationEmailsAreOff()
        {
            // Both settings persist, so they are restored in finally.
            string address = WFSettings.Current.EmailAddressForPublisher;
            bool subscribe = WFSettings.Current.AutoSubscribeToTerminationEmails;
            try
            {
                WFSettings.Current.EmailAddressForPublisher = "publisher@example.com";
                // Termination emails are off, so the address can be cleared.
                WFSettings.Current.AutoSubscribeToTerminationEmails = false;
                Designer.Run(designer =>
                {
                    Designer.WhenShown<OptionsDialog>(dialog =>
                    {
                        dialog.SelectPage(typeof(PublishingWizardOptions));
                        Designer.Find<TextBox>(dialog.SelectedPage, "uxEmail").Text = string.Empty;
                        Designer.Find<Button>(dialog, "uxOK").PerformClick();
                    });
                    Command("Tools.Options");
                    // The cleared address was saved as an empty string.
                    Assert.Equal(string.Empty, WFSettings.Current.EmailAddressForPublisher);
                });
            }
            finally
            {
                WFSettings.Current.EmailAddressForPublisher = address;
                WFSettings.Current.AutoSubscribeToTerminationEmails = subscribe;
            }
        }
    }
}
