using System;
using System.Web;
using Microsoft.Win32;
using System.Text.RegularExpressions;

using Obnevio.RepositoryAccess;

using WebAdminShared.DataObjects;

namespace WebAdmin
{
    #region Global Constants

    # region InitializeForm Variables

    /// <summary>
    /// Flags enum, so TEXT and IMAGE combine with bitwise OR; a value of 3 means both. New members
    /// need the next power of two.
    /// </summary>
    [Flags]
    public enum TType
    {
        TEXT = 1,
        IMAGE = 2
    }

    /// <summary>
    /// Member order sets the underlying values from 0, so inserting a member shifts every later
    /// value. Append new kinds before Other.
    /// </summary>
    public enum SearchType
    {
        Windows,
        User,
        Group,
        LDAP,
        Profile,
        Template,
        Field,
        Tag,
        DocLink,
        Session,
        Cycle,
        Location,
        Cutoff,
        RetSchedule,
        Event,
        CheckoutDocument,
        NamedUser,
        LongOperation,
        ExtTable,
        RolloverLogs,
        Certificate,
        ClassificationLevel,
        Other
    }
    # endregion

    /// <summary>
    /// Admin is 0, the default of an unset field.
    /// </summary>
    public enum ProductType
    {
        Admin,
        DistributeProcess
    }

    /// <summary>
    /// Holds cookie data for the WebAdmin
    /// </summary>
    public struct GeneralCookie
    {
        /// <summary>
        /// Current username
        /// </summary>
        public string UN;
        /// <summary>
        /// Session ID
        /// </summary>
        public string SM;
        /// <summary>
        /// Document image flags
        /// </summary>
        public TType T;
        /// <summary>
        /// Holds LicF values as they stand; no meaning is given to them here.
        /// </summary>
        public LicF SF;
        /// <summary>
        /// Nullable, so null stays distinct from a privilege value of 0.
        /// </summary>
        public Int32? Priv;
        /// <summary>
        /// Server IP address
        /// </summary>
        public string R;
        public Int32 NC;
        public PType PWP;
        /// <summary>
        /// Server information flags, such as encryption
        /// </summary>
        public ServerInfo SI;
        /// <summary>
        /// Authorities and Licenses
        /// </summary>
        public Int32 AL;
        /// <summary>
        /// IP Address of the client
        /// </summary>
        public string LIP;
        public Int32 CC;
    }

    /// <summary>
    /// Holds assorted GET data
    /// </summary>
    public struct GD
    {
        /// <summary>
        /// Always read through PV; a default GD carries a default PVs with null useHijri and zero
        /// counts.
        /// </summary>
        public PVs PV;
    }

    /// <summary>
    /// Holds assorted GET data
    /// </summary>
    public struct PVs
    {
        /// <summary>
        /// Use Hijri dates?
        /// </summary>
        public string useHijri;
        public Int32 HL;
        public Int32 NT;
        public Int32 CC;
    }

    /// <summary>
    /// Generic Return Packet for Page Classes
    /// </summary>
    public struct ReturnData
    {
        /// <summary>
        /// Info Packet we sent back to server
        /// </summary>
        public object RD;
        /// <summary>
        /// GET Data Packet
        /// </summary>
        public GD GD;
    }
    #endregion
}
