/*
 * Chooses a toast's text and colour from its ToastType and keeps the display duration as given.
 * Deleted shows in red, while MessageSent and Saved show in green, each with a localized message.
 */
using static JobseekerApp.Model.Enums.Utils;
using JobseekerApp.Resources;
using JobseekerApp.Utils;
using Xamarin.Forms;

namespace JobseekerApp.ViewModels.Popups
{
    public class ToastPopupViewModel : BaseViewModel
    {
        string _message;
        public string Message
        {
            get { return _message; }
            set
            {
                if (string.Equals(_message, value, System.StringComparison.Ordinal))
                    return;

                _message = value;
                OnPropertyChanged();
            }
        }

        int _duration;
        public int Duration
        {
            get { return _duration; }
            set
            {
                if (_duration == value)
                    return;

                _duration = value;
                OnPropertyChanged();
            }
        }

        Color _backgroundColor;
        public Color BackgroundColor
        {
            get { return _backgroundColor; }
            set
            {
                // Equals on the Color values compares them by value, so setting the same colour
                // again raises no change.
                if (Equals(_backgroundColor, value))
                    return;

                _backgroundColor = value;
                OnPropertyChanged();
            }
        }

        public ToastPopupViewModel(ToastType toastType, int duration)
        {
            // The duration is stored unchanged, in whatever unit the caller uses, such as
            // AlertsHelper.DefaultToastDuration.
            Duration = duration;

            // A ToastType outside these three cases matches no branch, leaving Message null and
            // BackgroundColor at its default value.
            switch (toastType)
            {
                case ToastType.Deleted:
                    Message = Localize.GetString("deleted");
                    BackgroundColor = Colour.ErrorRed;
                    break;
                case ToastType.MessageSent:
                    Message = Localize.GetString("messageSent");
                    BackgroundColor = Colour.SuccessGreen;
                    break;
                case ToastType.Saved:
                    Message = Localize.GetString("saved");
                    BackgroundColor = Colour.SuccessGreen;
                    break;
            }
        }
    }
}
