/*
 * Calls the remote agent service through one cached, reusable client connection per server name.
 * QFAClientInvoker keeps a static dictionary of QFAClientDecorator objects, opens one before each
 * call, and runs the caller's delegate. It converts failures into WebAdminException chains.
 * Opening a decorator pings the service and rebuilds the channel once if the ping fails. A local
 * host is reached over a named pipe and any other host over TCP. A one-shot ten-minute timer
 * closes the proxy, so the next Open reconnects.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using WebAdminQuickFieldsAgentInterface.QFAServiceReference;
using System.Net.Sockets;
using WebAdminResources;
using WebAdminShared.DataObjects;

namespace WebAdminQuickFieldsAgentInterface
{
    public class QFAClientInvoker
    {
        /// <summary>
        /// Keyed by server name only, so two ports on the same host share one client. Access is
        /// guarded by locking the dictionary itself.
        /// </summary>
        private static Dictionary<string, QFAClientDecorator> clientDictionary = new Dictionary<string, QFAClientDecorator>();

        private static QFAClientDecorator GetClient(string server, int port)
        {
            lock (clientDictionary)
            {
                if (!clientDictionary.ContainsKey(server))
                    clientDictionary[server] = new QFAClientDecorator(server, port);

                // A different port only updates the field. The open channel keeps its old endpoint
                // until Reconnect next builds an address.
                if (clientDictionary[server].Port != port)
                    clientDictionary[server].Port = port;

                return clientDictionary[server];
            }
        }

        /// <summary>
        /// Reports whether the server is reachable instead of throwing. Any failure in Open sets
        /// the status to Stopped, and the action runs in both cases.
        /// </summary>
        public static void Invoke(string server, int port, Action<QFAServerStatus> action)
        {
            QFAClientDecorator client = GetClient(server, port);
            try
            {
                client.Open();
                client.Status = QFAServerStatus.Running;
            }
            catch
            {
                client.Status = QFAServerStatus.Stopped;
            }

            action(client.Status);
        }


        public static void Invoke(string server, int port, Action<QFAClientDecorator> action)
        {
            // Only this overload trims the server name, so " host" and "host" share a cached
            // client here but not in the other overloads.
            QFAClientDecorator client = GetClient(server.Trim(), port);
            // Open sits outside the try, so its errors reach the caller without passing through
            // HandleCommunicationException here. Ping converts them only when its retry is used
            // up.
            client.Open();

            try
            {
                action(client);
            }
            catch (Exception error)
            {
                throw HandleCommunicationException(error, server);
            }
        }

        public static T Invoke<T>(string server, int port, Func<QFAClientDecorator, T> func)
        {
            QFAClientDecorator client = GetClient(server, port);
            client.Open();

            try
            {
                return func(client);
            }
            catch (Exception error)
            {
                throw HandleCommunicationException(error, server);
            }
        }

        /// <summary>
        /// Maps service errors to user-facing exceptions and returns the exception, leaving the
        /// caller to throw it. A not-found endpoint gets a formatted server message, and a timeout
        /// is wrapped with the generic server error. Errors of any other type are returned
        /// unchanged.
        /// </summary>
        public static Exception HandleCommunicationException(Exception error, string serverName)
        {
            Exception innerMostException = null;
            if (error is EndpointNotFoundException)
            {
                EndpointNotFoundException notFoundError = (EndpointNotFoundException)error;
                string serverErrorMessage =
                    String.Format("{0}{1}",
                    String.Format(WebAdminResources.Properties.Resources.QFA_SERVERNOTFOUND, serverName),
                    WebAdminResources.Properties.Resources.QFA_SERVERNOTFOUND_DESC);
                innerMostException = new WebAdminException(serverErrorMessage, notFoundError);
            }
            else if (error is FaultException<ServiceFault>)
            {
                var serviceError = (FaultException<ServiceFault>)error;
                var faultProperties = serviceError.Detail;

                // The fault details form a chain through innerError. Pushing them all and popping
                // them back reverses the chain, so the deepest detail is wrapped first.
                var stack = new Stack<ServiceFault>();
                while (faultProperties != null)
                {
                    stack.Push(faultProperties);
                    faultProperties = faultProperties.innerError;
                }

                innerMostException = serviceError;
                // For details A with inner B, B is popped first and becomes
                // WebAdminException(B.error, serviceError), and A then wraps that. Details with a
                // code other than None are skipped.
                while (stack.Count > 0)
                {
                    var serviceFault = stack.Pop();
                    switch (serviceFault.faultCode)
                    {
                        case ServiceFaultCode.None:
                            innerMostException = new WebAdminException(serviceFault.error, innerMostException);
                            break;
                    }
                }
            }
            else if (error is FaultException)
            {
                var serviceError = (FaultException)error;
                // This reassigns error rather than innerMostException, which stays null, so the
                // final ?? returns this wrapper.
                error = new WebAdminException(WebAdminResources.Properties.Resources.QFA_SERVERERROR, serviceError);
            }
            else if (error is CommunicationException)
            {
                var connectError = (CommunicationException)error;
                error = new WebAdminException(WebAdminResources.Properties.Resources.QFA_SERVERERROR, connectError);

                //look for a socket exception
                var socketException = connectError.InnerException as SocketException;
                // Walks down the inner-exception chain until it finds a SocketException. If one is
                // found, it is returned in place of the wrapper built above.
                for (var e = connectError.InnerException; socketException == null && e != null; e = e.InnerException)
                    socketException = e.InnerException as SocketException;

                if (socketException != null)
                    innerMostException = socketException;
            }
            else if (error is TimeoutException)
            {
                var connectError = (TimeoutException)error;
                innerMostException = new WebAdminException(WebAdminResources.Properties.Resources.QFA_SERVERERROR, connectError);
            }
            else
            {
                innerMostException = error;
            }

            // Branches that leave innerMostException null fall back to error, which by this point
            // may have been replaced with a wrapper.
            return innerMostException ?? error;
        }
    }

    public class QFAClientDecorator : IDisposable
    {
        /// <summary>
        /// 10 * 60 * 1000 milliseconds is ten minutes, the life of the timer that disposes the
        /// proxy.
        /// </summary>
        private const int _timeout = 10 * 60 * 1000;
        private const string NETTCPADDR = @"net.tcp://{0}:{1}/QuickFieldsAgent8Service";
        private const string NAMEDPIPEADDR = @"net.pipe://localhost//QuickFieldsAgent8Service";
        private object lockObj = new object();
        private IAgentService _instance;
        public QFAServerStatus Status;
        private System.Timers.Timer _timer;
        private string ServerName;
        public int Port;

        private Binding Binding;
        private EndpointAddress EndpointAddress;
        private ChannelFactory<IAgentService> Factory;

        private int ttl;

        /// <summary>
        /// Both accessors take lockObj, and the setter closes any existing proxy through Dispose
        /// before storing the new one.
        /// </summary>
        public IAgentService Instance
        {
            get
            {
                lock (lockObj)
                {
                    return _instance;
                }
            }
            set
            {
                lock (lockObj)
                {
                    Dispose();
                    _instance = value;
                }
            }
        }

        public QFAClientDecorator(string serverName, int port)
        {
            ServerName = serverName;
            Port = port;
            Status = QFAServerStatus.Running;

            // The timer is started and then set not to repeat, so Elapsed runs once, ten minutes
            // after construction.
            _timer = new System.Timers.Timer(_timeout);
            _timer.Elapsed += this.Elapsed;
            _timer.Enabled = true;
            _timer.AutoReset = false;
        }

        public void Elapsed(Object source, System.Timers.ElapsedEventArgs e)
        {
            Dispose();
        }

        public void Open()
        {
            // Allows two ping attempts. If a cached channel fails once, the reconnect's ping gets
            // the last try, and a second failure throws.
            ttl = 2;
            Ping();
        }

        private void Ping()
        {
            // With ttl at 2: the first Ping brings it to 1, and on failure Reconnect calls Ping
            // again, which brings it to 0. A failure then is converted and thrown rather than
            // retried.
            --ttl;

            if (Instance != null)
            {
                try
                {
                    // A cheap request used only to prove that the channel works. Its result is
                    // discarded.
                    Instance.GetProperty(ServicePropertyCode.AvailableLanguages, null);
                }
                catch (Exception e)
                {
                    if (ttl == 0)
                    {
                        throw QFAClientInvoker.HandleCommunicationException(e, ServerName);
                    }
                    else
                    {
                        Reconnect();
                    }
                }
            }
            else
            {
                // No channel exists yet, for example on first use or after Dispose. The reconnect
                // this triggers does not consume the retry the exception path allows.
                Reconnect();
            }
        }

        private void Reconnect()
        {
            //we create a new binding depending on whether or not localhost is specified.            
            bool isLocal = IsLocalhost(ServerName);
            // Localhost gets a named pipe and ignores Port. Any other host uses TCP at NETTCPADDR
            // with the stored port.
            Binding = isLocal ? CreateNetNamedPipeBinding() : CreateNetTcpBinding(); 
            EndpointAddress = isLocal ? CreateNamedPipeEndpointAddress() : CreateNetTcpEndpointAddress(ServerName, Port);

            Factory = new ChannelFactory<IAgentService>(Binding, EndpointAddress);
            // Setting Instance disposes the previous proxy first. The Ping that follows tests the
            // new channel.
            Instance = Factory.CreateChannel();
            Ping();
        }

        private static Binding CreateNetTcpBinding()
        {
            // Buffered TCP with message, buffer and quota limits of about one billion bytes, so
            // large responses are not rejected.
            NetTcpBinding binding =
            new NetTcpBinding
            {
               TransferMode = TransferMode.Buffered,
               ReaderQuotas = 
                    {
                        MaxStringContentLength = 1024000000,
                        MaxArrayLength = 1024000000
                    },
               MaxReceivedMessageSize = 1024000000,
               MaxBufferSize = 1024000000
           };
            return binding;
        }

        
        private static Binding CreateNetNamedPipeBinding()
        {
            // Streamed pipe transfer uses a 64 KB buffer and accepts messages up to 67108864
            // bytes, which is 64 MB.
            NetNamedPipeBinding binding =
            new NetNamedPipeBinding
            {
                TransferMode = TransferMode.Streamed,
                MaxBufferSize = 65536,
                MaxReceivedMessageSize = 67108864, 
                ReaderQuotas = 
                    {
                        MaxStringContentLength = 1024000000,
                        MaxArrayLength = 1024000000
                    }
            };
            return binding;
        }

        private static EndpointAddress CreateNetTcpEndpointAddress(string server, int port)
        {
            string serviceAddress = string.Format(NETTCPADDR, server, port);
            var address = new EndpointAddress(serviceAddress);
            return address;
        }

        private static EndpointAddress CreateNamedPipeEndpointAddress()
        {
            // The pipe address is fixed and takes no host or port.
            string serviceAddress = string.Format(NAMEDPIPEADDR);
            var address = new EndpointAddress(new Uri(serviceAddress));
            return address;
        }

        private static AgentServiceClient GetAgentServiceClient(string server, int? port)
        {
            var isLocal = IsLocalhost(server);
            var binding = isLocal ? CreateNetNamedPipeBinding() : CreateNetTcpBinding();
            var endpointAddress = isLocal ? CreateNamedPipeEndpointAddress() : CreateNetTcpEndpointAddress(server, port.Value);
            return new AgentServiceClient(binding, endpointAddress);
        }

        private static void CloseProxy(IAgentService proxy)
        {
            var channel = (IClientChannel)proxy;
            // A faulted channel is aborted, because closing a faulted WCF channel throws.
            if (channel.State == CommunicationState.Faulted)
                channel.Abort();
            else if (channel.State != CommunicationState.Closed)
                channel.Close();
        }

        /// <summary>
        /// A host counts as local when any of its resolved addresses is a loopback address or one
        /// of this machine's own addresses.
        /// </summary>
        private static bool IsLocalhost(string address)
	    {
            System.Net.IPAddress[] hostIPs;
            System.Net.IPAddress[] localIPs;
            try
            {
                hostIPs = System.Net.Dns.GetHostAddresses(address);
                localIPs = System.Net.Dns.GetHostAddresses(System.Net.Dns.GetHostName());
                return System.Linq.Enumerable.Any(hostIPs, ip => System.Net.IPAddress.IsLoopback(ip) || System.Linq.Enumerable.Any(localIPs, alias => alias.Equals(ip)));
            }
            catch
            {
                // Any DNS failure makes the host count as remote, so it is contacted over TCP.
                return false;
            }
            
		}
        

        /// <summary>
        /// Standard clean up routine for the proxy.
        /// </summary>
        public void Dispose()
        {
            // Closes the proxy and clears it, so the next Open finds no instance and reconnects.
            // It also drops the timer reference, but it does not stop the timer.
            if (_instance != null)
                CloseProxy(_instance);
            _instance = null;

            _timer = null;
        }
    }
}
