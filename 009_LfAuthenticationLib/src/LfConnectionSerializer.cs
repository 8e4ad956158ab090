using System;
using System.IO;
using System.Management;
using System.Runtime.Serialization.Formatters.Binary;

namespace LfAuthenticationLib
{
    /// <summary>
    /// Turns an LfConnectionInfo into the byte stream the authentication service stores, and back.
    /// </summary>
    public class LfConnectionSerializer
    {
        public byte[] Serialize(LfConnectionInfo connection)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, connection);
                return stream.ToArray();
            }
        }

        public LfConnectionInfo Deserialize(byte[] serializedConnection)
        {
            using (MemoryStream stream = new MemoryStream(serializedConnection))
            {
                return (LfConnectionInfo)new BinaryFormatter().Deserialize(stream);
            }
        }

        /// <summary>
        /// True when the stored connection's account may open WMI on the server machine, which
        /// by default only its administrators may do. Windows-authenticated connections carry no
        /// password and connect as the current (impersonated) user.
        /// </summary>
        public bool IsSMByWmi(byte[] serializedConnection, string serverName)
        {
            if (serializedConnection == null)
                return false;

            LfConnectionInfo info = Deserialize(serializedConnection);
            ConnectionOptions options = new ConnectionOptions();
            options.Impersonation = ImpersonationLevel.Impersonate;
            if (!info.winauth && !string.IsNullOrEmpty(info.username))
            {
                options.Username = string.IsNullOrEmpty(info.domain) ? info.username : info.domain + "\\" + info.username;
                options.Password = info.password;
            }

            try
            {
                ManagementScope scope = new ManagementScope(@"\\" + serverName + @"\root\cimv2", options);
                scope.Connect();
                return scope.IsConnected;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }
    }
}
