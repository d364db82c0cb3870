using System.Net.NetworkInformation;

namespace Internet
{
    public class CheckConnection
    {
        // True when a network of this machine is up; no outside host is reached.
        public static bool IsConnectedToInternet()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }
    }
}
