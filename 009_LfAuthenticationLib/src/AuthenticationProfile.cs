/*
 * Keeps an in-memory registry of serialized connections for one profile, grouped under a random
 * GUID authentication code and, inside each group, under a unique name. Callers only ever see the
 * code encrypted with a rotating AES key. Key1 is the newest key, Key2 and Key3 the older ones,
 * and UpdateKeys shifts them and generates a fresh Key1. Incoming codes are tried against each
 * held key, newest first. StoreConnection, GetConnection and RefreshConnection return the code
 * re-encrypted under the current key and stamp entries' LastKey, which UpdateKeys uses to drop
 * groups whose stamp has aged out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Management;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;

namespace LfAuthenticationLib
{
    public partial class LfAuthenticationService
    {
        private class AuthenticationProfile
        {
            protected static string EVENT_SOURCE = "Obnevio Authentication Service";

			/// <summary>
			/// Wraps the serialized connection bytes exactly as passed to StoreConnection;
			/// GetConnection returns the same array.
			/// </summary>
			private class ConnectionEntry
			{
				public byte[] ConnectionObject;

				public ConnectionEntry(byte[] connObj)
				{
					this.ConnectionObject = connObj;
				}
			}

			/// <summary>
			/// Equality and hashing use only UniqueName, so a lookup key built without LastKey
			/// matches a stored entry; a null UniqueName would throw when hashed.
			/// </summary>
			private class UniqueCollectionID : IEquatable<AuthenticationProfile.UniqueCollectionID>
			{
				/// <summary>
				/// Mutable stamp of the Key1 value current when the entry was last stored, fetched
				/// or refreshed; UpdateKeys compares it against the held keys.
				/// </summary>
				public string LastKey;

				public string UniqueName;

				public UniqueCollectionID(string UN, string LK)
				{
					this.UniqueName = UN;
					this.LastKey = LK;
				}

				public UniqueCollectionID(string UN)
				{
					this.UniqueName = UN;
				}

				public override int GetHashCode()
				{
					return this.UniqueName.GetHashCode();
				}

				public override bool Equals(object obj)
				{
					return this.Equals(obj as AuthenticationProfile.UniqueCollectionID);
				}

				public bool Equals(AuthenticationProfile.UniqueCollectionID obj)
				{
					return obj != null && obj.UniqueName == this.UniqueName;
				}
			}

			// This service profile's connection entries (by authcode > "key", then conndata and ID)
			Dictionary<String, Dictionary<UniqueCollectionID, ConnectionEntry>> Connections;

			protected string ProfileName;

			/// <summary>
			/// Only used to generate random 128-bit keys; the actual scrambling is done by
			/// LfEncryptionProvider.
			/// </summary>
			private SymmetricAlgorithm CryptoService;
			/// <summary>
			/// Base64 keys, newest first; Key2 and Key3 stay null until one and two rotations after
			/// construction.
			/// </summary>
			private string Key1;
			private string Key2;
			private string Key3;
			/// <summary>
			/// Guards key rotation and most map changes; a Mutex is re-entrant for its owning
			/// thread, so StoreConnection can hold it while GetKeys and GetCurrentKey wait on it
			/// again.
			/// </summary>
			private Mutex KeyMutex;

			private LogLevel LogLevel;

            public AuthenticationProfile(string profileName, LogLevel loglevel)
            {
				this.ProfileName = profileName;
				this.LogLevel = loglevel;

				this.KeyMutex = new System.Threading.Mutex();

                // (re-)initialize the connection collection
                this.Connections = new Dictionary<String, Dictionary<UniqueCollectionID, ConnectionEntry>>();

                // create the AES crypto service (128-bit keys, which LfEncryptionProvider also uses as the IV)
                this.CryptoService = new System.Security.Cryptography.AesCryptoServiceProvider { KeySize = 128 };
                // UpdateKeys generates its own key, so after construction only Key1 is set and the
                // first rotation finds nothing expired.
                CryptoService.GenerateKey();
                UpdateKeys();
            }
			
			/// <summary>
			/// Rotates keys under the mutex and prunes stale groups. Trace: the constructor leaves
			/// Key1=A; rotations then give B,A,null, then C,B,A, then D,C,B with A expired. An
			/// entry stamped A is pruned, one stamped B survives. So a code stays usable for two
			/// further rotations after its last use.
			/// </summary>
			public void UpdateKeys()
			{
				KeyMutex.WaitOne();

				bool shouldLog = (int)this.LogLevel >= 20;
				System.Text.StringBuilder logMessageBuilder = new System.Text.StringBuilder();

				// Update Keys and expire connections if necessary
				string expiredKey = Key3;
				// Key3 was saved as the expired key first, so shifting down discards it here.
				Key3 = Key2;
				Key2 = Key1;

				// Only the fresh key is generated; older keys survive solely as their Base64
				// strings.
				CryptoService.GenerateKey();
				Key1 = Convert.ToBase64String(CryptoService.Key);

				if (shouldLog)
					logMessageBuilder.AppendLine(string.Format("Recycling keys for profile {0}:", this.ProfileName));

				if (shouldLog)
					logMessageBuilder.AppendLine();

				if (expiredKey != null)
				{
					if (shouldLog)
						logMessageBuilder.AppendLine(string.Format("The key {0} has expired.", expiredKey));

					// Remove expired connections
					if (shouldLog)
						logMessageBuilder.AppendLine("Removing the following codes:");

					// Holds outer authentication codes, not unique names, so a single stale entry
					// removes its whole group. A code may be added more than once; removing an
					// absent key does nothing.
					List<string> uniqueNamesExpired = new List<string>();

					foreach (KeyValuePair<String, Dictionary<UniqueCollectionID, ConnectionEntry>> kvConn in this.Connections)
					{
						foreach (KeyValuePair<UniqueCollectionID, ConnectionEntry> kvUnique in kvConn.Value)
						{
							// A group is also pruned when an entry's stamp matches none of the
							// three held keys after the shift, not only when it equals the expired
							// key.
							if (kvUnique.Key.LastKey == expiredKey || (kvUnique.Key.LastKey != Key1 && kvUnique.Key.LastKey != Key2 && kvUnique.Key.LastKey != Key3))
								uniqueNamesExpired.Add(kvConn.Key);
						}
					}

					foreach (string uName in uniqueNamesExpired)
					{
						this.Connections.Remove(uName);
						if(shouldLog)
							logMessageBuilder.AppendLine(uName);
					}
				}
				else
				{
					if (shouldLog)
						logMessageBuilder.AppendLine("No keys are expired.");
				}

				// Released before the final log line, so the connection count there is read
				// outside the lock.
				KeyMutex.ReleaseMutex();

				if (shouldLog)
				{
					// Log the number of connections outside of the mutex
					if (shouldLog)
						logMessageBuilder.AppendLine();

					if (shouldLog)
						logMessageBuilder.AppendLine(string.Format("Number of connections in {0}: {1}", this.ProfileName, this.Connections.Count));

                    AuthenticationProfile.LogEvent(EVENT_SOURCE, new System.Diagnostics.EventInstance(0, 0), logMessageBuilder.ToString());
				}
			}

            /// <summary>
            /// Decrypts the incoming code. A known code adds or replaces the entry for Unique in
            /// its group. Anything else, including an undecryptable code, opens a new group under a
            /// fresh GUID. The result carries no connection bytes, only the code encrypted with the
            /// current key.
            /// </summary>
            public LfAuthenticationResponse StoreConnection(byte[] serializedConnection, string AuthCode, string Unique)
            {
                KeyMutex.WaitOne();
                try
                {
                    LfAuthenticationResponse ret = new LfAuthenticationResponse();
                    ret.ConnectionStream = null;

                    // update the connection in the collection
                    String Authcode = DecryptAuthCode(AuthCode);
                    string currentKey = GetCurrentKey();
                    String NewAuthCode;

                    if (Authcode != null && this.Connections.Count > 0 && this.Connections.ContainsKey(Authcode))
                    {
                        // get a copy of the internal dictionary
                        Dictionary<UniqueCollectionID, ConnectionEntry> copy = Connections[Authcode];

                        // For an existing name the dictionary keeps its original key object and
                        // only swaps the value, so the stamp comes from the loop below.
                        copy[new UniqueCollectionID(Unique, currentKey)] = new ConnectionEntry(serializedConnection);
                        
                        // update key for all connections
                        foreach (KeyValuePair<string, Dictionary<UniqueCollectionID, ConnectionEntry>> kv in Connections)
						{
                            // Stamps every entry in every group of the profile with the current
                            // key, not just the group being updated.
                            foreach (KeyValuePair<UniqueCollectionID, ConnectionEntry> kv2 in kv.Value)
                            {
                                kv2.Key.LastKey = currentKey;
                            }
						}

						NewAuthCode = Encrypt(Authcode, currentKey);
                        ret.AuthenticationCode = NewAuthCode;
                    }
                    else
                    {
                        // The plain GUID becomes the map key; only its encrypted form is returned.
                        NewAuthCode = GetAuthenticationCode();

                        Dictionary<UniqueCollectionID, ConnectionEntry> newConnDic = new Dictionary<UniqueCollectionID, ConnectionEntry>();
                        newConnDic.Add(new UniqueCollectionID(Unique, currentKey), new ConnectionEntry(serializedConnection));

                        this.Connections.Add(NewAuthCode, newConnDic);
                        ret.AuthenticationCode = Encrypt(NewAuthCode, currentKey);
                    }

					if ((int)this.LogLevel >= 20)
                        AuthenticationProfile.LogEvent(EVENT_SOURCE, new System.Diagnostics.EventInstance(0, 0), string.Format("Added connection to the profile {0}. Connections open: {1}", this.ProfileName, this.Connections.Count));

                    return ret;
                }
                catch (Exception e)
                {
					// Level 10 or above logs errors, while the success message above needs level
					// 20.
					if ((int)this.LogLevel >= 10)
                        AuthenticationProfile.LogEvent(EVENT_SOURCE, new System.Diagnostics.EventInstance(0, 0), string.Format("Error storing connection in profile {0}: {1}", this.ProfileName, e.Message));

                    // Rethrown after logging; the finally block still releases the mutex.
                    throw e;
                }
                finally
                {
                    KeyMutex.ReleaseMutex();
                }
            }

            /// <summary>
            /// Runs without taking the mutex. An unknown or undecryptable code yields a response
            /// with both fields null. Otherwise it restamps the group, so the next rotation keeps
            /// it, and returns the code re-encrypted under the current key without connection
            /// bytes.
            /// </summary>
            public LfAuthenticationResponse RefreshConnection(string authCode)
            {
                string Authcode = DecryptAuthCode(authCode);

                if (Authcode == null || this.Connections.Count == 0 || !this.Connections.ContainsKey(Authcode))
                {
                    LfAuthenticationResponse ret = new LfAuthenticationResponse();
                    ret.ConnectionStream = null;
                    ret.AuthenticationCode = null;

                    return ret;
                }

                string currentKey = GetCurrentKey();

                var connections = Connections[Authcode];

                foreach (KeyValuePair<UniqueCollectionID, ConnectionEntry> pair in connections)
                {
                    pair.Key.LastKey = currentKey;
                }

                LfAuthenticationResponse ret2 = new LfAuthenticationResponse();
                ret2.ConnectionStream = null;
                ret2.AuthenticationCode = Encrypt(Authcode, currentKey);

                return ret2;
            }

            /// <summary>
            /// Returns the stored bytes for UniqueID in the decoded code's group, plus the code
            /// re-encrypted under the current key. Each miss returns both fields null.
            /// </summary>
            public LfAuthenticationResponse GetConnection(string authCode, string UniqueID)
            {
                try
                {
                    String Authcode = DecryptAuthCode(authCode);

                    LfAuthenticationResponse ret = new LfAuthenticationResponse();
                    ret.ConnectionStream = null;
                    ret.AuthenticationCode = null;

                    if (Authcode == null || this.Connections.Count == 0 || !this.Connections.ContainsKey(Authcode))
                    {
						if ((int)this.LogLevel >= 20)
						{
							if (Authcode == null)
                                AuthenticationProfile.LogEvent(EVENT_SOURCE, new System.Diagnostics.EventInstance(0, 0), string.Format("The authentication code '{0}' could not be decrypted using any of the keys for the profile {1}.", authCode, this.ProfileName));
							else
                                AuthenticationProfile.LogEvent(EVENT_SOURCE, new System.Diagnostics.EventInstance(0, 0), string.Format("Connection matching code '{0}' could not be found in the profile {1}.", Authcode, this.ProfileName));
						}
						return ret;
                    }

                    Dictionary<UniqueCollectionID, ConnectionEntry> values = Connections[Authcode];
                    UniqueCollectionID key = new UniqueCollectionID(UniqueID);

                    // An unknown unique name returns early, so the group's stamps are not
                    // refreshed.
                    if (!values.ContainsKey(key))
                        return ret;

                    string currentKey = GetCurrentKey();

                    var retValue = new LfAuthenticationResponse();
                    retValue.ConnectionStream = values[key].ConnectionObject;
                    retValue.AuthenticationCode = Encrypt(Authcode, currentKey);

                    // Every entry in the group is restamped, not only the one fetched.
                    foreach (KeyValuePair<UniqueCollectionID, ConnectionEntry> pair in values)
                    {
                        pair.Key.LastKey = currentKey;
                    }

                    return retValue;
                }
                catch (Exception e)
                {
					if ((int)this.LogLevel >= 10)
                        AuthenticationProfile.LogEvent(EVENT_SOURCE, new System.Diagnostics.EventInstance(0, 0), string.Format("Error getting connection from profile {0}: {1}", this.ProfileName, e.Message));

                    throw e;
                }
            }

            /// <summary>
            /// Decryption happens before the lock, relying on GetKeys to take the mutex briefly. An
            /// unknown code is a silent no-op.
            /// </summary>
            public void RemoveConnection(string authCode, string UniqueID)
            {
                String Authcode = DecryptAuthCode(authCode);

                KeyMutex.WaitOne();
                try
                {
                    if (Authcode == null || !this.Connections.ContainsKey(Authcode))
                        return;

                    Dictionary<UniqueCollectionID, ConnectionEntry> values = Connections[Authcode];
                    UniqueCollectionID key = new UniqueCollectionID(UniqueID);

                    if (values.ContainsKey(key))
                        values.Remove(key);

                    // If unique id is empty, we'll remove all users associated with that key
                    // If while iterating through the remaining connections, none are found, we'll remove this authcode from the profile
                    if (UniqueID == "" || values.Count == 0)
                        this.Connections.Remove(Authcode);
                }
                finally
                {
                    KeyMutex.ReleaseMutex();
                }

				// Logged after release; the logged code is the decrypted GUID, which may be null.
				if ((int)this.LogLevel >= 20)
                    AuthenticationProfile.LogEvent(EVENT_SOURCE, new System.Diagnostics.EventInstance(0, 0), string.Format("Connection with key '{0}' has been removed from the profile {1}. Connections remaining: {2}", Authcode, this.ProfileName, this.Connections.Count));
            }

			/// <summary>
			/// Debug EventLogging
			/// </summary>
			private static void LogEvent(string eventSource, EventInstance eventInstance, params object[] values)
			{
				// Any exception from writing to the event log is swallowed, so logging never fails
				// the caller.
				try
				{
					EventLog.WriteEvent(eventSource, eventInstance, values);
				}
				catch (Exception)
				{
				}
			}

            /// <summary>
            /// Regenerates until the GUID is not already a key in this profile.
            /// </summary>
            private String GetAuthenticationCode()
            {
                String AuthCode = Guid.NewGuid().ToString();

                // Not likely that we'll ever n collisions but we'll check first.
                while (this.Connections.ContainsKey(AuthCode))
                    AuthCode = Guid.NewGuid().ToString();

                return AuthCode;
            }

            /// <summary>
            /// Tries Key1, Key2, then Key3, skipping slots that are empty because that key does not
            /// exist yet. The first non-null result wins; null means no held key worked.
            /// </summary>
            private string DecryptAuthCode(string authCode)
            {
                List<string> allKeys = GetKeys();
                string unscrambledCode = null;
                for (int i = 0; unscrambledCode == null && i < allKeys.Count; i++)
                {
                    string tempKey = allKeys[i];
                    if (!string.IsNullOrEmpty(tempKey))
                    {
                        unscrambledCode = Decrypt(authCode, tempKey);
                    }
                }

                return unscrambledCode;
            }
			
			/// <summary>
			/// Takes a snapshot under the mutex so a concurrent rotation cannot interleave. Null
			/// keys become empty strings, always three entries in age order.
			/// </summary>
			private List<string> GetKeys()
			{
				List<string> ret = new List<string>();

				this.KeyMutex.WaitOne();

				ret.Add(Key1 ?? "");
				ret.Add(Key2 ?? "");
				ret.Add(Key3 ?? "");

				this.KeyMutex.ReleaseMutex();

				return ret;
			}

			/// <summary>
			/// Returns the newest key, or an empty string if none is set; after construction Key1
			/// is always set.
			/// </summary>
			private string GetCurrentKey()
			{
				this.KeyMutex.WaitOne();

				string ret = Key1 ?? "";

				this.KeyMutex.ReleaseMutex();

				return ret;
			}

            /// <summary>
            /// Unlike Decrypt, errors here propagate; the key is Base64-decoded to the raw 16
            /// bytes.
            /// </summary>
            private string Encrypt(string Source, string Key)
            {
                LfEncryptionProvider lfCrypto = new LfEncryptionProvider();
                byte[] keybytes = System.Convert.FromBase64String(Key);
                return lfCrypto.ScrambleString(Source, keybytes);
            }

			/// <summary>
			/// A safe decrypt method. Returns null if the key or the source cannot be decrypted.
			/// </summary>
            private string Decrypt(string Source, string Key)
            {
				// Both a malformed Base64 key and a failed unscramble land in the catch, which
				// lets DecryptAuthCode move on to the next key.
				try
				{
					byte[] keybytes = System.Convert.FromBase64String(Key);
					LfEncryptionProvider lfCrypto = new LfEncryptionProvider();
					return lfCrypto.UnscrambleString(Source, keybytes);
				}
				catch (Exception)
				{
					return null;
				}
            }
        }
    }
}
