namespace Obnevio.WebAccess
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Globalization;
	using System.IO;
	using System.Security;
	using System.Security.Cryptography;
	using System.Security.Permissions;
	using System.Web;
	using System.Web.Services;
	using LFSO91Lib;
	using Obnevio.WebAccess.Common;
	using Obnevio.WebAccess.Common.Scanning;
	using Obnevio.WebAccess.Resources;
	using Obnevio.WebAccessHandlers;
	using Web.Util;

	/// <summary>
	/// Scanning service is a service which is used to interface with the web
	/// access server. The scanning client makes heavy use of this service when
	/// communicating with the web access server.
	/// </summary>
	[WebService(Namespace = "http://www.obnevio.com/webservices/webaccess8/")]
	[WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
	[ToolboxItem(false)]
	public class ScanningService : WebService
	{
		#region constructors

		/// <summary>
		/// Initializes static members of the <see cref="Obnevio.WebAccess.ScanningService"/> class.
		/// </summary>
		static ScanningService()
		{
			// initialize the version that will be returned when the scanning
			// client negotiates with the web access 8 server
			try
			{
				// A failure while caching the version is ignored, so the service still loads. The
				// version reported to clients is then whatever the cache manager holds by default.
				System.Reflection.Assembly asm = System.Reflection.Assembly.GetAssembly(typeof(ScanningService));
				ScanningCacheManager.CacheVersion(string.Empty, asm);
			}
			catch
			{
			}
		}

		#endregion

		#region public methods

		/// <summary>
		/// Negotiates with the client applying the information given to the web access
		/// server as to what to do. At the end of the process a repository may or may
		/// not be opened. The repository will be opened if the user provided an existing
		/// repository name.
		/// </summary>
		/// <param name="repository">the repository name to open, or an empty string</param>
		/// <param name="properties">A container for details about how to negotiate with with scanning client.</param>
		/// <returns>a scanning result</returns>
		[WebMethod(EnableSession = true)]
		public ScanningNegotiationResult Negotiate(string repository, ScanningNegotiationProperties properties)
		{
			// Negotiation options are applied before the debug scope opens, so they already affect
			// how this call is logged.
			ScanningDebug.ProcessNegotationOptions(properties.Options);
			using (ScanningDebug debug = new ScanningDebug(repository, properties))
			{
				try
				{
					string sharingKey = properties.SharingKey;
					string user = properties.User;
					string challenge = properties.Challenge; // web access8 doesn't make us send the challenge code

					string loginUser = user;
					string passwordKey = string.Empty;
					string challengeResult = string.Empty;
					ConnectionManager manager = null;
					ScanningNegotiationResults results = 0;
					ScanningDateTimeInfo localeInfo = null;
					string serverVersion = null;

					string[] shareKeyParts;
					// A sharing key may arrive as "key|suffix". Only the part before the bar is
					// used, and only when there are exactly two parts. A key with more bars is
					// passed on unchanged.
					if (sharingKey != null && sharingKey.Contains("|"))
					{
						shareKeyParts = sharingKey.Split('|');
						if (shareKeyParts.Length == 2)
						{
							sharingKey = shareKeyParts[0];
						}
					}

					// get the server version, and proceed to validate the sharing key
					IRepositoryConfiguration repoConfig;
					using (debug.StartStopWatch("TryRetrieveRepositoryConfiguration"))
					{
						// If the repository is not configured, manager stays null. needsLogin is
						// then false, every login step is skipped, and only the version, set to
						// unknown, is reported.
						if (IConfiguration.TryRetrieveRepositoryConfiguration(repository, out repoConfig))
						{
							results |= ScanningNegotiationResults.RepositoryExists;

							// we will need the connection manager to login the user
							manager = ConnectionManager.GetConnectionManager(Session);

							// retrieve the version on the basis that the repository still exists
							serverVersion = ScanningCacheManager.GetVersion(manager, repository);
						}
						else
						{
							serverVersion = ScanningCacheManager.UnknownVersion;
						}
					}

					// a login is still needed as long as there is a connection manager and no attempt has succeeded
					bool needsLogin = manager != null;

					// try sharing the existing connection
					if (needsLogin && !string.IsNullOrEmpty(sharingKey))
					{
						using (debug.StartStopWatch("Share Connection"))
						{
							needsLogin = false;
							if (manager.ShareConnection(repository, user, sharingKey, repoConfig, false))
							{
								// remember that the connection was shared
								results |= ScanningNegotiationResults.SharingKeyAccepted;
							}
							else
							{
								needsLogin = true;
							}
						}
					}

					// if there is no successful result at this point, then we might attempt to login to the repository on current thread using autologon;
					// we will not attempt to login if the user had requested no autologon
					if (needsLogin && repoConfig.AutoLogon != null && ((properties.Options & ScanningNegotiationOptions.NoAutoLogon) != ScanningNegotiationOptions.NoAutoLogon))
					{
						using (debug.StartStopWatch("AutoLogon"))
						{
							bool compareAutoLogonUser = true;
							if ((properties.Options & ScanningNegotiationOptions.ReuseCurrentLogon) == ScanningNegotiationOptions.ReuseCurrentLogon)
							{
								// With ReuseCurrentLogon set, auto logon is used only when its
								// configured user matches the requested user, ignoring case in the
								// current culture. Without the option it is always tried.
								compareAutoLogonUser = string.Compare(repoConfig.AutoLogon.UserName, user, true, CultureInfo.CurrentCulture) == 0;
							}

							// if this is possibly a connection, then proceed to call the connection manager's autologon method
							if (compareAutoLogonUser)
							{
								needsLogin = false;
								if (manager.AutoLogon(repository, string.Empty, repoConfig, false, HttpContext.Current.Request, HttpContext.Current.Response))
								{
									results |= ScanningNegotiationResults.AutoLogon;
								}
								else
								{
									needsLogin = true;
								}
							}
						}
					}

					// Windows authentication is attempted only when the client named a user.
					if (!string.IsNullOrEmpty(user))
					{
						if (needsLogin && ((properties.Options & ScanningNegotiationOptions.NoIntegrated) != ScanningNegotiationOptions.NoIntegrated))
						{
							bool compareHttpUser = true;
							if ((properties.Options & ScanningNegotiationOptions.ReuseCurrentLogon) == ScanningNegotiationOptions.ReuseCurrentLogon && HttpContext.Current != null && HttpContext.Current.User != null)
							{
								// the next comparison will check to see if the current http user principal is the same 
								// as the user that we're going to login as
								System.Security.Principal.WindowsIdentity winIdentity = HttpContext.Current.User.Identity as System.Security.Principal.WindowsIdentity;
								if (winIdentity != null)
								{
									compareHttpUser = this.CompareUserNames(winIdentity.Name, user);
								}
							}

							// if all its well, then we should be able to login the now using the window priciples
							if (compareHttpUser)
							{
								using (debug.StartStopWatch("WindowsAuthentication"))
								{
									needsLogin = false;
									if (manager.WindowsAuthenticationLogon(repository, false, HttpContext.Current.Request, HttpContext.Current.Response))
									{
										results |= ScanningNegotiationResults.WindowsAuthentication;
									}
									else
									{
										needsLogin = true;
									}
								}
							}
						}
					}

					if (needsLogin && ((properties.Options & ScanningNegotiationOptions.ReuseCurrentLogon) == ScanningNegotiationOptions.ReuseCurrentLogon))
					{
						// if we have not yet logged in, then we attempt to login with the cached credentials
						string cachedUsername = string.Empty;
						string cachedEncryptedPassword = string.Empty;
						if (ScanningCacheManager.RetrieveCachedLogin(out cachedUsername, out cachedEncryptedPassword) && !string.IsNullOrEmpty(cachedUsername) && !string.IsNullOrEmpty(cachedEncryptedPassword))
						{
							// decrypt the password
							string cachedPassword = Decrypt(cachedEncryptedPassword);

							// we are logging in at the lowest license
							License_Type licenseType = License_Type.WebAccess;

							// retrieve the repository by its name
							Repository repo = manager.GetRepositoryByNameEx(repository);

							try
							{
								// If LoginEx throws, needsLogin stays true and the cached login is
								// cleared so that it is not retried on the next negotiation.
								// CachedLogon is still added to the results either way.
								needsLogin = !ConnectionManager.LoginEx(repo, cachedUsername, cachedPassword, licenseType, LoginOptions.ForceLogin | LoginOptions.AllowDuplicateUserSession, HttpContext.Current.Request, HttpContext.Current.Response, false);
							}
							catch (Exception ex)
							{
								ScanningDebug.LogScanningMessage(ex.Message);
								Logger.LogException(ex);
								ScanningCacheManager.ClearLoginCache();
							}

							// This flag marks that a cached login was attempted, not that it
							// succeeded. NotProvided below shows a failure.
							results |= ScanningNegotiationResults.CachedLogon;
						}
					}

					// if there is no successful result at this point, then we return the RSA public key --
					// when the "NotProvided" result is sent back, the client clears the username
					if (needsLogin)
					{
						results |= ScanningNegotiationResults.NotProvided;

						// beginning with version 8.0.1, we are using RSA keys to send the password over the wire
						if (Configuration.GetConfiguration().ScanningSettings.RsaLogin)
						{
							passwordKey = this.RetrievePublicKey();
							// InvalidPublicKey is sent together with the key so that the client
							// replaces any key it holds before it encrypts the password.
							results |= ScanningNegotiationResults.InvalidPublicKey;
						}
					}
					else if (manager != null)
					{
						// use the login name of the repository connection because the results turned into something positive
						Repository repo = manager.GetRepositoryByNameEx(repository);
						LFConnection conn = repo.Conn;
						loginUser = conn.UserName;

						if (conn.CheckPasswordExpiration())
						{
							results |= ScanningNegotiationResults.PasswordExpired;
						}

						if (!conn.get_HasFeatureRight(Feature_Right.EWebAccessScanningLite))
						{
							// When the user lacks the scanning feature right, the session is
							// disconnected and answered as if no login happened, and the public
							// key is sent so the client can try other credentials.
							results |= ScanningNegotiationResults.UserAccessRevoked | ScanningNegotiationResults.NotProvided;

							// send back the public key of the RSA key pair
							if (string.IsNullOrEmpty(passwordKey))
							{
								passwordKey = this.RetrievePublicKey();
								results |= ScanningNegotiationResults.InvalidPublicKey;
							}

							// clear the manger completely if the repository does not allow WebAccess Scanning Lite
							manager.DisconnectAll();
						}
						else
						{
							ScanningPerformance.NotifyScanningLogin();
							localeInfo = GetLocaleInfo(conn);
						}
					}

					if ((properties.Options & ScanningNegotiationOptions.CacheScanEntry) == ScanningNegotiationOptions.CacheScanEntry)
					{
						ScanningCacheManager.CachedScanEntry = properties.CachedScanEntry;
					}

					// construct the result
					ScanningNegotiationResult scanningResult = new ScanningNegotiationResult(ScanningCacheManager.WebAccessVersion, serverVersion, loginUser, challengeResult, passwordKey, results);
					scanningResult.ServerLocale = localeInfo;

					debug.Result = scanningResult;
					if ((results & ScanningNegotiationResults.UserAccessRevoked) == ScanningNegotiationResults.UserAccessRevoked)
					{
						// UserAccessRevoked also makes the client disconnect, through the
						// Disconnect flag on the result.
						debug.Result.Flags |= ScanningResultFlags.Disconnect;
					}
				}
				catch (Exception ex)
				{
					// Every failure is returned inside the result rather than thrown, so the SOAP
					// client always receives a negotiation result object.
					debug.Result = new ScanningNegotiationResult(ex);
				}

				((ScanningNegotiationResult)debug.Result).Timestamp = DateTime.UtcNow;

				return debug.Result as ScanningNegotiationResult;
			}
		}

		/// <summary>
		/// Login the user to a rpository.
		/// </summary>
		/// <param name="repositoryName">
		/// the name of the repository
		/// </param>
		/// <param name="userName">
		/// the user name to login as
		/// </param>
		/// <param name="password">
		/// the password for the specified user
		/// </param>
		/// <returns>
		/// an encapsulated <seealso cref="ScanningDataResult{T}"/>
		/// </returns>
		[WebMethod(EnableSession = true)]
		public ScanningDataResult<string> Login(string repositoryName, string userName, string password)
		{
			using (ScanningDebug debug = new ScanningDebug(repositoryName, userName, ScanningDebug.FormatSensitive(password)))
			{
				try
				{
					// retrieve the current connection manager
					ConnectionManager manager = ConnectionManager.GetConnectionManager(Session);
					Repository repo = manager.GetRepositoryByNameEx(repositoryName, false);

					License_Type licenseType = License_Type.WebAccess;
					// The password is kept as sent, still encrypted when RSA login is on, because
					// that is the form stored in the login cache below.
					string password64 = password;

					// The password is decrypted only when both user and password are given. An
					// empty password is passed through unchanged.
					if (!string.IsNullOrEmpty(userName) && !string.IsNullOrEmpty(password))
					{
						password = Decrypt(password);
					}

					// after negotiation the username will be provided and the password might be provided
					using (debug.StartStopWatch("Lfso login"))
					{
						// The return value of LoginEx is ignored. The connection is read back
						// afterwards and a failed login is seen as an exception there.
						ConnectionManager.LoginEx(repo, userName, password, licenseType, LoginOptions.ForceLogin | LoginOptions.AllowDuplicateUserSession, HttpContext.Current.Request, HttpContext.Current.Response, false);
					}

					// or retrieved any other way the user is going to be put in this invocation
					repo = manager.GetRepositoryByNameEx(repositoryName, false);
					LFConnection conn = repo.Conn;
					var result = new ScanningDataResult<string>(conn.UserName);

					if (conn.CheckPasswordExpiration())
					{
						// This assignment replaces any earlier flags. The Disconnect flag below is
						// combined with it, so both can be set.
						result.Flags = ScanningResultFlags.Cleanup;
					}

					if (!conn.get_HasFeatureRight(Feature_Right.EWebAccessScanningLite))
					{
						result.Flags |= ScanningResultFlags.Disconnect;

						// clear the manger completely if the repository does not allow WebAccess Scanning Lite
						manager.DisconnectAll();
					}
					else
					{
						// since a successful login might not have picked up the current client's user
						// information, we will save it in cache for now
						ScanningCacheManager.CacheLogin(userName, password64);
						ScanningPerformance.NotifyScanningLogin();
					}

					debug.Result = result;
					return result;
				}
				catch (Exception e)
				{
					var result = new ScanningDataResult<string>(e);
					// A failed login is marked Custom so that the client can handle it differently
					// from other errors.
					result.Flags = ScanningResultFlags.Custom;

					debug.Result = result;
					return result;
				}
			}
		}

		/// <summary>
		/// Performs the web method <c>ChangePassword</c>.
		/// </summary>
		/// <param name="repositoryName">repository name</param>
		/// <param name="userName">user to login as</param>
		/// <param name="oldPassword">old password for the specified user</param>
		/// <param name="newPassword">new password for the specified user</param>
		/// <returns>the result of the web method invocation</returns>
		[WebMethod(EnableSession = true)]
		public ScanningResult ChangePassword(string repositoryName, string userName, string oldPassword, string newPassword)
		{
			return ScanningResult.Default;
		}

		/// <summary>
		/// Performs the web method <c>Logout</c>.
		/// </summary>
		/// <param name="repositoryName">repository name</param>
		/// <returns>the result of the web method invocation</returns>
		[WebMethod(EnableSession = true)]
		public ScanningResult Logout(string repositoryName)
		{
			using (ScanningDebug debug = new ScanningDebug(repositoryName))
			{
				try
				{
					// The cached document is dropped before the disconnect, so no call after
					// logout uses a document from the closed connection.
					ScanningCacheManager.CachedDocument = null;

					ConnectionManager manager = ConnectionManager.GetConnectionManager(Session);

					manager.DisconnectAll();

					// send a scan disconnect message to the client
					LongPollMessageQueue.GetLongPollQueue(HttpContext.Current).SendMessage(new LongPollMessage()
					{
						Key = "ScanMessage",
						Message = "ScanDisconnect"
					});

					ScanningPerformance.NotifyScanningLogout();

					return ScanningResult.Default;
				}
				catch (Exception e)
				{
					debug.Result = new ScanningResult(e);
					return debug.Result;
				}
			}
		}

		/// <summary>
		/// Set the scan document for the negotiated session.
		/// </summary>
		/// <param name="repositoryName">
		/// the repository name
		/// </param>
		/// <param name="entryId">
		/// the entry id to set as the scanning document
		/// </param>
		/// <returns>
		/// an encapsulated <seealso cref="ScanningResult"/>
		/// </returns>
		[WebMethod(EnableSession = true)]
		public ScanningResult SetScanDocument(string repositoryName, int entryId)
		{
			using (ScanningDebug debug = new ScanningDebug(repositoryName, entryId))
			{
				try
				{
					ConnectionManager manager = ConnectionManager.GetConnectionManager(Session);

					LFSO91Lib.LFDatabase repo = manager.GetRepositoryByName(repositoryName);
					ScanningCacheManager.CacheDocument(repo, entryId);

					return ScanningResult.Default;
				}
				catch (Exception e)
				{
					debug.Result = new ScanningResult(e);
					return debug.Result;
				}
			}
		}
		/// <summary>
		/// Clears the scan document.
		/// This method is similar to ClearScanDocument but doesn't require a
		/// database connection.
		/// The other method is kept for backward compatability
		/// </summary>
		/// <param name="entryId">the entry id to clear</param>
		[WebMethod(EnableSession = true)]
		public void ClearScanDocument2(int entryId)
		{
			using (ScanningDebug debug = new ScanningDebug(entryId))
			{
				try
				{
					ScanningCacheManager.ClearCachedDocument(Session, entryId);
				}
				catch (Exception e)
				{
					debug.Result = new ScanningResult(e);
				}
			}
		}

		/// <summary>
		/// Clear the scan document for the negotiated session.
		/// </summary>
		/// <returns>
		/// an encapsulated <seealso cref="ScanningResult"/>
		/// </returns>
		[WebMethod(EnableSession = true)]
		public ScanningResult ClearScanDocument()
		{
			using (ScanningDebug debug = new ScanningDebug())
			{
				try
				{
					ScanningCacheManager.ClearCachedDocument();
					return ScanningResult.Default;
				}
				catch (Exception e)
				{
					debug.Result = new ScanningResult(e);
					return debug.Result;
				}
			}
		}

		/// <summary>
		/// Get a list of all tags in the specified repository.
		/// </summary>
		/// <param name="repositoryName">
		/// the name of the repository
		/// </param>
		/// <returns>
		/// an encapsulated array of <seealso cref="ScanningTag"/> objects
		/// </returns>
		[WebMethod(EnableSession = true)]
		public ScanningDataResult<ScanningTag[]> RetrieveAllTags(string repositoryName)
		{
			using (ScanningDebug debug = new ScanningDebug(repositoryName))
			{
				try
				{
					ConnectionManager manager = ConnectionManager.GetConnectionManager(Session);

					Repository repo = manager.GetRepositoryByNameEx(repositoryName);
					debug.Result = new ScanningDataResult<ScanningTag[]>(ScanningTag.CreateTagCollection(repo).ToArray());
				}
				catch (Exception e)
				{
					debug.Result = new ScanningDataResult<ScanningTag[]>(e);
				}

				return debug.Result as ScanningDataResult<ScanningTag[]>;
			}
		}

		/// <summary>
		/// Retrieve all of the templates in the repository. This method does not
		/// retrieve the entire template definition for each item retrieved.
		/// To retrieve a full template definition of a given template use the
		///  <see cref="RetrieveFullTemplate"/> web method.
		/// </summary>
		/// <param name="repositoryName">
		/// the name of the repository
		/// </param>
		/// <returns>
		/// an encapsulated array of <seealso cref="ScanningTemplate"/> objects
		/// </returns>
		[WebMethod(EnableSession = true)]
		public ScanningDataResult<ScanningTemplate[]> RetrieveAllTemplates(string repositoryName)
		{
			using (ScanningDebug debug = new ScanningDebug(repositoryName))
			{
				try
				{
					ConnectionManager manager = ConnectionManager.GetConnectionManager(Session);
					LFSO91Lib.LFDatabase repo = manager.GetRepositoryByName(repositoryName);
					debug.Result = new ScanningDataResult<ScanningTemplate[]>(ScanningTemplate.CreateTemplateCollection(repo).ToArray());
				}
				catch (Exception e)
				{
					debug.Result = new ScanningDataResult<ScanningTemplate[]>(e);
				}

				return debug.Result as ScanningDataResult<ScanningTemplate[]>;
			}
		}

		/// <summary>
		/// Retrieve the full template definition for the specified template.
		/// </summary>
		/// <param name="repositoryName">
		/// the name of the repository
		/// </param>
		/// <param name="templateName">
		/// the name of the tempalte to get the defintion for
		/// </param>
		/// <returns>
		/// an encapsulated <seealso cref="ScanningTemplate"/> object
		/// </returns>
		[WebMethod(EnableSession = true)]
		public ScanningDataResult<ScanningTemplate> RetrieveFullTemplate(string repositoryName, string templateName)
		{
			using (ScanningDebug debug = new ScanningDebug(repositoryName, templateName))
			{
				try
				{
					ConnectionManager manager = ConnectionManager.GetConnectionManager(Session);
					LFSO91Lib.LFDatabase repo = manager.GetRepositoryByName(repositoryName);
					debug.Result = new ScanningDataResult<ScanningTemplate>(ScanningTemplate.RetrieveFullTemplate(repo, templateName));
				}
				catch (Exception e)
				{
					debug.Result = new ScanningDataResult<ScanningTemplate>(e);
				}

				return debug.Result as ScanningDataResult<ScanningTemplate>;
			}
		}

		/// <summary>
		/// Retrieve a list of trustee attributes the current user is allowed to
		/// retrieve from the given repository.
		/// </summary>
		/// <param name="repositoryName">
		/// the name of the repository
		/// </param>
		/// <param name="trustee">
		/// the trustee to lookup
		/// </param>
		/// <param name="filters">
		/// a collection of name filters
		/// </param>
		/// <returns>
		/// an encapsulated array of <seealso cref="ScanningTrusteeAttribute"/> objects
		/// </returns>
		[WebMethod(EnableSession = true)]
		public ScanningDataResult<ScanningTrusteeAttribute[]> RetrieveTrusteeAttributes(string repositoryName, string trustee, string[] filters)
		{
			using (ScanningDebug debug = new ScanningDebug(repositoryName, trustee, filters))
			{
				try
				{
					ConnectionManager manager = ConnectionManager.GetConnectionManager(Session);
					LFSO91Lib.LFDatabase repo = manager.GetRepositoryByName(repositoryName);
					ScanningTrusteeAttributeCollection attributes = ScanningTrusteeAttributeCollection.Create(repo, trustee, filters);
					debug.Result = new ScanningDataResult<ScanningTrusteeAttribute[]>(attributes.FormatForTransport(ScanningTransportOptions.Default).ToArray());
				}
				catch (Exception e)
				{
					debug.Result = new ScanningDataResult<ScanningTrusteeAttribute[]>(e);
				}

				return debug.Result as ScanningDataResult<ScanningTrusteeAttribute[]>;
			}
		}

		/// <summary>
		/// Performs the web method <c>RetrieveTrusteeGroups</c>.
		/// </summary>
		/// <param name="repositoryName">
		/// repository name
		/// </param>
		/// <param name="trusteeName">
		/// trustee name
		/// </param>
		/// <returns>
		/// A list of groups.
		/// </returns>
		[WebMethod(EnableSession = true)]
		public ScanningDataResult<List<string>> RetrieveTrusteeGroups(string repositoryName, string trusteeName)
		{
			using (ScanningDebug debug = new ScanningDebug(repositoryName, trusteeName))
			{
				try
				{
					ConnectionManager manager = ConnectionManager.GetConnectionManager(Session);
					LFSO91Lib.LFDatabase repo = manager.GetRepositoryByName(repositoryName);
					ILFSecurableTrustee trustee = null;

					if (ScanningTrusteeAttributeCollection.MightBeDomainAccount(trusteeName))
					{
						try
						{
							using (debug.StartStopWatch("lfso_LookupDomainAccount"))
							{
								trustee = (ILFSecurableTrustee)repo.LookupDomainAccount(trusteeName);
							}
						}
						catch (Exception ex)
						{
							ScanningDebug.LogScanningMessage(ex.Message);
							trustee = null;
						}
					}

					if (trustee == null)
					{
						using (debug.StartStopWatch("lfso_GetTrusteeByName"))
						{
							trustee = (ILFSecurableTrustee)repo.GetTrusteeByName(trusteeName);
						}
					}

					ILFGroupNameCollection groupNames = trustee.GetGroupNames();
					var values = new List<string>();
					// The COM collection is indexed from 1.
					for (int i = 1; i <= groupNames.Count; i++)
					{
						values.Add(groupNames[i]);
					}

					// The group names and the trustee are released only on success. An exception
					// leaves them to the runtime.
					System.Runtime.InteropServices.Marshal.ReleaseComObject((object)groupNames);
					System.Runtime.InteropServices.Marshal.ReleaseComObject((object)trustee);

					debug.Result = new ScanningDataResult<List<string>>(values);
				}
				catch (Exception ex)
				{
					debug.Result = new ScanningDataResult<List<string>>(ex);
				}

				return debug.Result as ScanningDataResult<List<string>>;
			}
		}

		/// <summary>
		/// Retrieve all of the volumes in the repository which the current user has
		/// the right to place entries.
		/// </summary>
		/// <param name="repositoryName">
		/// the name of the repository
		/// </param>
		/// <returns>
		/// an encapsulated array of <seealso cref="ScanningVolume"/> objects
		/// </returns>
		[WebMethod(EnableSession = true)]
		public ScanningDataResult<ScanningVolume[]> RetrieveWriteableVolumes(string repositoryName)
		{
			using (ScanningDebug debug = new ScanningDebug(repositoryName))
			{
				try
				{
					ConnectionManager manager = ConnectionManager.GetConnectionManager(Session);
					Repository repo = manager.GetRepositoryByNameEx(repositoryName);
					debug.Result = new ScanningDataResult<ScanningVolume[]>(ScanningVolume.CreateVolumeCollection(repo).ToArray());
				}
				catch (Exception e)
				{
					debug.Result = new ScanningDataResult<ScanningVolume[]>(e);
				}

				return debug.Result as ScanningDataResult<ScanningVolume[]>;
			}
		}

		/// <summary>
		/// Update an entry by its id.
		/// </summary>
		/// <param name="repositoryName">
		/// the name of the repository
		/// </param>
		/// <param name="entryId">
		/// the id of the entry to update
		/// </param>
		/// <param name="options">
		/// the data to update about the entry upon creation
		/// </param>
		/// <returns>
		/// an encapsulated <seealso cref="ScanningEntry"/> object
		/// </returns>
		[WebMethod(EnableSession = true)]
		public ScanningDataResult<ScanningEntry> UpdateEntryById(string repositoryName, int entryId, ScanningEntryUpdateOptions options)
		{
			using (ScanningDebug debug = new ScanningDebug(repositoryName, entryId, options))
			{
				try
				{
					ConnectionManager manager = ConnectionManager.GetConnectionManager(Session);
					LFSO91Lib.LFDatabase repo = manager.GetRepositoryByName(repositoryName);
					debug.Result = new ScanningDataResult<ScanningEntry>(ScanningEntry.Create(repo, entryId, options));
				}
				catch (Exception e)
				{
					debug.Result = new ScanningDataResult<ScanningEntry>(e);
				}

				return debug.Result as ScanningDataResult<ScanningEntry>;
			}
		}

		/// <summary>
		/// Update an entry by its path.
		/// </summary>
		/// <param name="repositoryName">
		/// the name of the repository
		/// </param>
		/// <param name="entryPath">
		/// the path of the entry to update
		/// </param>
		/// <param name="options">
		/// the options to use when constructing the entry
		/// </param>
		/// <returns>
		/// an encapsulated <seealso cref="ScanningEntry"/> object
		/// </returns>
		[WebMethod(EnableSession = true)]
		public ScanningDataResult<ScanningEntry> UpdateEntryByPath(string repositoryName, string entryPath, ScanningEntryUpdateOptions options)
		{
			using (ScanningDebug debug = new ScanningDebug(repositoryName, entryPath, options))
			{
				try
				{
					ConnectionManager manager = ConnectionManager.GetConnectionManager(Session);
					LFSO91Lib.LFDatabase repo = manager.GetRepositoryByName(repositoryName);
					debug.Result = new ScanningDataResult<ScanningEntry>(ScanningEntry.Create(repo, entryPath, options));
				}
				catch (Exception e)
				{
					debug.Result = new ScanningDataResult<ScanningEntry>(e);
				}

				return debug.Result as ScanningDataResult<ScanningEntry>;
			}
		}

		/// <summary>
		/// Update a trustee's attributes against the repository.
		/// </summary>
		/// <param name="repositoryName">
		/// the name of the repository
		/// </param>
		/// <param name="trusteeName">
		/// the trustee whos attributes are being updated
		/// </param>
		/// <param name="attributes">
		/// the attributes to update
		/// </param>
		/// <returns>
		/// an encapsulated <seealso cref="ScanningResult"/> object
		/// </returns>
		[WebMethod(EnableSession = true)]
		public ScanningResult UpdateTrusteeAttributes(string repositoryName, string trusteeName, ScanningTrusteeAttribute[] attributes)
		{
			using (ScanningDebug debug = new ScanningDebug(repositoryName, trusteeName, attributes))
			{
				try
				{
					if (attributes == null)
					{
						return ScanningResult.Default;
					}

					ConnectionManager manager = ConnectionManager.GetConnectionManager(Session);
					LFSO91Lib.LFDatabase repo = manager.GetRepositoryByName(repositoryName);
					ScanningTrusteeAttributeCollection.UpdateRepository(repo, trusteeName, attributes);
					debug.Result = ScanningResult.Default;
				}
				catch (Exception e)
				{
					debug.Result = new ScanningResult(e);
				}

				return debug.Result;
			}
		}

		/// <summary>
		/// Performs the web method <c>UpdateTemplate</c>.
		/// </summary>
		/// <param name="repositoryName">
		/// repository name
		/// </param>
		/// <param name="templateName">
		/// template name
		/// </param>
		/// <param name="templateId">
		/// template ID
		/// </param>
		/// <returns>
		/// the result of the web method invocation
		/// </returns>
		[WebMethod(EnableSession = true)]
		public ScanningDataResult<ScanningTemplate> UpdateTemplate(string repositoryName, string templateName, int templateId)
		{
			using (ScanningDebug debug = new ScanningDebug(repositoryName, templateName, templateId))
			{
				try
				{
					ConnectionManager manager = ConnectionManager.GetConnectionManager(Session);
					LFSO91Lib.LFDatabase repo = manager.GetRepositoryByName(repositoryName);
					ScanningTemplate result = ScanningTemplate.CreateTemplateDef(repo, templateName, templateId);
					debug.Result = new ScanningDataResult<ScanningTemplate>(result);
				}
				catch (Exception ex)
				{
					debug.Result = new ScanningDataResult<ScanningTemplate>(ex);
				}

				return debug.Result as ScanningDataResult<ScanningTemplate>;
			}
		}

		/// <summary>
		/// Update a volume by its id.
		/// </summary>
		/// <param name="repositoryName">
		/// repository name
		/// </param>
		/// <param name="volumeName">
		/// the name of the volume
		/// </param>
		/// <param name="volumeId">
		/// the id of the volume to update
		/// </param>
		/// <returns>
		/// the result of the web method invocation
		/// </returns>
		[WebMethod(EnableSession = true)]
		public ScanningDataResult<ScanningVolume> UpdateVolume(string repositoryName, string volumeName, int volumeId)
		{
			using (ScanningDebug debug = new ScanningDebug(volumeName, volumeId))
			{
				try
				{
					ConnectionManager manager = ConnectionManager.GetConnectionManager(Session);
					LFSO91Lib.LFDatabase repo = manager.GetRepositoryByName(repositoryName);
					ScanningVolume result = ScanningVolume.CreateVolume(repo, volumeName, volumeId);
					debug.Result = new ScanningDataResult<ScanningVolume>(result);
				}
				catch (Exception ex)
				{
					debug.Result = new ScanningDataResult<ScanningVolume>(ex);
				}

				return debug.Result as ScanningDataResult<ScanningVolume>;
			}
		}

		/// <summary>
		/// Get the current date with repository settings for the given
		/// repository name.
		/// </summary>
		/// <param name="repositoryName">Name of the repository to get settings from</param>
		/// <returns>the locale, time zone and calendar of the repository connection</returns>
		[WebMethod(EnableSession = true)]
		public ScanningDataResult<ScanningDateTimeInfo> GetDateTimeInfo(string repositoryName)
		{
			using (ScanningDebug debug = new ScanningDebug())
			{
				try
				{
					ConnectionManager manager = ConnectionManager.GetConnectionManager(Session);
					Repository repo = manager.GetRepositoryByNameEx(repositoryName);

					LFConnection conn = repo.Conn;
					ScanningDateTimeInfo result = GetLocaleInfo(conn);

					debug.Result = new ScanningDataResult<ScanningDateTimeInfo>(result);
				}
				catch (Exception ex)
				{
					debug.Result = new ScanningDataResult<ScanningDateTimeInfo>(ex);
				}

				return debug.Result as ScanningDataResult<ScanningDateTimeInfo>;
			}
		}

		/// <summary>
		/// Create a document on the server.
		/// </summary>
		/// <param name="repositoryName">
		/// the name of the repository
		/// </param>
		/// <param name="entry">
		/// the entry to upload
		/// </param>
		/// <param name="options">
		/// the options to modify how the document gets created
		/// </param>
		/// <returns>
		/// an encapsulated <seealso cref="ScanningEntry"/> object
		/// </returns>
		[WebMethod(EnableSession = true)]
		public ScanningCreateDocumentResults CreateDocument(string repositoryName, ScanningEntry entry, ScanningCreateDocumentOptions options)
		{
			using (ScanningDebug debug = new ScanningDebug(repositoryName, entry, options))
			{
				try
				{
					ConnectionManager manager = ConnectionManager.GetConnectionManager(Session);
					LFSO91Lib.LFDatabase repo = manager.GetRepositoryByName(repositoryName);

					// notify the performance observer
					ScanningPerformance.NotifyDocumentCreated();

					debug.Result = new ScanningCreateDocumentResults(ScanningEntry.Create(repo, entry, entry.Parent, options));

					// send a message to the client that the view is updated
					LongPollMessageQueue.GetLongPollQueue(HttpContext.Current).SendMessage(new LongPollMessage()
					{
						Key = "ScanMessage",
						Message = "ContentsModified"
					});
				}
				catch (Exception e)
				{
					debug.Result = new ScanningCreateDocumentResults(e);
				}

				return debug.Result as ScanningCreateDocumentResults;
			}
		}

		/// <summary>
		/// Update the document's metadata for the negotiated session.
		/// </summary>
		/// <param name="repositoryName">
		/// the name of the repository
		/// </param>
		/// <param name="entry">
		/// the entry to update
		/// </param>
		/// <param name="options">
		/// the options to apply to the update of the metadata for the scanned document
		/// </param>
		/// <returns>
		/// an encapsulated <seealso cref="ScanningResult"/>
		/// </returns>
		[WebMethod(EnableSession = true)]
		public ScanningResult UpdateDocumentMetadata(string repositoryName, ScanningEntry entry, ScanningUpdateMetadataOptions options)
		{
			using (ScanningDebug debug = new ScanningDebug(repositoryName, entry, options))
			{
				try
				{
					ConnectionManager manager = ConnectionManager.GetConnectionManager(Session);
					LFSO91Lib.LFDatabase repo = manager.GetRepositoryByName(repositoryName);

					LFSO91Lib.LFDocument doc = null;
					ILFFieldData fieldData = null;
					LFTagData tagData = null;

					// AssignTemplate needs the field data as well, so either option loads it.
					bool updateFieldData = ((options & ScanningUpdateMetadataOptions.UpdateFields) == ScanningUpdateMetadataOptions.UpdateFields) ||
						((options & ScanningUpdateMetadataOptions.AssignTemplate) == ScanningUpdateMetadataOptions.AssignTemplate);
					bool updateTagData = (options & ScanningUpdateMetadataOptions.UpdateTags) == ScanningUpdateMetadataOptions.UpdateTags;

					bool freeResources = true;
					bool changedMetadata = false;

					bool isNewCheckIn = (options & ScanningUpdateMetadataOptions.NewCheckIn) == ScanningUpdateMetadataOptions.NewCheckIn;

					try
					{
						LFSO91Lib.LFDocument cachedDocument = ScanningCacheManager.CachedDocument;
						if (cachedDocument == null)
						{
							// A CachedScanEntry of -1 means no entry has been set for scanning.
							int cachedEntryId = ScanningCacheManager.CachedScanEntry;
							if (cachedEntryId != -1)
							{
								// The scan entry cached during negotiation is loaded once and then
								// kept as the cached document for later calls.
								cachedDocument = (LFDocument)repo.GetEntryByID(cachedEntryId);
								ScanningCacheManager.CachedDocument = cachedDocument;
							}
						}

						// The cached document is reused only when it is the same entry. Otherwise
						// the requested entry is loaded and replaces the cached one.
						if (cachedDocument != null && cachedDocument.ID == entry.Id)
						{
							freeResources = false;
							doc = cachedDocument;
						}
						else
						{
							doc = (LFSO91Lib.LFDocument)repo.GetEntryByID(entry.Id);
							// freeResources is false on both paths, so the document always stays
							// in the session cache and is never disposed in the finally block.
							freeResources = false;
							ScanningCacheManager.CachedDocument = doc;
						}

						if (updateFieldData)
						{
							using (debug.StartStopWatch("lfso_document_fielddata"))
							{
								fieldData = doc.FieldData;
							}
						}

						if (updateTagData)
						{
							using (debug.StartStopWatch("lfso_document_tagdata"))
							{
								tagData = doc.TagData;
							}
						}

						if ((options & ScanningUpdateMetadataOptions.AssignTemplate) == ScanningUpdateMetadataOptions.AssignTemplate)
						{
							using (debug.StartStopWatch("AssignTemplate"))
							{
								changedMetadata = ScanningTemplate.AssignTemplate(repo, fieldData, entry.Template);
							}
						}

						if ((options & ScanningUpdateMetadataOptions.UpdateFields) == ScanningUpdateMetadataOptions.UpdateFields)
						{
							using (debug.StartStopWatch("AssignFields"))
							{
								// For a new check-in, the last argument is false.
								changedMetadata |= ScanningFieldValue.AssignFields(repo, fieldData, entry.Fields, !isNewCheckIn);
							}
						}

						if ((options & ScanningUpdateMetadataOptions.UpdateTags) == ScanningUpdateMetadataOptions.UpdateTags)
						{
							using (debug.StartStopWatch("AssignTags"))
							{
								changedMetadata |= ScanningTagValue.AssignTags(repo, tagData, entry.Tags);
							}
						}

						if (isNewCheckIn && doc.VersionControlInfo != null && doc.VersionControlInfo.IsVersionControlled)
						{
							// A versioned document gets the standard versioning comment on each
							// new check-in, saved with its own Update.
							doc.Comment = StringTable.GetString("VERSIONING_COMMENT");
							doc.Update();
						}
					}
					finally
					{
						// Tag and field data are saved only when some assignment reported a
						// change. They are saved in the finally block, so changes made before an
						// exception are still written.
						if (changedMetadata && (tagData != null))
						{
							using (debug.StartStopWatch("tagData.Update"))
							{
								tagData.Update();
							}

							System.Runtime.InteropServices.Marshal.ReleaseComObject((object)tagData);
						}

						if (changedMetadata && (fieldData != null))
						{
							using (debug.StartStopWatch("fieldData.Update"))
							{
								fieldData.Update();
							}

							System.Runtime.InteropServices.Marshal.ReleaseComObject((object)fieldData);
						}

						if ((doc != null) && freeResources)
						{
							doc.Dispose();
							System.Runtime.InteropServices.Marshal.ReleaseComObject((object)doc);
						}
					}
				}
				catch (Exception e)
				{
					debug.Result = new ScanningResult(e);
				}

				// send a message to the client that the view is updated
				LongPollMessageQueue.GetLongPollQueue(HttpContext.Current).SendMessage(new LongPollMessage()
				{
					Key = "ScanMessage",
					Message = "ContentsModified"
				});

				return debug.Result;
			}
		}

		/// <summary>
		/// Get a listing of entries we can view in this entry.
		/// </summary>
		/// <param name="repositoryName">
		/// the name of the repository
		/// </param>
		/// <param name="entryId">
		/// the id of the entry to list
		/// </param>
		/// <returns>
		/// an encapsulated <seealso cref="ScanningEntryListingResult"/> object
		/// </returns>
		[WebMethod(EnableSession = true)]
		public ScanningEntryListingResult RetrieveEntryListing(string repositoryName, int entryId)
		{
			using (ScanningDebug debug = new ScanningDebug(repositoryName, entryId))
			{
				try
				{
					ConnectionManager manager = ConnectionManager.GetConnectionManager(Session);
					LFSO91Lib.LFDatabase repo = manager.GetRepositoryByName(repositoryName);
					debug.Result = new ScanningEntryListingResult(ScanningEntryListing.Create(repo, entryId).ToArray());
				}
				catch (Exception e)
				{
					debug.Result = new ScanningEntryListingResult(e);
				}

				return debug.Result as ScanningEntryListingResult;
			}
		}

		/// <summary>
		/// Retrieve the current document signing manifest. The document manifest
		/// contains the audit trail for the entry and the information this entry
		/// will need to be signed.
		/// </summary>
		/// <param name="repositoryName">
		/// the name of the repository
		/// </param>
		/// <returns>
		/// an encapsulated document manifest serialized as a string
		/// </returns>
		[WebMethod(EnableSession = true)]
		public ScanningDataResult<string> GetDocumentManifest(string repositoryName)
		{
			using (ScanningDebug debug = new ScanningDebug(repositoryName))
			{
				try
				{
					LFSO91Lib.LFDocument doc = ScanningCacheManager.CachedDocument;
					int entryId = -1;

					if (doc == null)
					{
						entryId = ScanningCacheManager.CachedScanEntry;
					}
					else
					{
						entryId = doc.ID;
					}

					// -1 means neither a cached document nor a cached scan entry exists, so there
					// is nothing to sign.
					if (entryId == -1)
					{
						throw new System.ArgumentNullException("entryId");
					}

					SigningService service = new SigningService();

					// currently the scanning client will attempt to sign the latest version of the document
					// we must assert if this is still true during the client's sign step
					string manifest = service.GetManifestByIdVersion(repositoryName, entryId, -1);
					debug.Result = new ScanningDataResult<string>(manifest);
				}
				catch (Exception ex)
				{
					debug.Result = new ScanningDataResult<string>(ex);
				}

				return debug.Result as ScanningDataResult<string>;
			}
		}

		/// <summary>
		/// Sign the paginated items of the scan document.
		/// </summary>
		/// <param name="repositoryName">
		///  the name of the repository
		/// </param>
		/// <param name="properties">These properties will be used by SigningService.SignDocManifest.</param>
		/// <returns>
		/// an encapsulated <seealso cref="ScanningResult"/> object
		/// </returns>
		[WebMethod(EnableSession = true)]
		public ScanningResult SignDocument(string repositoryName, ScanningSignatureProperties properties)
		{
			using (ScanningDebug debug = new ScanningDebug(repositoryName, properties))
			{
				SigningService service = new SigningService();
				try
				{
					byte[] certificateData = properties.CertificateData;
					byte[] signatureData = properties.SignatureData;
					byte[] signatureImage = properties.SignatureImage;

					// The entry to sign is chosen the same way as in GetDocumentManifest: the
					// cached document first, then the cached scan entry.
					LFSO91Lib.LFDocument doc = ScanningCacheManager.CachedDocument;
					int entryId = (doc == null) ? ScanningCacheManager.CachedScanEntry : doc.ID;
					if (entryId == -1)
					{
						throw new System.ArgumentNullException("entryId");
					}

					// Certificate and signature data must not be null, because
					// Convert.ToBase64String throws on null. Only the signature image may be null,
					// and is then sent as an empty string.
					service.SignDocManifestByIdVersion(repositoryName, entryId, -1, Convert.ToBase64String(certificateData), Convert.ToBase64String(signatureData), properties.Comment, (signatureImage == null) ? string.Empty : Convert.ToBase64String(signatureImage), properties.ImageMIMEType, false, string.Empty);
					return ScanningResult.Default;
				}
				catch (Exception e)
				{
					return new ScanningResult(e);
				}
			}
		}

		/// <summary>
		/// Send one or more file streams for a given page of the scan document,
		/// and then import as much data as possible.
		/// </summary>
		/// <param name="repositoryName">
		/// the name of the repository
		/// </param>
		/// <param name="pageNumber">
		/// the page to import the files to
		/// </param>
		/// <param name="imageFile">
		/// the image data file
		/// </param>
		/// <param name="textFile">
		/// the text data file
		/// </param>
		/// <param name="locationFile">
		/// the location data file
		/// </param>
		/// <returns>
		/// an encapsulated <seealso cref="ScanningImportPageResult"/> object
		/// </returns>
		[WebMethod(EnableSession = true)]
		public ScanningImportPageResult ImportPage(string repositoryName, int pageNumber, ScanningFileImportData imageFile, ScanningFileImportData textFile, ScanningFileImportData locationFile)
		{
			using (ScanningDebug debug = new ScanningDebug(repositoryName, pageNumber, imageFile, textFile, locationFile))
			{
				bool imageSuccess = false;
				bool textSuccess = false;
				bool locationSuccess = false;

				LFSO91Lib.LFDocument document = null;
				LFSO91Lib.LFDocumentPages pages = null;
				LFSO91Lib.LFPage page = null;

				// keep track of how many tokens (files) we're uploading for the first time
				int importCount = 0;

				// keep track of how many times we're importing a page
				int notifyPageImport = 0;

				try
				{
					ConnectionManager manager = ConnectionManager.GetConnectionManager(Session);
					LFSO91Lib.LFDatabase repo = manager.GetRepositoryByName(repositoryName);

					bool importPage = true;
					UploadManager files = UploadManager.Instance;

					// write out the new data to the files
					using (debug.StartStopWatch("write files"))
					{
						if (imageFile != null && imageFile.Length > 0)
						{
							bool isFirstImport = false;
							if (string.IsNullOrEmpty(imageFile.Token))
							{
								importCount++;
								isFirstImport = true;
							}

							// it should be an error to send a file in and have a token which is not expired
							if (isFirstImport || ScanningCacheManager.ImportPageCache.Contains(imageFile.Token))
							{
								// A chunk is written only for a first upload (empty token) or for
								// a token still held in the import page cache. A chunk carrying a
								// token that has already finished is not written, but the token is
								// still returned to the client.
								imageFile.Token = files.WriteFile(imageFile.Token, imageFile.Data, imageFile.Length);
							}

							if (imageFile.MoreData)
							{
								if (isFirstImport)
								{
									// Only the first chunk of a multi-chunk file registers its
									// token. Later chunks find it through Contains, and the last
									// chunk (MoreData false) removes it so that no more data can
									// be appended.
									ScanningCacheManager.ImportPageCache.Add(imageFile.Token);
								}

								// While any of the three files still expects more data, nothing is
								// imported into the document. The client resends with the returned
								// tokens until every file reports MoreData false.
								importPage = false;
							}
							else
							{
								ScanningCacheManager.ImportPageCache.Remove(imageFile.Token);
							}
						}

						imageSuccess = true;
						if (textFile != null && textFile.Length > 0)
						{
							bool isFirstImport = false;

							// extend the timers on the files which we just uploaded (and are used)
							// because if we waited to until after all the files were uploaded, we would have already died
							ExtendImportTimers(imageFile);

							if (string.IsNullOrEmpty(textFile.Token))
							{
								importCount++;
								isFirstImport = true;
							}

							// it should be an error to send a file in and have a token which is not expired
							if (isFirstImport || ScanningCacheManager.ImportPageCache.Contains(textFile.Token))
							{
								textFile.Token = files.WriteFile(textFile.Token, textFile.Data, textFile.Length);
							}

							if (textFile.MoreData)
							{
								if (isFirstImport)
								{
									ScanningCacheManager.ImportPageCache.Add(textFile.Token);
								}

								importPage = false;
							}
							else
							{
								ScanningCacheManager.ImportPageCache.Remove(textFile.Token);
							}
						}

						textSuccess = true;
						if (locationFile != null && locationFile.Length > 0)
						{
							bool isFirstImport = false;

							// extend the timers on the files which we just uploaded (and are used)
							// because if we waited to until after all the files were uploaded, we would have already died
							ExtendImportTimers(imageFile, textFile);

							if (string.IsNullOrEmpty(locationFile.Token))
							{
								importCount++;
								isFirstImport = true;
							}

							// it should be an error to send a file in and have a token which is not expired
							if (isFirstImport || ScanningCacheManager.ImportPageCache.Contains(locationFile.Token))
							{
								locationFile.Token = files.WriteFile(locationFile.Token, locationFile.Data, locationFile.Length);
							}

							if (locationFile.MoreData)
							{
								if (isFirstImport)
								{
									ScanningCacheManager.ImportPageCache.Add(locationFile.Token);
								}

								importPage = false;
							}
							else
							{
								ScanningCacheManager.ImportPageCache.Remove(locationFile.Token);
							}
						}

						locationSuccess = true;
					}

					// if we can just imporify the page i.e. we are not waiting for
					// any more data, then we should import the data to the page
					if (importPage)
					{
						document = ScanningCacheManager.CachedDocument;
						if (document == null)
						{
							int entryId = ScanningCacheManager.CachedScanEntry;
							if (entryId != -1)
							{
								document = (LFSO91Lib.LFDocument)repo.GetEntryByID(entryId);

								// LFSO sometimes locks the entry when opening a scanned document
								// causing us to not be able to import pages, so we call this function to unlock the entry.
								// The other solution would be to create a new transaction, but that would take
								// longer to do.
								try
								{
									// Errors from UnlockObject are ignored on purpose. An entry
									// that is not locked must not stop the import.
									document.UnlockObject();
								}
								catch (Exception)
								{
								}

								// now this document will not be freed until the session is abandoned
								ScanningCacheManager.CachedDocument = document;
							}
						}

						// If no document is cached and no scan entry id is cached, document stays
						// null and this line throws. The catch then reports the failure together
						// with all three file flags.
						pages = document.Pages;

						// special logic for checked-in pages
						bool createPage = true;

						// adjust the index if its a little wack
						if (pageNumber < 0)
						{
							pageNumber = 1;
						}

						// The page number is clamped to the range 1 to Count + 1, so it either
						// inserts before an existing page or appends one. Zero is not clamped,
						// because only negative values are raised to 1.
						if (pageNumber > (pages.Count + 1))
						{
							pageNumber = pages.Count + 1;
						}

						// createPage is always true here, so every import creates a new page at
						// pageNumber and the indexer branch is never taken.
						if (createPage)
						{
							page = pages.CreateNewPage(pageNumber);
						}
						else
						{
							page = pages[pageNumber];
						}

						// import all the data into the page
						if (imageFile != null)
						{
							// extend the timers on the files we are about to import
							ExtendImportTimers(imageFile, textFile, locationFile);
							notifyPageImport++;

							// now import the page
							object refObject = null;
							ILFImageWriteStream writeStream = null;
							string path = files.getFilePath(imageFile.Token);

							try
							{
								refObject = page.Image;
								writeStream = ((LFSO91Lib.ILFImage)refObject).WriteStream;
								if (!string.IsNullOrEmpty(path))
								{
									using (debug.StartStopWatch("import image file"))
									{
										writeStream.Import(path);
									}
								}
							}
							finally
							{
								if (refObject != null)
								{
									System.Runtime.InteropServices.Marshal.ReleaseComObject((object)refObject);
								}

								if (writeStream != null)
								{
									System.Runtime.InteropServices.Marshal.ReleaseComObject((object)writeStream);
								}
							}

							// The uploaded image file is released only after the COM objects are
							// freed. An exception during the import skips this line and leaves the
							// file to its timer.
							files.removeCurEntry(imageFile.Token);
						}

						if (textFile != null)
						{
							// extend the timers on the files we are about to import
							ExtendImportTimers(textFile, locationFile);
							notifyPageImport++;

							// now import the page
							ILFText refText = null;
							ILFTextWriteStream writeStream = null;
							ILFWordLocations refWordLocations = null;
							string path = files.getFilePath(textFile.Token);

							try
							{
								refText = page.Text;
								writeStream = refText.WriteStream;

								if (!string.IsNullOrEmpty(path))
								{
									using (debug.StartStopWatch("import text  file"))
									{
										writeStream.Import(path);
									}
								}

								// Word locations are imported only within the text branch, so a
								// location file sent without a text file is written but never
								// imported.
								if (locationFile != null)
								{
									notifyPageImport++;

									// extend the timer on the location file we are about to import
									ExtendImportTimers(locationFile);

									refWordLocations = page.WordLocations;
									path = files.getFilePath(locationFile.Token);

									if (!string.IsNullOrEmpty(path))
									{
										using (FileStream fs = files.OpenFileStream(locationFile.Token))
										{
											long fileSize = fs.Length;
											// Each word-location record is 8 bytes: four
											// little-endian Int16 values for left, top, width and
											// height. Right and bottom are derived, so a record of
											// 10, 20, 30, 5 gives a rectangle from (10,20) to
											// (40,25).
											int recordSize = 8;
											byte[] fileData = new byte[recordSize];

											// read the file into the LFO
											for (long i = 0; i < fileSize; i += recordSize)
											{
												// The return value of Read is not checked, so a file
												// whose length is not a multiple of 8 reuses bytes
												// left in the buffer from the previous record for
												// its last rectangle.
												fs.Read(fileData, 0, recordSize);

												var rect = new LFRectangleClass();
												rect.Left = BitConverter.ToInt16(fileData, 0);
												rect.Top = BitConverter.ToInt16(fileData, 2);
												rect.Right = rect.Left + BitConverter.ToInt16(fileData, 4);
												rect.Bottom = rect.Top + BitConverter.ToInt16(fileData, 6);

												// Each rectangle is released right after it is
												// appended, so the locations are only written to the
												// repository by the Update call after the loop.
												refWordLocations.AppendLocation(rect);
												System.Runtime.InteropServices.Marshal.ReleaseComObject((object)rect);
											}

											using (debug.StartStopWatch("update locations"))
											{
												refWordLocations.Update();
											}
										}
									}
								}
							}
							finally
							{
								if (refText != null)
								{
									System.Runtime.InteropServices.Marshal.ReleaseComObject((object)refText);
								}

								if (writeStream != null)
								{
									System.Runtime.InteropServices.Marshal.ReleaseComObject((object)writeStream);
								}

								if (refWordLocations != null)
								{
									System.Runtime.InteropServices.Marshal.ReleaseComObject((object)refWordLocations);
								}
							}
						}
					}
				}
				catch (Exception e)
				{
					// The success flags show which upload stages finished before the failure, so
					// the client can tell how far the chunk writes got.
					debug.Result = new ScanningImportPageResult(e, imageSuccess, textSuccess, locationSuccess);
					return debug.Result as ScanningImportPageResult;
				}

				// importCount counts the files started in this call (those with no token), not the
				// pages, so one page with image, text and locations adds 3.
				if (importCount > 0)
				{
					// there is currently no way to distinguish between errors and actually scanning a page,
					// because of this you'll see high counts for the number of pages scanned
					ScanningPerformance.NotifyPageImport(importCount);
				}

				if (notifyPageImport > 0)
				{
					// again, errors do not decrement this counter; when pages are uploaded they now always
					// reuse the same file token so pages imported should equal pages ended
					ScanningPerformance.NotifyPageImportEnded(notifyPageImport);
				}

				// The client is told the contents changed only after the final chunk of every file
				// has arrived, not after each partial upload.
				bool moreDataPending = imageFile != null && imageFile.MoreData || (textFile != null && textFile.MoreData) || (locationFile != null && locationFile.MoreData);
				if (!moreDataPending)
				{
					// send a message to the client that the view is updated
					LongPollMessageQueue.GetLongPollQueue(HttpContext.Current).SendMessage(new LongPollMessage()
					{
						Key = "ScanMessage",
						Message = "ContentsModified"
					});
				}

				string imageToken = (imageFile != null) ? imageFile.Token : string.Empty;
				string textToken = (textFile != null) ? textFile.Token : string.Empty;
				string locationToken = (locationFile != null) ? locationFile.Token : string.Empty;

				debug.Result = new ScanningImportPageResult(imageToken, textToken, locationToken);
				return debug.Result as ScanningImportPageResult;
			}
		}

		/// <summary>
		/// Retrieve the query results for the specified template and field value.
		/// </summary>
		/// <param name="repositoryName">
		/// the name of the repository
		/// </param>
		/// <param name="templateId">
		/// the templateId of the template to filter checked-in entries
		/// </param>
		/// <param name="fieldId">
		/// the field id of the field to query
		/// </param>
		/// <param name="isParentFieldId">
		/// when true, the fieldId specifies the template the fieldValue corresponds to
		/// </param>
		/// <param name="fieldData">
		/// fields and values to construct the query
		/// </param>
		/// <returns>
		/// an encapsulated filled array of <seealso cref="ScanningFieldValue"/> arrays
		/// </returns>
		[WebMethod(EnableSession = true)]
		public ScanningDataResult<List<ScanningFieldValue>> GetQueryResult(string repositoryName, int templateId, int fieldId, bool isParentFieldId, ScanningFieldValue[] fieldData)
		{
			using (ScanningDebug debug = new ScanningDebug(repositoryName, templateId, fieldId, fieldData))
			{
				try
				{
					ConnectionManager manager = ConnectionManager.GetConnectionManager(Session);
					LFSO91Lib.LFDatabase repo = manager.GetRepositoryByName(repositoryName);
					debug.Result = new ScanningDataResult<List<ScanningFieldValue>>(ScanningTemplate.RetrieveFormFields(repo, templateId, fieldId, isParentFieldId, fieldData));
				}
				catch (Exception e)
				{
					debug.Result = new ScanningDataResult<List<ScanningFieldValue>>(e);
				}

				return debug.Result as ScanningDataResult<List<ScanningFieldValue>>;
			}
		}

		/// <summary>
		/// Sends a keep-alive message to the client of the current session.
		/// </summary>
		[WebMethod(EnableSession = true)]
		public void KeepAlive()
		{
			LongPollMessageQueue.GetLongPollQueue(HttpContext.Current).SendMessage(new LongPollMessage()
			{
				Key = "ScanMessage",
				Message = "KeepAlive"
			});
		}
		#endregion

		#region private methods
		/// <summary>
		/// Extend the import timers on the files specified.
		/// </summary>
		/// <param name="files">
		/// the files to extend the timers for
		/// </param>
		private static void ExtendImportTimers(params ScanningFileImportData[] files)
		{
			if (files == null)
			{
				return;
			}

			UploadManager manager = UploadManager.Instance;
			// Each call gives the upload files a further 15 seconds before they expire. Files that
			// are null are skipped, so callers can pass optional files.
			TimeSpan span = TimeSpan.FromSeconds(15);
			for (int i = 0; i < files.Length; i++)
			{
				if (files[i] == null)
				{
					continue;
				}

				manager.ExtendFileTimer(files[i].Token, span);
			}
		}

		/// <summary>
		/// Retrieves locale info from the connection.
		/// </summary>
		/// <param name="conn">The LFSO connection.</param>
		/// <returns>A <see cref="ScanningDateTimeInfo"/> with locale info.</returns>
		private static ScanningDateTimeInfo GetLocaleInfo(LFConnection conn)
		{
			var result = new ScanningDateTimeInfo()
			{
				Locale = conn.Locale.Name,
				TimeZoneId = conn.Locale.TimeZoneID,
				Calendar = conn.Locale.CalendarType
			};

			return result;
		}

		/// <summary>
		/// Loads the key pair.
		/// </summary>
		/// <param name="properties">Custom properties for negotiating with the scanning client.</param>
		/// <param name="certificateData">The certificate data as sent over SOAP.</param>
		/// <returns>Returns the <see cref="LFSO91Lib.LFSigningKeyPair"/> key pair.</returns>
		private static LFSO91Lib.LFSigningKeyPair LoadKeyPair(ScanningSignatureProperties properties, byte[] certificateData)
		{
			LFSigningKeyPair keyPair = ScanningCacheManager.CachedKeyPair;
			bool createKeyPair = true;

			if (keyPair != null)
			{
				try
				{
					LFSO91Lib.LFX509Certificate certificate = keyPair.X509Certificate;
					if (certificate != null)
					{
						// currently we are using the thumbprint because the option to serialize the entire signing key pair
						// object is not available via the DCOM interface
						createKeyPair = certificate.Thumbprint != properties.Thumbprint;
					}
				}
				catch
				{
				}
			}

			if (createKeyPair)
			{
				// A new GUID name keeps concurrent requests from overwriting each other's key
				// file.
				string keyBlob = Guid.NewGuid().ToString() + ".tmp";

				// save the tmp file, if it even exists, in the temp directory so its hidden if it doesn't get deleted
				keyBlob = Path.Combine(Configuration.GetTempDirectoryPath(), keyBlob);

				try
				{
					File.WriteAllBytes(keyBlob, certificateData);
					var factory = new LFSigningKeyPairFactoryClass();
					object[] parameters = Array.ConvertAll<string, object>(new string[] { "Path", keyBlob }, (str) => str);
					keyPair = factory.GetSigningKeyPair("LFLoadKeyFromFile", parameters);
				}
				finally
				{
					try
					{
						// The key file is deleted even when loading fails. A failed delete is
						// ignored so that it does not hide the result or the loading error.
						File.Delete(keyBlob);
					}
					catch
					{
					}
				}
			}

			return keyPair;
		}

		/// <summary>
		/// Get the latest version number of the document.
		/// </summary>
		/// <param name="doc">
		/// the document to get the latest version of
		/// </param>
		/// <returns>
		/// the version of the document
		/// </returns>
		private static int GetLatestVersionNumber(LFSO91Lib.LFDocument doc)
		{
			try
			{
				// -1 means the document has no version history that can be read.
				return (int)doc.VersionControlInfo.VersionHistory.Count;
			}
			catch (Exception)
			{
				return -1;
			}
		}
		#endregion

		#region private helper methods
		/// <summary>
		/// Retrieve the RSA public key from the security context in the application
		/// store.
		/// </summary>
		/// <returns>
		/// the RSA public key
		/// </returns>
		private string RetrievePublicKey()
		{
			RSACryptoServiceProvider provider = ScanningCacheManager.RetrieveRsaProvider(Application);
			// false exports only the public parameters, never the private key.
			return provider.ToXmlString(false);
		}

		/// <summary>
		/// Decrypt the string password.
		/// </summary>
		/// <param name="password">
		/// the password to decrypt
		/// </param>
		/// <returns>
		/// the decrypted password
		/// </returns>
		private string Decrypt(string password)
		{
			// When RSA login is off, passwords are taken as plain text.
			if (!Configuration.GetConfiguration().ScanningSettings.RsaLogin)
			{
				return password;
			}

			return this.RsaDecrypt(password);
		}

		/// <summary>
		/// Decrypt the RSA password sent to the server.
		/// </summary>
		/// <param name="password">
		/// the password to decrypt
		/// </param>
		/// <returns>
		/// the decrypted password
		/// </returns>
		private string RsaDecrypt(string password)
		{
			byte[] output = null;
			RSACryptoServiceProvider provider = ScanningCacheManager.RetrieveRsaProvider(Application);
			byte[] buffer = Convert.FromBase64String(password);
			// false selects PKCS#1 v1.5 padding, which the client must use when it encrypts. The
			// decrypted bytes are read as UTF-8. A password that doesn't decrypt (a wrong key)
			// becomes a random one, so that the login fails as for a wrong password and tells
			// nothing of the decryption.
			try
			{
				output = provider.Decrypt(buffer, false);
			}
			catch (CryptographicException)
			{
				return Guid.NewGuid().ToString("N");
			}
			return System.Text.Encoding.UTF8.GetString(output);
		}

		private bool CompareUserNames(string windowsUser, string authenticatedUser)
		{
			// is only true if one is empty and the other is not empty
			if (string.IsNullOrEmpty(windowsUser) ^ string.IsNullOrEmpty(authenticatedUser))
			{
				return false;
			}

			// case 1: they are the same
			if (string.Compare(windowsUser, authenticatedUser, true) == 0)
			{
				return true;
			}

			// case 2: authenticatedUser does have a domain (has a "\")
			// AND windowsUser does not have a domain
			if (authenticatedUser.Contains(@"\") && !windowsUser.Contains(@"\"))
			{
				string[] auUserSplit = authenticatedUser.Split(new char[] { '\\' });
				if (string.Compare(auUserSplit[1], windowsUser, true) == 0)
				{
					return true;
				}
			}

			return false;
		}
		#endregion
	}
}
