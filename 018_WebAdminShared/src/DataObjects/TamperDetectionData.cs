/*
 * Holds the tamper detection switch, a timestamp URL and a certificate thumbprint.
 */
using System;

namespace WebAdminShared.DataObjects
{
    [Serializable]
    public class TamperDetectionData
    {
        public bool EnableTamperDetection;
        public string URLRFCTimeStamp;
        public string Thumbprint;

    }
}
