using System.Collections.Generic;
using System.Windows.Forms;
using Obnevio.UI;
using Xunit;

namespace Workflow.Tests.BaseUI
{
    public class ControlTests
    {
        [Fact]
        public void DelayLoadedListsFillOnDemandAndKeepTheSelection()
        {
            TestDisplay.Ensure();
            int loads = 0;
            using (ComboBoxEx combo = new ComboBoxEx())
            {
                combo.DelayLoadData += (sender, e) =>
                {
                    // Counting the loads shows when the list is actually filled.
                    loads++;
                    e.Add("alpha");
                    e.Add("beta");
                    e.Add("gamma");
                };
                List<object> changes = new List<object>();
                combo.ValueChanged += (sender, e) => changes.Add(e.NewValue);

                // Before the list is loaded, the item selected is the only one in it.
                combo.SelectItem("beta", true);
                Assert.Equal(new object[] { "beta" }, new List<object>(ToArray(combo.Items)));
                // Selecting before the load doesn't start one.
                Assert.Equal(0, loads);

                combo.UpdateList();
                // A second UpdateList doesn't load again while IsDataLoaded is set.
                combo.UpdateList();
                Assert.Equal(1, loads);
                Assert.Equal(3, combo.Items.Count);
                Assert.Equal("beta", combo.SelectedItem);

                // Clearing IsDataLoaded makes the next UpdateList load again.
                combo.IsDataLoaded = false;
                combo.SelectItem("delta", true);
                combo.UpdateList();
                Assert.Equal(2, loads);
                // An item the load no longer gives is not selected any more.
                Assert.Null(combo.SelectedItem);
                // ValueChanged fires for each selection and once more with null when "delta" is
                // dropped.
                Assert.Equal(new object[] { "beta", "delta", null }, changes);
            }
        }

        [Fact]
        public void CustomSortingOrdersByTheColumnThenTheSecondColumn()
        {
            TestDisplay.Ensure();
            using (DataGridViewEx grid = new DataGridViewEx())
            {
                DataGridViewTextBoxColumn name = new DataGridViewTextBoxColumn(), size = new DataGridViewTextBoxColumn();
                grid.Columns.Add(name);
                grid.Columns.Add(size);
                // The name column gives text and the size column an int, so sizes compare as
                // numbers.
                grid.CustomSortValueCallback = (item, column) => column == name ? (object)((string[])item)[0] : int.Parse(((string[])item)[1]);
                List<string[]> rows = new List<string[]> { new[] { "b", "10" }, new[] { "a", "9" }, new[] { "b", "2" }, new[] { null, "1" } };

                grid.CustomSortColumn = name;
                grid.CustomSortDescending = false;
                grid.CustomSecondarySortColumn = size;
                grid.CustomSecondarySortDescending = true;
                rows.Sort(grid.CreateComparer<string[]>());
                // Names ascend with null first, then the tied "b" rows go by size descending: 10
                // before 2.
                Assert.Equal(new[] { "1", "9", "10", "2" }, rows.ConvertAll(r => r[1]));

                // Sizes compare as numbers, not as text.
                grid.CustomSortColumn = size;
                rows.Sort(grid.CreateComparer<string[]>());
                Assert.Equal(new[] { "1", "2", "9", "10" }, rows.ConvertAll(r => r[1]));
            }
        }

        /// <summary>
        /// ObjectCollection isn't generic, so it is copied into an array to compare.
        /// </summary>
        private static object[] ToArray(ComboBox.ObjectCollection items)
        {
            object[] result = new object[items.Count];
            items.CopyTo(result, 0);
            return result;
        }
    }
}
