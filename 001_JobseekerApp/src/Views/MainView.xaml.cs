/*
 * Root master-detail page. A LookingForView is the master and a DashboardView the detail, each
 * wrapped in a NavigationPage with a white bar and black text. A connectivity handler turns the
 * swipe gesture for the master off when the offline status is shown. It turns the gesture back on
 * when the status hides, but only if the client reports a connection. Opening the master records a
 * screen-load event for its view model type.
 */
using JobseekerApp.Helpers;
using JobseekerApp.Resources;
using JobseekerApp.Utils;
using JobseekerApp.Views.Criteria;
using JobseekerApp.ViewModels.Criteria;
using Xamarin.Forms;

namespace JobseekerApp.Views
{
	public partial class MainView : MasterDetailPage
	{
		LookingForView _masterView;
		DashboardView _detailView;
		
		public MainView()
		{
			InitializeComponent ();
			base.BackgroundColor = Colour.White;
			MasterView = new LookingForView();
			DetailView = new DashboardView();
		  
			// MasterDetailPage requires the master to have a Title, and a single space meets that
			// without showing text.
			Master = (new NavigationPage(MasterView) 
			{ 
				Title = " ", 
				BarBackgroundColor = Colour.White,
				BarTextColor = Colour.Black
			});
			Detail = new NavigationPage(DetailView)
			{
				BarBackgroundColor = Colour.White,
				BarTextColor = Colour.Black
			};
			ConnectivityStatusManager.Instance.ConnectivityChanged += (object sender, Model.Enums.Utils.ConnectionStatusView e) => 
			{
				if(e == Model.Enums.Utils.ConnectionStatusView.Hide) 
				{
					EnableLookingFor();
				} 
				else 
				{
					DisableLookingFor();
				}
			};
		}

		public LookingForView MasterView
		{
			get { return _masterView; }
			set
			{
				if (Equals(_masterView, value))
				{
					return;
				}
				_masterView = value;
				OnPropertyChanged ();
			}
		}

		public DashboardView DetailView
		{
			get { return _detailView; }
			set
			{
				if (Equals(_detailView, value))
				{
					return;
				}
				_detailView = value;
				OnPropertyChanged ();
			}
		}

		public void ShowLookingFor()
		{
			// When PermittedToOpenSearch returns false the call does nothing, so the master stays
			// closed.
			if(JobseekerApp.Utils.ConnectivityStatusManager.Instance.PermittedToOpenSearch()) 
				IsPresented = true;
		}

		public void HideLookingFor()
		{
			IsPresented = false;
		}

		public void EnableLookingFor()
		{
			if(App.Client.IsConnected)
				IsGestureEnabled = true;
		}

		public void DisableLookingFor()
		{
			IsGestureEnabled = false;
		}

		protected override void OnPropertyChanged(string propertyName = null) 
		{
			base.OnPropertyChanged (propertyName);
			// This override sees every property change, but only IsPresented turning true is
			// tracked, so closing the master records nothing.
			if (propertyName == "IsPresented" && IsPresented) 
			{
				//This is the master page
				AnalyticsHelper.TrackScreenLoad((MasterView.BindingContext as LookingForViewModel).GetType());
			}
		}
	}
}
