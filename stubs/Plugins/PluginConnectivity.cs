// Stands in for Plugin.Connectivity: CrossConnectivity.Current reports this machine's network state, raises
// ConnectivityChanged on the main thread when it changes, and probes a host with a real TCP connect.
using System;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Connectivity.Abstractions;
using Xamarin.Forms;

namespace Plugin.Connectivity.Abstractions
{
    public delegate void ConnectivityChangedEventHandler(object sender, ConnectivityChangedEventArgs e);

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public bool IsConnected { get; set; }
    }
}

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        public static ConnectivityImplementation Current { get; } = new ConnectivityImplementation();
    }

    public class ConnectivityImplementation
    {
        public ConnectivityImplementation()
        {
            NetworkChange.NetworkAvailabilityChanged += (sender, e) =>
                Device.BeginInvokeOnMainThread(() => ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs { IsConnected = e.IsAvailable }));
        }

        public event ConnectivityChangedEventHandler ConnectivityChanged;

        public bool IsConnected => NetworkInterface.GetIsNetworkAvailable();

        public async Task<bool> IsRemoteReachable(string host, int port = 80, int msTimeout = 5000)
        {
            try
            {
                using (var client = new TcpClient())
                using (var timeout = new CancellationTokenSource(msTimeout))
                {
                    await client.ConnectAsync(host, port, timeout.Token).ConfigureAwait(false);
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
