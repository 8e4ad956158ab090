namespace Obnevio.UI.Properties
{
    using System;
    using System.Drawing;

    /// <summary>
    /// Something with a name that can change.
    /// </summary>
    public interface INamed
    {
        event EventHandler NameChanged;

        string Name { get; }
    }

    /// <summary>
    /// What a properties pane is asked to refresh for a property: its value, its context, or a
    /// message to the property's editor.
    /// </summary>
    public class RefreshInfo
    {
        public RefreshInfo(string propertyName, bool refreshValue, bool refreshContext, bool updateValue)
        {
            this.PropertyName = propertyName;
            this.RefreshValue = refreshValue;
            this.RefreshContext = refreshContext;
            this.UpdateValue = updateValue;
        }

        public RefreshInfo(string propertyName, object message, object data)
        {
            this.PropertyName = propertyName;
            this.Message = message;
            this.Data = data;
        }

        public string PropertyName { get; private set; }

        /// <summary>
        /// Gets whether the editor shows the value again.
        /// </summary>
        public bool RefreshValue { get; private set; }

        /// <summary>
        /// Gets whether the editor takes up its context again.
        /// </summary>
        public bool RefreshContext { get; private set; }

        /// <summary>
        /// Gets whether the pane reads the property's value again.
        /// </summary>
        public bool UpdateValue { get; private set; }

        public object Message { get; private set; }

        public object Data { get; private set; }
    }

    /// <summary>
    /// The colors of the menu of a properties pane.
    /// </summary>
    public interface IPropertyEditPanelTheme
    {
        Color MenuBackColor { get; }

        Color MenuGradientColor { get; }

        Color MenuInnerBackColor { get; }

        Color MenuInnerGradientColor { get; }

        Color MenuInnerBorderColor { get; }

        Color MenuTextColor { get; }
    }
}
