using System;
using System.Net.Sockets;

namespace Obnevio.WebAccess.Common.DpsAndOcr
{
    /// <summary>
    /// Checks a distributed processing scheduler before the site is set to send OCR jobs to it.
    /// </summary>
    public class DpsAndOcrHelper
    {
        private readonly string m_schedulerName;
        private readonly int m_portNumber;

        public DpsAndOcrHelper(string schedulerName, int portNumber)
        {
            m_schedulerName = schedulerName;
            m_portNumber = portNumber;
        }

        /// <summary>
        /// Throws when the port is out of range or nothing answers on the scheduler's port.
        /// </summary>
        public void CheckIfDpsAvailableAndCanDoOcr()
        {
            if (m_portNumber <= 0 || m_portNumber > 65535)
            {
                throw new InvalidPortNumberException(string.Format("{0} is not a port number.", m_portNumber));
            }
            using (TcpClient client = new TcpClient())
            {
                IAsyncResult connecting = client.BeginConnect(m_schedulerName, m_portNumber, null, null);
                if (!connecting.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(10)) || !client.Connected)
                {
                    throw new InvalidOperationException(string.Format("The distributed processing scheduler {0}:{1} does not answer.", m_schedulerName, m_portNumber));
                }
                client.EndConnect(connecting);
            }
        }
    }

    /// <summary>
    /// A port number that is not a number or out of range.
    /// </summary>
    public class InvalidPortNumberException : Exception
    {
        public InvalidPortNumberException(string message)
            : base(message)
        {
        }
    }
}
