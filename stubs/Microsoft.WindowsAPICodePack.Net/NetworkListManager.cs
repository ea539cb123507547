// Stand-in for Microsoft.WindowsAPICodePack.Net, which NuGet does not serve: only the members
// that CameraConnectivity calls. It lists this machine's network interfaces as networks.
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;

namespace Microsoft.WindowsAPICodePack.Net
{
    public enum NetworkConnectivityLevels
    {
        Connected = 1
    }

    public class Network
    {
        public string Name { get; init; }
        public bool IsConnected { get; init; }
    }

    public static class NetworkListManager
    {
        /// <summary>
        /// Each interface is a network named after it, connected while it is up. Connected, the only
        /// level, keeps the interfaces that are up.
        /// </summary>
        public static List<Network> GetNetworks(NetworkConnectivityLevels level)
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Select(i => new Network { Name = i.Name, IsConnected = i.OperationalStatus == OperationalStatus.Up })
                .Where(n => n.IsConnected)
                .ToList();
        }
    }
}
