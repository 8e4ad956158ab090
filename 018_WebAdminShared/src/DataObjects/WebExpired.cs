/*
 * Reports an expiry flag together with a user name.
 */
using System;

namespace WebAdminShared.DataObjects
{
    [System.Serializable]
    public class WebExpired
    {
        public Boolean IsExpired;
        public String UserName;
    };
}
