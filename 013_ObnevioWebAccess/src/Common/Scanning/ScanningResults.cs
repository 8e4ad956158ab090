using System;
using System.Collections.Generic;

namespace Obnevio.WebAccess.Common.Scanning
{
    /// <summary>What the client should do besides reading a result.</summary>
    [Flags]
    public enum ScanningResultFlags
    {
        /// <summary>
        /// Values are distinct bits, so actions combine, e.g. Warning | Cleanup = 3.
        /// </summary>
        None = 0,
        Warning = 1,
        Cleanup = 2,
        Disconnect = 4,
        Custom = 8,
        MissingRight = 16
    }

    /// <summary>
    /// The answer of a scanning service call: success, flags and the errors met.
    /// </summary>
    public class ScanningResult
    {
        public ScanningResult()
        {
            Success = true;
            // Errors starts empty rather than null, so AddError and callers can append without a
            // check.
            Errors = new List<string>();
        }

        public ScanningResult(Exception e)
            : this()
        {
            Success = false;
            AddError(e);
        }

        /// <summary>A new successful result.</summary>
        public static ScanningResult Default
        {
            // Each read builds a new instance, so changing one caller's Flags or Errors never
            // affects another's.
            get { return new ScanningResult(); }
        }

        public bool Success { get; set; }

        public ScanningResultFlags Flags { get; set; }

        public List<string> Errors { get; set; }

        /// <summary>Records the error and its inner errors, and logs it.</summary>
        public void AddError(Exception e)
        {
            Success = false;
            // Messages go outermost first, then each inner exception in turn, so Errors[0] is the
            // top-level message. The result is marked failed even for a null exception.
            for (Exception error = e; error != null; error = error.InnerException)
            {
                Errors.Add(error.Message);
            }
            Logger.LogException(e);
        }
    }

    /// <summary>A result carrying a value.</summary>
    public class ScanningDataResult<T> : ScanningResult
    {
        public ScanningDataResult()
        {
        }

        /// <summary>
        /// The base constructor still runs, so this result is successful with no errors.
        /// </summary>
        public ScanningDataResult(T result)
        {
            Result = result;
        }

        /// <summary>
        /// On failure, Success is false and Result keeps default(T), e.g. null for the array
        /// result.
        /// </summary>
        public ScanningDataResult(Exception e)
            : base(e)
        {
        }

        public T Result { get; set; }
    }

    /// <summary>The tokens of the files of a page upload, to send the next parts with.</summary>
    public class ScanningImportPageResult : ScanningResult
    {
        public ScanningImportPageResult()
        {
        }

        public ScanningImportPageResult(string imageToken, string textToken, string locationToken)
        {
            ImageToken = imageToken;
            TextToken = textToken;
            LocationToken = locationToken;
        }

        /// <summary>A failed upload, with how far each file got.</summary>
        public ScanningImportPageResult(Exception e, bool imageSuccess, bool textSuccess, bool locationSuccess)
            : base(e)
        {
            // Each flag tells whether that file arrived before the failure. The tokens stay null
            // here.
            ImageSuccess = imageSuccess;
            TextSuccess = textSuccess;
            LocationSuccess = locationSuccess;
        }

        public string ImageToken { get; set; }
        public string TextToken { get; set; }
        public string LocationToken { get; set; }
        public bool ImageSuccess { get; set; }
        public bool TextSuccess { get; set; }
        public bool LocationSuccess { get; set; }
    }

    public class ScanningCreateDocumentResults : ScanningDataResult<ScanningEntry>
    {
        public ScanningCreateDocumentResults()
        {
        }

        public ScanningCreateDocumentResults(ScanningEntry entry)
            : base(entry)
        {
        }

        public ScanningCreateDocumentResults(Exception e)
            : base(e)
        {
        }
    }

    public class ScanningEntryListingResult : ScanningDataResult<ScanningEntryListing[]>
    {
        public ScanningEntryListingResult()
        {
        }

        public ScanningEntryListingResult(ScanningEntryListing[] entries)
            : base(entries)
        {
        }

        public ScanningEntryListingResult(Exception e)
            : base(e)
        {
        }
    }

