/*
 * Wraps a TagsControl in the generic control host, typed with TokenMetaTypes, and passes the
 * Instructions text straight through to the hosted control.
 */
using Obnevio.UI.ControlHost;
using Obnevio.Workflow.Activities;


namespace Obnevio.Workflow.UI.Parameters
{
    public class TagsControlHost : GenericControlHost<TagsControl,TokenMetaTypes>
    {
        public TagsControlHost()
        { }

        public string Instructions
        {
            get { return this.Control.Instructions; }
            set { this.Control.Instructions = value; }
        }

    }
}
