using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel;

using Obnevio.Project.Script;
using Obnevio.Project.Script.ComponentModel;
using Obnevio.Project.Script.Runtime;
using Obnevio.Project.Script.ComponentModel.Design;

namespace Obnevio.Workflow.Designer.Scripting
{
    /// <summary>
    /// Represents a Visual Basic <see cref="WFScriptProject"/> object.
    /// </summary>
    [Designer(typeof(WFVBScriptProjectDesigner), typeof(IScriptItemDesigner))]
    public class WFVBScriptProject : WFScriptProject
    {
        /// <summary>
        /// Creates a new instance of the VB Project class that represents a ScriptProject object.
        /// </summary>
        /// <param name="name">The <see cref="P:Name"/> of the <see cref="WFVBScriptProject"/> object.</param>
        public WFVBScriptProject(string name) : base(name, Obnevio.ComponentModel.ScriptLanguage.VB_Net) 
        {
        }

        /// <summary>
        /// Creates a new instance of the VB Project class that represents a ScriptProject object.
        /// </summary>
        /// <param name="name">The <see cref="P:Name"/> of the <see cref="WFVBScriptProject"/> object.</param>
        /// <param name="key">The Key of the project</param>
        public WFVBScriptProject(string name, string key) : base(name, Obnevio.ComponentModel.ScriptLanguage.VB_Net, key) 
        {
        }
    }
}
