/*
 * Holds one trustee's rights on one field: allow and deny sets as WebFieldRights, a per-right list
 * of AccessRightType values, read and change flags, and a state.
 */
using System;

namespace WebAdminShared.DataObjects
{
    [Serializable]
    public class WebFieldSecurity
    {
        public AccessControlTrusee Trustee;

        public String FieldID;
        public String FieldName;
        public bool CanChange;
        public bool CanRead;

        public WebFieldRights FieldAllowRights;
        public WebFieldRights FieldDenyRights;
        public WebFieldRightPair[] FieldRights;

        public WebSecurityState State;
    }

    [Serializable]
    public class WebFieldRightPair
    {
        public WebFieldRights right;
        public AccessRightType value;
    }
}
