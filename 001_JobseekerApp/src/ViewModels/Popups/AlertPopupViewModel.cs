/*
 * Backs a two-button alert popup. The constructor copies the title, message and button labels from
 * a DisplayAlertMessage. The Accepted and Canceled commands record which button was used by
 * setting HasAccepted or HasCanceled. Code that opens the popup can watch those flags through
 * property-change notifications to learn the outcome. Nothing here resets the flags, so each
 * raises a change only once per instance.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using JobseekerApp.Dtos;
using JobseekerApp.Helpers;
using JobseekerApp.Model;
using static JobseekerApp.Model.Enums.GA;
using JobseekerApp.RequestObjects;
using JobseekerApp.Resources;
using JobseekerApp.Utils;
using Xamarin.Forms;
using JobseekerApp.Views;
using Rg.Plugins.Popup.Services;
using Plugin.Connectivity;

namespace JobseekerApp.ViewModels.Popups
{
    public class AlertPopupViewModel : BaseViewModel
    {
        string _messageTitle;
        public string MessageTitle
        {
            get { return _messageTitle; }
            set
            {
                // Ordinal comparison skips the notification when the same text is set again,
                // including null replacing null.
                if (string.Equals(_messageTitle, value, StringComparison.Ordinal))
                    return;

                _messageTitle = value;
                OnPropertyChanged();
            }
        }

        string _messageDescription;
        public string MessageDescription
        {
            get { return _messageDescription; }
            set
            {
                if (string.Equals(_messageDescription, value, StringComparison.Ordinal))
                    return;

                _messageDescription = value;
                OnPropertyChanged();
            }
        }

        string _cancel;
        public string Cancel
        {
            get { return _cancel; }
            set
            {
                if (string.Equals(_cancel, value, StringComparison.Ordinal))
                    return;

                _cancel = value;
                OnPropertyChanged();
            }
        }

        string _accept;
        public string Accept
        {
            get { return _accept; }
            set
            {
                if (string.Equals(_accept, value, StringComparison.Ordinal))
                    return;

                _accept = value;
                OnPropertyChanged();
            }
        }

        bool _hasAccepted;
        public bool HasAccepted
        {
            get { return _hasAccepted; }
            set
            {
                if (_hasAccepted == value)
                    return;

                _hasAccepted = value;
                OnPropertyChanged();
            }
        }

        bool _hasCanceled;
        public bool HasCanceled
        {
            get { return _hasCanceled; }
            set
            {
                if (_hasCanceled == value)
                    return;

                _hasCanceled = value;
                OnPropertyChanged();
            }
        }

        public AlertPopupViewModel(DisplayAlertMessage message)
        {
            // The four strings are copied without checks, so null values pass straight through to
            // the bound properties.
            MessageTitle = message.Title;
            MessageDescription = message.Message;
            Cancel = message.Cancel;
            Accept = message.Accept;
        }

        public ICommand Accepted
        {
            get
            {
                // Each read of the property builds a new Command whose only effect is to set
                // HasAccepted, which notifies listeners the first time it becomes true.
                return new Command(() =>
                {
                    HasAccepted = true;
                });
            }
        }

        public ICommand Canceled
        {
            get
            {
                return new Command(() =>
                {
                    // Canceling mirrors accepting, and both flags can end up true if both commands
                    // run.
                    HasCanceled = true;
                });
            }
        }
    }
}
