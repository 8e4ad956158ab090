/*
 * A cycle with ID, code, description, type and its list of definitions.
 */
using System;

namespace WebAdminShared.DataObjects
{
    [Serializable]
    public class WebCycle
    {
        public int ID;
        public String Code;
        public String Description;
        public WebCycleType Type;
        public WebCycleDefinition[] Definitions;
    }
}
