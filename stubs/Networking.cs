// Stand-in for the Windows Runtime's network information: the network adapter, connected unless a test switches it off.
namespace Windows.Networking.Connectivity
{
    public enum NetworkConnectivityLevel
    {
        InternetAccess
    }

    public class ConnectionProfile
    {
        public NetworkConnectivityLevel GetNetworkConnectivityLevel()
        {
            return NetworkConnectivityLevel.InternetAccess;
        }
    }

    public static class NetworkInformation
    {
        /// <summary>Set by tests alone: no connection profile while true.</summary>
        internal static bool Offline;

        public static ConnectionProfile GetInternetConnectionProfile()
        {
            return Offline ? null : new ConnectionProfile();
        }
    }
}
