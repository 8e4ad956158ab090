using System;
using System.Collections.Generic;
using System.Reflection;
using System.Security.Cryptography;
using System.Web;
using System.Web.SessionState;
using Obnevio.WebAccess.Common;

namespace Obnevio.WebAccess
{
    /// <summary>
    /// This class provides helpers to retreive session state in WebAccess.
    /// </summary>
    public static class SessionInfo
    {
        /// <summary>
        /// This function grabs the RSACryptoServiceProvider from the application store, creating a new one and storing it if it does not exist
        /// </summary>
        public static RSACryptoServiceProvider RetrieveRsaProvider(HttpApplicationState appState)
        {
            // Both the read here and the re-read below go through application state without
            // Application.Lock, so two requests can each build a provider and the last store wins.
            RSACryptoServiceProvider rsaCapsLock = appState["RsaParams"] as RSACryptoServiceProvider;
            if (rsaCapsLock == null)
            {
                // The repeated lookup narrows the window in which another request may already have
                // stored a provider, but does not close it.
                rsaCapsLock = appState["RsaParams"] as RSACryptoServiceProvider;
                if (rsaCapsLock == null) // check if a provider has been saved again since not synchronized
                {
                    CspParameters cspParams = new CspParameters();
                    // Keys go in the machine key store rather than a user profile, because the
                    // worker process identity may have no loaded profile.
                    cspParams.Flags = CspProviderFlags.UseMachineKeyStore;
                    rsaCapsLock = new RSACryptoServiceProvider(cspParams);
                    appState["RsaParams"] = rsaCapsLock;
                }
            }

            return rsaCapsLock;
        }

        /// <summary>
        /// Clear the RSACryptoserviceProvider from the app state
        /// </summary>
        /// <param name="appState"></param>
        public static void ClearRsaProvider(HttpApplicationState appState)
        {
            RSACryptoServiceProvider rsaCapsLock = appState["RsaParams"] as RSACryptoServiceProvider;

            if (rsaCapsLock != null)
            {
                // The entry is removed before the provider is cleared, so later lookups create a
                // fresh provider instead of getting a disposed one.
                appState["RsaParams"] = null;

                // A failure while clearing the old provider is ignored; the entry has already been
                // removed either way.
                try
                {
                    rsaCapsLock.Clear();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// This function caches the login information
        /// </summary>
        public static void CacheLogin(string userName, string encryptedPassword)
        {
            // With no request context or no session, nothing is cached and RetrieveCachedLogin
            // will later return false.
            if (HttpContext.Current != null && HttpContext.Current.Session != null)
            {
                HttpContext.Current.Session["LoginCached"] = true;
                HttpContext.Current.Session["UserCached"] = userName;
                HttpContext.Current.Session["PasswordCached"] = encryptedPassword;
            }
        }

        /// <summary>
        /// This function retrieves the cached login information
        /// </summary>
        /// <param name="cachedUser">User value that has been cached</param>
        /// <param name="cachedPassword">Password value that has been cached</param>
        /// <returns>True if the user information was been cached</returns>
        public static bool RetrieveCachedLogin(out string cachedUser, out string cachedPassword)
        {
            cachedUser = string.Empty;
            cachedPassword = string.Empty;
#pragma warning disable 642
            // The flag only has to be present; the method still returns false if either cached
            // value is missing or empty.
            if ((HttpContext.Current != null && HttpContext.Current.Session != null) && (HttpContext.Current.Session["LoginCached"] != null))
            {
                cachedUser = HttpContext.Current.Session["UserCached"] as string;
                cachedPassword = HttpContext.Current.Session["PasswordCached"] as string;
                return !(string.IsNullOrEmpty(cachedUser) || string.IsNullOrEmpty(cachedPassword));
            }
#pragma warning restore 642
            return false;
        }

        /// <summary>
        /// This function clears the cached login information
        /// </summary>
        public static void ClearLoginCache()
        {
            if (HttpContext.Current != null && HttpContext.Current.Session != null)
            {
                HttpContext.Current.Session["LoginCached"] = null;
                HttpContext.Current.Session["PasswordCached"] = null;
                HttpContext.Current.Session["UserCached"] = null;
            }
        }

        /// <summary>
        /// Add a repository version entry to the version cache
        /// </summary>
        /// <param name="key">repository key</param>
        /// <param name="asm">assembly containing version information</param>
        public static void CacheVersion(string key, Assembly asm)
        {
            AssemblyName name = new AssemblyName(asm.FullName);
            lock (VersionCache)
            {
                VersionCache[key] = name.Version.ToString();
            }
        }

        /// <summary>
        /// Keys are repository names in upper case; the empty key holds the WebAccess version
        /// itself.
        /// </summary>
        static Dictionary<string, string> VersionCache = new Dictionary<string, string>();
        /// <summary>
        /// An empty string means "version unknown", and it is never stored in the cache, so the
        /// lookup is retried on the next call.
        /// </summary>
        public static string UnknownVersion = string.Empty;
        /// <summary>
        /// Return the version of WebAccess
        /// </summary>
        public static string WebAccessVersion
        {
            // This throws KeyNotFoundException unless CacheVersion was called earlier with an
            // empty key.
            get { lock (VersionCache) { return VersionCache[string.Empty]; } }
        }

        /// <summary>
        /// Returns the WebAccess version for the supplied repository, caching the result for future calls
        /// </summary>
        /// <returns>The version number or UnknownVersion</returns>
        public static string GetVersion(ConnectionManager cm, string repository)
        {
            try
            {
                if (repository == null)
                {
                    repository = string.Empty;
                }
                // Names are cached without regard to case, so "Repo" and "REPO" share one entry.
                string key = repository.ToUpper();

                lock (VersionCache)
                {
                    string cached;
                    if (VersionCache.TryGetValue(key, out cached))
                    {
                        return cached;
                    }
                }

                LFSO91Lib.LFDatabase rep = cm.GetRepositoryByName(repository, false);
                if (rep == null)
                {
                    return UnknownVersion;
                }
                LFSO91Lib.ILFServer server = rep.Server;
                // Only versions that were actually found are cached; a missing repository or any
                // exception leaves the cache untouched.
                string version = server.Version;
                lock (VersionCache)
                {
                    VersionCache[key] = version;
                }
                return version;
            }
            catch
            {
                return UnknownVersion;
            }
        }
    }
}
