using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Obnevio.Project.Script;
using Obnevio.Project.Script.ComponentModel;
using Obnevio.Project.Script.ComponentModel.Design;
using Obnevio.Project.Script.Runtime;

namespace Obnevio.Workflow.Designer.Scripting
{
    /// <summary>
    /// Represents a document designer for a workflow script document.
    /// </summary>
    public abstract class WFScriptDesigner : ScriptDocumentDesigner
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WFScriptDesigner"/> class.
        /// </summary>
        public WFScriptDesigner()
        {
        }

        #region Public Properties

        /// <summary>
        /// Gets the display name of the <see cref="WFScriptDesigner"/> object's item type.
        /// </summary>
        public override string ItemTypeDisplayName
        {
            get
            {
                return Resources.ScriptTemplateName;
            }

        }

        #endregion

        /// <summary>
        /// Gets whether the script document can be disabled.
        /// </summary>
        /// <returns>Always false.</returns>
        public override bool CanDisable()
        {
            return false;
        }

        /// <summary>
        /// Gets an ordered list of commands to be bound to project explorer context menu for <see cref="WFScriptDesigner"/> objects.
        /// </summary>
        /// <returns>An ordered list of one or more commands or null.</returns>
        public override IList<ICommandTreeNode> GetContextCommands()
        {
            IList<ICommandTreeNode> commands = base.GetContextCommands();
            // Iterates a copy because commands are removed from the original list inside the loop.
            foreach (ICommandTreeNode command in new List<ICommandTreeNode>(commands))
            {
                if (command != null)
                {
                    if (command.Command != null)
                    {
                        if (command.Command.ID == "Scripting.Edit.Enabled") //Disable the edit command (no file type is associated with documents.
                        {
                            commands.Remove(command);
                        }
                    }
                }
            }
            return commands;
        }

    }

    /// <summary>
    /// Represents a document designer for a <see cref="WFVBScriptDesigner"/> document.
    /// </summary>
    [SRBitmap("WFVBScript")]
    public class WFVBScriptDesigner : WFScriptDesigner
    {


        /// <summary>
        /// Initializes a new instance of the <see cref="WFVBScriptDesigner"/> class.
        /// </summary>
        public WFVBScriptDesigner()
        {
            this.ImageKey = "VB Script";
            // The icon is disposed once copied into a bitmap, so the Image stays usable after the
            // icon is gone.
            using (Icon formIcon = new Icon(Resources.WFVBScript, new Size(16, 16)))
            { this.Image = formIcon.ToBitmap(); }
        }

        #region Public Properties

        /// <summary>
        /// Gets the extension for the file extension which will be used to save this <see cref="WFVBScriptDesigner"/> object to disk.
        /// </summary>
        /// <remarks>The extension may be null.</remarks>
        public override string Extension 
        {
            get
            {
                return ".vb";
            }
        }

        /// <summary>
        /// Gets the filter expression for the file extension which will be used to save this <see cref="WFVBScriptDesigner"/> object to disk.
        /// </summary>
        /// <remarks>The extension may be null.</remarks>
        public override string ExtensionFilterName
        {
            get
            {
                return Resources.ScriptFilterName_VB;
            }
        }
        #endregion
    }
}
