/*
 * Defines one alert: an ID, an email address, a threshold held as a string, and the alert type.
 */
using System;

namespace WebAdminShared.DataObjects
{
    [Serializable]
    public class ServerAlert
    {
        public String ID;
        public String EmailAddress;
        public String Threshold;
        public AlertType AlertType;
    }
}
