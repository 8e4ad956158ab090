/*
 * Option group attribute whose group name is passed through SR.GetString on first read and whose
 * object comes from SR.GetObject with the resource id.
 */
using System.Text;
using Obnevio.UI;
using Obnevio.Workflow;

namespace Obnevio.Workflow
{
    internal sealed class SROptionGroup : OptionGroupAttribute
    {
        private bool replaced = false;

        public SROptionGroup(string group) : base(group) { }

        public SROptionGroup(string group, string bitmapid) : base(group, bitmapid) { }

        public override string Group
        {
            get
            {
                // The flag limits the conversion to one run; without it, every read would pass the
                // already converted value to SR.GetString again.
                if (!replaced)
                {
                    base.Group = SR.GetString(base.Group);
                    replaced = true;
                }
                return base.Group;
            }
        }
        protected override object GetObject()
        {
            return SR.GetObject(ResourceId);
        }
    }
}
