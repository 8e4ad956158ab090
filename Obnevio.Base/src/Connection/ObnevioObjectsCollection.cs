namespace Obnevio.Connection
{
    /// <summary>
    /// How the lists of repositories and servers offered to the user are gathered: through the
    /// repository client library, and by scanning the network.
    /// </summary>
    public static class ObnevioObjectsCollection
    {
        public static bool UseLFSOForServers { get; set; }

        public static bool ScanNetworkForServers { get; set; }
    }
}
