using Obnevio.UI.Toolbox2;

namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// Chooses how much work is done when a toolbox assembly is loaded.
    /// </summary>
    public enum ToolboxAssemblyLoadStyle
    {
        LoadItems,
        EnsureItemRepresentation,
        /// <summary>
        /// Only this member suggests toolbox items are not created at all.
        /// </summary>
        DontCreateToolboxItems
    }

    /// <summary>
    /// Represents the method that decides whether a toolbox category will be sorted.
    /// </summary>
    /// <param name="category">The category of <see cref="IToolboxCategory"/> being sorted.</param>
    /// <returns>True if this category will be sorted.</returns>
    public delegate bool ToolboxCategoryFilterCallback(IToolboxCategory category);

    /// <summary>
    /// Represents the method that will filter items added to the toolbox.
    /// </summary>
    /// <param name="item">The <see cref="IToolboxItem"/> to be added.</param>
    /// <returns>True if this toolboxItem can be added.</returns>
    public delegate bool ToolboxItemFilterCallback(IToolboxItem item);
}
