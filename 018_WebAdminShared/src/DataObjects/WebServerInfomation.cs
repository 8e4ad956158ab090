/*
 * Reports the server's product, version, license regime and serial data, and license counts as
 * in-use and total pairs for several license kinds, plus connection counts.
 */
using System;

namespace WebAdminShared.DataObjects
{
    [Serializable]
    public class WebServerInfomation
    {
        public int ProductID;
        public String Version;
        public String CompanyName;
        public String SerialNumber;
        public String LSAP;
        public String Features;
        public WebLicenseRegime LicenseType;
        /// <summary>
        /// Counts come in in-use and total pairs, for example NUInUse with NUTotal; nothing here
        /// checks that in-use stays at or below total.
        /// </summary>
        public int NUInUse;
        public int NUTotal;
        public int NUInUseRO;
        public int NUTotalRO;
        public int ConcurrentLicensesInUse;
        public int ConcurrentLicensesTotal;
        public int RWInUse;
        public int RWTotal;
        public int VInUse;
        public int VTotal;
        public int PublicPortalCPUs;
        public int MaxRepositoryAllowed;
        public int RWConns;
        public int ROConns;
    }
}
