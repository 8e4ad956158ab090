/*
 * Derives from CanReferenceChildrenTokensAttribute under this namespace, adding no members or
 * overrides of its own.
 */
using System.Diagnostics.CodeAnalysis;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Serialization;
using Obnevio.ComponentModel;
using Obnevio.Workflow.Activities;

namespace Obnevio.Custom.Activities.Design
{
    public class AdvertiseChildrenTokensAttribute : CanReferenceChildrenTokensAttribute
    {
        /// <summary>
        /// As the only constructor, this means the attribute is always applied without arguments.
        /// </summary>
        public AdvertiseChildrenTokensAttribute() : base() { }
    }
}
