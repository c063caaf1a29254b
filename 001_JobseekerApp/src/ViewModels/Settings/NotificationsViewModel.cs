/*
 * Shows the job alert frequency as four bool flags for binding, with at most one of them set,
 * alongside the sign-in state and a search criteria summary, all read from Client. The data is
 * loaded in the constructor and again each time Client raises InitialisationComplete. The
 * ToggleJobAlertSettings command turns its int parameter into an ApiJobAlertFrequency and updates
 * the flags. It then saves the choice through the profile API and, when the save reports success,
 * tracks an analytics event named after that frequency.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

using JobseekerApp.Helpers;
using static JobseekerApp.Model.Enums;
using static JobseekerApp.Model.Enums.GA;
using static JobseekerApp.Model.Enums.Profile;
using JobseekerApp.Utils;

namespace JobseekerApp.ViewModels.Settings
{
	public class NotificationsViewModel : BaseViewModel
	{
		#region Constructors

		public NotificationsViewModel ()
		{
			Title = Localize.GetString ("appNotifications");

			// Because of this subscription, a later client initialisation refreshes the flags and
			// the criteria text already on screen.
			Client.InitialisationComplete += Client_InitialisationComplete;
			CustomNavRightButtonVisible = false;
			CustomNavBrarerelLogoIsVisible = false;
			CustomNavBackButtonCommand = GoBack;
			// The int is parsed through its string form, so it is matched by numeric value. A
			// number with no named member still parses, and the flag switch then takes its default
			// case.
			ToggleJobAlertSettings = new Command<int> (async (parameter) => await SetAndSaveJobAlertSettings ((ApiJobAlertFrequency)Enum
				.Parse (typeof (ApiJobAlertFrequency), parameter.ToString ())));
			LoadNotificationData ();
		}

		#endregion Constructors

		#region Properties

		public ICommand ToggleJobAlertSettings
		{
			get
			{
				return toggleJobAlertSettings;
			}

			private set
			{
				if (Equals (toggleJobAlertSettings, value))
				{
					return;
				}
				toggleJobAlertSettings = value; OnPropertyChanged ();
			}
		}

		// ga event value name
		EventAction _gaValue
		{
			get
			{
				return gaValue;
			}

			set
			{
				if (gaValue == value)
				{
					return;
				}
				gaValue = value; OnPropertyChanged ();
			}
		}

		public bool IsSignedIn
		{
			get
			{
				return isSignedIn;
			}

			set
			{
				if (isSignedIn == value)
				{
					return;
				}
				isSignedIn = value; OnPropertyChanged ();
			}
		}

		public string SearchCriteria
		{
			get
			{
				return searchCriteria;
			}

			set
			{
				if (String.Equals (searchCriteria, value, StringComparison.Ordinal))
				{
					return;
				}
				searchCriteria = value; OnPropertyChanged ();
			}
		}

		public bool Daily
		{
			get
			{
				return daily;
			}

			set
			{
				if (daily == value)
				{
					return;
				}
				daily = value;
				OnPropertyChanged ();
			}
		}

		public bool Weekly
		{
			get
			{
				return weekly;
			}

			set
			{
				if (weekly == value)
				{
					return;
				}
				weekly = value;
				OnPropertyChanged ();
			}
		}

		public bool Off
		{
			get
			{
				return off;
			}

			set
			{
				if (off == value)
				{
					return;
				}
				off = value;
				OnPropertyChanged ();
			}
		}

		public bool TwiceDaily
		{
			get
			{
				return twiceDaily;
			}

			set
			{
				if (twiceDaily == value)
				{
					return;
				}
				twiceDaily = value;
				OnPropertyChanged ();
			}
		}

		#endregion Properties

		#region Helper Methods

		private void SetNotificationFrequencyFlag (ApiJobAlertFrequency notificationJobAlert)
		{
			// Clearing all four flags first keeps them exclusive, so each toggle below always
			// moves its flag from false to true.
			ResetNotificationFrequency ();

			switch (notificationJobAlert)
			{
				case ApiJobAlertFrequency.Off:
					_gaValue = EventAction.off;
					Off = !Off;
					break;

				case ApiJobAlertFrequency.TwiceDaily:
					_gaValue = EventAction.twice_daily;
					TwiceDaily = !TwiceDaily;
					break;

				case ApiJobAlertFrequency.Daily:
					_gaValue = EventAction.daily;
					Daily = !Daily;
					break;

				case ApiJobAlertFrequency.Weekly:
					_gaValue = EventAction.weekly;
					Weekly = !Weekly;
					break;

				// An unlisted frequency leaves every flag false but still records twice_daily as
				// the analytics action.
				default:
					_gaValue = EventAction.twice_daily;
					break;
			}
		}

		private void Client_InitialisationComplete ()
		{
			LoadNotificationData ();
		}

		/// <summary>
		/// Loads the notifiation data.
		/// </summary>
		private void LoadNotificationData ()
		{
			IsSignedIn = Client.IsSignedIn;
			// The frequency flags are set whether or not the user is signed in; only the criteria
			// text depends on sign-in.
			SetNotificationFrequencyFlag (Client.ApiProfile.Profile.AlertFrequency);
			SearchCriteria = IsSignedIn ? Client.ApiCriteria.Criteria.ToCriteriaString () : string.Empty;
		}

		/// <summary>
		/// Resets the notification frequency.
		/// </summary>
		public void ResetNotificationFrequency ()
		{
			TwiceDaily = false;
			Daily = false;
			Weekly = false;
			Off = false;
		}

		private async Task SetAndSaveJobAlertSettings (ApiJobAlertFrequency value)
		{
			try
			{
				// Choosing the frequency that is already saved does nothing: no loading indicator,
				// no save and no analytics event.
				if (Client.ApiProfile.Profile.AlertFrequency != value)
				{
					await AlertsHelper.ShowLoading ();
					// The flags and _gaValue change before the save, so the screen shows the new
					// choice while the request runs. A false result from the save leaves them as
					// set.
					SetNotificationFrequencyFlag (value);

					if (await Client.ApiProfile.SaveNotificationJobAlert (new Dtos.ApiNotificationDto { AlertFrequency = value }))
					{
						AnalyticsHelper.TrackEvent (_gaValue, EventCategory.key_event, GetType ());
					}

					await AlertsHelper.CloseLoading ();
				}
			}
			catch (Exception ex)
			{
				// The loading indicator is closed here as well, so an exception from the save or
				// from tracking does not leave it showing.
				await AlertsHelper.CloseLoading ();
				AsyncErrorHandler.HandleException (ex);
			}
		}

		#endregion Helper Methods

		#region Fields

		ICommand toggleJobAlertSettings;

		EventAction gaValue;

		bool isSignedIn;

		string searchCriteria;

		bool daily;

		bool weekly;

		bool off;

		bool twiceDaily;

		#endregion Fields
	}
}
