namespace Obnevio.Connection
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// An error raised by the repository client library (LFSO), which reports errors as COM
    /// errors of the interface facility: the low 16 bits of the HRESULT are the repository's
    /// error code.
    /// </summary>
    [Serializable]
    public class LFSOException : Exception
    {
        private const int FacilityInterface = 4;

        public LFSOException(Exception lfsoError)
            : base(lfsoError.Message, lfsoError)
        {
            this.ErrorCode = lfsoError.HResult & 0xFFFF;
        }

        /// <summary>
        /// The repository's error code.
        /// </summary>
        public int ErrorCode { get; private set; }

        /// <summary>
        /// True for a COM error of the interface facility, as the client library raises them.
        /// </summary>
        public static bool IsLFSOException(Exception error)
        {
            return error is COMException && ((error.HResult >> 16) & 0x1FFF) == FacilityInterface;
        }
    }
}
