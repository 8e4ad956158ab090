/*
 * Describes a location with up to two contacts, each with name, phone and email, plus fax and
 * address.
 */
using System;

namespace WebAdminShared.DataObjects
{
    [Serializable]
    public class WebLocation
    {
        public int ID;
        public String Name;
        public String Description;
        /// <summary>
        /// A flag only; the contact fields are stored whether or not it is set.
        /// </summary>
        public bool ContactInformation;
        public String Contact1;
        public String Phone1;
        public String Email1;
        public String Contact2;
        public String Phone2;
        public String Email2;
        public String Fax;
        public String Address;
    }
}
