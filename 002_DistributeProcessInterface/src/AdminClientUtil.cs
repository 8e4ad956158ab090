/*
 * Wraps a scheduler admin client so callers can close it with a using block, either by building
 * the client from a host name and port or by taking an existing one; disposing closes it.
 */
using System;
using Obnevio.DistributedProcessing.Common;
using Obnevio.DistributedProcessing.Common.Admin;
using Obnevio.DistributedProcessing.Common.Communication;


namespace DistributeProcessInterface
{
    public class AdminClientUtil : IDisposable
    {
        public DpsAdminClient Instance;

        public AdminClientUtil(string scheduler, int port)
        {
            BasicNodeAddress address = new BasicNodeAddress(scheduler, port);
            Instance = new DpsAdminClient(address);
        }

        public AdminClientUtil(DpsAdminClient client)
        {
            Instance = client;
        }

        public void Dispose()
        {
            if (Instance != null)
            {
                // Any exception from Close is swallowed, so disposing never passes a closing
                // failure to the caller.
                try
                {
                    Instance.Close();
                }
                catch (Exception)
                {
                    // Just ignore - we don't want to throw an excpetion here
                }
            }
        }
    }
}
