/*
 * Provides tabbed-page bases whose BindingContext is the view model. BrarerelTabbedPage makes the
 * protected appearing and disappearing hooks callable from outside code.
 * BaseTabbedPage<TViewModel> forwards those hooks to the view model and refreshes connectivity
 * status when the page appears. Subclasses pass their InitializeComponent call to
 * OnInitializeComponent so that InitAutomationID runs after the controls exist.
 */
using System;
using JobseekerApp.Helpers;
using static JobseekerApp.Model.Enums;
using static JobseekerApp.Model.Enums.GA;
using JobseekerApp.ServiceInterfaces;
using JobseekerApp.Utils;
using JobseekerApp.ViewModels;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;

namespace JobseekerApp.Views
{
	public class BrarerelTabbedPage : TabbedPage
    {
	    public BrarerelTabbedPage()
	    {
	    }

		public void SendAppearing()
	    {
		    OnAppearing();
	    }

	    public void SendDisappearing()
	    {
		    OnDisappearing();
        }
    }

    public class BaseTabbedPage<TViewModel> : BrarerelTabbedPage where TViewModel : IViewModel
    {
        public BaseTabbedPage(IViewModel viewModel)
        {
            // The cast throws InvalidCastException if the given view model is not a TViewModel.
            ViewModel = (TViewModel)viewModel;
        }

        public TViewModel ViewModel
        {
            get => (TViewModel)BindingContext;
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

        public void OnInitializeComponent(Action initializeComponent)
        {
            initializeComponent();
            InitAutomationID();
        }

		protected override bool OnBackButtonPressed()
		{
			return false;
		}

        protected override void OnAppearing()
        {
            base.OnAppearing();
            ViewModel.OnAppearing();
            ConnectivityStatusManager.Instance.SetStatus();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            ViewModel.OnDisappearing();
        }

        public virtual void InitAutomationID()
        {
        }
    }
}
