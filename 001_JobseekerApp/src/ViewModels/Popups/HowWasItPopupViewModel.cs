using System;
using System.Windows.Input;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace JobseekerApp.ViewModels.Popups
{
    /// <summary>
    /// Holds one answer per popup; the caller reads TappedThumbsUp from the sender once
    /// UserRespondedEvent is raised.
    /// </summary>
    public class HowWasItPopupViewModel : BaseViewModel
    {
        /// <summary>
        /// A public field rather than an event, so code outside this class may replace or raise it.
        /// </summary>
        public EventHandler UserRespondedEvent;

        #region Constructors

        /// <summary>
        /// Constructor for HowWasItPopupViewModel.
        /// </summary>
        /// <param name="userRespondedEvent">The event to invoke once the user has clicked on "thumbs up" or "thumbs down'.</param>
        public HowWasItPopupViewModel(EventHandler userRespondedEvent)
        {
            UserRespondedEvent += userRespondedEvent;
        }

        #endregion

        #region Bound Properties

        // Bool to store if the user tapped thumbs up.
        bool _tappedThumbsUp = false;
        public bool TappedThumbsUp
        {
            get { return _tappedThumbsUp; }
            set
            {
                if (_tappedThumbsUp == value)
                    return;
                _tappedThumbsUp = value;
                OnPropertyChanged("TappedThumbsUp");
            }
        }

        #endregion

        #region Icommands

        /// <summary>
        /// Command to run when the user taps on the "thumbs up" button.
        /// </summary>
        /// <returns>The thumbs up command.</returns>
        public ICommand ThumbsUpCommand
        {
            get
            {
                // The flag is set before the popup closes and the event fires, so a handler
                // reading TappedThumbsUp sees this answer; the event is raised only after PopAsync
                // completes.
                return new Command(async () =>
                {
                    TappedThumbsUp = true;
                    await PopupNavigation.PopAsync();
                    UserRespondedEvent?.Invoke(this, new EventArgs());
                });
            }
        }

        /// <summary>
        /// Command to run when the user taps on the "thumbs down" button.
        /// </summary>
        /// <returns>The thumbs down command.</returns>
        public ICommand ThumbsDownCommand
        {
            get
            {
                return new Command(async () =>
                {
                    // The field already starts false, so a thumbs down on a fresh view model
                    // raises no PropertyChanged.
                    TappedThumbsUp = false;
                    await PopupNavigation.PopAsync();
                    UserRespondedEvent?.Invoke(this, new EventArgs());
                });
            }
        }

        #endregion
    }
}
