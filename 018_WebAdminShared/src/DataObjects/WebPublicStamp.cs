/*
 * Carries stamp images as ID, name and raw bytes; PublicStampInfo bundles the stamps with a
 * privilege flag.
 */
using System;

namespace WebAdminShared.DataObjects
{
    [Serializable]
    public class WebPublicStamp
    {
        public string ID;
        public string Name;
        public byte[] Data;
    }

    [Serializable]
    public class PublicStampInfo
    {
        public WebPublicStamp[] Stamps;
        public bool HasPrivilegeStamp;
    }
}
