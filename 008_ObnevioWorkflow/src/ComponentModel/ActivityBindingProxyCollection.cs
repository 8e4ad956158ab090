using System;
using System.Collections.Generic;

namespace Obnevio.Workflow.ComponentModel
{
	/// <summary>
	/// A list of ActivityBindingProxies
	/// </summary>
	[Serializable]
	[Obnevio.ComponentModel.PrimitiveSerializable]
	[Obnevio.ComponentModel.MemberwiseSerializable]
	public sealed class ActivityBindingProxyCollection:  List<ActivityBindingProxy> {}
}
