/*
 * Overrides both CreateReference overloads of the references folder to return WFScriptReference.
 * References created through this folder therefore carry that type's designer, which refuses
 * deletion of one required assembly. The key is forwarded unchanged.
 */
using Obnevio.Project.Script;
using Obnevio.Project.Script.ComponentModel;
using Obnevio.Project.Script.ComponentModel.Design;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Reflection;
using Obnevio.Project;

namespace Obnevio.Workflow.Designer.Scripting
{
	[
	Designer(typeof(ScriptReferencesFolderDesigner), typeof(IScriptItemDesigner))
	]
	public class WFScriptReferencesFolder : ScriptReferencesFolder
	{
		public override IScriptReference CreateReference(AssemblyName assembly)
		{
			return new WFScriptReference(assembly);
		}

		
		public override IScriptReference CreateReference(AssemblyName assembly, string key)
		{
			return new WFScriptReference(assembly, key);
		}
	}
}
