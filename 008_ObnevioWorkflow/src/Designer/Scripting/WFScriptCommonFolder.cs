/*
 * A script folder whose name argument to the base is always the ScriptCommonFolder resource
 * string. The Designer attribute attaches WFScriptFolderDesigner to it, and the optional key is
 * passed through unchanged.
 */
using Obnevio.Project.Script;
using Obnevio.Project.Script.ComponentModel;
using Obnevio.Project.Script.ComponentModel.Design;
using System.ComponentModel.Design;
using System.ComponentModel;

namespace Obnevio.Workflow.Designer.Scripting
{
	[
	Designer(typeof(WFScriptFolderDesigner), typeof(IScriptItemDesigner))
	]
	public class WFScriptCommonFolder : WFScriptFolder
	{
        public WFScriptCommonFolder()
            : base(Resources.ScriptCommonFolder)
        {
        }

        public WFScriptCommonFolder(string key)
            : base(Resources.ScriptCommonFolder, key)
        {
        }
	}
}
