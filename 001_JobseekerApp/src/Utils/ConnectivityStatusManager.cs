/*
 * Tracks whether the app can reach its backend and raises ConnectivityChanged with Show or Hide
 * for a lost-connection toast. One shared instance runs a timer that probes a host and port,
 * raising an event only when reachability flips. Platform connectivity events and SetStatus drive
 * the same toast from App.Client.IsConnected, with sentLostConnectivityMessage keeping each Show
 * or Hide to one per transition. The Permitted methods gate actions on being online.
 */
using System;
using AdvancedTimer.Forms.Plugin.Abstractions;
using static JobseekerApp.Model.Enums.Utils;
using JobseekerApp.Helpers;
using JobseekerApp.Data;
using Generic = JobseekerApp.Data.AlertMessages.Generic;

namespace JobseekerApp.Utils
{
    public class ConnectivityStatusManager
    {
        public event EventHandler<ConnectionStatusView> ConnectivityChanged;
        /// <summary>
        /// True after a Hide was raised and false after a Show. It starts false, so the first
        /// connected report raises Hide, and a disconnected report before any connected one raises
        /// no toast event.
        /// </summary>
        private bool sentLostConnectivityMessage;

        private static ConnectivityStatusManager instance;
        public static ConnectivityStatusManager Instance => instance ?? (instance = new ConnectivityStatusManager());

        /// <summary>
        /// Starts true, so a timer tick raises Show on the first unreachable probe and raises
        /// nothing while the host stays reachable.
        /// </summary>
        private bool hasInternet = true;

        private IAdvancedTimer timer;

        private ConnectivityStatusManager()
        {
            timer = Xamarin.Forms.DependencyService.Get<IAdvancedTimer>();
            // Polling interval is 10000 ms; StartConnectionChecking and StopConnectionChecking
            // start and stop this same timer, and all three calls are skipped when no
            // IAdvancedTimer is registered.
            timer?.initTimer(10000, this.IsConnectedToInternet, true);
        }

        public void StartConnectionChecking()
        {
            timer?.startTimer();
        }

        public void StopConnectionChecking()
        {
            timer?.stopTimer();
        }

        public bool HasInternet => hasInternet;

        /// <summary>
        /// Timer trigerred event
        /// </summary>
        private void IsConnectedToInternet(object sender, EventArgs e)
        {
            // ConnectivityProbe is read as host:port, so probe[0] is the host and probe[1] must
            // parse as an int or int.Parse throws.
            var probe = ApiServiceData.ConnectivityProbe.Split(':');
            // Blocks the timer callback until the check finishes, waiting up to the 5000 ms
            // timeout.
            bool newStatus = Plugin.Connectivity.CrossConnectivity.Current.IsRemoteReachable(probe[0], int.Parse(probe[1]), 5000).Result;
            if (instance.hasInternet != newStatus)
            {
                hasInternet = newStatus;
                if (instance.hasInternet)
                {
                    instance.HideLostConnectivityToast();
                }
                else
                {
                    instance.ShowLostConnectivityToast();
                }
            }
        }

        public void Current_ConnectivityChanged(object sender, Plugin.Connectivity.Abstractions.ConnectivityChangedEventArgs args)
        {
            if (args.IsConnected)
            {
                if (!sentLostConnectivityMessage)
                {
                    HideLostConnectivityToast();
                    sentLostConnectivityMessage = true;
                }
            }
            else
            {
                // The modal alert appears only while OfflineMessgeShown is false, so it shows
                // once, while the toast below still follows every transition.
                if (!App.Client.NewSettings.OfflineMessgeShown)
                {
                    AlertsHelper.ShowBrarerelAlert(Generic.LostConnection);
                    App.Client.NewSettings.OfflineMessgeShown = true;
                }

                if (sentLostConnectivityMessage)
                {
                    ShowLostConnectivityToast();
                    sentLostConnectivityMessage = false;
                }
            }
        }

        /// <summary>
        /// Each Permitted method shows its own offline alert and returns App.Client.IsConnected, so
        /// callers only need to check the result.
        /// </summary>
        public bool PermittedToOpenSearch()
        {
            if (!App.Client.IsConnected)
            {
                AlertsHelper.ShowBrarerelAlert(Generic.LostConnectionOnSearch);
            }
            return App.Client.IsConnected;
        }

        public bool PermittedToFeedback()
        {
            if (!App.Client.IsConnected)
            {
                AlertsHelper.ShowBrarerelAlert(Generic.LostConnectionOnFeedback);
            }
            return App.Client.IsConnected;
        }

        public bool PermittedToUploadCV()
        {
            if (!App.Client.IsConnected)
            {
                AlertsHelper.ShowBrarerelAlert(Generic.LostConnectionOnCVUpload);
            }
            return App.Client.IsConnected;
        }

        public bool IsConnected()
        {
            if (!App.Client.IsConnected)
            {
                AlertsHelper.ShowBrarerelAlert(Generic.YouAreOffline);
            }
            return App.Client.IsConnected;
        }

        /// <summary>
        /// Uses the same transition logic as Current_ConnectivityChanged, but reads
        /// App.Client.IsConnected and never shows the modal alert.
        /// </summary>
        public void SetStatus()
        {
            if (App.Client.IsConnected)
            {
                if (!sentLostConnectivityMessage)
                {
                    HideLostConnectivityToast();
                    sentLostConnectivityMessage = true;
                }
            }
            else
            {
                if (sentLostConnectivityMessage)
                {
                    ShowLostConnectivityToast();
                    sentLostConnectivityMessage = false;
                }
            }
        }

        public void ShowLostConnectivityToast() => ConnectivityChanged?.Invoke(this, ConnectionStatusView.Show);

        public void HideLostConnectivityToast() => ConnectivityChanged?.Invoke(this, ConnectionStatusView.Hide);
    }
}
