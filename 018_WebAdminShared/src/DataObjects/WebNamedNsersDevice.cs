/*
 * Describes devices for named users: a full record with a read-only access flag, and a short entry
 * of ID and type.
 */
using System;

namespace WebAdminShared.DataObjects
{
    [Serializable]
    public class NamedUsersDevice
    {
        public String Name;
        public String Details;
        public NamedUsersDevicesType Type;
        public String ID;
        public bool ReadOnlyAccess;
    }

    [Serializable]
    public class NamedUsersDevicesEntry
    {
        public String Id;
        public NamedUsersDevicesType Type;
    }
}
