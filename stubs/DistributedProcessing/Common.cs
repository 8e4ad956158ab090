// Stands in for Obnevio.DistributedProcessing.Common (the Distributed Processing cluster's shared
// types): node addresses, job and task identities, job status and the cluster's errors.
using System;
using System.Runtime.Serialization;

namespace Obnevio.DistributedProcessing.Common
{
    /// <summary>Where a node's admin service answers: host name and metadata port.</summary>
    public class BasicNodeAddress
    {
        public BasicNodeAddress(string hostName, int port)
        {
            HostName = hostName;
            Port = port;
        }

        public string HostName { get; private set; }
        public int Port { get; private set; }
    }

    public class NodeId
    {
        public string HostName { get; set; }
    }

    public enum AuthenticationMode
    {
        None,
        Windows
    }

    public enum PrivacySecurityMode
    {
        Off,
        Signed
    }

    public class SslConfig
    {
        public string ServerCertificateThumbPrint { get; set; }
    }

    public class NodeAddress
    {
        public NodeId NodeId { get; set; }
        public int MetaDataPortNum { get; set; }
        public int BufferedPortNum { get; set; }
        public PrivacySecurityMode PrivacySecurityMode { get; set; }
        public SslConfig SslConfig { get; set; }
    }

    public class SessionId
    {
        public long CreationTimeTicks { get; set; }
    }

    public class JobGroupId
    {
        public int GroupNum { get; set; }
    }

    public class JobId
    {
        public int JobNo { get; set; }
        public JobGroupId JobGroupId { get; set; }
        public SessionId SessionId { get; set; }
    }

    /// <summary>Names a job by its number alone.</summary>
    public class PartialJobId
    {
        public int JobNumber { get; set; }
    }

    public class TaskId
    {
        public JobId JobId { get; set; }
        public int TaskNumber { get; set; }
    }

    public class TaskType
    {
        public string Id { get; set; }
        public string Desc { get; set; }
    }

    public class JobStatus
    {
        public int NumTasks { get; set; }
        public int NumTasksDone { get; set; }
        public bool Done { get; set; }
        public bool HasFailed { get; set; }
        public bool IsCancelled { get; set; }
        public bool IsPaused { get; set; }
        public bool IsImpeded { get; set; }
    }

    /// <summary>Detail of the fault a cluster service returns when it refuses a request.</summary>
    [DataContract]
    public class DpsFault
    {
        [DataMember]
        public string Message { get; set; }
    }

    /// <summary>Thrown when the cluster's services can't serve a request.</summary>
    public class DpsException : Exception
    {
        public DpsException(string message) : base(message)
        {
        }
    }
}
