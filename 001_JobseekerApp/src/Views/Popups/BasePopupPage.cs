/*
 * A base popup page that casts the given view model to TViewModel, keeps it as the binding
 * context, and passes appearing and disappearing events on to it while IsShown tracks visibility.
 * On tablets it pads the popup by a sixth of the screen width on every side. Subclasses pass their
 * layout setup to OnInitializeComponent so automation IDs are set once the controls exist.
 */
using JobseekerApp.ServiceInterfaces;
using Rg.Plugins.Popup.Pages;
using System;
using System.Diagnostics;
using Xamarin.Forms;

namespace JobseekerApp.Views.Popups
{
    public class BasePopupPage<TViewModel> : PopupPage where TViewModel : IViewModel
    {
        #region Private variables

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool _isShown;

        #endregion

        #region Constructors

        public BasePopupPage(IViewModel viewModel)
        {
            // The cast throws if the argument is not a TViewModel.
            ViewModel = (TViewModel)viewModel;

            if (Device.Idiom == TargetIdiom.Tablet)
            {
                // For example, a screen width of 1200 gives a padding of 200 on each side.
                Padding = new Thickness(App.ScreenWidth / 6d);
            }
        }
        #endregion

        #region Properties

        public bool IsShown
        {
            get
            {
                return _isShown;
            }
            set
            {
                // Skipping equal values avoids redundant PropertyChanged notifications.
                if (_isShown == value)
                {
                    return;
                }

                _isShown = value;

                OnPropertyChanged(nameof(IsShown));
            }
        }

        public TViewModel ViewModel
        {
            get
            {
                return (TViewModel)BindingContext;
            }
            set
            {
                if (Equals(ViewModel, value))
                {
                    return;
                }

                BindingContext = value;

                OnPropertyChanged(nameof(ViewModel));
            }
        }
        #endregion

        public void OnInitializeComponent(Action initializeComponent)
        {
            initializeComponent();
            InitAutomationID();
        }

        #region Protected methods

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Set before the view model is notified, so its handler already sees true.
            IsShown = true;
            ViewModel.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            IsShown = false;
            ViewModel.OnDisappearing();
        }
        #endregion

        /// <summary>
        /// Empty by default.
        /// </summary>
        public virtual void InitAutomationID() { }
    }
}
