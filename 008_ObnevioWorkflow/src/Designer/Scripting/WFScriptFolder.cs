/*
 * Adds nothing to ScriptFolder except the designer attribute, which makes WFScriptFolderDesigner
 * the IScriptItemDesigner for this folder type.
 */
using System.Windows.Forms;
using System.Xml.Serialization;
using Obnevio.Project.Script;
using Obnevio.Project.Script.ComponentModel;
using Obnevio.Project.Script.ComponentModel.Design;
using Obnevio.Project;
using System.ComponentModel.Design;

namespace Obnevio.Workflow.Designer.Scripting
{
    [System.ComponentModel.Designer(typeof(WFScriptFolderDesigner), typeof(IScriptItemDesigner))]
    public class WFScriptFolder : ScriptFolder
    {
        /// <summary>
        /// Both constructors pass their arguments to ScriptFolder unchanged and add no state.
        /// </summary>
        public WFScriptFolder(string name)
            : base(name)
        {
        }

        public WFScriptFolder(string name, string key)
            : base(name, key)
        {
        }
    }

}
