/*
 * Declares a small set of COM interfaces from the EnvDTE automation model, each bound to its host
 * interface by GUID and marked as a type identifier, so they are matched by identity rather than
 * by defining assembly. A caller can go from a Project to its ProjectItems, enumerate them, open
 * an item to get a Window, set Visible to show it, and reach the automation root through
 * Window.DTE to run commands.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace EnvDTE
{
	[DefaultMember("Name")]
	[TypeIdentifier]
	[Guid("866311E6-C887-4143-9833-645F5B93F6F1")]
	[ComImport]
	public interface Project
	{
		ProjectItems ProjectItems
		{
			[DispId(202)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
	}
	[DefaultMember("Name")]
	[TypeIdentifier]
	[Guid("0B48100A-473E-433C-AB8F-66B9739AB620")]
	[ComImport]
	public interface ProjectItem
	{
		string Name
		{
			// DispId 0 makes Name the default value of the COM object, matching the DefaultMember
			// attribute above.
			[DispId(0)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[DispId(0)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

		[return: MarshalAs(UnmanagedType.Interface)]
		[DispId(205)]
		Window Open([Optional][DefaultParameterValue("{00000000-0000-0000-0000-000000000000}")][In][MarshalAs(UnmanagedType.BStr)] string ViewKind);
	}
	[DefaultMember("Item")]
	[TypeIdentifier]
	[Guid("8E2F1269-185E-43C7-8899-950AD2769CCF")]
	[ComImport]
	public interface ProjectItems : IEnumerable
	{
		/// <summary>
		/// DispId -4 is the standard COM new-enumerator id; the custom marshaler wraps the returned
		/// COM enumerator so that foreach works on ProjectItems.
		/// </summary>
		[DispId(-4)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		IEnumerator GetEnumerator();
	}
	[DefaultMember("Caption")]
	[TypeIdentifier]
	[Guid("0BEAB46B-4C07-4F94-A8D7-1626020E4E53")]
	[ComImport]
	public interface Window
	{
		bool Visible
		{
			[DispId(106)]
			get;
			[DispId(106)]
			[param: In]
			set;
		}

		DTE DTE
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			[DispId(127)]
			get;
		}
	}
	[TypeIdentifier]
	[DefaultMember("Name")]
	[Guid("04A72314-32E9-48E2-9B87-A63603454F3E")]
	[ComImport]
	public interface _DTE
	{
		[DispId(222)]
		void ExecuteCommand([In][MarshalAs(UnmanagedType.BStr)] string CommandName, [Optional][DefaultParameterValue("")][In][MarshalAs(UnmanagedType.BStr)] string CommandArgs);
	}
}
