/*
 * Wraps signature, certificate, tag and field data from the LFS COM library into plain objects,
 * and supplies the result types that wrap either such data or an exception. The signature types
 * share one pattern: load the document by entry ID, fetch its signature collection with the needed
 * property set, walk that 1-based collection, and copy or act on matching items. Signature results
 * line up with the caller's array of IDs by position, while the tag and field lookups skip unknown
 * names, so their output can be shorter than the input. The stopwatch, error and result classes
 * are small helpers that hold timing, exception chains and typed payloads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using Obnevio.WebAccess.Common;
using LFS = LFSO91Lib;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Obnevio.WebAccess.Common.Util;

namespace Obnevio.WebAccess.App_Services
{
	public partial class OfficeIntegrationService : System.Web.Services.WebService
	{
		public partial class OPSigVerification
		{
			private DateTime validateTime = DateTime.MinValue;
			private string msg = string.Empty;

			/// <summary>
			/// Returns one slot per entry in sigIDs, in the caller's order. A requested ID with no
			/// matching signature leaves its slot null. If an ID appears twice, IndexOf always
			/// finds the first position, so later duplicate slots also stay null.
			/// </summary>
			static public OPSigVerification[] Create(LFS.LFDatabase lfdb, int docId, int[] sigIDs, bool compareToLatestVersion)
			{
				OPSigVerification[] results = new OPSigVerification[sigIDs.Length];
				List<int> sigIdsToFind = new List<int>(sigIDs);

				LFS.LFDocument lfdoc = (LFS.LFDocument)lfdb.GetEntryByID(docId);
				// The full property set is loaded here because verification reads more than
				// signature IDs.
				LFS.LFDocumentSignatureCollection lfSigs = lfdoc.GetSignatures((LFS.Document_Signature_Property)(int)LFS.Document_Signature_PropertyConstants.dspAll);
				// Verification loading is always requested; comparison against the latest version
				// is added only when the caller asks for it.
				int flags = (int)LFS.Document_Signature_Load_FlagsConstants.dslfVerification;
				flags |= compareToLatestVersion ? (int)LFS.Document_Signature_Load_FlagsConstants.dslfCompareToLatest : 0;

				// Manifests must be loaded before any VerifySignature call, because verification
				// works on the loaded data.
				lfSigs.LoadDocumentManifests(flags);
				// The COM collection is 1-based, so the loop runs from 1 to Count inclusive.
				for (int i = 1; i <= lfSigs.Count; i++)
				{
					LFS.LFDocumentSignature lfSig = (LFS.LFDocumentSignature)lfSigs[i];
					// The position in the caller's list decides where this result goes in the
					// output array.
					int index = sigIdsToFind.IndexOf(lfSig.SignatureID);
					if (index >= 0)
					{
						LFS.ILFCertificateStore store = lfdb.CertificateStore;
						OPSigVerification verifyResult = new OPSigVerification();
						try
						{
							// Verification runs as a cascade that goes from strictest to most
							// relaxed. If the strict check (true, true) fails but (false, true)
							// passes, the status is UntrustedCounterSignature. If only (false,
							// false) passes, it is UnTrustedCertifcateChain. If none pass, the
							// status from the first, strict attempt is kept.
							var verify = VerifySignature(store, lfSig, compareToLatestVersion, true, true);
							if (verify == OPVerificationStatus.Success)
							{
								verifyResult.Status = OPVerificationStatus.Success;
							}
							else
							{
								var retry = VerifySignature(store, lfSig, compareToLatestVersion, false, true);
								if (retry == OPVerificationStatus.Success)
								{
									verifyResult.Status = OPVerificationStatus.UntrustedCounterSignature;
								}
								else
								{
									retry = VerifySignature(store, lfSig, compareToLatestVersion, false, false);
									if (retry == OPVerificationStatus.Success)
									{
										verifyResult.Status = OPVerificationStatus.UnTrustedCertifcateChain;
									}
									else
									{
										// This keeps the failure status from the first attempt,
										// not from the last retry, so the caller sees why the
										// strict check failed.
										verifyResult.Status = verify;
									}
								}
							}
						}
						catch (Exception ex)
						{
							// On an exception, Status is left at its default and only the message
							// is recorded. The result is still timestamped and stored, so the slot
							// is not null.
							verifyResult.ErrorMessage = ex.Message;
						}
						// The UTC time is set whether verification succeeded, failed or threw.
						verifyResult.VerificationDateTime = DateTime.UtcNow;
						results[index] = verifyResult;
					}
				}
				return results;
			}
		}
		/// <summary>
		/// Holds the outcome of deleting one signature. An empty message and a zero code mean that
		/// no exception was raised.
		/// </summary>
		public class OPSigDelete
		{
			private string msg = string.Empty;
			public string ErrorMessage
			{
				get
				{
					return msg;
				}

				set
				{
					msg = value;
				}
			}

			private int errorCode;
			public int ErrorCode
			{
				get
				{
					return errorCode;
				}

				set
				{
					errorCode = value;
				}
			}

			/// <summary>
			/// Every slot gets an OPSigDelete object, even when its ID matches no signature. Such a
			/// slot looks the same as a successful delete: empty message, code 0. Only signature
			/// IDs are loaded, because that is all the matching needs.
			/// </summary>
			public static OPSigDelete[] Create(LFS.LFDatabase lfdb, int entryId, int[] sigIDs, bool invalidateCounterSigs)
			{
				OPSigDelete[] results = new OPSigDelete[sigIDs.Length];
				LFS.LFDocument lfdoc = (LFS.LFDocument)lfdb.GetEntryByID(entryId);
				LFS.LFDocumentSignatureCollection lfSigs = lfdoc.GetSignatures((LFS.Document_Signature_Property)(int)LFS.Document_Signature_PropertyConstants.dspIds);
				// The IDs are processed from last to first, but each outcome is still stored at
				// the caller's index i.
				for (int i = sigIDs.Length - 1; i >= 0; i--)
				{
					int sigId = sigIDs[i];
					results[i] = new OPSigDelete();
					// The whole collection is scanned for each requested ID, so an ID present
					// twice in the collection would be deleted twice.
					for (int j = 1; j <= lfSigs.Count; j++)
					{
						LFS.LFDocumentSignature sig = (LFS.LFDocumentSignature)lfSigs[j];
						if (sig.SignatureID == sigId)
						{
							try
							{
								// The caller's flag about counter-signatures is passed straight to
								// the library delete.
								sig.Delete(invalidateCounterSigs);
							}
							catch (COMException ex)
							{
								// Only the low 16 bits of the COM HRESULT are kept. For example,
								// 0x80040123 becomes 0x0123, which is 291.
								results[i].ErrorCode = ex.ErrorCode & 0xFFFF;
								results[i].ErrorMessage = ex.Message;
							}
							catch (Exception ex)
							{
								results[i].ErrorMessage = ex.Message;
							}
						}
					}
				}
				return results;
			}
		}
		/// <summary>
		/// A snapshot of one document signature. Numeric fields default to -1, and strings and
		/// arrays default to empty values rather than null, until Create fills them.
		/// </summary>
		public sealed class OPDocumentSignature
		{
			private int docid = -1;
			private int version = -1;
			private byte[] publicCertData = new byte[0];
			private byte[] manifestData = new byte[0];
			private string comment = string.Empty;
			private byte[] signingImage = new byte[0];
			private string imageMimeType = string.Empty;
			private string certThumbPrint = string.Empty;
			private int id = -1;
			private DateTime signingtime = DateTime.MinValue;
			private int[] targetSigIds = new int[0];
			private int[] counterSigIds = new int[0];
			private string signer = string.Empty;

			public OPCertificateInfo Certificate
			{
				get;
				set;
			}

			public string CertificateThumbprint
			{
				get
				{
					return this.certThumbPrint;
				}
				set
				{
					this.certThumbPrint = value;
				}
			}
			public int SignatureId
			{
				get
				{
					return this.id;
				}
				set
				{
					this.id = value;
				}
			}
			public int DocumentId
			{
				get
				{
					return this.docid;
				}

				set
				{
					this.docid = value;
				}
			}
			public int Version
			{
				get
				{
					return this.version;
				}

				set
				{
					this.version = value;
				}
			}

			public string Comment
			{
				get
				{
					return this.comment;
				}

				set
				{
					this.comment = value;
				}
			}

			/// <summary>
			/// The property name is spelled as the code defines it; it carries the library's
			/// signature timestamp.
			/// </summary>
			public System.DateTime SigingTime
			{
				get
				{
					return this.signingtime;
				}

				set
				{
					this.signingtime = value;
				}
			}

			public byte[] SigningImage
			{
				get
				{
					return this.signingImage;
				}

				set
				{
					this.signingImage = value;
				}
			}

			public string SigningImageMimeType
			{
				get
				{
					return this.imageMimeType;
				}
				set
				{
					this.imageMimeType = value;
				}
			}

			/// <summary>
			/// IDs of the signatures that counter-sign this one, filled from GetCounterSignatures.
			/// </summary>
			public int[] CounterSignatures
			{
				get
				{
					return this.counterSigIds;
				}

				set
				{
					this.counterSigIds = value;
				}
			}

			/// <summary>
			/// IDs of the signatures this one counter-signs, filled from GetTargetSignatures.
			/// </summary>
			public int[] TargetSignature
			{
				get
				{
					return this.targetSigIds;
				}

				set
				{
					this.targetSigIds = value;
				}
			}

			public string Signer
			{
				get
				{
					return this.signer;
				}
				set
				{
					this.signer = value;
				}
			}

			/// <summary>
			/// Builds one object per signature on the document, in collection order. The capacity
			/// is set up front to avoid regrowing the list. A document with no signatures gives an
			/// empty array.
			/// </summary>
			public static OPDocumentSignature[] Create(LFS.LFDatabase lfdb, int entryId)
			{
				List<OPDocumentSignature> list = new List<OPDocumentSignature>();

				LFS.LFDocument lfdoc = (LFS.LFDocument)lfdb.GetEntryByID(entryId);
				LFS.LFDocumentSignatureCollection lfSigs = lfdoc.GetSignatures((LFS.Document_Signature_Property)(int)LFS.Document_Signature_PropertyConstants.dspAll);
				list.Capacity = lfSigs.Count;
				foreach (LFS.LFDocumentSignature lfSig in lfSigs)
				{
					list.Add(OPDocumentSignature.Create(lfSig, lfdb));
				}
				return list.ToArray();
			}

			/// <summary>
			/// Copies the scalar properties and gathers the IDs of related signatures. The
			/// certificate details come from OPCertificateInfo.Create, which makes each signature
			/// cost extra certificate lookups.
			/// </summary>
			public static OPDocumentSignature Create(LFS.LFDocumentSignature lfSig, LFS.LFDatabase db)
			{
				// The library returns the image as an object. A null image becomes an empty array
				// below, so SigningImage is never null from this path.
				Byte[] imageData = (Byte[])lfSig.Image;

				// Only IDs are requested for related signatures, because only SignatureID is read
				// from them.
				LFS.LFDocumentSignatureCollection counterSigs = lfSig.GetCounterSignatures((LFS.Document_Signature_Property)LFS.Document_Signature_PropertyConstants.dspIds);
				List<int> counterSigIds = new List<int>();
				foreach (LFS.LFDocumentSignature counterSig in counterSigs)
				{
					counterSigIds.Add(counterSig.SignatureID);
				}

				LFS.LFDocumentSignatureCollection targetSigs = lfSig.GetTargetSignatures((LFS.Document_Signature_Property)LFS.Document_Signature_PropertyConstants.dspIds);
				List<int> targetSigIds = new List<int>();
				foreach (LFS.LFDocumentSignature targetSig in targetSigs)
				{
					targetSigIds.Add(targetSig.SignatureID);
				}

				return new OPDocumentSignature()
				{
					CertificateThumbprint = lfSig.SigningCertificateThumbprint,
					Comment = lfSig.Comments,
					DocumentId = lfSig.DocumentID,
					SignatureId = lfSig.SignatureID,
					SigningImage = null == imageData ? new Byte[0] : imageData,
					SigningImageMimeType = lfSig.ImageMimeType,
					SigingTime = lfSig.Timestamp,
					Version = lfSig.DocumentVersion,
					Certificate = OPCertificateInfo.Create(lfSig, db),
					CounterSignatures = counterSigIds.ToArray(),
					TargetSignature = targetSigIds.ToArray(),
					Signer = lfSig.SignerSID,
				};
			}
		}

		/// <summary>
		/// Flattened certificate details for a signature, taken from WACertificateInfo.
		/// </summary>
		public class OPCertificateInfo
		{
			private int keySize;
			public string Subject
			{
				get
				{
					return subject;
				}

				set
				{
					subject = value;
				}
			}
			public string IssuedBy
			{
				get
				{
					return issuedBy;
				}

				set
				{
					issuedBy = value;
				}
			}
			public DateTime IssuedOn
			{
				get
				{
					return issuedOn;
				}

				set
				{
					issuedOn = value;
				}
			}
			public DateTime ExpirationOn
			{
				get
				{
					return expiration;
				}

				set
				{
					expiration = value;
				}
			}
			public string Algorithm
			{
				get
				{
					return alogrithm;
				}

				set
				{
					alogrithm = value;
				}
			}
			public int KeySize
			{
				get
				{
					return keySize;
				}

				set
				{
					keySize = value;
				}
			}
			public string Thumbprint
			{
				get
				{
					return thumbprint;
				}

				set
				{
					thumbprint = value;
				}
			}

			/// <summary>
			/// Maps WACertificateInfo onto this type. Algorithm comes from ProtocolName and Subject
			/// from IssuedToSubject; the other properties map by matching names.
			/// </summary>
			public static OPCertificateInfo Create(LFS.LFDocumentSignature sig, LFS.LFDatabase db)
			{
				var certInfo = new Obnevio.WebAccess.Common.Util.WACertificateInfo(sig, db);
				return new OPCertificateInfo()
				{
					Algorithm = certInfo.ProtocolName,
					ExpirationOn = certInfo.ExpiresOn,
					IssuedBy = certInfo.IssuedByName,
					IssuedOn = certInfo.IssuedOn,
					KeySize = certInfo.KeySize,
					Subject = certInfo.IssuedToSubject,
					Thumbprint = certInfo.Thumbprint,
				};
			}

			/// <summary>
			/// Backing fields default to empty strings and DateTime.MinValue, so an unfilled object
			/// never returns null strings.
			/// </summary>
			private string subject = string.Empty;
			private string issuedBy = string.Empty;
			private DateTime issuedOn = DateTime.MinValue;
			private DateTime expiration = DateTime.MinValue;
			private string alogrithm = string.Empty;
			private string thumbprint = string.Empty;
		}
		/// <summary>
		/// Input for a signing request. Unset IDs read -1 and unset byte arrays read as empty, not
		/// null, until a caller or deserializer assigns them.
		/// </summary>
		public class OPDocSigArguments
		{
			private int docid = -1;
			private int version = -1;
			private bool signExistingSignature;
			private bool removeExistingSignature;
			private byte[] publicCertData = new byte[0];
			private byte[] manifestData = new byte[0];
			private string comment = string.Empty;
			private byte[] signingImage = new byte[0];
			private byte[] sigData = new byte[0];
			private string imageMimeType = string.Empty;
			private bool noValidCounterSigs;
			private string certThumbPrint = string.Empty;

			public bool NoValidCounterSignatures
			{
				get
				{
					return noValidCounterSigs;
				}

				set
				{
					noValidCounterSigs = value;
				}
			}
			public bool SignExistingSignatures
			{
				get
				{
					return signExistingSignature;
				}

				set
				{
					signExistingSignature = value;
				}
			}
			public bool RemoveExisingSignatures
			{
				get
				{
					return removeExistingSignature;
				}

				set
				{
					removeExistingSignature = value;
				}
			}
			public string CertificateThumbprint
			{
				get
				{
					return this.certThumbPrint;
				}
				set
				{
					this.certThumbPrint = value;
				}
			}

			public int DocumentId
			{
				get
				{
					return this.docid;
				}

				set
				{
					this.docid = value;
				}
			}
			public int Version
			{
				get
				{
					return this.version;
				}

				set
				{
					this.version = value;
				}
			}

			public string Comment
			{
				get
				{
					return this.comment;
				}

				set
				{
					this.comment = value;
				}
			}
			public Byte[] SigningImage
			{
				get
				{
					return this.signingImage;
				}

				set
				{
					this.signingImage = value;
				}
			}
			public string SigningImageMimeType
			{
				get
				{
					return this.imageMimeType;
				}
				set
				{
					this.imageMimeType = value;
				}
			}

			public Byte[] PublicCertData
			{
				get
				{
					return this.publicCertData;
				}

				set
				{
					this.publicCertData = value;
				}
			}

			public Byte[] ManifestData
			{
				get
				{
					return this.manifestData;
				}

				set
				{
					this.manifestData = value;
				}
			}

			public Byte[] SigData
			{
				get
				{
					return this.sigData;
				}

				set
				{
					this.sigData = value;
				}
			}
		}

		/// <summary>
		/// Holds an OPResult in Result. Its constructor and Dispose have no effect, so a using
		/// block around it adds no behavior.
		/// </summary>
		public class OPDebug : IDisposable
		{
			private OPResult result;

			public OPDebug(params object[] funcParam)
			{

			}

			public OPResult Result
			{
				get
				{
					return result;
				}

				set
				{
					result = value;
				}
			}

			/// <summary>
			/// Returns the input string unchanged.
			/// </summary>
			public static string FormatSensitive(string data)
			{
				return data;
			}

			public void Dispose()
			{

			}
		}

		/// <summary>
		/// Measures elapsed wall-clock time from construction until Stop or Dispose. This lets a
		/// using block time its own scope.
		/// </summary>
		public sealed class OPStopWatch : IDisposable
		{
			private DateTime startTime;
			private TimeSpan duration = TimeSpan.Zero;
			private string message;

			internal OPStopWatch(string message)
			{
				this.message = message;
				// The start time is local DateTime.Now, so a clock change during the measurement
				// shifts the result.
				startTime = DateTime.Now;
			}

			public void Stop()
			{
				// Each call measures again from the same start time, so calling Stop again extends
				// the duration.
				duration = DateTime.Now - startTime;
			}

			public TimeSpan Duration
			{
				get
				{
					// Zero means Stop has not run yet, so the live elapsed time is returned. After
					// Stop, the frozen value is returned.
					if (duration == TimeSpan.Zero)
						return DateTime.Now - startTime;

					return duration;
				}
			}

			public string Message
			{
				get
				{
					return message;
				}
				set
				{
					message = value;
				}
			}

			public override string ToString()
			{
				// This reads the field, not Duration, so before Stop it prints 0. After stopping
				// at 1.5 s with message "load", it prints "load: 1.5".
				return string.Format("{0}: {1}", message, duration.TotalSeconds);
			}

			public void Dispose()
			{
				Stop();
			}
		}


		/// <summary>
		/// A serializable error chain. ErrorCode -1 means no external error code was available.
		/// </summary>
		public class OPError
		{
			private int errorCode = -1;
			private string message = string.Empty;
			private string callstack = string.Empty;
			private OPError innerError;

			/// <summary>
			/// Returns null for null input. Otherwise it recurses through InnerException, so the
			/// OPError chain mirrors the exception chain depth for depth.
			/// </summary>
			static public OPError Create(Exception ex)
			{
				if (null == ex)
					return null;

				int errorCode = -1;
				// Only ExternalException and its subclasses, such as COMException, carry an error
				// code. Any other exception keeps -1.
				ExternalException extended = ex as ExternalException;
				if (null != extended)
				{
					errorCode = extended.ErrorCode;
				}

				return new OPError(
					ex.Message,
					errorCode,
					Create(ex.InnerException))
				{
					Callstack = ex.StackTrace
				};
			}

			public OPError()
			{

			}

			public OPError(string msg, int errorCode)
				: this(msg, errorCode, null)
			{
			}

			public OPError(string msg, int errorCode, OPError innerError)
			{
				this.message = msg;
				this.errorCode = errorCode;
				this.innerError = innerError;
			}

			public int ErrorCode
			{
				get
				{
					return this.errorCode;
				}
				set
				{
					this.errorCode = value;
				}
			}

			public string Message
			{
				get
				{
					return this.message;
				}
				set
				{
					this.message = value;
				}
			}

			public string Callstack
			{
				get
				{
					return this.callstack;
				}
				set
				{
					this.callstack = value;
				}
			}

			public OPError InnerError
			{
				get { return this.innerError; }
				set { this.innerError = value; }
			}
		}

		/// <summary>
		/// Represents the result and errors, can also wrap a result in a data field
		/// </summary>
		public class OPDataResult<T> : OPResult
		{
			/// <summary>
			/// Holds default(T) unless a value is passed in or assigned; for reference types that
			/// means null.
			/// </summary>
			private T result;

			public OPDataResult()
				: base()
			{
				this.result = default(T);
			}

			/// <summary>
			/// Passes true to the base constructor together with the payload. The other two
			/// constructors leave the payload at default.
			/// </summary>
			public OPDataResult(T result)
				: base(true)
			{
				this.result = result;
			}

			public OPDataResult(Exception ex)
				: base(ex)
			{
				this.result = default(T);
			}

			public T Result
			{
				get
				{
					return this.result;
				}
				set
				{
					this.result = value;
				}
			}
		}

		public class OPPLockDataResult : OPResult
		{
			/// <summary>
			/// Set to the local time when the object is constructed, even when it is built from an
			/// exception.
			/// </summary>
			private DateTime dateLocked = DateTime.Now;

			public OPPLockDataResult()
				: base(true)
			{
			}

			public OPPLockDataResult(Exception ex)
				: base(ex)
			{
			}

			public DateTime LockDateTime
			{
				get { return this.dateLocked; }
				set { this.dateLocked = value; }
			}
		}

		public class OPSecurityResult : OPResult
		{
			/// <summary>
			/// Starts as a new instance, so the parameterless and exception constructors still
			/// expose a non-null Security.
			/// </summary>
			private OPEntrySecurity security = new OPEntrySecurity();

			public OPSecurityResult()
			{
			}

			public OPSecurityResult(Exception ex)
				: base(ex)
			{
			}

			public OPSecurityResult(OPEntrySecurity security)
				: base(true)
			{
				this.security = security;
			}

			public OPEntrySecurity Security
			{
				get { return this.security; }
				set { this.security = value; }
			}
		}

		public class OPListingResult : OPResult
		{
			/// <summary>
			/// Stays null unless the array constructor or the setter supplies it.
			/// </summary>
			private OPEntryListing[] results;

			public OPListingResult()
			{
			}

			public OPListingResult(Exception ex)
				: base(ex)
			{
			}

			public OPListingResult(OPEntryListing[] results)
				: base(true)
			{
				this.results = results;
			}

			public OPEntryListing[] Results
			{
				get { return this.results; }
				set { this.results = value; }
			}
		}

		public class OPEntryResult : OPResult
		{
			private OPEntry resultEntry;

			public OPEntryResult()
			{

			}

			public OPEntryResult(Exception e)
				: base(e)
			{
			}

			/// <summary>
			/// Chains implicitly to the parameterless OPResult constructor.
			/// </summary>
			public OPEntryResult(OPEntry entry)
			{
				this.resultEntry = entry;
			}

			public OPEntry ResultEntry
			{
				get { return this.resultEntry; }
				set { this.resultEntry = value; }
			}
		}

		public class OPElectFileResult : OPResult
		{
			private OPElectFile efile;

			public OPElectFileResult()
			{

			}

			public OPElectFileResult(Exception e)
				: base(e)
			{
			}

			/// <summary>
			/// Chains implicitly to the parameterless OPResult constructor.
			/// </summary>
			public OPElectFileResult(OPElectFile efile)
			{
				this.efile = efile;
			}

			public OPElectFile ElectFile
			{
				get
				{
					return this.efile;

				}
				set
				{
					this.efile = value;
				}
			}
		}

		public class OPMetadataResult : OPResult
		{
			private OPMetadataValue resultMetadata;

			public OPMetadataResult()
			{
			}

			public OPMetadataResult(Exception e)
				: base(e)
			{
			}

			/// <summary>
			/// Chains implicitly to the parameterless OPResult constructor.
			/// </summary>
			public OPMetadataResult(OPMetadataValue metadata)
			{
				this.resultMetadata = metadata;
			}

			public OPMetadataValue ResultMetadata
			{
				get { return this.resultMetadata; }
				set { this.resultMetadata = value; }
			}
		}

		public class OPTemplateResult : OPResult
		{
			private OPTemplate resultTemplate;

			public OPTemplateResult()
			{

			}

			public OPTemplateResult(Exception e)
				: base(e)
			{

			}

			/// <summary>
			/// Chains implicitly to the parameterless OPResult constructor.
			/// </summary>
			public OPTemplateResult(OPTemplate template)
			{
				this.resultTemplate = template;
			}

			public OPTemplate ResultTemplate
			{
				get
				{
					return this.resultTemplate;
				}
				set
				{
					this.resultTemplate = value;
				}
			}

		}

		/// <summary>
		/// A copy of one library tag. Id -1 means it was not created from a library tag.
		/// </summary>
		public class OPTag
		{
			private int id = -1;
			private string name = string.Empty;
			private string description = string.Empty;
			private bool isSecure;
			private string watermarkText = string.Empty;

			public OPTag()
			{

			}

			/// <summary>
			/// Assigns the fields directly, so the copy skips the property setters.
			/// </summary>
			static public OPTag Create(LFS.ILFTag lfTag)
			{
				return new OPTag()
				{
					id = lfTag.ID,
					name = lfTag.Name,
					description = lfTag.Description,
					isSecure = lfTag.IsSecure,
					watermarkText = lfTag.WatermarkText,
				};
			}

			/// <summary>
			/// Returns only the tags that GetAuthorizedTags on the repository connection yields, in
			/// that order.
			/// </summary>
			static public OPTag[] RetrieveAllTags(Repository repo)
			{
				LFS.ILFCollection lfTags = repo.Conn.GetAuthorizedTags();
				List<OPTag> tags = new List<OPTag>(lfTags.Count);
				foreach (LFS.ILFTag lfTag in lfTags)
				{
					tags.Add(Create(lfTag));
				}

				return tags.ToArray();
			}

			/// <summary>
			/// Names that GetTagByName cannot resolve are skipped, so output positions need not
			/// match input positions. Repeated names give repeated tags.
			/// </summary>
			static public OPTag[] RetrieveTagsByName(LFS.LFDatabase db, string[] tagsName)
			{
				List<OPTag> tags = new List<OPTag>(tagsName.Length);

				foreach (string tagName in tagsName)
				{
					LFS.ILFTag lfTag = db.GetTagByName(tagName);
					if (null != lfTag)
					{
						tags.Add(Create(lfTag));
					}
				}

				return tags.ToArray();
			}

			public int Id
			{
				get
				{
					return this.id;
				}
				set
				{
					this.id = value;
				}
			}

			public string Name
			{
				get { return this.name; }
				set { this.name = value; }
			}

			public string Description
			{
				get { return this.description; }
				set { this.description = value; }
			}

			public bool IsSecure
			{
				get { return this.isSecure; }
				set { this.isSecure = value; }
			}

			public string WatermarkText
			{
				get
				{
					return this.watermarkText;
				}
				set
				{
					this.watermarkText = value;
				}
			}
		}

		/// <summary>
		/// A tag name paired with a comment, as two plain strings.
		/// </summary>
		public class OPTagValue
		{
			private string name = string.Empty;
			private string comment = string.Empty;

			public OPTagValue()
			{
			}

			public OPTagValue(string name, string comment)
			{
				this.name = name;
				this.comment = comment;
			}

			public string TagName
			{
				get { return this.name; }
				set { this.name = value; }
			}

			public string Comment
			{
				get { return this.comment; }
				set { this.comment = value; }
			}
		}

		/// <summary>
		/// Describes a template field. Most settings are filled only when Create is called with
		/// onlyDefinition false.
		/// </summary>
		public class OPField
		{
			private int id = -1;
			private string name = string.Empty;
			private OPFieldFormat format;
			private OPFieldType type;
			/// <summary>
			/// Kept separately from Type. Create decides whether to load list values from
			/// OriginalType, so Type can later be changed without losing the source type.
			/// </summary>
			private OPFieldType originalType;
			private OPFieldSecurities security;
			private string defaultValue;
			private string formatPattern;
			private bool isMultiValued;
			private string regexError;
			private string regex;
			private bool isRequired;
			private bool isFormField;
			private bool isParentFormField;
			private bool isRestricted;
			private int size;
			private int maxListCount;

			private string[] listValues = new string[0];
			private string[] validationErrors = new string[0];

			public OPField()
			{
			}

			/// <summary>
			/// True only when every bit in the requested set is present. For example, asking for
			/// Read|Edit on a field holding only Read gives false. Asking for None always gives
			/// true.
			/// </summary>
			public bool HasRight(OPFieldSecurities security)
			{
				return (Securities & security) == security;
			}

			/// <summary>
			/// With onlyDefinition set, only Id, Name, Type and OriginalType are filled. The full
			/// path also reads format, rights, validation, default and list values, which makes
			/// more COM calls.
			/// </summary>
			static public OPField Create(LFS.ILFTemplateField templateField, bool onlyDefinition)
			{
				OPField field = new OPField();
				field.Id = templateField.ID;
				field.Name = templateField.Name;
				field.Type = From(templateField.Type);
				field.OriginalType = field.Type;
				if (!onlyDefinition)
				{
					field.format = From(templateField.Format);
					// FormatPattern holds the custom pattern for Custom format and the currency
					// value for Currency format. For other formats it stays null.
					if (field.format == OPFieldFormat.Custom)
					{
						field.formatPattern = templateField.FormatPattern;
					}
					else if (field.format == OPFieldFormat.Currency)
					{
						field.formatPattern = templateField.Currency;
					}

					// Each of the three checked library rights adds one flag. A right that is
					// absent leaves its flag clear, so a field with none of them ends with None.
					LFS.LFEffectiveRights rights = templateField.EffectiveRights;
					OPFieldSecurities sec = OPFieldSecurities.None;
					if (rights.get_HasRight(LFS.Access_Right.FFFieldReadAccess))
					{
						sec |= OPFieldSecurities.Read;
					}
					if (rights.get_HasRight(LFS.Access_Right.ffAccessTempFileDel))
					{
						sec |= OPFieldSecurities.Create;
					}
					if (rights.get_HasRight(LFS.Access_Right.FFFieldWriteAccess))
					{
						sec |= OPFieldSecurities.Edit;
					}

					field.Securities = sec;
					field.Size = templateField.Size;
					field.RegexError = templateField.RegexError;
					field.Regex = templateField.Regex;
					field.IsRequired = templateField.Required;
					field.IsMultiValued = templateField.MultiValued;
					object defaultValue = templateField.Default;
					// DefaultValue is set only when the library default is non-null, and it is
					// stored through ToString.
					if (null != defaultValue)
						field.DefaultValue = defaultValue.ToString();

					// List values are read from the 1-based template field entries. Entries that
					// are empty after trimming are dropped, but kept entries are not trimmed. For
					// example, " A", "  ", "B" becomes " A", "B".
					if (field.OriginalType == OPFieldType.List && templateField.Count > 0)
					{
						var entries = new List<string>(templateField.Count);
						for (int i = 1; i <= templateField.Count; i++)
						{
							string v = templateField[i];
							if (!string.IsNullOrEmpty(v.Trim()))
								entries.Add(v);
						}
						field.ListValues = entries.ToArray();
					}
				}
				return field;
			}

			/// <summary>
			/// Returns definition-only fields for all template fields, so the rights, format and
			/// list data stay unset.
			/// </summary>
			static public OPField[] RetrieveAllFields(LFS.LFDatabase db)
			{
				LFS.ILFCollection lfFields = db.GetAllTemplateFields();
				List<OPField> fields = new List<OPField>(lfFields.Count);
				foreach (LFS.ILFTemplateField lfField in lfFields)
				{
					fields.Add(Create(lfField, true));
				}

				return fields.ToArray();
			}

			/// <summary>
			/// Builds full fields for each name that resolves. Names that do not resolve are
			/// skipped. MaxListCount is set only for ftGenList fields when the limit is positive;
			/// otherwise it stays 0.
			/// </summary>
			static public OPField[] RetrieveFieldsByName(LFS.LFDatabase db, string[] fieldsName, int maxListCount)
			{
				List<OPField> fields = new List<OPField>(fieldsName.Length);
				foreach (string fieldName in fieldsName)
				{
					LFS.LFTemplateField lfField = db.GetTemplateFieldByName(fieldName);
					if (null != lfField)
					{
						OPField field = Create(lfField, false);
						if (lfField.Type == LFS.Field_Type.ftGenList && maxListCount > 0)
						{
							field.MaxListCount = maxListCount;
						}
						fields.Add(field);
					}
				}

				return fields.ToArray();
			}

			public int Id
			{
				get
				{
					return this.id;
				}
				set
				{
					this.id = value;
				}
			}

			public string Name
			{
				get { return this.name; }
				set { this.name = value; }
			}

			public OPFieldFormat Format
			{
				get { return this.format; }
				set { this.format = value; }
			}

			public OPFieldType Type
			{
				get { return this.type; }
				set { this.type = value; }
			}

			public OPFieldType OriginalType
			{
				get { return this.originalType; }
				set { this.originalType = value; }
			}

			public OPFieldSecurities Securities
			{
				get { return this.security; }
				set { this.security = value; }
			}

			public string DefaultValue
			{
				get { return this.defaultValue; }
				set { this.defaultValue = value; }
			}

			public string FormatPattern
			{
				get { return this.formatPattern; }
				set { this.formatPattern = value; }
			}

			public bool IsMultiValued
			{
				get { return this.isMultiValued; }
				set { this.isMultiValued = value; }
			}

			public string RegexError
			{
				get { return this.regexError; }
				set { this.regexError = value; }
			}

			public string Regex
			{
				get { return this.regex; }
				set { this.regex = value; }
			}

			public bool IsRequired
			{
				get { return this.isRequired; }
				set { this.isRequired = value; }
			}

			public bool IsFormField
			{
				get { return this.isFormField; }
				set { this.isFormField = value; }
			}

			public bool IsParentFormField
			{
				get { return this.isParentFormField; }
				set { this.isParentFormField = value; }
			}

			public bool IsRestricted
			{
				get { return this.isRestricted; }
				set { this.isRestricted = value; }
			}

			public int Size
			{
				get { return this.size; }
				set { this.size = value; }
			}

			public int MaxListCount
			{
				get { return this.maxListCount; }
				set { this.maxListCount = value; }
			}

			public string[] ListValues
			{
				get { return this.listValues; }
				set { this.listValues = value; }
			}

			public string[] ValidationErrors
			{
				get { return this.validationErrors; }
				set { this.validationErrors = value; }
			}
		}

		public partial class OPFieldValue
		{
			private OPFieldType fieldType;

			/// <summary>
			/// FieldId and FieldName read and write the same id and name fields that the rest of
			/// this class uses.
			/// </summary>
			public int FieldId
			{
				get
				{
					return this.id;
				}
				set
				{
					this.id = value;
				}
			}

			public string FieldName
			{
				get { return this.name; }
				set { this.name = value; }
			}
		}
	}
}
