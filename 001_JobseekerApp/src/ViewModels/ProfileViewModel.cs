/*
 * Presents the signed-in jobseeker's profile and CV by copying the cached
 * Client.ApiProfile.Profile into bindable properties, and writes user edits back through
 * SavePersonalDetails. The constructor fills the picker lists, subscribes to client events and
 * calls LoadProfileData, which runs again whenever the client reports a cache update. The picker
 * commands come in pairs: the changed handler only restores the cached value when offline, while
 * the unfocused handler stores and saves the choice. The photo and CV flows pick a source per
 * platform and hand the data to Client.ApiProfile, and the CV completion and failure events end
 * the flow on the main thread. _cvUploadProcessActive, _firstTimeUpload and _showCVUploadPrompt
 * carry state between these paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using JobseekerApp.Data;
using JobseekerApp.Dtos;
using JobseekerApp.Helpers;
using JobseekerApp.Model;
using static JobseekerApp.Model.Enums;
using static JobseekerApp.Model.Enums.GA;
using static JobseekerApp.Model.Enums.Profile;
using JobseekerApp.Resources.Resx;
using JobseekerApp.ServiceInterfaces;
using JobseekerApp.Utils;
using JobseekerApp.ViewModels.Profile;
using JobseekerApp.Views;
using JobseekerApp.Views.Profile;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;

namespace JobseekerApp.ViewModels
{
	public class ProfileViewModel : BaseViewModel
	{
		/// <summary>
		/// Both lists must be filled before LoadProfileData runs, because it looks up the profile's
		/// country and nationality in them with IndexOf. The CV completion and failure handlers are
		/// attached only when the client reports that none is registered yet. The cache-update and
		/// photo-failure handlers are attached on every construction.
		/// </summary>
		public ProfileViewModel ()
		{
			Title = "Profile & CV";
			// The lists keep the dictionaries' enumeration order. A picker index here therefore
			// matches the ElementAt position the nationality commands use on
			// DataConstants.Nationalities.
			CountriesList = DataConstants.Countries.Select(x => x.Value).ToList();
			NationalityList = DataConstants.Nationalities.Select(x => x.Value).ToList();
			Client.ProfileCacheUpdated += ClientProfileCacheUpdated;
			Client.PhotoUploadFailed += ClientPhotoUpladingFailed;
			CustomNavBrarerelLogoIsVisible = false;
			if (!Client.IsCVUploadCompleteEventRegistered())
			{
				Client.CVUploadComplete += ClientCVUpladingComplete;
			}
			if (!Client.IsCVUploadFailedEventRegistered())
			{
				Client.CVUploadFailed += ClientCVUpladingFailed;
			}
			LoadProfileData();
		}
		/// <summary>
		/// ScrollToEligibilityElement follows a saved nationality change, and ScrollToTop comes
		/// before the iPad document picker. The two Show events follow the view-all commands.
		/// </summary>
		public event EventHandler ScrollToEligibilityElement;
		public event EventHandler ScrollToTop;
		public event EventHandler ShowQualificationsEvent;
		public event EventHandler ShowExperienceEvent;

		#region Public Properties

		List<string> _countriesList;
		public List<string> CountriesList
		{
			get { return _countriesList; }
			set
			{
				// Besides its own change, the setter raises a change for OnCountryChanged.
				// Bindings to that command re-read the property and receive a freshly built
				// Command.
				if (Equals( _countriesList , value))
					return;
				_countriesList = value;
				OnPropertyChanged("OnCountryChanged");
				OnPropertyChanged();
			}
		}

		List<string> _nationalityList;
		/// <summary>
		/// Works like CountriesList, but the extra notification is for OnNationalityChanged.
		/// </summary>
		public List<string> NationalityList
		{
			get { return _nationalityList; }
			set
			{
				if (Equals( _nationalityList , value))
					return;
				_nationalityList = value;
				OnPropertyChanged("OnNationalityChanged");
				OnPropertyChanged();
			}
		}

		bool _showSignedInView;
		public bool ShowSignedInView
		{
			get { return _showSignedInView; }
			set
			{
				if (_showSignedInView == value)
					return;
				_showSignedInView = value;
				OnPropertyChanged();
			}
		}

		bool _showCVPrompt;
		public bool ShowCVPrompt
		{
			get { return _showCVPrompt; }
			set
			{
				if (_showCVPrompt == value)
					return;
				_showCVPrompt = value;
				OnPropertyChanged();
			}
		}

		ImageSource _profileImageSource;
		public ImageSource ProfileImageSource
		{
			get { return _profileImageSource; }
			set
			{
				if (Equals(_profileImageSource, value))
					return;
				_profileImageSource = value;
				OnPropertyChanged();
			}
		}

		string _changePhotoText;
		public string ChangePhotoText
		{
			get { return _changePhotoText; }
			set
			{
				// Like every string property here, the comparison ignores letter case. Assigning
				// "london" when "London" is stored counts as no change, so nothing is stored and
				// no notification is raised.
				if (string.Equals(_changePhotoText, value, StringComparison.InvariantCultureIgnoreCase))
					return;
				_changePhotoText = value;
				OnPropertyChanged();
			}
		}

		string _name;
		public string Name
		{
			get { return _name; }
			set
			{
				if (string.Equals(_name, value, StringComparison.InvariantCultureIgnoreCase))
					return;
				_name = value;
				OnPropertyChanged();
			}
		}

		string _email;
		public string Email
		{
			get { return _email; }
			set
			{
				if (string.Equals(_email, value, StringComparison.InvariantCultureIgnoreCase))
					return;
				_email = value;
				OnPropertyChanged();
			}
		}

		ImageSource _cvImageSource;
		public ImageSource CVImageSource
		{
			get { return _cvImageSource; }
			set
			{
				if (Equals(_cvImageSource, value))
					return;
				_cvImageSource = value;
				OnPropertyChanged();
			}
		}

		string _cvName;
		public string CVName
		{
			get { return _cvName; }
			set
			{
				if (string.Equals(_cvName, value, StringComparison.InvariantCultureIgnoreCase))
					return;
				_cvName = value;
				OnPropertyChanged();
			}
		}

		bool _hasCV;
		public bool HasCV
		{
			get { return _hasCV; }
			set
			{
				if (_hasCV == value)
					return;
				_hasCV = value;
				OnPropertyChanged();
			}
		}

		string _cvUploadedOn;
		public string CVUploadedOn
		{
			get { return _cvUploadedOn; }
			set
			{
				if (string.Equals(_cvUploadedOn, value, StringComparison.InvariantCultureIgnoreCase))
					return;
				_cvUploadedOn = value;
				OnPropertyChanged();
			}
		}

		string _coverLetter;
		public string CoverLetter
		{
			get { return _coverLetter; }
			set
			{
				if (string.Equals(_coverLetter, value, StringComparison.InvariantCultureIgnoreCase))
					return;
				_coverLetter = value;
				// HasCoverletter is raised too because it is computed from CoverLetter and has no
				// setter of its own to notify.
				OnPropertyChanged("HasCoverletter");
				OnPropertyChanged();
			}
		}

		public bool HasCoverletter
		{
			// The empty string that LoadProfileData stores for a missing letter counts as no
			// letter.
			get { return !string.IsNullOrEmpty(CoverLetter); }
		}

		string _personalStatement;
		public string PersonalStatement
		{
			get { return _personalStatement; }
			set
			{
				if (string.Equals(_personalStatement, value, StringComparison.InvariantCultureIgnoreCase))
					return;
				_personalStatement = value;
				OnPropertyChanged("HasPersonalStatement");
				OnPropertyChanged();
			}
		}

		public bool HasPersonalStatement
		{
			get { return !string.IsNullOrEmpty(PersonalStatement); }
		}

		/// <summary>
		/// Holds either the full cached list or, after LoadProfileData finds more than two entries,
		/// a deferred Take(2) over that list.
		/// </summary>
		IEnumerable<Experience> _workHistory;
		public IEnumerable<Experience> WorkHistory
		{
			get { return _workHistory; }
			set
			{
				if (Equals(_workHistory, value))
					return;
				_workHistory = value;
				OnPropertyChanged("HasWorkHistory");
				OnPropertyChanged();
			}
		}

		bool _showViewAllWorkHistoryButton;
		public bool ShowViewAllWorkHistoryButton
		{
			get { return _showViewAllWorkHistoryButton; }
			set
			{
				if (_showViewAllWorkHistoryButton == value)
					return;
				_showViewAllWorkHistoryButton = value;
				OnPropertyChanged();
			}
		}

		string _viewAllWorkHistoryText;
		public string ViewAllWorkHistoryText
		{
			get { return _viewAllWorkHistoryText; }
			set
			{
				if (string.Equals(_viewAllWorkHistoryText, value, StringComparison.InvariantCultureIgnoreCase))
					return;
				_viewAllWorkHistoryText = value;
				OnPropertyChanged();
			}
		}

		public bool HasWorkHistory
		{
			get
			{
				// Any() enumerates the sequence, so for a Take(2) view it reads the cached list as
				// it is at that moment.
				return WorkHistory != null && WorkHistory.Any();
			}
		}

		IEnumerable<EducationModel> _qualifications;
		public IEnumerable<EducationModel> Qualifications
		{
			get { return _qualifications; }
			set
			{
				if (Equals(_qualifications, value))
					return;
				_qualifications = value;
				OnPropertyChanged("HasQualifications");
				OnPropertyChanged();
			}
		}

		bool _showViewAllQualificationsButton;
		public bool ShowViewAllQualificationsButton
		{
			get { return _showViewAllQualificationsButton; }
			set
			{
				if (_showViewAllQualificationsButton == value)
					return;
				_showViewAllQualificationsButton = value;
				OnPropertyChanged();
			}
		}

		string _viewAllQualificationsText;
		public string ViewAllQualificationsText
		{
			get { return _viewAllQualificationsText; }
			set
			{
				if (string.Equals(_viewAllQualificationsText, value, StringComparison.InvariantCultureIgnoreCase))
					return;
				_viewAllQualificationsText = value;
				OnPropertyChanged();
			}
		}

		public bool HasQualifications
		{
			get
			{
				return Qualifications != null && Qualifications.Any();
			}
		}

		/// <summary>
		/// Becomes 0 for a profile with no country and -1 for a country that is not in
		/// CountriesList. LoadProfileData derives ShowPostcode and IsCountrySelected from it.
		/// </summary>
		int _selectedCountryIndex;
		public int SelectedCountryIndex
		{
			get { return _selectedCountryIndex; }
			set
			{
				if (_selectedCountryIndex == value)
					return;
				_selectedCountryIndex = value;
				OnPropertyChanged("OnCountryChanged");
				OnPropertyChanged();
			}
		}

		bool _isCountrySelected;
		public bool IsCountrySelected
		{
			get { return _isCountrySelected; }
			set
			{
				if (_isCountrySelected == value)
					return;
				_isCountrySelected = value;
				OnPropertyChanged();
			}
		}

		bool _showPostcode;
		public bool ShowPostcode
		{
			get { return _showPostcode; }
			set
			{
				if (_showPostcode == value)
					return;
				_showPostcode = value;
				OnPropertyChanged();
			}
		}

		string _postcode;
		public string Postcode
		{
			get { return _postcode; }
			set
			{
				if (string.Equals(_postcode, value, StringComparison.InvariantCultureIgnoreCase))
					return;
				_postcode = value;
				OnPropertyChanged("HasPostcode");
				OnPropertyChanged();
			}
		}

		public bool HasPostcode
		{
			get { return !string.IsNullOrEmpty(Postcode); }
		}

		string _town;
		public string Town
		{
			get { return _town; }
			set
			{
				if (string.Equals(_town, value, StringComparison.InvariantCultureIgnoreCase))
					return;
				_town = value;
				OnPropertyChanged("HasTown");
				OnPropertyChanged();
			}
		}

		public bool HasTown
		{
			get { return !string.IsNullOrEmpty(Town); }
		}

		bool _isBusy;
		public bool IsBusy
		{
			get { return _isBusy; }
			set
			{
				if (_isBusy == value)
					return;
				_isBusy = value;
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// Gives back the rejected postcode, or null when it has the postcode's shape.
		/// </summary>
		public Task<string> IsPostcodeValid(string postcode)
		{
			// The input must not be null. It is trimmed only for the match, so surrounding spaces
			// do not count against it. On a mismatch the untrimmed original is returned, and the
			// task is already complete when it is handed back.
			return Task.FromResult(RegexData.Postcode.IsMatch(postcode.Trim()) ? null : postcode);
		}

		/// <summary>
		/// Gives back the rejected town, or null when it reads as a place name.
		/// </summary>
		public Task<string> IsTownValid(string town)
		{
			// Follows the same rules as IsPostcodeValid: the input must not be null, it is trimmed
			// for matching, and the untrimmed value is returned when rejected.
			return Task.FromResult(RegexData.Town.IsMatch(town.Trim()) ? null : town);
		}

		bool _hasPhoneNumber;
		string _phoneNumber;
		/// <summary>
		/// Set only from LoadProfileData, so editing PhoneNumber does not update it until the
		/// profile is reloaded.
		/// </summary>
		public bool HasPhoneNumber
		{
			get { return _hasPhoneNumber; }
			set
			{
				if (_hasPhoneNumber == value)
					return;
				_hasPhoneNumber = value;
				OnPropertyChanged();
			}
		}

		public string PhoneNumber
		{
			get { return _phoneNumber; }
			set
			{
				if (string.Equals(_phoneNumber, value, StringComparison.InvariantCultureIgnoreCase))
					return;
				_phoneNumber = value;
				OnPropertyChanged();
			}
		}

		int _selectedNationalityIndex;
		public int SelectedNationalityIndex
		{
			get { return _selectedNationalityIndex; }
			set
			{
				if (_selectedNationalityIndex == value)
					return;
				_selectedNationalityIndex = value;
				OnPropertyChanged("OnNationalityChanged");
				OnPropertyChanged();
			}
		}

		bool _showEligibility;
		public bool ShowEligibility
		{
			get { return _showEligibility; }
			set
			{
				if (_showEligibility == value)
					return;
				_showEligibility = value;
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// 0 means no answer, 1 means eligible and 2 means not eligible. LoadProfileData and
		/// OnEligibilityUnfocused share this mapping.
		/// </summary>
		int _selectedEligibilityIndex;
		public int SelectedEligibilityIndex
		{
			get { return _selectedEligibilityIndex; }
			set
			{
				if (_selectedEligibilityIndex == value)
					return;
				_selectedEligibilityIndex = value;
				OnPropertyChanged();
			}
		}

		bool _hasNationality;
		public bool HasNationality
		{
			get { return _hasNationality; }
			set
			{
				if (_hasNationality == value)
					return;
				_hasNationality = value;
				OnPropertyChanged();
			}
		}
		#endregion

		/// <summary>
		/// Starts true and is cleared only after the user answers the CV prompt. Until then the
		/// prompt can return on each appearance.
		/// </summary>
		bool _showCVUploadPrompt = true;
		public override void OnAppearing()
		{
			// OnCVUploadPrompt is async void and is not awaited, so the loading indicator below is
			// closed while the prompt may still be on screen.
			base.OnAppearing();
			if (_showCVUploadPrompt)
			{
				OnCVUploadPrompt();
			}
			AlertsHelper.CloseLoading();
		}

		/// <summary>
		/// The showLoading flag is not used; every cache update reloads all properties.
		/// </summary>
		public void ClientProfileCacheUpdated(bool showLoading)
		{
			LoadProfileData();
		}

		/// <summary>
		/// A snapshot of the cached profile taken by LoadProfileData. OnCountryChanged reads its
		/// Country, while the other commands read Client.ApiProfile.Profile directly.
		/// </summary>
		JobseekerApp.Dtos.Profile _profile;

		/// <summary>
		/// When signed out, only the view flags change and earlier property values stay. When
		/// signed in but no profile is cached, it stops after setting ShowSignedInView. Otherwise
		/// each section is copied across, with most null strings turned into empty ones.
		/// </summary>
		void LoadProfileData()
		{
			AnalyticsHelper.TrackEventInsights(InsightsEvent.ProfileUpdated, this.GetType());

			ShowConnectedView = true;
			ShowOfflineView = false;
			ShowSignedInView = Client.IsSignedIn;
			if (ShowSignedInView)
			{
				_profile = Client.ApiProfile.Profile;
				// Can't find profile, stop here:
				if (_profile == null)
					return;
				// The prompt is hidden while an upload is in progress, so a cache refresh during
				// an upload does not offer it again.
				ShowCVPrompt = !_cvUploadProcessActive && Client.IsSignedIn && string.IsNullOrEmpty(_profile.CvName);

				if (string.IsNullOrEmpty(_profile.ProfileImage))
				{
					ProfileImageSource = ImageSource.FromFile("no_profile_photo");
					ChangePhotoText = Localize.GetString("addPhoto");

				}
				else
				{
					var profileImageBytes = Convert.FromBase64String(_profile.ProfileImage);
					// The bytes are decoded once, and the factory opens a new MemoryStream on
					// every call, so the control can read the image again whenever it reloads it.
					ProfileImageSource = ImageSource.FromStream(() => new System.IO.MemoryStream(profileImageBytes));
					ChangePhotoText = Localize.GetString("changePhoto");
				}
				Name = _profile.Name ?? string.Empty;
				Email = _profile.Email ?? string.Empty;

				if (string.IsNullOrEmpty(_profile.CVPreviewImage))
				{
					CVImageSource = ImageSource.FromFile("no_cv");
				}
				else
				{
					var cvImageBytes = Convert.FromBase64String(_profile.CVPreviewImage);
					CVImageSource = ImageSource.FromStream(() => new System.IO.MemoryStream(cvImageBytes));
				}
				CVName = _profile.CvName ?? string.Empty;
				HasCV = !string.IsNullOrEmpty(_profile.CvName);
				// Formats the date as day, full month name and year in the current culture. A
				// missing upload date gives an empty string.
				CVUploadedOn = _profile.CvUploadedOn.HasValue ? _profile.CvUploadedOn.Value.ToString("dd MMMM, yyyy") : string.Empty;
				// Remembered so that LogicAfterCVUpload can tell a first upload from an amendment.
				_firstTimeUpload = string.IsNullOrEmpty(_profile.CvName);

				CoverLetter = _profile.CoverLetter ?? string.Empty;
				PersonalStatement = _profile.PersonalStatement;

				if (_profile.WorkExperience != null && _profile.WorkExperience.Any())
				{
					// For example, five entries show the first two, set
					// ShowViewAllWorkHistoryButton to true and format the viewAll text with 5. Two
					// entries show the whole list with the button hidden.
					ShowViewAllWorkHistoryButton = _profile.WorkExperience.Count > 2;
					if (ShowViewAllWorkHistoryButton)
					{
						WorkHistory = _profile.WorkExperience.Take(2);
						ViewAllWorkHistoryText = string.Format(Localize.GetString("viewAll"), _profile.WorkExperience.Count);
					}
					else
					{
						WorkHistory = _profile.WorkExperience;
					}
				}
				else
				{
					WorkHistory = new List<Experience>();
				}

				if (_profile.EducationList != null && _profile.EducationList.Any())
				{
					// Uses the same rule as work history: more than two entries show two plus a
					// viewAll text carrying the total count.
					ShowViewAllQualificationsButton = _profile.EducationList.Count > 2;
					if (ShowViewAllQualificationsButton)
					{
						Qualifications = _profile.EducationList.Take(2);
						ViewAllQualificationsText = string.Format(Localize.GetString("viewAll"), _profile.EducationList.Count);
					}
					else
					{
						Qualifications = _profile.EducationList;
					}
				}
				else
				{
					Qualifications = new List<EducationModel>();
				}

				// IndexOf gives -1 for an unknown or missing country. An empty or null country
				// forces index 0. An unknown one leaves -1, which hides the postcode and clears
				// IsCountrySelected.
				var selectedCountryIndex = CountriesList.IndexOf(_profile.Country);
				if (SelectedCountryIndex != selectedCountryIndex)
				{
					SelectedCountryIndex = string.IsNullOrEmpty(_profile.Country) ? 0 : selectedCountryIndex;
				}
				// Here the postcode is shown only when the first entry in CountriesList is
				// selected, whereas OnCountryUnfocused compares the saved name with
				// AppResources.fullFormUK.
				ShowPostcode = SelectedCountryIndex == 0;
				IsCountrySelected = SelectedCountryIndex >= 0;
				Postcode = _profile.Postcode;
				Town = _profile.Town;
				PhoneNumber = _profile.PhoneNumber;
				HasPhoneNumber = !string.IsNullOrEmpty(PhoneNumber);

				string tempNationality;
				// TryGetValue leaves tempNationality null for an unknown id, which selects index
				// 0.
				DataConstants.Nationalities.TryGetValue(_profile.NationalityId, out tempNationality);
				SelectedNationalityIndex = string.IsNullOrEmpty(tempNationality) ? 0 : NationalityList.IndexOf(tempNationality);
	
				// For example, EligibleToWorkInUk false gives index 2, and null gives index 0.
				SelectedEligibilityIndex = _profile.EligibleToWorkInUk.HasValue ? (_profile.EligibleToWorkInUk.Value ? 1 : 2) : 0;
				HasNationality = _profile.NationalityId > 0;
				// The eligibility question is shown only for a chosen nationality that is not in
				// EligibleToWorkInUKNationalities.
				ShowEligibility = HasNationality && !DataConstants.EligibleToWorkInUKNationalities.ContainsKey(_profile.NationalityId);
			}
		}

		/// <summary>
		/// Each read builds a new Command. Select(x =&gt; x) wraps the cached list in a new
		/// sequence, so the WorkHistory setter sees a different object and notifies even when the
		/// list was already shown in full.
		/// </summary>
		public ICommand OnShowAllWorkHistoryCommand
		{
			get
			{
				return new Command(
					() =>
					{
						WorkHistory = Client.ApiProfile.Profile.WorkExperience.Select(x => x);
						ShowViewAllWorkHistoryButton = false;

						if (ShowExperienceEvent == null)
							return;
						ShowExperienceEvent(this, EventArgs.Empty);
					});
			}
		}

		public ICommand OnShowAllQualificationsCommand
		{
			get
			{
				return new Command(
					() =>
					{
						// Uses the same wrapping as OnShowAllWorkHistoryCommand, so Qualifications
						// always notifies.
						Qualifications = Client.ApiProfile.Profile.EducationList.Select(x => x);
						ShowViewAllQualificationsButton = false;

						if(ShowQualificationsEvent == null)
							return;
						ShowQualificationsEvent(this, EventArgs.Empty);
					});
			}
		}

		public ICommand OnChangeNameOrEmailCommand
		{
			get
			{
				return new Command(
					async () =>
					{
						// The account page opens only after the user confirms the alert; name and
						// email are not edited in this view.
						var confimAction = await AlertsHelper.ShowAlert(AlertMessages.Profile.ChangeNameOrEmail);
						if (confimAction)
						{
							UrlSchemeHelper.OpenUrl("https://www.jobsite.example/account/edit/settings");
						}
					});
			}
		}
		public ICommand EditPersonalStatementCommand
		{ 
			get 
			{
				// The Section value tells the shared edit view which text it works on.
				return new Command
				(
					async () => await Navigation.PushAsync(new EditTextView(new EditTextViewModel(Section.PersonalStatement)))
				);
			}
		}

		public ICommand EditCoverLetterCommand
		{
			get 
			{
				return new Command
				(
					async () => await Navigation.PushAsync(new EditTextView(new EditTextViewModel(Section.CoverLetter)))
				);
			}
		}

		public ICommand OnAddWorkHistoryCommand
		{
			get
			{
				// Each push creates a new view and a view model built with no arguments.
				return new Command(async () => await Navigation.PushAsync(new ExperienceView(new ExperienceViewModel())));
			}
		}

		public ICommand OnAddEducationHistoryCommand
		{
			get
			{
				return new Command(async () => await Navigation.PushAsync(new EducationView(new EducationViewModel())));
			}
		}

		/// <summary>
		/// Each field is compared with the cached profile, ignoring case under the current culture.
		/// When offline, the first changed field is put back to its cached value and the method
		/// returns, so later fields stay as typed and nothing is saved. When online, trimmed
		/// changes go into the cached profile and one SavePersonalDetails call sends them; a new
		/// postcode and phone number, for example, give one save containing both.
		/// </summary>
		public async Task OnSavePersonalDetails()
		{
			var somethingChanged = false;
	
			if (!string.Equals(Postcode, Client.ApiProfile.Profile.Postcode, StringComparison.CurrentCultureIgnoreCase))
			{
				if (!ConnectivityStatusManager.Instance.IsConnected())
				{
					Postcode = Client.ApiProfile.Profile.Postcode;
					return;
				}
				// The selected country is written along with the postcode or town. With index -1
				// the cached country is kept.
				if (SelectedCountryIndex >= 0)
					Client.ApiProfile.Profile.Country = CountriesList[SelectedCountryIndex];
				Client.ApiProfile.Profile.Postcode = Postcode?.Trim();
				somethingChanged = true;
			}
			if (!string.Equals(Town, Client.ApiProfile.Profile.Town, StringComparison.CurrentCultureIgnoreCase))
			{
				if (!ConnectivityStatusManager.Instance.IsConnected())
				{
					Town = Client.ApiProfile.Profile.Town;
					return;
				}
				if (SelectedCountryIndex >= 0)
					Client.ApiProfile.Profile.Country = CountriesList[SelectedCountryIndex];
				Client.ApiProfile.Profile.Town = Town?.Trim();
				somethingChanged = true;
			}
			if (!string.Equals(PhoneNumber, Client.ApiProfile.Profile.PhoneNumber, StringComparison.CurrentCultureIgnoreCase))
			{
				if (!ConnectivityStatusManager.Instance.IsConnected())
				{
					PhoneNumber = Client.ApiProfile.Profile.PhoneNumber;
					return;
				}
				Client.ApiProfile.Profile.PhoneNumber = PhoneNumber?.Trim();
				somethingChanged = true;
			}

			// The loading indicator appears only when a save is needed.
			if (somethingChanged)
			{
				await AlertsHelper.ShowLoading();
				await Client.ApiProfile.SavePersonalDetails();
				await AlertsHelper.CloseLoading();
			}
		}

		/// <summary>
		/// Runs while the picker changes. Online it does nothing, because the save happens in
		/// OnNationalityUnfocused. Offline, a changed selection is reset to the cached nationality,
		/// or to 0 when the cached id is unknown.
		/// </summary>
		public ICommand OnNationalityChanged
		{
			get
			{
				return new Command( 
					action =>
					{
						// ElementAt depends on NationalityList having been built from the same
						// dictionary in the same order.
						var nationalityId = DataConstants.Nationalities.ElementAt(SelectedNationalityIndex).Key;
						if (Client.ApiProfile.Profile.NationalityId != nationalityId && !ConnectivityStatusManager.Instance.IsConnected())
						{
							string tempNationality;
							DataConstants.Nationalities.TryGetValue(Client.ApiProfile.Profile.NationalityId, out tempNationality);
							SelectedNationalityIndex = string.IsNullOrEmpty(tempNationality) ? 0 : NationalityList.IndexOf(tempNationality);
							return;
						}
					});
			}
		}

		public ICommand OnNationalityUnfocused
		{
			get
			{
				return new Command(
					async action =>
					{
						// The new nationality is saved with eligibility reset. It becomes null by
						// default, or true when the nationality is in
						// EligibleToWorkInUKNationalities, so for other nationalities the user
						// must answer the question again.
						var nationalityId = DataConstants.Nationalities.ElementAt(SelectedNationalityIndex).Key;

						if (Client.ApiProfile.Profile.NationalityId != nationalityId)
						{
							await AlertsHelper.ShowLoading();
							Client.ApiProfile.Profile.NationalityId = nationalityId;
							Client.ApiProfile.Profile.EligibleToWorkInUk = null;
							if (nationalityId == 0)
							{
								Client.ApiProfile.Profile.EligibleToWorkInUk = null;
							}
							else if (DataConstants.EligibleToWorkInUKNationalities.ContainsKey(nationalityId))
							{
								Client.ApiProfile.Profile.EligibleToWorkInUk = true;
							}
							await Client.ApiProfile.SavePersonalDetails();
							await AlertsHelper.CloseLoading();

							// Raised after the save so the view can bring the eligibility question
							// into view.
							ScrollToEligibilityElement(this, new EventArgs());
						}
					});
			}
		}

		public ICommand OnCountryChanged
		{
			get
			{
				return new Command(
					action =>
					{
						// Only an offline change is undone. An empty cached country resets the
						// picker to index 0; otherwise it returns to the cached country's
						// position.
						if (SelectedCountryIndex >= 0 && Client.ApiProfile.Profile.Country != CountriesList[SelectedCountryIndex] && !ConnectivityStatusManager.Instance.IsConnected())
						{
							if (string.IsNullOrEmpty(Client.ApiProfile.Profile.Country))
							{
								SelectedCountryIndex = 0;
								return;
							}
							SelectedCountryIndex = string.IsNullOrEmpty(_profile.Country) ? 0 : CountriesList.IndexOf(Client.ApiProfile.Profile.Country);
							return;
						}
					});
			}
		}

		public ICommand OnCountryUnfocused
		{
			get
			{
				return new Command(
					async action =>
					{
						// With no selection nothing is saved. Otherwise the country is saved on
						// every loss of focus, whether or not it changed, and without the loading
						// indicator.
						if (SelectedCountryIndex < 0)
							return;
						Client.ApiProfile.Profile.Country = CountriesList[SelectedCountryIndex];
						ShowPostcode = Client.ApiProfile.Profile.Country == AppResources.fullFormUK;
						await Client.ApiProfile.SavePersonalDetails();
					});
			}
		}

		public ICommand OnEligibilityUnfocused
		{
			get
			{
				return new Command(
					async action =>
					{
						await AlertsHelper.ShowLoading();
						// The cached answer is mapped to the same 0/1/2 scale as
						// SelectedEligibilityIndex, with a missing profile counting as 0.
						var currentEligibilityIndex = Client.ApiProfile.Profile?.EligibleToWorkInUk == null ? 0 :
							(Client.ApiProfile.Profile.EligibleToWorkInUk.Value ? 1 : 2);

						// Only a differing answer is saved, but the loading indicator is shown and
						// closed in either case.
						if (SelectedEligibilityIndex != currentEligibilityIndex)
						{
							// Any index other than 1 or 2 stores null.
							switch (SelectedEligibilityIndex)
							{
								case 1:
									Client.ApiProfile.Profile.EligibleToWorkInUk = true;
									break;
								case 2:
									Client.ApiProfile.Profile.EligibleToWorkInUk = false;
									break;
								default:
									Client.ApiProfile.Profile.EligibleToWorkInUk = null;
									break;
							}
							await Client.ApiProfile.SavePersonalDetails();
						}
						await AlertsHelper.CloseLoading();

					});
			}
		}

		/// <summary>
		/// Lets the user choose between camera and photo library in a platform-specific way, then
		/// resizes the chosen image and uploads it. A failed upload comes back through the
		/// PhotoUploadFailed handler.
		/// </summary>
		public ICommand OnChangePhotoCommand
		{
			get
			{
				return new Command(
					async () =>
					{
						var brarerelPage = (BrarerelContentPage)App.ActivePage;
						var cameraUsage = false;
						var cameraPermissionStatus = PermissionStatus.Unknown;
						var storageReadPermissionStatus = PermissionStatus.Unknown;
						string validPermmision = null;

						switch (Device.OS)
						{
							case TargetPlatform.iOS:
								cameraPermissionStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
								storageReadPermissionStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Photos);
								// On iOS the statuses are only checked, never requested. The first
								// status seen is kept in AppPrefs and is not overwritten later.
								if (string.IsNullOrEmpty(AppPrefs.CameraPermission))
								{
									AppPrefs.CameraPermission = cameraPermissionStatus.ToString();
								}
								if (string.IsNullOrEmpty(AppPrefs.StorageReadPermission))
								{
									AppPrefs.StorageReadPermission = storageReadPermissionStatus.ToString();
								}

								// A granted camera, or any stored camera status other than
								// Unknown, decides validPermmision. Only when neither applies is
								// the photos status used in the same way.
								if (cameraPermissionStatus == PermissionStatus.Granted ||  AppPrefs.CameraPermission != PermissionStatus.Unknown.ToString())
								{
									validPermmision = cameraPermissionStatus == PermissionStatus.Granted ?
										cameraPermissionStatus.ToString() : AppPrefs.CameraPermission;
								}
								// ReSharper disable once RedundantIfElseBlock
								else
								{
									if (storageReadPermissionStatus == PermissionStatus.Granted || AppPrefs.StorageReadPermission != PermissionStatus.Unknown.ToString())
									{
										validPermmision = storageReadPermissionStatus == PermissionStatus.Granted ?
											storageReadPermissionStatus.ToString() : AppPrefs.StorageReadPermission;
									}
								}
								if (validPermmision != null)
								{
									// Take photo is offered only when validPermmision is Granted.
									// When there is no usable status at all, the other branch
									// offers both options.
									var selectedOption =
										await
											brarerelPage.DisplayActionSheet(Localize.GetString("uploadPhotoSelectionDescription"), Localize.GetString("cancel"), null,
												validPermmision == PermissionStatus.Granted.ToString()
													? new[] {Localize.GetString("uploadFile"), Localize.GetString("takePhoto")}
													: new[] {Localize.GetString("uploadFile")});

									if (selectedOption == Localize.GetString("takePhoto"))
									{
										cameraUsage = true;
									}
									if (selectedOption == Localize.GetString("uploadFile"))
									{
										cameraUsage = false;
									}
								}
								else
								{
									var selectedOption =
										await brarerelPage.DisplayActionSheet(Localize.GetString("uploadPhotoSelectionDescription"), Localize.GetString("cancel"), null,
											new[] { Localize.GetString("uploadFile"), Localize.GetString("takePhoto") });

									if (selectedOption == Localize.GetString("takePhoto"))
									{
										cameraUsage = true;
									}
									if (selectedOption == Localize.GetString("uploadFile"))
									{
										cameraUsage = false;
									}
								}
								break;
							case TargetPlatform.Android:
								// On Android the camera permission is requested first, and a
								// refusal ends the command. The storage permission is requested
								// only after the camera is granted.
								cameraPermissionStatus = await AndroidPermissionManager.AskAndroidPermissionCamera();
								if (cameraPermissionStatus == PermissionStatus.Granted)
								{
									storageReadPermissionStatus = await AndroidPermissionManager.AskAndroidPermissionStorage();
									if (storageReadPermissionStatus == PermissionStatus.Granted)
									{
										var selectedOption = await brarerelPage.DisplayActionSheet(Localize.GetString("uploadPhotoSelectionDescription"), Localize.GetString("cancel"), null,
													new[] { Localize.GetString("uploadFile"), Localize.GetString("takePhoto") });

										if (selectedOption == Localize.GetString("takePhoto"))
										{
											cameraUsage = true;
										}
										if (selectedOption == Localize.GetString("uploadFile"))
										{
											cameraUsage = false;
										}
									}
								}
								else
								{
									return;
								}
								break;
							case TargetPlatform.Windows:
								await AlertsHelper.ShowAlert(new DisplayAlertMessage("To be done!", "Windows work to be done.", null, null));
								break;
						}

						// The picker is started before the loading indicator appears, and the
						// indicator stays up until the picker returns.
						var mediaFileTask = cameraUsage
							? DependencyService.Get<IMediaService>().LoadCamera(new StoreCameraMediaOptions() { PhotoSize = PhotoSize.Small })
							: DependencyService.Get<IMediaService>().LoadPhotoLibrary(new PickMediaOptions { PhotoSize = PhotoSize.Small });

						await AlertsHelper.ShowLoading();
						var file = await mediaFileTask;
						await AlertsHelper.CloseLoading();
						
						// file can be null if the user cancels out
						if (file != null)
						{
							using(var stream = file.GetStream())
							{ 
								// The resized bytes are used twice: wrapped in one MemoryStream
								// for the on-screen preview, and sent unchanged to UploadPhoto.
								// The factory hands back that same stream instance each time it is
								// called.
								var resizedImageArray = DependencyService.Get<IImageService>().ResizeImage(stream, Constants.ProfilePhotoHeightDefault,
									Constants.ProfilePhotoWidthDefault);
								var resizedPhotoStream = new System.IO.MemoryStream(resizedImageArray);
								ProfileImageSource = ImageSource.FromStream(() => resizedPhotoStream);
								file.Dispose();
								await Client.ApiProfile.UploadPhoto(resizedImageArray);
							}
						}
					});
			}
		}


		/// <summary>
		/// Starts the CV flow only when ConnectivityStatusManager allows a CV upload.
		/// </summary>
		public ICommand OnChangeCVCommand
		{
			get
			{
				return new Command(
					async () =>
					{
						if (ConnectivityStatusManager.Instance.PermittedToUploadCV())
						{
							AnalyticsHelper.TrackEvent(EventAction.cv_upload_internal, EventCategory.click_event, this.GetType());
							await HandleCVUpload();
						}
					});
			}
		}

		#region CV pop up
		public delegate Task<bool> UploadCVConfirmacionEventHandler(string fileName);


		/// <summary>
		/// Returns early when no prompt is due or the client is offline, leaving
		/// _showCVUploadPrompt set so the prompt is tried again on the next appearance. Either
		/// answer is tracked and clears the flag, but only after any upload flow has been started.
		/// </summary>
		public async void OnCVUploadPrompt()
		{
			if (!ShowCVPrompt || !Client.IsConnected)
				return;
			var useCv = await AlertsHelper.ShowBrarerelAlert(AlertMessages.Profile.CV.UploadPrompt);
			//Upload now selected
			if (useCv)
			{
				AnalyticsHelper.TrackEvent(EventAction.build_profile_withCV, EventCategory.click_event, this.GetType());
				await HandleCVUpload();
			}
			//Build from scratch selected
			else
			{
				AnalyticsHelper.TrackEvent(EventAction.build_profile_manual, EventCategory.click_event, this.GetType());
			}
			_showCVUploadPrompt = false;
		}
		#endregion

		#region Actions of row 2 (upload cv)

		bool _firstTimeUpload;
		bool _cvUploadProcessActive;
		/// <summary>
		/// The active flag is set first, so a LoadProfileData during the flow hides the CV prompt;
		/// the completion and failure handlers clear it. Whichever source is chosen receives
		/// AddCloudCV as its callback.
		/// </summary>
		async Task HandleCVUpload()
		{
			_cvUploadProcessActive = true;
			await Task.Delay(50);
			if ((Device.OS == TargetPlatform.iOS))
			{
				var page = ((BrarerelContentPage) App.ActivePage);

				var selectedOption = await page.DisplayActionSheet(Localize.GetString("uploadCVSelectionDescription"), Localize.GetString("cancel"), null,
					Localize.GetString("uploadFile"), Localize.GetString("uploadFromEmailAttachment"), Localize.GetString("dropbox"));
				// The options are tested one by one. Only one can match, and a dismissed sheet
				// matches none.
				if (selectedOption == Localize.GetString("uploadFromEmailAttachment"))
				{
					await AlertsHelper.ShowUploadCVFromDeviceiOS();
				}
				if (selectedOption == Localize.GetString("dropbox"))
				{
					Client.ApiProfile.LoadDropboxFile(AddCloudCV);
					AnalyticsHelper.TrackEvent(EventAction.cv_upload_from_device, EventCategory.click_event, this.GetType());
				}
				if (selectedOption == Localize.GetString("uploadFile"))
				{
					if (App.IsIPad)
					{
						// Raised before the picker opens, and only on iPad.
						ScrollToTop(this, null);
					}
					Client.ApiProfile.LoadDocumentPicker(AddCloudCV);
					AnalyticsHelper.TrackEvent(EventAction.cv_upload_from_device, EventCategory.click_event, this.GetType());
				}
				if (selectedOption == Localize.GetString("cancel"))
				{
					return;
				}
			}
			else if (Device.OS == TargetPlatform.Android)
			{
				// On Android the storage permission must be granted before the document picker
				// opens; a refusal ends the flow without a message.
				var permmision = await AndroidPermissionManager.AskAndroidPermissionStorage();

				if (permmision == PermissionStatus.Granted)
				{
					Client.ApiProfile.LoadDocumentPicker(AddCloudCV);
					AnalyticsHelper.TrackEvent(EventAction.cv_upload_from_device, EventCategory.click_event, this.GetType());
					return;
				}
			}
			else if (Device.OS == TargetPlatform.Windows)
			{
				await AlertsHelper.ShowAlert(new DisplayAlertMessage("To be done!", "Windows work to be done.", null, null));
			}
		}

		/// <summary>
		/// Callback passed to the document picker and the Dropbox chooser; it forwards the chosen
		/// file to Client.ApiProfile.AddCloudCV.
		/// </summary>
		public async void AddCloudCV(object sender, CloudChooserResult result)
		{
			await Client.ApiProfile.AddCloudCV(result);
		}
		#endregion

		#region Cv Uploading Client logic

		async Task ClientCVUpladingComplete()
		{
			// The alerts in LogicAfterCVUpload are posted to the main thread rather than run on
			// the thread that raised the event.
			Device.BeginInvokeOnMainThread(LogicAfterCVUpload);
		}

		/// <summary>
		/// Closes open alerts, shows the client's message and clears the active flag, so a later
		/// LoadProfileData can show the CV prompt again.
		/// </summary>
		async Task ClientCVUpladingFailed(object sender, DisplayAlertMessage message)
		{
			Device.BeginInvokeOnMainThread(async () =>
			{
				AlertsHelper.CloseAll();
				await AlertsHelper.ShowAlert(message);
				_cvUploadProcessActive = false;
				AnalyticsHelper.TrackEvent(EventAction.cv_upload_fail, EventCategory.click_event, this.GetType());
			});

		}

		/// <summary>
		/// Unlike the CV handlers, this runs its alerts on the calling thread.
		/// </summary>
		async Task ClientPhotoUpladingFailed(object sender, DisplayAlertMessage message)
		{
			AlertsHelper.CloseAll();
			await AlertsHelper.ShowAlert(message);
		}


		async void LogicAfterCVUpload()
		{
			AlertsHelper.CloseAll();
			// A first upload, or a later one while OptIntoCvSearch is false, is tracked as
			// first_time or amend and asks whether to opt into CV search; a yes saves true. A user
			// who has already opted in sees only the success alert.
			if (_firstTimeUpload || !Client.ApiProfile.Profile.OptIntoCvSearch)
			{
				var label = _firstTimeUpload ? EventLabel.first_time.ToString() : EventLabel.amend.ToString();
				AnalyticsHelper.TrackEvent(EventAction.cv_upload_successful, EventCategory.click_event, label);
				var response = await AlertsHelper.ShowAlert(AlertMessages.Profile.CV.SuccessAskOptIn);
				if (response)
				{
					await AlertsHelper.ShowLoading();
					await Client.ApiProfile.SaveOptIntoCVSearch(true);
					await AlertsHelper.CloseLoading();
				}
			}
			else
			{
				await AlertsHelper.ShowAlert(AlertMessages.Profile.CV.Success);
			}
			// Cleared last, after the user has dealt with the alerts.
			_cvUploadProcessActive = false;
		}
		#endregion
	}
}
