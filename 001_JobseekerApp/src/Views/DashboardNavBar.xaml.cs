using System;
using System.Threading.Tasks;
using JobseekerApp.Helpers;
using static JobseekerApp.Model.Enums.GA;
using static JobseekerApp.Model.Enums.Jobs;
using static JobseekerApp.Model.Enums.Utils;
using JobseekerApp.Resources;
using Xamarin.Forms;
using JobseekerApp.Utils;

namespace JobseekerApp.Views
{
	public partial class DashboardNavBar
	{
		#region Fields
		bool _isListView;
		bool _isJobsFeed;
		EventHandler _onAppearing;
		#endregion

		#region Properties
		public bool IsListView
		{
			get => _isListView;
			set
			{
				if (_isListView == value)
					return;

				_isListView = value;
				OnPropertyChanged();
			}
		}

		public bool IsJobsFeed
		{
			get => _isJobsFeed;
			set
			{
				if (_isJobsFeed == value)
					return;

				_isJobsFeed = value;
				OnPropertyChanged();
			}
		}

		public EventHandler OnAppearing
		{
			get => _onAppearing;
			set
			{
				if (Equals(_onAppearing, value))
					return;

				_onAppearing = value;
				OnPropertyChanged();
			}
		}
		#endregion

		#region Public Methods
		public DashboardNavBar()
		{
			// Hides the platform navigation bar, since this view acts as its own.
			Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);

			InitializeComponent();
			SetButtonVisibility();
			OnAppearing += DashboardNavBar_OnAppearing;
		}
		#endregion

		#region Event handlers
		void HandleSearchButtonClicked(object sender, EventArgs e)
		{
			App.MainView?.ShowLookingFor();
			AnalyticsHelper.TrackEvent(EventAction.search_criteria, EventCategory.click_event, App.ActivePage.GetType());
		}

		async void HandleFeedbackClicked(object sender, EventArgs e) =>
			await AlertsHelper.ShowFeedbackPopup(UserFeedbackType.Willingly);

		/// <summary>
		/// Both toggle handlers wait for the loading alert before swapping the feed page, so a
		/// second alert never overlaps it; the tapped button stays enabled meanwhile.
		/// </summary>
		async void HandleToggleToListView(object sender, EventArgs e)
		{
			await AlertsHelper.ShowLoading();

			//Wait until loading alert is shown as it was causing the app to crash
			//(on iOS) because multiple alerts were being triggered at once.
			//This introduces a delay that is not ideal but least impactful on the user experience.
			await Task.Delay(500);

			App.MainView?.DetailView.SetJobsFeedPage(JobsFeedType.JobList);
			App.ListAppearing();
		}

		async void HandleToggleToStackView(object sender, EventArgs e)
		{
			await AlertsHelper.ShowLoading();

			//Wait until loading alert is shown as it was causing the app to crash
			//(on iOS) because multiple alerts were being triggered at once.
			//This introduces a delay that is not ideal but least impactful on the user experience.
			await Task.Delay(500);

			App.MainView?.DetailView.SetJobsFeedPage(JobsFeedType.JobStack);
		}

		/// <summary>
		/// Not called by the IsListView or IsJobsFeed setters, so after changing either, call this
		/// again; the constructor call sees both false and shows only Feedback.
		/// </summary>
		public void SetButtonVisibility()
		{
			if (IsJobsFeed)
			{
				// In the jobs feed, exactly one of the stack and list buttons shows, always the
				// view the user can switch to; they share a grid cell.
				StackViewButton.IsVisible = IsListView;
				ListViewButton.IsVisible = !IsListView;
				FeedbackButton.IsVisible = false;
			}
			else
			{
				StackViewButton.IsVisible = false;
				ListViewButton.IsVisible = false;
				FeedbackButton.IsVisible = true;
			}
		}

		/// <summary>
		/// Pulses the list button twice (about 2 s after a 1 s delay), then sets the flag so it
		/// runs at most once; if the view goes away mid-animation the flag stays unset and it
		/// repeats next time.
		/// </summary>
		async void DashboardNavBar_OnAppearing(object sender, EventArgs e)
		{
			if (!App.Client.NewSettings.ListViewButtonAnimated)
			{
				await Task.Delay(1000);

				await ListViewButton.ScaleTo(1.5, 500, Easing.SpringIn);
				await ListViewButton.ScaleTo(1, 500, Easing.BounceOut);
				await ListViewButton.ScaleTo(1.5, 500, Easing.SpringIn);
				await ListViewButton.ScaleTo(1, 500, Easing.BounceOut);

				App.Client.NewSettings.ListViewButtonAnimated = true;
			}
		}
		#endregion
	}
}
