/*
 * A popup view model that shows the progress of a CV upload. The constructor subscribes to
 * Client.CVUploadProgress, sets Status to empty and sets Name to the file name. Each progress
 * event copies the percentage text, status text and numeric progress into bindable properties.
 * Each property raises PropertyChanged only when its value actually changes. OnDisappearing
 * removes the subscription, which keeps the event from holding this instance after the popup
 * closes.
 */
using System;
using JobseekerApp.ApiClients;
using JobseekerApp.Model;
namespace JobseekerApp.ViewModels.Popups
{
    public class CVProgressPopupViewModel : BaseViewModel
    {
        string _name;

        string _percentComplete;

        string _status;

        double _progress;

        public CVProgressPopupViewModel(string fileName)
        {
            // Subscribing here means updates arrive as soon as the popup exists. The matching
            // removal is in OnDisappearing.
            Client.CVUploadProgress += ClientCVUpladingProgress;
            Status = string.Empty;
            Name = fileName;
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // The ordinal comparison makes "a" and "A" count as different, so a change in case
                // still raises PropertyChanged.
                if (String.Equals(_name, value, StringComparison.Ordinal))
                    return;
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        public string PercentComplete
        {
            get
            {
                return _percentComplete;
            }
            set
            {
                if (String.Equals(_percentComplete, value, StringComparison.Ordinal))
                    return;
                _percentComplete = value;
                OnPropertyChanged("PercentComplete");
            }
        }

        public string Status
        {
            get
            {
                return _status;
            }
            set
            {
                if (String.Equals(_status, value, StringComparison.Ordinal))
                    return;
                _status = value;
                OnPropertyChanged("Status");
            }
        }

        public double Progress
        {
            get
            {
                return _progress;
            }
            set
            {
                // Exact double equality: if repeated events report the same progress value, no
                // further notifications are raised.
                if (_progress == value)
                    return;
                _progress = value;
                OnPropertyChanged("Progress");
            }
        }

        void ClientCVUpladingProgress(UploadProgressItem progress)
        {
            // Every field of the progress item is copied, but only the properties whose values
            // differ notify the view.
            PercentComplete = progress.PercentComplete;
            Status = progress.Status;
            Progress = progress.Progress;
        }

        public override void OnDisappearing()
        {
            base.OnDisappearing();
            Client.CVUploadProgress -= ClientCVUpladingProgress;
        }
    }
}
