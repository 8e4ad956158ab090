/*
 * Defines the workflow's script assembly reference and, through the Designer attribute, attaches
 * WFScriptReferenceDesigner as its script item designer. That designer refuses deletion of one
 * specific activities assembly reference and otherwise leaves the decision to the base designer.
 */
using System;

using Obnevio.Project.Script.ComponentModel;
using Obnevio.Project.Script.ComponentModel.Design;
using System.Reflection;
using System.ComponentModel.Design;
using Obnevio.Project.Script;
using System.ComponentModel;
using Obnevio.Project;

namespace Obnevio.Workflow.Designer.Scripting
{
	[
	Designer(typeof(WFScriptReferenceDesigner), typeof(IScriptItemDesigner))
	]
	public class WFScriptReference : ScriptReference
	{
		public WFScriptReference(AssemblyName assembly)
			: base(assembly)
		{
		}


		public WFScriptReference(AssemblyName assembly, string key)
			: base(assembly, key)
		{
		}
	}

	public class WFScriptReferenceDesigner : ScriptReferenceDesigner
	{
		public override bool CanDelete()
		{
			IScriptReference item = Item as IScriptReference;
			// This is an exact, case-sensitive match on the full assembly display name, so a
			// reference to any other version, culture or key of that assembly can still be
			// deleted.
			if (item.FullName == "Obnevio.Workflow.Activities.83, Version=8.3.0.0, Culture=neutral, PublicKeyToken=d8428ff9263e6cda")
			{
				// don't let the user delete this reference since it's required
				return false;
			}
			else
			{
				return base.CanDelete();
			}
		}
	}
}
