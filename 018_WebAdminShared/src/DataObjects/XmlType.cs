/*
 * Kinds of object tagged in XML, with implicit values from 0 (ObnevioUser) to 15 (Attribute), so
 * inserting a member renumbers every member after it.
 */
using System;

namespace WebAdminShared.DataObjects
{
    [Serializable]
    public enum XmlType
    {
        ObnevioUser,
        ObnevioGroup,
        WindowsAccount,
        LdapAccount,
        Everyone,
        Field,
        Template,
        Tag,
        DocLink,
        PublicStamp,
        Location,
        Cycle,
        Cutoff,
        RetSchedule,
        Event,
        Attribute
    }
}
