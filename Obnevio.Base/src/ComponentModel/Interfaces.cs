namespace Obnevio.ComponentModel
{
    using System;
    using System.Drawing.Printing;

    /// <summary>
    /// The edit menu commands a control supports.
    /// </summary>
    public interface ISupportEditMenu
    {
        bool CanUndo();

        bool CanRedo();

        bool CanCut();

        bool CanCopy();

        bool CanPaste();

        bool CanDelete();

        bool CanSelectAll();

        void Undo();

        void Redo();

        void Cut();

        void Copy();

        void Paste();

        void Delete();

        void SelectAll();
    }

    /// <summary>
    /// Something that can be printed, with its page settings.
    /// </summary>
    public interface ISupportPrinting
    {
        bool CanPrint { get; }

        PageSettings PageSettings { get; set; }

        void ShowPageSetupDialog();

        void ShowPrintDialog();

        void ShowPrintPreviewDialog();
    }

    /// <summary>
    /// A control whose height follows from the width it is given.
    /// </summary>
    public interface IHeightDependsOnWidth
    {
        int GetHeight(int proposedWidth);
    }

    /// <summary>
    /// A control that edits one value of some type.
    /// </summary>
    public interface IValued
    {
        object Value { get; set; }

        Type ExpectedValueType { get; }

        event EventHandler<ChangedEventArgs<object>> ValueChanged;
    }

    /// <summary>
    /// A control that edits one value of type T.
    /// </summary>
    public interface IValued<T>
    {
        T Value { get; set; }

        event EventHandler<ChangedEventArgs<T>> ValueChanged;
    }

    /// <summary>
    /// A view of properties that can bring one of them forward.
    /// </summary>
    public interface IPropertySelector
    {
        void SelectProperty(string propertyName);
    }

    /// <summary>
    /// A control that can stop painting while it is changed in many steps.
    /// </summary>
    public interface ISuspendDrawing
    {
        void SuspendDrawing();

        void ResumeDrawing();
    }

    /// <summary>
    /// Checks a name before it is given.
    /// </summary>
    public interface INameValidation
    {
        bool ValidateName(string name, out string validationError);
    }

    /// <summary>
    /// Tells whether what a service provider serves may be changed.
    /// </summary>
    public interface IReadOnlyService
    {
        bool ReadOnly { get; }

        event EventHandler ReadOnlyChanged;
    }

    /// <summary>
    /// Shows the descriptions of the next undo and redo transactions.
    /// </summary>
    public interface ISupportUndoPeeking
    {
        string NextUndoTransaction { get; }

        string NextRedoTransaction { get; }
    }

    /// <summary>
    /// An object that asks its views to refresh, with data of type T.
    /// </summary>
    public interface ISupportRefreshNotifications<T>
    {
        event EventHandler<EventArgs<T>> RefreshRequested;
    }

    /// <summary>
    /// Hands out variable names, unique within the code being generated, for values of a type.
    /// </summary>
    public interface ITypeVariableProvider
    {
        string RequestName(Type type);
    }

    /// <summary>
    /// The help topic of a type: where in the help it is explained.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class HelpTopicAttribute : Attribute
    {
        public HelpTopicAttribute(string keyword)
            : this(System.Windows.Forms.HelpNavigator.Topic, keyword)
        {
        }

        public HelpTopicAttribute(System.Windows.Forms.HelpNavigator navigator, string keyword)
        {
            this.Navigator = navigator;
            this.Keyword = keyword;
        }

        public System.Windows.Forms.HelpNavigator Navigator { get; private set; }

        public string Keyword { get; private set; }
    }

    /// <summary>
    /// Event data for a change of an edited value.
    /// </summary>
    public class PropertyValueChangedEventArgs : EventArgs
    {
        public PropertyValueChangedEventArgs(object oldValue, object newValue)
        {
            this.OldValue = oldValue;
            this.NewValue = newValue;
        }

        public object OldValue { get; private set; }

        public object NewValue { get; private set; }
    }
}
