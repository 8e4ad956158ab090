/*
 * Data contract returned by the service calls, carrying serialized connection bytes and an
 * authentication code.
 */
using System.Runtime.Serialization;

namespace LfAuthenticationLib
{
    [DataContract]
    public class LfAuthenticationResponse
    {
        [DataMember]
        public byte[] ConnectionStream;

        [DataMember]
        public string AuthenticationCode;
    }
}
