using System;

namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// The user a workflow runs for: the name and security identifier of its initiator.
    /// </summary>
    [Serializable]
    public class UserInformation
    {
        public UserInformation(string name, string sid)
        {
            this.Name = name;
            this.SID = sid;
        }

        public string Name { get; private set; }

        public string SID { get; private set; }
    }
}
