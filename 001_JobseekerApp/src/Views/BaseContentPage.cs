/*
 * Generic base page that binds a Xamarin.Forms page to its view model. The constructor casts the
 * given view model to TViewModel and stores it as BindingContext. Appearing and disappearing are
 * forwarded to that view model after the base call. The page also fades an offline banner in and
 * out on connection changes and adds toolbar buttons bound to view-model commands by path.
 * Subclasses pass their InitializeComponent to OnInitializeComponent, so InitAutomationID runs
 * only after the controls exist.
 */
using System;
using JobseekerApp.Controls;
using JobseekerApp.Model;
using JobseekerApp.ServiceInterfaces;
using JobseekerApp.Utils;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JobseekerApp.Views
{
	public class BaseContentPage<TViewModel> : BrarerelContentPage where TViewModel : IViewModel
	{
		public BaseContentPage(IViewModel viewModel)
		{
			// The cast throws InvalidCastException when the argument is not a TViewModel.
			ViewModel = (TViewModel) viewModel;
			NavigationPage.SetBackButtonTitle (this, Localize.GetString ("back"));
		}

		bool _overideEnableLookingFor;

		public bool OverideEnableLookingFor
		{
			get { return _overideEnableLookingFor;} 
			set
			{
				if (_overideEnableLookingFor == value)
				{
					return;
				}
				_overideEnableLookingFor = value;
				OnPropertyChanged();
			} 
		}

		public TViewModel ViewModel
		{
			get { return (TViewModel) BindingContext; }
			set
			{
				if (Equals(ViewModel, value))
				{
					return;
				}
				BindingContext = value;
				OnPropertyChanged ();
			}
		}

		public void OnInitializeComponent(Action initializeComponent)
		{
			initializeComponent();
			InitAutomationID ();
		}

		protected override bool OnBackButtonPressed()
		{
			// Performed on Android button press (or equivalent)
			return false;
		}
			
		protected override void OnAppearing()
		{ 
			// The check runs before base.OnAppearing, so a page whose view model has no Title
			// never becomes App.ActivePage.
			if (ViewModel.Title == null)
				throw new Exception ("You have to add the Title to the XAML file ex: Title=\"{Binding Title}\" and on its ViewModel");
			
			base.OnAppearing ();

			App.ActivePage = this;
			ViewModel.OnAppearing ();
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing ();
			ViewModel.OnDisappearing ();
		}

		public virtual void ToggleConnectionStatusMessage(Enums.Utils.ConnectionStatusView toggleStatus)
		{
			// Pages without a label named "offlineBanner" quietly ignore connection changes.
			var offlineBanner = this.FindByName<OfflineBanner>("offlineBanner");
			if(offlineBanner == null)
				return;
			if (toggleStatus == Enums.Utils.ConnectionStatusView.Hide) 
			{
				HideConnectionLabel (offlineBanner);
			} 
			else 
			{
				ShowConnectionLabel (offlineBanner);
				// The banner hides itself 5 seconds after being shown. The continuation runs off
				// the UI thread, which is why HideConnectionLabel marshals its work back to the
				// main thread.
				Task.Delay (5000).ContinueWith (task =>
				{
					HideConnectionLabel (offlineBanner);
				});
			}
		}

		static void HideConnectionLabel(OfflineBanner offlineBanner)
		{
			Device.BeginInvokeOnMainThread (async () =>
			{
				// The visibility check turns a repeat hide into a no-op. The fade takes 1000 ms
				// before the banner is removed from layout.
				if (!offlineBanner.IsVisible) 
				{
					return;
				}
				
				offlineBanner.Opacity = 1;
				await offlineBanner.FadeTo (0, 1000);
				offlineBanner.IsVisible = false;
			});
		}

		static void ShowConnectionLabel(VisualElement offlineBanner)
		{
			Device.BeginInvokeOnMainThread (async () =>
			{
				if (offlineBanner.IsVisible) 
				{
					return;
				}
				offlineBanner.Opacity = 0;
				offlineBanner.IsVisible = true; 
				await offlineBanner.FadeTo (1, 1000);
			});
		}

		public void AddLeftButtonToolbar(string title, string bindingName)
		{
			// The left button gets priority 1 and an empty automation id, and the right button
			// gets priority 0 and "NextBtn". In both, title is a localization key and bindingName
			// is a path resolved against the view model.
			AddButtonToolbar (title, bindingName, 1 , string.Empty);
		}

		public void AddRightButtonToolbar(string title, string bindingName)
		{
			AddButtonToolbar (title, bindingName, 0, "NextBtn");
		}

		private void AddButtonToolbar(string title, string bindingName, int priority, string automationId)
		{
			var nextButton = new ToolbarItem 
			{ 
				Text = Localize.GetString(title), 
				Priority = priority, 
				AutomationId = automationId
			};
			nextButton.SetBinding (ToolbarItem.CommandProperty, new Binding (bindingName));
			ToolbarItems.Add (nextButton);
		}

		public virtual void InitAutomationID()
		{
			
		}
	}
}