    /// <summary>How the client logged in (ScanningService and PluginService each use their own names).</summary>
    [Flags]
    public enum ScanningNegotiationResults
    {
        /// <summary>
        /// Bits 0 to 16 all fit in an int. Default means no bit set, and results combine, e.g.
        /// RepositoryExists | BySharingKey = 1025.
        /// </summary>
        Default = 0,
        RepositoryExists = 1 << 0,
        SharingKeyAccepted = 1 << 1,
        AutoLogon = 1 << 2,
        WindowsAuthentication = 1 << 3,
        CachedLogon = 1 << 4,
        NotProvided = 1 << 5,
        InvalidPublicKey = 1 << 6,
        PasswordExpired = 1 << 7,
        UserAccessRevoked = 1 << 8,
        ValidRepositoryName = 1 << 9,
        BySharingKey = 1 << 10,
        ByAutoLogon = 1 << 11,
        ByWindowsAuthentication = 1 << 12,
        ByLoginCache = 1 << 13,
        NotLoggedIn = 1 << 14,
        PublicKeyRequired = 1 << 15,
        MissingRight = 1 << 16
    }

    /// <summary>How the client asks to log in.</summary>
    [Flags]
    public enum ScanningNegotiationOptions
    {
        /// <summary>
        /// Options combine, e.g. NoAutoLogon | CacheScanEntry = 9.
        /// </summary>
        None = 0,
        NoAutoLogon = 1 << 0,
        NoIntegrated = 1 << 1,
        ReuseCurrentLogon = 1 << 2,
        CacheScanEntry = 1 << 3,
        DisableAutoLogon = 1 << 4,
        DisableWindowsAuthentication = 1 << 5,
        DisableLoginCache = 1 << 6,
        CheckAutoLogonUserName = 1 << 7,
        CheckWindowsAuthenticationUserName = 1 << 8
    }

    /// <summary>What the client brings to the negotiation.</summary>
    public class ScanningNegotiationProperties
    {
        public string SharingKey { get; set; }
        public string User { get; set; }
        public string Challenge { get; set; }
        public ScanningNegotiationOptions Options { get; set; }
        /// <summary>The entry to scan into (with CacheScanEntry).</summary>
        public int CachedScanEntry { get; set; }
    }

    /// <summary>The outcome of a negotiation.</summary>
    public class ScanningNegotiationResult : ScanningResult
    {
        public ScanningNegotiationResult()
        {
        }

        /// <summary>
        /// ServerLocale and Timestamp are not set here and keep their defaults until assigned.
        /// </summary>
        public ScanningNegotiationResult(string webAccessVersion, string serverVersion, string user, string challengeResult, string publicKey, ScanningNegotiationResults results)
        {
            WebAccessVersion = webAccessVersion;
            ServerVersion = serverVersion;
            User = user;
            ChallengeResult = challengeResult;
            PublicKey = publicKey;
            Results = results;
        }

        public ScanningNegotiationResult(Exception e)
            : base(e)
        {
        }

        public string WebAccessVersion { get; set; }
        public string ServerVersion { get; set; }
        public string User { get; set; }
        public string ChallengeResult { get; set; }
        public string PublicKey { get; set; }
        public ScanningNegotiationResults Results { get; set; }
        public ScanningDateTimeInfo ServerLocale { get; set; }
        public DateTime Timestamp { get; set; }
    }

    /// <summary>The repository's locale, time zone and calendar.</summary>
    public class ScanningDateTimeInfo
    {
        public string Locale { get; set; }
        public string TimeZoneId { get; set; }
        public string Calendar { get; set; }
    }

    /// <summary>A part of a file sent by the client.</summary>
    public class ScanningFileImportData
    {
        /// <summary>Empty for the first part; then the token the service returned.</summary>
        public string Token { get; set; }
        public byte[] Data { get; set; }
        public int Length { get; set; }
        public bool MoreData { get; set; }
    }

    /// <summary>A signature made by the client.</summary>
    public class ScanningSignatureProperties
    {
        public byte[] CertificateData { get; set; }
        public byte[] SignatureData { get; set; }
        public byte[] SignatureImage { get; set; }
        public string ImageMIMEType { get; set; }
        public string Comment { get; set; }
        public string Thumbprint { get; set; }
    }

    [Flags]
    public enum ScanningUpdateMetadataOptions
    {
        None = 0,
        AssignTemplate = 1,
        UpdateFields = 2,
        UpdateTags = 4,
        NewCheckIn = 8
    }

    [Flags]
    public enum ScanningEntryUpdateOptions
    {
        None = 0,
        IncludeFields = 1,
        IncludeTags = 2
    }

    [Flags]
    public enum ScanningCreateDocumentOptions
    {
        None = 0,
        AutoRename = 1
    }

    public enum ScanningTransportOptions
    {
        Default
    }
}
