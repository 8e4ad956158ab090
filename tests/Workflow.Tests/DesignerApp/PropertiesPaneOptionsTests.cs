using System.Windows.Forms;
using Obnevio.Workflow.Designer.Options;
using Obnevio.Workflow.UI;
using Xunit;
using static Workflow.Tests.DesignerApp.DesignTests;
using static Workflow.Tests.DesignerApp.PropertiesPaneTests;

namespace Workflow.Tests.DesignerApp
{
    [Collection("Designer")]
    public class PropertiesPaneOptionsTests
    {
        /// <summary>
        /// Ticks or clears the Properties Pane page's boxes in Tools > Options and gives OK.
        /// </summary>
        private static void SetOptions(bool hideConnectionProfiles, bool disableCategories)
        {
            // Registered before the command, because the dialog is handled as it shows, while the
            // command that opens it is still running.
            Designer.WhenShown<OptionsDialog>(dialog =>
            {
                dialog.SelectPage(typeof(PropertiesPaneOptions));
                Designer.Find<CheckBox>(dialog.SelectedPage, "uxHideConnectionProfiles").Checked = hideConnectionProfiles;
                Designer.Find<CheckBox>(dialog.SelectedPage, "uxDisableCategories").Checked = disableCategories;
                Designer.Find<Button>(dialog, "uxOK").PerformClick();
            });
            Command("Tools.Options");
        }

        [Fact]
        public void ThePropertiesPanePageSwitchesTheConnectionProfilesAndCategoriesOfThePane()
        {
            Designer.Run(designer =>
            {
                // WFSettings.Current is shared by the whole designer, so both values are kept here
                // and put back in the finally block.
                bool show = WFSettings.Current.ShowConnectionProfileProperties;
                bool categorize = WFSettings.Current.CategorizePropertiesInPropertiesPane;
                try
                {
                    AddEntryStep(designer);
                    PropertiesPane pane = Pane(designer);

                    // the page's "Disable categories" box holds the categorize setting as it is
                    SetOptions(false, false);
                    Assert.True(pane.ShowConnectionProfileProperties);
                    Assert.Null(pane.Categories);
                    Assert.True(pane.GetEditControl("ProfileId").Parent.Visible && pane.GetEditControl("DisplayName").Parent.Visible);

                    // With connection profiles hidden, General is the only category the Entry Step
                    // has.
                    SetOptions(true, true);
                    Assert.Equal(new[] { "General" }, pane.Categories);
                    Assert.False(pane.GetEditControl("ProfileId").Parent.Visible);
                }
                finally
                {
                    // on the window thread, as the pane follows the settings
                    WFSettings.Current.ShowConnectionProfileProperties = show;
                    WFSettings.Current.CategorizePropertiesInPropertiesPane = categorize;
                }
            });
        }
    }
}
