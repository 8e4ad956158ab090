/*
 * Exposes session-bound SOAP web methods through which a client signs in to a named repository,
 * checks or ends that connection, reads and writes per-user settings, and reads, writes or creates
 * repository entries and document contents. Every call gets the ConnectionManager tied to the
 * current Session and looks the repository up by name through it, so later calls find the
 * repository through the same session's manager that Authenticate, Login or LoginEx used. Most
 * methods run inside an OPDebug scope built from their arguments, store the outcome in its Result
 * and return it, turning any exception into a result object built from that exception.
 * GetDocumentContents and SetDocumentContents do not follow this pattern: they have no OPDebug
 * scope and let exceptions propagate. The private From overloads translate library field types and
 * formats into the service's own enums.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Services;
using System.Collections;
using LFSO91Lib;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.UserSettings;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Security;
using System.Security.Principal;

namespace Obnevio.WebAccess.App_Services
{
	[WebService(Namespace = "http://www.vendor.example/webservices/webaccess8/")]
	[WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
	[System.ComponentModel.ToolboxItem(false)]
	public partial class OfficeIntegrationService : System.Web.Services.WebService
	{
		/// <summary>
		/// Evaluates to 131072 (128 × 1024).
		/// </summary>
		const int MAX_SIZE = 128 * 1024;
		const int MAX_WIDTH = 192;
		const int MAX_HEIGHT = 96;

		/// <summary>
		/// Maps each listed library field type to the matching OPFieldType; any value not listed
		/// falls through the switch and is reported as String rather than Unknown.
		/// </summary>
		private static OPFieldType From(LFSO91Lib.Field_Type fieldType)
		{
			switch (fieldType)
			{
				case Field_Type.FT_BINARY:
					return OPFieldType.Binary;
				case Field_Type.FT_DATE:
					return OPFieldType.Date;
				case Field_Type.FT_DATETIME:
					return OPFieldType.DateTime;
				case Field_Type.FT_LIST:
					return OPFieldType.List;
				case Field_Type.FT_LONG:
					return OPFieldType.Long;
				case Field_Type.FT_NUMERIC:
					return OPFieldType.Numeric;
				case Field_Type.FT_SHORT:
					return OPFieldType.Short;
				case Field_Type.FT_STRING:
					return OPFieldType.String;
				case Field_Type.FT_TIME:
					return OPFieldType.Time;
				case Field_Type.FT_UNKNOWN:
					return OPFieldType.Unknown;
			}

			return OPFieldType.String;
		}

		/// <summary>
		/// Switches on the integer value of the format, so only an exact match with one of the
		/// listed members is translated. Any other value, including unlisted or combined values,
		/// maps to None.
		/// </summary>
		private static OPFieldFormat From(LFSO91Lib.Field_Format fieldFormat)
		{
			switch ((int)fieldFormat)
			{
				case (int)Field_Format.DATE_SHORT:
					return OPFieldFormat.ShortDate;
				case (int)Field_Format.DATE_LONG:
					return OPFieldFormat.LongDate;
				case (int)Field_Format.DATETIME_SHORT:
					return OPFieldFormat.ShortDateTime;
				case (int)Field_Format.DATETIME_LONG:
					return OPFieldFormat.LongDateTime;
				case (int)Field_Format.TIME_SHORT:
					return OPFieldFormat.ShortTime;
				case (int)Field_Format.TIME_LONG:
					return OPFieldFormat.LongTime;
				case (int)Field_Format.NUMERIC_GENERAL:
					return OPFieldFormat.GeneralNumeric;
				case (int)Field_Format.NUMERIC_CURRENCY:
					return OPFieldFormat.Currency;
				case (int)Field_Format.NUMERIC_PERCENT:
					return OPFieldFormat.Percent;
				case (int)Field_Format.NUMERIC_SCIENTIFIC:
					return OPFieldFormat.Scientific;
				case (int)Field_Format.USER_DEFINED:
					return OPFieldFormat.Custom;
				default:
					return OPFieldFormat.None;
			}
		}

        /// <summary>
        /// Decides whether a Windows account name and a previously authenticated user name refer to
        /// the same user, ignoring case. Exactly one empty name is a mismatch; when both are empty
        /// the comparison continues.
        /// </summary>
        private bool CompareUserNames(string windowsUser, string authenticatedUser)
        {
            if (string.IsNullOrEmpty(windowsUser) ^ string.IsNullOrEmpty(authenticatedUser))
            {
                return false;
            }

            if (string.Compare(windowsUser, authenticatedUser, true) == 0)
            {
                return true;
            }
            else if (authenticatedUser.Contains("\\") && !windowsUser.Contains("\\"))
            {
                string[] splitArr = authenticatedUser.Split('\\');
                if (string.Compare(splitArr[1], windowsUser, true) == 0)
                    return true;
            }

            return false;
        }

		/// <summary>
		/// Tries three ways to connect the session to the repository, in this order: a sharing key,
		/// the configured automatic logon, then the request's Windows identity. It stops at the
		/// first one that succeeds. An unknown repository name, or all three attempts failing,
		/// yields a result with Success set to false.
		/// </summary>
		[WebMethod(EnableSession = true)]
		public AuthenticationResult Authenticate(string repository, AuthenticationOptions authOpt)
		{
			using (OPDebug debug = new OPDebug(repository, authOpt))
			{
				try
				{
					IRepositoryConfiguration repoConfig;

					if (Configuration.TryRetrieveRepositoryConfiguration(repository, out repoConfig))
					{
						// stillTrying gates each later attempt so that only one logon path is
						// used. createNewSession is set only by the autologon and Windows paths,
						// not by a shared connection.
						ConnectionManager connectionManager = ConnectionManager.GetConnectionManager(Session);
						bool stillTrying = true;
						bool createNewSession = false;

						//Try to use the share key if one has been provided
						if (!string.IsNullOrEmpty(authOpt.SharingKey))
						{
							// A key that fails to share the connection is not an error; control
							// simply moves on to the next method.
							if (connectionManager.ShareConnection(repository, String.Empty, authOpt.SharingKey, repoConfig, false))
							{
								stillTrying = false;
							}
						}

						//Next Try autologon
						if (stillTrying && repoConfig.AutoLogon != null)
						{
							bool shouldTryLogin = true;
							// On a reconnect, autologon is only attempted when the client's last
							// user is the configured autologon account, compared
							// case-insensitively. This keeps a reconnect from silently switching
							// the client to a different account.
							if (authOpt.Reconnect)
							{
								//Don't retry Autologon if the last user is not the autologon user.
								shouldTryLogin = (String.Compare(repoConfig.AutoLogon.UserName, authOpt.LastUser, true) == 0);
							}

							if (shouldTryLogin && connectionManager.AutoLogon(repository, String.Empty, repoConfig, false, HttpContext.Current.Request, HttpContext.Current.Response))
							{
								stillTrying = false;
								createNewSession = true;
							}
						}

						//Try windows authentication, but first determine if last user was a windows user.
						if (stillTrying && HttpContext.Current != null && HttpContext.Current.User != null)
						{
							bool shouldTryLogin = true;
							if (authOpt.Reconnect)
							{
								//empty authopt.LastUser can happen in this case:
								// - UIC user logs in and chooses SSO.
								// - SSO user signs out
								// - Log back in as UIC user, then click SSO.
								// - close office application
								// - Go to custom site, which has empty SSO
                                // - UIC user signs in and chooses SSO.
                                //
                                // This check will prevent using "cached" token when this happens.


                                if (string.IsNullOrEmpty(authOpt.LastUser))
                                {
                                    // An empty last user allows the Windows logon even on a
                                    // reconnect. A non-Windows identity also leaves shouldTryLogin
                                    // true, because only WindowsIdentity is checked.
                                    shouldTryLogin = true;
                                }
								else if (HttpContext.Current.User.Identity is WindowsIdentity)
								{
									//Don't retry Windows logon if the last user is not the current Windows user.
									shouldTryLogin = CompareUserNames(((WindowsIdentity)HttpContext.Current.User.Identity).Name, authOpt.LastUser);
								}
							}

							if (shouldTryLogin && connectionManager.WindowsAuthenticationLogon(repository, false, HttpContext.Current.Request, HttpContext.Current.Response))
							{
								stillTrying = false;
								createNewSession = true;
							}
						}

						//Success
						if (!stillTrying)
						{
							// The result is built from the repository the manager now holds, after
							// whichever logon succeeded.
							Repository repo = connectionManager.GetRepositoryByNameEx(repository);
							AuthenticationResult result = AuthenticationResult.Create(repo);
							result.CreateNewSession = createNewSession; //let the integration know it needs a new session

							debug.Result = result;

							// A new session will be created the next time office interacts with WA.
							// We can go ahead and whipe out any cached values to save memory.
							if (createNewSession)
							{
								// Cached document and form-logic-rule values are dropped only when
								// a new session will follow. A shared connection keeps them.
								OfficeIntegrationManager.ClearCachedDocument(repository);
								OfficeIntegrationManager.ClearCachedFormLogicRule();
							}

							// Returns the value just stored in debug.Result, so the recorded
							// outcome and the returned object are the same instance.
							return (AuthenticationResult)debug.Result;
						}
					}

					debug.Result = new AuthenticationResult() { Success = false };
				}
				catch (Exception ex)
				{
					// Any exception from configuration lookup or a logon attempt becomes an
					// AuthenticationResult built from the exception, rather than a SOAP fault.
					debug.Result = new AuthenticationResult(ex);
				}

				return (AuthenticationResult)debug.Result;
			}
		}

		/// <summary>
		/// Logs in with an explicit user name and password, skipping both Windows authentication
		/// and autologon. It always requests a COMPLETE license.
		/// </summary>
		[WebMethod(EnableSession = true)]
		public AuthenticationResult Login(string repositoryName, string userName, string password)
		{
			using (OPDebug opDebug = new OPDebug(repositoryName, userName, OPDebug.FormatSensitive(password)))
			{
				try
				{
					ConnectionManager connectionManager = ConnectionManager.GetConnectionManager(Session);
					Repository repository = connectionManager.GetRepositoryByNameEx(repositoryName, false);

					LFSO91Lib.License_Type licenseType = License_Type.COMPLETE;

					// The incoming password is decrypted only when both the user name and the
					// password are non-empty; otherwise it is passed on exactly as received.
					if (!String.IsNullOrEmpty(userName) && !String.IsNullOrEmpty(password))
					{
						password = Decrypt(password);
					}

					System.Security.Principal.IIdentity identity = HttpContext.Current.User.Identity;
					LoginOptions options = LoginOptions.SkipWindowsAuthentication | LoginOptions.SkipAutoLogin;

					// The login goes through the static ConnectionManager.LoginEx. The repository
					// is then fetched again from the session's manager, so the result reflects the
					// state after login rather than the object fetched before it.
					ConnectionManager.LoginEx(repository, userName, password, licenseType, options, HttpContext.Current.Request, HttpContext.Current.Response, false);
					repository = connectionManager.GetRepositoryByNameEx(repositoryName, false);

					opDebug.Result = AuthenticationResult.Create(repository);

					// Just make sure the cached value isn't written on top of the user credentials.
					OfficeIntegrationManager.ClearCachedDocument(repositoryName);

					return (AuthenticationResult)opDebug.Result;
				}
				catch (Exception ex)
				{
					opDebug.Result = new AuthenticationResult(ex);
					return (AuthenticationResult)opDebug.Result;
				}
			}
		}

		/// <summary>
		/// Same login as Login, plus recording of the client's time zone offsets in the session.
		/// </summary>
		[WebMethod(EnableSession = true)]
		public AuthenticationResult LoginEx(string repositoryName, string userName, string password, int utcOffset, int dstOffset, string language)
		{
			using (OPDebug opDebug = new OPDebug(repositoryName, userName, OPDebug.FormatSensitive(password)))
			{
				try
				{
					ConnectionManager connectionManager = ConnectionManager.GetConnectionManager(Session);
					Repository repository = connectionManager.GetRepositoryByNameEx(repositoryName, false);

					LFSO91Lib.License_Type licenseType = License_Type.COMPLETE;

					if (!String.IsNullOrEmpty(userName) && !String.IsNullOrEmpty(password))
					{
						password = Decrypt(password);
					}

					LoginOptions options = LoginOptions.SkipWindowsAuthentication | LoginOptions.SkipAutoLogin;

					ConnectionManager.LoginEx(
						repository,
						userName,
                        password,
						licenseType,
						options,
						HttpContext.Current.Request,
						HttpContext.Current.Response,
                        false);

					//In login ex set TimeZone offset only if TimeZone offset has changed
					var context = HttpContext.Current;
					// A session with no stored offset is treated as 0. This means a first login
					// with utcOffset 0 neither stores the offsets nor sends a notification.
					object lastUTCOffset = context.Session["UTCOffset"] ?? 0;

					// Compares the int against the boxed session value, so only a differing UTC
					// offset triggers an update. For example, a stored 0 and an incoming -300
					// stores -300 and the new DST offset and notifies the manager. A change in
					// dstOffset alone does nothing.
					if (utcOffset.Equals(lastUTCOffset) == false)
					{
						context.Session["UTCOffset"] = utcOffset;
						context.Session["DSTOffset"] = dstOffset;
						connectionManager.NotifyTimeZoneChange(utcOffset, dstOffset, repositoryName, Session);
					}
					repository = connectionManager.GetRepositoryByNameEx(repositoryName, false);

					opDebug.Result = AuthenticationResult.Create(repository);

					// Just make sure the cached value isn't written on top of the user credentials.
					OfficeIntegrationManager.ClearCachedDocument(repositoryName);

					return (AuthenticationResult)opDebug.Result;
				}
				catch (Exception ex)
				{
					opDebug.Result = new AuthenticationResult(ex);
					return (AuthenticationResult)opDebug.Result;
				}
			}
		}

		/// <summary>
		/// Reports whether the session is logged in to the named repository, returning a successful
		/// OPResult or an error result.
		/// </summary>
		[WebMethod(EnableSession = true)]
		public OPResult IsConnectionAvailable(string repositoryName)
		{
			using (OPDebug opDebug = new OPDebug(repositoryName))
			{
				try
				{
					if (!ConnectionManager.IsLoggedIn(repositoryName, Session))
					{
						// A bare exception is thrown to route the not-logged-in case into the same
						// catch block as real failures, which builds the error as an
						// AuthenticationResult.
						throw new Exception();
					}

					return new OPResult(true);
				}
				catch (Exception ex)
				{
					opDebug.Result = new AuthenticationResult(ex);
					return opDebug.Result;
				}
			}
		}

		[WebMethod(EnableSession = true)]
		public OPResult Logout(string repositoryName)
		{
			using (OPDebug opDebug = new OPDebug(repositoryName))
			{
				try
				{
					ConnectionManager connectionManager = ConnectionManager.GetConnectionManager(Session);

					// Disconnects before the cached document for this repository is cleared.
					connectionManager.Disconnect(repositoryName);

					// just make sure that we don't expose the cached document.
					OfficeIntegrationManager.ClearCachedDocument(repositoryName);

					return OPResult.Default;
				}
				catch (Exception ex)
				{
					opDebug.Result = new OPResult(ex);
					return opDebug.Result;
				}
			}
		}

		/// <summary>
		/// Lists the names of all configured repositories, in the order the configuration returns
		/// them. No login is needed, since only the configuration is read.
		/// </summary>
		[WebMethod(EnableSession = true)]
		public OPDataResult<string[]> RetrieveRepositories()
		{
			using (OPDebug opDebug = new OPDebug())
			{
				try
				{
					IConfiguration config = Configuration.GetConfiguration();

					IEnumerable<IRepositoryConfiguration> repos = config.GetRepositories();

					List<String> repositoryNames = new List<String>();

					foreach (IRepositoryConfiguration repo in repos)
					{
						repositoryNames.Add(repo.RepositoryName);
					}

					opDebug.Result = new OPDataResult<string[]>(repositoryNames.ToArray());
				}
				catch (Exception ex)
				{
					opDebug.Result = new OPDataResult<string[]>(ex);
				}

				// The as cast returns null if Result holds some other type; both branches above
				// store an OPDataResult<string[]>.
				return opDebug.Result as OPDataResult<string[]>;
			}
		}

		/// <summary>
		/// Builds the client's settings snapshot from the user's settings for this repository, plus
		/// repository options such as version tracking, index configuration and link types. String
		/// comparisons are ordinal and case-sensitive. Flags compared with "Yes" default to false
		/// when missing; those compared with "No" default to true.
		/// </summary>
		[WebMethod(EnableSession = true)]
		public ConnectionSettingsResult GetSettings(string repositoryName)
		{
			using (OPDebug opDebug = new OPDebug(repositoryName))
			{
				try
				{
					ConnectionManager connectionManager = ConnectionManager.GetConnectionManager(Session);
					LFDatabase db = connectionManager.GetRepositoryByName(repositoryName);

					Obnevio.WebAccess.Common.UserSettings.UserSettings settings = connectionManager.GetUserSettings(db);

					ConnectionSettingsResult result = new ConnectionSettingsResult();

                    // Inverted: UseElectronicIcon is true unless the stored value is exactly
                    // "Yes".
                    result.UseElectronicIcon = !String.Equals(settings["[SETTINGS]UseDocumentIcons"], "Yes");
                    result.ColumnGroupedByFoldersAndDocuments = !String.Equals(settings["[SETTINGS]ColumnGroupedByFoldersAndDocuments"], "No");
					result.AutonameImportFiles = String.Equals(settings["[SETTINGS]AutonameImportFiles"], "Yes");
                    result.CopyAcl = String.Equals(settings["[SETTINGS]CopyACL"], "Yes");
					result.VersionTracking = !db.DatabaseOptions.VersionTrackingDisabled;
                    result.KeepExtension = !String.Equals(settings["[OPTIONS]RetainFileExtensions"], "No");
                    int valueInt;
                    string valueStr = settings["[SETTINGS]ImportVolume"];

                    // Each integer setting is parsed with the invariant culture. A missing or
                    // malformed value leaves the result's property at whatever default it already
                    // has.
                    if (Int32.TryParse(valueStr, NumberStyles.Integer, CultureInfo.InvariantCulture, out valueInt))
                    {
                        result.DefaultVolume = valueInt;
                    }

                    valueStr = settings["[SETTINGS]MetadataDialogStartTab"];
                    if (Int32.TryParse(valueStr, NumberStyles.Integer, CultureInfo.InvariantCulture, out valueInt))
                    {
                        result.MetadataDialogStartTab = valueInt;
                    }

					result.DefaultTemplate = settings["[SETTINGS]ImportTemplateName"];
					result.CheckoutPath = settings["[SETTINGS]Checkout Path"];
                    result.ShowMetadata = !String.Equals(settings["[SETTINGS]MImportShowTemplate"], "No");
                    result.ExtractOfficeDocumentText = !String.Equals(settings["[OfficePlugin]TextExtraction"], "No");
					result.DeleteOnCheckin = settings["[HiddenDialogs]DeleteOnCheckIn"];
					result.DeleteOnUndoCheckout = settings["[HiddenDialogs]DeleteModifiedDocOnUndoCheckout"];
					result.CacheFieldValues = String.Equals(settings["[SETTINGS]CacheFieldValues"], "Yes");

					valueStr = settings["[SETTINGS]MaxDropDownLength"];
					if (Int32.TryParse(valueStr, NumberStyles.Integer, CultureInfo.InvariantCulture, out valueInt))
					{
						result.MaxDropDownLength = valueInt;
					}

					result.SignExistingSignature = String.Equals(settings["[SETTINGS]SignExistingSignatures"], "Yes");
					result.RemoveExistingSignature = String.Equals(settings["[SETTINGS]RemoveExistingSignatures"], "Yes");
					result.UseDefaultImportSignature = String.Equals(settings["[SETTINGS]UseDefaultImportSignature"], "Yes");
					result.ImportCertificateThumbprint = settings["[SETTINGS]SigningCertificateThumbprint"];
					result.LastCertifcateThumbprint = settings["[Signing]LastCertificateThumbprint"];
					result.ImportSignComment = settings["[SETTINGS]SigningComment"];
					result.LastSignComment = settings["[Signing]LastComment"];

					string signingImagePath = settings["[SETTINGS]SigningImage"];
					if (!string.IsNullOrEmpty(signingImagePath))
					{
						try
						{
							// A failure to load or resize the signing image is swallowed, so one
							// bad image path does not prevent the rest of the settings from being
							// returned.
							result.ImportSigningImage = GetResizedSigningImage(signingImagePath);
						}
						catch
						{
						}
					}

					string lastSigningImageData = settings["[Signing]LastImageData"];
					if (!string.IsNullOrEmpty(lastSigningImageData))
					{
						try
						{
							// Invalid base64 in the stored last image is likewise ignored, leaving
							// LastImage unset.
							result.LastImage = Convert.FromBase64String(lastSigningImageData);
						}
						catch
						{ }
					}

					result.SigningImageDirectory = settings["[Options]SigningImageDirectory"];

					valueStr = settings["[SETTINGS]ImportSelectedTab"];
					if (Int32.TryParse(valueStr, NumberStyles.Integer, CultureInfo.InvariantCulture, out valueInt))
					{
						result.ImportSelectedTab = valueInt;
					}

					valueStr = settings["[SETTINGS]ImportConflictDialog_NonVersioned1"];
					if (Int32.TryParse(valueStr, NumberStyles.Integer, CultureInfo.InvariantCulture, out valueInt))
					{
						result.ImportConflictDialog_NonVersioned1 = valueInt;
					}

					valueStr = settings["[SETTINGS]ImportConflictDialog_NonVersioned2"];
					if (Int32.TryParse(valueStr, NumberStyles.Integer, CultureInfo.InvariantCulture, out valueInt))
					{
						result.ImportConflictDialog_NonVersioned2 = valueInt;
					}

					valueStr = settings["[SETTINGS]ImportConflictDialog_Versioned"];
					if (Int32.TryParse(valueStr, NumberStyles.Integer, CultureInfo.InvariantCulture, out valueInt))
					{
						result.ImportConflictDialog_Versioned = valueInt;
					}

					valueStr = settings["[SETTINGS]ImportNameConflictOption"];
					if (Int32.TryParse(valueStr, NumberStyles.Integer, CultureInfo.InvariantCulture, out valueInt))
					{
						result.ImportNameConflictOption = valueInt;
					}

					valueStr = settings["[SETTINGS]ImportNameConflictVersionControlOption"];
					if (Int32.TryParse(valueStr, NumberStyles.Integer, CultureInfo.InvariantCulture, out valueInt))
					{
						result.ImportNameConflictVersionControlOption = valueInt;
					}

					result.SignOnImport = String.Equals(settings["[SETTINGS]SignOnImport"], "Yes");
					result.ImportConversionList = settings["[Options]ImportConversionList"];

					result.ExtractEdocText = settings.ExtractEdocText;
					result.ImportPDFPages = settings.ImportPdfPages;
					result.KeepPDFFile = settings.KeepPdfFileAfterImport;
					result.ImportPreservePdfAnnotations = settings.IncludePdfAnnotsWhenImportingFile;
					result.UseAlternatePdfTextMethod = settings.UseIFilterPdfTextExtract;
					result.PdfImportMonochrome = settings.PdfImportMonochrome;

					// The PDF resolution is copied only when the setting has a value.
					int? resolution = settings.PdfImportResolution;
					if (resolution.HasValue)
						result.PdfImportResolution = resolution.Value;

					result.DefaultDocName = settings["[SETTINGS]AutonameDefDocName"];
                    result.AutonameEmails = String.Equals(settings["[SETTINGS]AutonameEmails"], "Yes");

					result.RecentImportFolder = settings["[SETTINGS]SendToOutlookFolder"];

					string val = settings["[SETTINGS]MImportFlags"];

					bool default_indexpages = false;

					// Bit 4 controls searchable text and bit 8 the default for indexing pages. For
					// example, 12 sets both and 4 sets only the first. A value of 0 or an
					// unparsable value leaves both untouched.
					if (int.TryParse(val, System.Globalization.NumberStyles.Integer, CultureInfo.InvariantCulture, out valueInt) && valueInt != 0)
					{
						result.GenerateSearchableText = (valueInt & 4) == 4;
						default_indexpages = (valueInt & 8) == 8;
					}

					// When the repository auto-indexes, page indexing is forced on and the client
					// may not change it. Otherwise the user's flag decides the default and the
					// option stays editable.
					if (db.IndexConfiguration.AutoIndex)
					{
						result.EnableIndexPages = false;
						result.IndexPages = true;
					}
					else
					{
						result.EnableIndexPages = true;
						result.IndexPages = default_indexpages;
					}

					val = settings["[SETTINGS]MsgImp_OptionFlags"];
					// Bits 16, 32, 256 and 512 map to attachment-left-in-message,
					// attachment-separated, auto-apply-email-fields and file distribution. For
					// example, 48 sets the first two. The raw value is also passed through as
					// MsgImpOptionFlags.
					if (int.TryParse(val, System.Globalization.NumberStyles.Integer, CultureInfo.InvariantCulture, out valueInt) && valueInt != 0)
					{
						result.MsgImpOptionFlags = valueInt;
						result.AttachmentLeaveInMessage = (valueInt & 16) == 16;
						result.AttachmentSeparated = (valueInt & 32) == 32;
						result.FileDistribution = (valueInt & 512) == 512;
						result.AutoApplyEmailFields = (valueInt & 256) == 256;
					}

					List<OPLinkType> linkTypes = new List<OPLinkType>();

					ILFCollection collection = db.GetAllLinkTypes();

					// Each repository link type produces two entries with the same ID: one from
					// source to target (downward) and one from target to source (upward). So n
					// link types give 2n entries, with each downward entry followed by its upward
					// pair.
					foreach (ILFLinkType linkType in collection)
					{
						//Go Down
						linkTypes.Add(new OPLinkType(linkType.ID, linkType.SourceName, linkType.TargetName, true));
						//Go Up
						linkTypes.Add(new OPLinkType(linkType.ID, linkType.TargetName, linkType.SourceName, false));
					}
					result.EmailLinkTypes = linkTypes.ToArray();

					val = settings["[SETTINGS]MsgImp_AttachmentLinkType"];
					if (!string.IsNullOrEmpty(val))
					{
						foreach (OPLinkType linkType in linkTypes)
						{
							// The stored link type is matched ordinally against each entry's Name,
							// and the first match in list order wins. Finding a match also turns
							// on MailItemLinkToMessage.
							if (string.Equals(val, linkType.Name))
							{
								result.EmailLinkType = linkType;
								result.MailItemLinkToMessage = true;
								break;
							}
						}
					}
					if (result.EmailLinkType == null)
					{
						// With no stored or matching link type, the first entry is used and
						// linking is turned off. If the repository has no link types at all, this
						// index throws and the catch returns an error result for the whole call.
						result.EmailLinkType = result.EmailLinkTypes[0];
						result.MailItemLinkToMessage = false;
					}

					result.EmailDefaultTemplate = settings["[SETTINGS]MsgImp_Template"];

					result.OCREngineProgId = settings["[OCR]OCREngineProgId"];
					result.OCRLanguage = settings["[OCR]Language"];
					val = settings["[OCR]Optimization"];

					if (int.TryParse(val, System.Globalization.NumberStyles.Integer, CultureInfo.InvariantCulture, out valueInt))
					{
						result.OCROptimization = valueInt;
					}

					val = settings["[OCR]ForceSingleColumn"];
					if (int.TryParse(val, System.Globalization.NumberStyles.Integer, CultureInfo.InvariantCulture, out valueInt))
					{
						// Any non-zero integer turns single-column OCR on, and 0 turns it off.
						result.OCRDecolumnize = (valueInt == 0 ? false : true);
					}

					opDebug.Result = result;
				}
				catch (Exception ex)
				{
					opDebug.Result = new ConnectionSettingsResult(ex);
				}

				return (ConnectionSettingsResult)opDebug.Result;
			}
		}

		/// <summary>
		/// Returns the raw user setting stored under key for this repository, or an error result if
		/// the lookup fails.
		/// </summary>
		[WebMethod(EnableSession = true)]
		public OPDataResult<string> GetSetting(string repositoryName, string key)
		{
			using (OPDebug opDebug = new OPDebug(repositoryName))
			{
				try
				{
					ConnectionManager connectionManager = ConnectionManager.GetConnectionManager(Session);
					LFDatabase db = connectionManager.GetRepositoryByName(repositoryName);

					Obnevio.WebAccess.Common.UserSettings.UserSettings settings = connectionManager.GetUserSettings(db);

					opDebug.Result = new OPDataResult<string>(settings[key]);
				}
				catch (Exception ex)
				{
					opDebug.Result = new OPDataResult<string>(ex);
				}
				return (OPDataResult<string>)opDebug.Result;
			}
		}

		/// <summary>
		/// Stores a single user setting and persists it with Update. Assigning alone does not save
		/// the change.
		/// </summary>
		[WebMethod(EnableSession = true)]
		public OPResult SaveSetting(string repositoryName, string key, string v)
		{
			using (OPDebug opDebug = new OPDebug(repositoryName))
			{
				try
				{
					ConnectionManager connectionManager = ConnectionManager.GetConnectionManager(Session);
					LFDatabase db = connectionManager.GetRepositoryByName(repositoryName);

					Obnevio.WebAccess.Common.UserSettings.UserSettings settings = connectionManager.GetUserSettings(db);

					settings[key] = v;
					settings.Update();

					opDebug.Result = new OPResult(true);
				}
				catch (Exception ex)
				{
					opDebug.Result = new OPResult(ex);
				}

				return opDebug.Result;
			}
		}

		/// <summary>
		/// Reads the whole electronic file of a document into memory and returns its bytes. Unlike
		/// the other calls it has no try/catch, so failures reach the client as SOAP faults.
		/// </summary>
		[WebMethod(EnableSession = true)]
		public byte[] GetDocumentContents(string repositoryName, int docId)
		{
			ConnectionManager connectionManager = ConnectionManager.GetConnectionManager(Session);
			LFDatabase db = connectionManager.GetRepositoryByName(repositoryName);

			LFDocument doc = OfficeIntegrationManager.GetDocument(db, docId);
			LFElectFile electFile = doc.ElectFile;
			LFElectFileReadStream stream = electFile.ReadStream;

			stream.Open();

			MemoryStream memoryStream = new MemoryStream();

			byte[] buffer;

			// Reads in chunks of up to 4096 bytes and stops when a read returns null or an empty
			// array. For example, a 10000-byte file arrives as 4096, 4096 and 1808 bytes.
			while ((buffer = (byte[])stream.ReadData(1024 * 4)) != null && buffer.Length > 0)
			{
				memoryStream.Write(buffer, 0, buffer.Length);
			}

			stream.Close();

			return memoryStream.ToArray();
		}

		/// <summary>
		/// Replaces a document's electronic file with the given bytes. Exceptions are not caught
		/// here.
		/// </summary>
		[WebMethod(EnableSession = true)]
		public void SetDocumentContents(string repositoryName, int docId, byte[] contents)
		{
			ConnectionManager connectionManager = ConnectionManager.GetConnectionManager(Session);
			LFDatabase db = connectionManager.GetRepositoryByName(repositoryName);

			LFDocument doc = OfficeIntegrationManager.GetDocument(db, docId);
			LFElectFile electFile = doc.ElectFile;

			LFElectFileWriteStream stream = electFile.WriteStream;
			// The stream is opened with the exact length of the contents before the single write
			// of the whole array.
			stream.Open(contents.Length);
			stream.Write(contents);
			stream.Close();
		}

		/// <summary>
		/// Creates a repository entry from the client's OPEntry description and options, and
		/// returns it wrapped in an OPEntryResult or as an error result.
		/// </summary>
		[WebMethod(EnableSession = true)]
		public OPEntryResult CreateEntry(string repositoryName, OPEntry entry, OPCreateEntryOptions options)
		{
			using (OPDebug opDebug = new OPDebug(repositoryName, entry, options))
			{
				try
				{
					ConnectionManager connectionManager = ConnectionManager.GetConnectionManager(Session);
					LFDatabase db = connectionManager.GetRepositoryByName(repositoryName);

					opDebug.Result = new OPEntryResult(OPEntry.Create(db, entry, options));
				}
				catch (Exception ex)
				{
					opDebug.Result = new OPEntryResult(ex);
				}

				return opDebug.Result as OPEntryResult;
			}
		}

		/// <summary>
		/// Loads the entry with the given ID through OPEntry.Create and returns it wrapped in an
		/// OPEntryResult, or an error result built from any exception.
		/// </summary>
		[WebMethod(EnableSession = true)]
		public OPEntryResult GetEntryById(string repositoryName, int entryId)
		{
			using (OPDebug opDebug = new OPDebug(repositoryName, entryId))
			{
				try
				{
					ConnectionManager connectionManager = ConnectionManager.GetConnectionManager(Session);
					LFDatabase db = connectionManager.GetRepositoryByName(repositoryName);

					opDebug.Result = new OPEntryResult(OPEntry.Create(db, entryId));
				}
				catch (Exception ex)
				{
					opDebug.Result = new OPEntryResult(ex);
				}

				return opDebug.Result as OPEntryResult;
			}
		}
	}
}
