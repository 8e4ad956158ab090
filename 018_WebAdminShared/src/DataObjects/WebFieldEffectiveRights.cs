/*
 * Describes field access rights: per-trustee right lists, single rights with a granted flag, one
 * AccessRightType value per operation, and FieldGrantedExplain, which pairs a right with a type
 * and a name.
 */
using System;

namespace WebAdminShared.DataObjects
{
    [Serializable]
    public class WebTrusteeFieldAssignedRights
    {
        public String Sid;
        public WebFieldRight[] Rights;
    }

    [Serializable]
    public class SingleFieldEffectiveRights
    {
        /// <summary>
        /// Despite its name, ID holds a WebFieldRights value.
        /// </summary>
        public WebFieldRights ID;
        public bool Granted;
    }

    [Serializable]
    public class WebFieldRight
    {
        public String ID;
        public String Name;

        public bool CanChange;

        /// <summary>
        /// Each operation gets its own AccessRightType value rather than sharing one combined flag
        /// set.
        /// </summary>
        public AccessRightType Read;
        public AccessRightType Create;

        public AccessRightType Edit;
        public AccessRightType Modify;
        public AccessRightType Delete;

        public AccessRightType ReadSecurity;
        public AccessRightType ModifySecurity;
    }

    [Serializable]
    public class FieldGrantedExplain
    {
        public AccessRightType Type;
        public String Name;
        public WebFieldRights Right;
    }
}
