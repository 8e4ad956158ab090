using System;
using System.Configuration;
using System.ServiceModel;
using System.Threading;
using System.Timers;

namespace LfAuthenticationLib
{
    /// <summary>
    /// The authentication service's start (on Windows, the service "Obnevio Authentication
    /// Service"): hosts one LfAuthenticationService, with the profiles its App.config names, on the
    /// endpoints there, and changes every profile's key on the config's schedule.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            string[] profiles = ConfigurationManager.AppSettings["Profiles"].Split(',');
            LogLevel logLevel = (LogLevel)Enum.Parse(typeof(LogLevel), ConfigurationManager.AppSettings["LogLevel"], true);
            LfAuthenticationService service = new LfAuthenticationService(profiles, logLevel);

            ServiceHost host = new ServiceHost(service);
            host.Open();

            System.Timers.Timer keys = new System.Timers.Timer(TimeSpan.Parse(ConfigurationManager.AppSettings["KeyUpdateInterval"]).TotalMilliseconds);
            keys.Elapsed += (sender, e) =>
            {
                foreach (string profile in profiles)
                {
                    service.UpdateKeys(profile);
                }
            };
            keys.Start();

            foreach (var endpoint in host.Description.Endpoints)
            {
                Console.WriteLine("Authentication service: {0} (profiles {1}; Ctrl-C ends it)", endpoint.Address, string.Join(", ", profiles));
            }
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
