using System;
namespace Obnevio.Workflow.ComponentModel
{
    [System.Obsolete]
    public class UITypeEditorAttribute : Attribute
    {
        /// <summary>
        /// Creates a UITypeEditorAttribute.
        /// </summary>
        /// <param name="editorType">An object that represents the type of the editor to associate with the type of editor for a class or property.</param>
        public UITypeEditorAttribute(Type editorType)
        {
            // A null editor type is rejected here, so EditorType is never null.
            if (editorType == null)
            {
                throw WER.NewArgumentNullException("editorType");
            }
            this.editorType = editorType;
        }

        /// <summary>
        /// The Type of editor associated with this UITypeEditorAttribute.
        /// </summary>
        public Type EditorType
        {
            get
            {
                return this.editorType;
            }
        }

        private Type editorType;
    }
}
