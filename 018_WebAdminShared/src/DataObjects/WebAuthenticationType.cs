/*
 * Authentication settings: Trust, Deny, Inherit, NoSet and Unknown, numbered 0 to 4.
 */
using System;

namespace WebAdminShared.DataObjects
{
    [Serializable]
    public enum WebAuthenticationType
    {
        Trust,
        Deny,
        Inherit,
        NoSet,
        Unknown
    }
}
