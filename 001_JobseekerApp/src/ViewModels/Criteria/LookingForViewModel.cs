/*
 * Shows the user's saved job-search criteria (date posted, job titles, salary, locations, sectors
 * and five job-type flags) and lets them be trimmed, toggled or edited. LoadDataCriteria copies
 * everything from Client.ApiCriteria into bindable properties; it runs on construction, on each
 * OnAppearing and on every CriteriaCacheUpdated event. List taps arrive through the *ItemClicked
 * setters, whose handlers either remove the item and write the shortened list back, or push an
 * edit page. Job-type taps toggle one flag and then write all five back through SaveJobTypes.
 * After a removal, the _doesNotNeedRefresh flag makes the next load skip once.
 */
using JobseekerApp.Data;
using JobseekerApp.Model;
using JobseekerApp.Utils;
using System;
using System.Windows.Input;
using Xamarin.Forms;
using JobseekerApp.ViewModels.Criteria;
using JobseekerApp.ApiClients;
using JobseekerApp.Views.Criteria;
using static JobseekerApp.Model.Enums;
using static JobseekerApp.Model.Enums.GA;
using JobseekerApp.Helpers;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace JobseekerApp.ViewModels.Criteria
{
    public class LookingForViewModel : BaseViewModel
    {
        private ObservableCollection<DatePostedItem> _DatePostedSelected;
        public ObservableCollection<DatePostedItem> DatePostedSelected
        {
            get
            {
                return _DatePostedSelected;
            }
            set
            {
                if (Equals(_DatePostedSelected, value))
                    return;
                _DatePostedSelected = value;
                OnPropertyChanged("DatePostedSelected");
            }
        }

        private DatePostedItem _DatePostedItemClicked;
        public DatePostedItem DatePostedItemClicked
        {
            get
            {
                return _DatePostedItemClicked;
            }
            set
            {
                // The handler runs only when the value really changes, and before PropertyChanged
                // is raised, so assigning the same item twice does nothing.
                if (Equals(_DatePostedItemClicked, value))
                    return;
                _DatePostedItemClicked = value;
                OnDatePostedItemClickedChanged();
                OnPropertyChanged("DatePostedItemClicked");
            }
        }

        private ObservableCollection<JobTitleItem> _JobTitles;
        public ObservableCollection<JobTitleItem> JobTitles
        {
            get
            {
                return _JobTitles;
            }
            set
            {
                if (Equals(_JobTitles, value))
                    return;
                _JobTitles = value;
                OnPropertyChanged("JobTitles");
            }
        }

        private JobTitleItem _JobTitleItemClicked;
        public JobTitleItem JobTitleItemClicked
        {
            get
            {
                return _JobTitleItemClicked;
            }
            set
            {
                if (Equals(_JobTitleItemClicked, value))
                    return;
                _JobTitleItemClicked = value;
                // The handler may assign null back to this property. That nested set runs the
                // handler again, which returns at once on null, and then both sets raise
                // PropertyChanged.
                OnJobTitleItemClickedChanged();
                OnPropertyChanged("JobTitleItemClicked");
            }
        }

        private Salary _SalaryObj;
        public Salary SalaryObj
        {
            get
            {
                return _SalaryObj;
            }
            private set
            {
                if (Equals(_SalaryObj, value))
                    return;
                _SalaryObj = value;
                // Salary is computed from SalaryObj, so bindings to Salary are told to re-read
                // whenever SalaryObj changes.
                OnPropertyChanged("Salary");
                OnPropertyChanged("SalaryObj");
            }
        }

        /// <summary>
        /// Builds a fresh one-element collection on every read, holding the formatted minimum
        /// salary. SalaryObj must be non-null by then, or reading this throws a
        /// NullReferenceException.
        /// </summary>
        public ObservableCollection<object> Salary
        {
            get
            {
                ObservableCollection<object> SalaryObj = new ObservableCollection<object>();
                SalaryObj.Add(new RO<string>(StringFormatting.FormatSalary(this.SalaryObj.MinimumSalary, this.SalaryObj.SalaryType, true)));
                return SalaryObj;
            }
        }

        private object _EditSalaryItemClicked;
        public object EditSalaryItemClicked
        {
            get
            {
                return _EditSalaryItemClicked;
            }
            set
            {
                if (Equals(_EditSalaryItemClicked, value))
                    return;
                _EditSalaryItemClicked = value;
                OnEditSalaryItemClickedChanged();
                OnPropertyChanged("EditSalaryItemClicked");
            }
        }

        private ObservableCollection<LocationItem> _Locations;
        public ObservableCollection<LocationItem> Locations
        {
            get
            {
                return _Locations;
            }
            set
            {
                if (Equals(_Locations, value))
                    return;
                _Locations = value;
                OnPropertyChanged("Locations");
            }
        }

        private LocationItem _LocationsItemClicked;
        public LocationItem LocationsItemClicked
        {
            get
            {
                return _LocationsItemClicked;
            }
            set
            {
                if (Equals(_LocationsItemClicked, value))
                    return;
                _LocationsItemClicked = value;
                OnLocationsItemClickedChanged();
                OnPropertyChanged("LocationsItemClicked");
            }
        }

        private ObservableCollection<SectorItem> _Sectors;
        public ObservableCollection<SectorItem> Sectors
        {
            get
            {
                return _Sectors;
            }
            set
            {
                if (Equals(_Sectors, value))
                    return;
                _Sectors = value;
                OnPropertyChanged("Sectors");
            }
        }

        private SectorItem _SectorsItemClicked;
        public SectorItem SectorsItemClicked
        {
            get
            {
                return _SectorsItemClicked;
            }
            set
            {
                if (Equals(_SectorsItemClicked, value))
                    return;
                _SectorsItemClicked = value;
                OnSectorsItemClickedChanged();
                OnPropertyChanged("SectorsItemClicked");
            }
        }


        private bool IsPermanent_;
        public bool IsPermanent
        {
            get { return IsPermanent_; }
            set
            {
                if (IsPermanent_ == value)
                    return;
                IsPermanent_ = value;
                // Bindings re-read all five tap-command properties, each of whose getters returns
                // a new Command, and then the flag itself is announced. The other four job-type
                // setters do the same.
                OnPropertyChanged("OnPermanentTapped");
                OnPropertyChanged("OnContractTapped");
                OnPropertyChanged("OnTemporaryTapped");
                OnPropertyChanged("OnFullTimeTapped");
                OnPropertyChanged("OnPartTimeTapped");

                OnPropertyChanged("IsPermanent");
            }
        }

        private bool IsContract_;
        public bool IsContract
        {
            get { return IsContract_; }
            set
            {
                if (IsContract_ == value)
                    return;
                IsContract_ = value;
                OnPropertyChanged("OnPermanentTapped");
                OnPropertyChanged("OnContractTapped");
                OnPropertyChanged("OnTemporaryTapped");
                OnPropertyChanged("OnFullTimeTapped");
                OnPropertyChanged("OnPartTimeTapped");

                OnPropertyChanged("IsContract");
            }
        }

        private bool IsTemporary_;
        public bool IsTemporary
        {
            get { return IsTemporary_; }
            set
            {
                if (IsTemporary_ == value)
                    return;
                IsTemporary_ = value;
                OnPropertyChanged("OnPermanentTapped");
                OnPropertyChanged("OnContractTapped");
                OnPropertyChanged("OnTemporaryTapped");
                OnPropertyChanged("OnFullTimeTapped");
                OnPropertyChanged("OnPartTimeTapped");

                OnPropertyChanged("IsTemporary");
            }
        }

        private bool IsFullTime_;
        public bool IsFullTime
        {
            get { return IsFullTime_; }
            set
            {
                if (IsFullTime_ == value)
                    return;
                IsFullTime_ = value;
                OnPropertyChanged("OnPermanentTapped");
                OnPropertyChanged("OnContractTapped");
                OnPropertyChanged("OnTemporaryTapped");
                OnPropertyChanged("OnFullTimeTapped");
                OnPropertyChanged("OnPartTimeTapped");

                OnPropertyChanged("IsFullTime");
            }
        }

        private bool IsPartTime_;
        public bool IsPartTime
        {
            get { return IsPartTime_; }
            set
            {
                if (IsPartTime_ == value)
                    return;
                IsPartTime_ = value;
                OnPropertyChanged("OnPermanentTapped");
                OnPropertyChanged("OnContractTapped");
                OnPropertyChanged("OnTemporaryTapped");
                OnPropertyChanged("OnFullTimeTapped");
                OnPropertyChanged("OnPartTimeTapped");

                OnPropertyChanged("IsPartTime");
            }
        }

        public LookingForViewModel()
        {
            Title = string.Empty;

            LoadDataCriteria();

            // Every later cache update reloads the properties through the same method, subject to
            // its one-shot skip.
            Client.CriteriaCacheUpdated += LoadDataCriteria;
        }

        public override void OnAppearing()
        {
            LoadDataCriteria();
            base.OnAppearing();
        }

        private void LoadDataCriteria(bool showLoading = false)
        {
            // The insights event is tracked before the skip check, so it is logged even when the
            // reload is skipped.
            AnalyticsHelper.TrackEventInsights(InsightsEvent.CriteriaUpdated, this.GetType());

            // This is a one-shot skip. After a list item has been removed and written back, the
            // next load returns without rebuilding, and the collection already on screen is kept.
            // The flag is cleared here, so later loads run normally.
            if (this._doesNotNeedRefresh)
            {
                this._doesNotNeedRefresh = false;
                return;
            }

            // This always holds exactly one item: the current date-posted value.
            DatePostedSelected = new ObservableCollection<DatePostedItem>
            {
                new DatePostedItem(Client.ApiCriteria.GetDatePosted(), false)
            };

            JobTitles = new ObservableCollection<JobTitleItem>(Client.ApiCriteria.GetJobTitles());

            // Assigning SalaryObj also refreshes the computed Salary list through the setter's
            // extra notification.
            SalaryObj = Client.ApiCriteria.GetSalary();

            Locations = new ObservableCollection<LocationItem>(Client.ApiCriteria.GetLocations());

            var sec = Client.ApiCriteria.GetSectors();
            // Keeps only the DataConstants.Sectors entries whose key is among the saved keys, in
            // DataConstants order, not saved order. For example, saved keys {B, A} with constants
            // ordered A, B, C give items A then B. Saved keys missing from the constants are
            // dropped, and a repeated key gives one item.
            Sectors = new ObservableCollection<SectorItem>(DataConstants.Sectors.Where(s1 => sec.Contains(s1.Key)).Select(s => new SectorItem(s.Key, s.Value, true)));

            // Each flag is copied only when the stored value is non-null. A null leaves the
            // property as it was, including any value from an earlier load.
            if (Client.ApiCriteria.Criteria.Permanent.HasValue) this.IsPermanent = Client.ApiCriteria.Criteria.Permanent.Value;
            if (Client.ApiCriteria.Criteria.Contract.HasValue) this.IsContract = Client.ApiCriteria.Criteria.Contract.Value;
            if (Client.ApiCriteria.Criteria.Temp.HasValue) this.IsTemporary = Client.ApiCriteria.Criteria.Temp.Value;
            if (Client.ApiCriteria.Criteria.FullTime.HasValue) this.IsFullTime = Client.ApiCriteria.Criteria.FullTime.Value;
            if (Client.ApiCriteria.Criteria.PartTime.HasValue) this.IsPartTime = Client.ApiCriteria.Criteria.PartTime.Value;
        }

        public void OnJobTitleItemClickedChanged()
        {
            if (JobTitleItemClicked == null)
                return;

            // At least one job title always remains. For example, with three titles a tap removes
            // one and saves two, and a second tap leaves one. After that, a tap only clears the
            // selection.
            if(JobTitles.Count() < 2)
            {
                JobTitleItemClicked = null;
                return;
            }


            JobTitles.Remove(JobTitleItemClicked);
            // Writes the shortened list back. Then it sets the flag so that the next
            // LoadDataCriteria call returns without rebuilding the collections.
            Client.ApiCriteria.SetJobTitles(JobTitles.ToList(), true);
            _doesNotNeedRefresh = true;
        }

        public void OnLocationsItemClickedChanged()
        {
            if (LocationsItemClicked == null)
                return;

            // This keeps the same one-item minimum as job titles.
            if (Locations.Count() < 2)
            {
                LocationsItemClicked = null;
                return;
            }

            Locations.Remove(LocationsItemClicked);
            Client.ApiCriteria.SetLocations(Locations.ToList(), true);
            _doesNotNeedRefresh = true;
        }
        
        public void OnSectorsItemClickedChanged()
        {
            if (SectorsItemClicked == null)
                return;

            // This keeps the same one-item minimum as job titles.
            if (Sectors.Count() < 2)
            {
                SectorsItemClicked = null;
                return;
            }

            Sectors.Remove(SectorsItemClicked);
            Client.ApiCriteria.SetSectors(Sectors.ToList(), true);
            _doesNotNeedRefresh = true;
        }

        public void OnDatePostedItemClickedChanged()
        {
            // The setter calls this on every change of DatePostedItemClicked, with no null test,
            // so any new value opens the date-posted page.
            Navigation.PushAsync(new DatePostedView());
        }

        public void OnEditSalaryItemClickedChanged()
        {
            if (EditSalaryItemClicked == null)
                return;

            Navigation.PushAsync(new SalaryView(new SalaryViewModel(this)));
            // Clearing the value lets a later tap on the same item change it again and re-run
            // this. The nested set reaches this handler with null, which returns.
            EditSalaryItemClicked = null;
        }

        /// <summary>
        /// Writes all five flags, not only the one just toggled, and then calls UpdateJobTypes.
        /// </summary>
        private void SaveJobTypes()
        {
            Client.ApiCriteria.Criteria.Permanent = IsPermanent;
            Client.ApiCriteria.Criteria.Contract = IsContract;
            Client.ApiCriteria.Criteria.Temp = IsTemporary;
            Client.ApiCriteria.Criteria.FullTime = IsFullTime;
            Client.ApiCriteria.Criteria.PartTime = IsPartTime;

            Client.ApiCriteria.UpdateJobTypes(true);
        }

        /// <summary>
        /// The three remove handlers set this; LoadDataCriteria reads and clears it.
        /// </summary>
        private bool _doesNotNeedRefresh;



        /// <summary>
        /// Each read builds a new Command, and the edit page's view model receives this instance.
        /// The other two edit commands follow the same pattern.
        /// </summary>
        public ICommand EditJobTitlesCommand
        {
            get { return new Command(() => { Navigation.PushAsync(new JobTitlesView(new JobTitlesViewModel(this))); }); }
        }

        public ICommand EditLocationsCommand
        {
            get { return new Command(() => { Navigation.PushAsync(new LocationsView(new LocationsViewModel(this))); }); }
        }

        public ICommand EditSectorsCommand
        {
            get { return new Command(() => { Navigation.PushAsync(new SectorsView(new SectorsViewModel(this))); }); }
        }

        public ICommand OnRefineSearchCommand
        {
            get
            {
                // Hides the criteria panel and switches to the jobs feed before awaiting the
                // refined search. If App.MainView is null, the UI steps are skipped but the search
                // still runs.
                return new Command(async () =>
                {
                    AnalyticsHelper.TrackEvent(EventAction.refine_jobs, EventCategory.click_event, this.GetType());
                    App.MainView?.HideLookingFor();
                    App.MainView?.DetailView.ChangeTab(Model.Enums.Utils.TabIndex.JobsFeed, Model.Enums.Utils.SubTabIndex.None);
                    await Client.ApiCriteria.RefineSearch();
                });
            }
        }

        /// <summary>
        /// Each command toggles its flag, which raises notifications for all five commands, and
        /// then saves every flag.
        /// </summary>
        public ICommand OnPermanentTapped { get { return new Command(() => { IsPermanent = !IsPermanent; SaveJobTypes(); }); } }
        public ICommand OnContractTapped { get { return new Command(() => { IsContract = !IsContract; SaveJobTypes(); }); } }
        public ICommand OnTemporaryTapped { get { return new Command(() => { IsTemporary = !IsTemporary; SaveJobTypes(); }); } }
        public ICommand OnFullTimeTapped { get { return new Command(() => { IsFullTime = !IsFullTime; SaveJobTypes(); }); } }
        public ICommand OnPartTimeTapped { get { return new Command(() => { IsPartTime = !IsPartTime; SaveJobTypes(); }); } }
    }
}
