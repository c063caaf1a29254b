/*
 * Backs the salary step of the criteria flow. It loads the stored salary and its type from
 * Client.ApiCriteria, lets the user edit the amount as text and toggle between per-annum and
 * per-hour, and writes the result back through SetSalary before navigating. Whether the parent is
 * a LookingForViewModel decides the title, whether saving shows a loading indicator, and whether
 * leaving pops the stack or pushes LocationsView. Unsaved changes are found by comparing the
 * current values with a fresh read of the stored salary.
 */
using JobseekerApp.Data;
using JobseekerApp.Helpers;
using JobseekerApp.Model;
using static JobseekerApp.Model.Enums.Criteria;
using JobseekerApp.Utils;
using JobseekerApp.Views.Criteria;
using System;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace JobseekerApp.ViewModels.Criteria
{
    public class SalaryViewModel : BaseCriteriaViewModel
    {
        #region --Constructors--
        /// <summary>
        /// Parent is assigned first because the Title choice reads ParentIsFilters, which
        /// dereferences Parent.
        /// </summary>
        public SalaryViewModel(BaseViewModel parent)
        {
            Parent = parent;

            Title = ParentIsFilters ?
                Localize.GetString("filters_SalaryTitle") :
                Localize.GetString("searchProcess_SalaryTitle");

            Salary salary = Client.ApiCriteria.GetSalary();

            SalaryType = salary.SalaryType;
            // A stored minimum of 0 or less shows as an empty entry rather than "0", so
            // SalaryHasValue starts false.
            SalaryString = salary.MinimumSalary > 0 ? salary.MinimumSalary.ToString() : string.Empty;

            LoadValidateAndGoCommand();

            CustomNavRightButtonEnabled = SalaryHasValue;
        }
        #endregion

        #region --Attributes, Properties & Indexers--
        private ICommand _validateAndGo;

        private BaseViewModel _parent;
        private BaseViewModel Parent
        {
            get
            {
                return _parent;
            }
            set
            {
                if (object.Equals(_parent, value))
                    return;

                _parent = value;

                OnPropertyChanged("ParentIsFilters");
                OnPropertyChanged("Parent");
            }
        }

        public string SalaryTypeText => SalaryIsPerAnnum ? Localize.GetString("perAnnumLabel") : Localize.GetString("perHourLabel");
        /// <summary>
        /// The switch text names the other type: while per annum it offers the hourly label, and
        /// the reverse.
        /// </summary>
        public string SalarySwitchText => Localize.GetString("switchSalaryTypeLabel") + (!SalaryIsPerAnnum ? Localize.GetString("perAnnumLabel") : Localize.GetString("perHourLabel"));
        public string SalaryHeaderLabel => Localize.GetString("salaryHeaderLabel");
        public string CurrencySymbol => Localize.GetString("currencySymbol");

        public bool SalaryIsPerAnnum => SalaryType == SalaryType.PerAnnum;

        private SalaryType _salaryType;

        public SalaryType SalaryType
        {
            get
            {
                return _salaryType;
            }
            set
            {
                if (_salaryType == value)
                    return;

                _salaryType = value;

                OnPropertyChanged("SalaryIsPerAnnum");
                OnPropertyChanged("SalaryTypeText");
                OnPropertyChanged("SalarySwitchText");
                OnPropertyChanged("_isModified");
                OnPropertyChanged("SalaryType");
            }
        }

        public decimal Salary
        {
            get
            {
                // Empty text returns 0, and text Convert.ToDecimal cannot parse (for example
                // "12a") also returns 0, so both count as no salary for SalaryHasValue.
                if (string.IsNullOrEmpty(SalaryString))
                    return 0;

                try
                {
                    return Convert.ToDecimal(SalaryString);
                }
                catch
                {
                    return 0;
                }
            }
        }

        private string _salary;
        public string SalaryString
        {
            get
            {
                return _salary;
            }
            set
            {
                // An unchanged string returns early, so no change notifications are raised.
                if (string.Equals(_salary, value))
                    return;

                _salary = value;

                OnPropertyChanged("Salary");
                OnPropertyChanged("SalaryHasValue");
                OnPropertyChanged("_isModified");
                OnPropertyChanged("SalaryString");
            }
        }

        public bool SalaryHasValue => Salary > 0;

        /// <summary>
        /// The exact runtime type is compared, so a subclass of LookingForViewModel would not count
        /// as the filters parent.
        /// </summary>
        public sealed override bool ParentIsFilters => Parent.GetType() == typeof(LookingForViewModel);

        /// <summary>
        /// Re-reads the stored salary on every access. For example, with 30000 per annum stored,
        /// the text "30000" and PerAnnum give false, while empty text gives Salary 0, which differs
        /// from 30000, so it gives true.
        /// </summary>
        private bool _isModified
        {
            get
            {
                Salary salary = Client.ApiCriteria.GetSalary();

                if (Salary != salary.MinimumSalary)
                    return true;

                if (SalaryType != salary.SalaryType)
                    return true;

                return false;
            }
        }
        #endregion

        #region --Commands-
        /// <summary>
        /// A new Command is built each time this property is read.
        /// </summary>
        public override ICommand GoBackToFiltersCommand => new Command(async () =>
        {
            if (_isModified)
            {
                bool response = await AlertsHelper.ShowAlert(AlertMessages.Profile.SaveChanges);

                if (response)
                {
                    // willSave is computed before CheckData runs. With an empty salary or one that
                    // passes validation, CheckData saves and navigates itself, so this returns. If
                    // validation fails, CheckData only shows an alert, and control falls through
                    // to GoToView, which leaves without saving.
                    bool willSave = !SalaryHasValue || ValidateSalary() == null;

                    await CheckData();

                    if (willSave)
                        return;
                }
            }

            await GoToView();
        });

        public override ICommand ValidateAndGo => _validateAndGo;

        private void LoadValidateAndGoCommand()
        {
            // CanExecute follows SalaryHasValue, but it is only re-queried when
            // OnSalaryEntryChanged calls ChangeCanExecute.
            _validateAndGo = new Command(async () => await CheckData(), () => SalaryHasValue);
        }

        #region --Render Methods--
        async Task GoToView()
        {
            if (ParentIsFilters)
            {
                // Pops only when a page lies beneath. The loading indicator shown in CheckData is
                // closed either way.
                if (Navigation.NavigationStack.Count > 1)
                    await Navigation.PopAsync();

                await AlertsHelper.CloseLoading();
            }
            else
                await Navigation.PushAsync(new LocationsView(new LocationsViewModel(this)));
        }

        async Task CheckData()
        {
            // An empty or zero amount skips validation and is saved as 0.
            if (SalaryHasValue)
            {
                DisplayAlertMessage alertMessage = ValidateSalary();

                if (alertMessage != null)
                {
                    await AlertsHelper.ShowAlert(alertMessage);
                    return;
                }
            }

            if (ParentIsFilters)
                await AlertsHelper.ShowLoading();

            await Client.ApiCriteria.SetSalary(Salary, SalaryType, ParentIsFilters);

            await GoToView();
        }
        #endregion

        #region --Misc Methods--
        private DisplayAlertMessage ValidateSalary()
        {
            if (SalaryIsPerAnnum)
            {
                // An amount equal to the minimum passes. Only values strictly below it return the
                // alert.
                if (Salary < Constants.MINIMUM_ANNUAL_SALARY)
                    return AlertMessages.Criteria.BelowMinimumAnnualSalary;
            }
            else
            {
                if (Salary < Constants.MINIMUM_HOURLY_SALARY)
                    return AlertMessages.Criteria.BelowMinimumHourlySalary;
            }

            return null;
        }
        #endregion

        public void OnSalaryEntryChanged(string salary)
        {
            // Reads SalaryHasValue from SalaryString rather than from the argument.
            CustomNavRightButtonEnabled = SalaryHasValue;

            (_validateAndGo as Command)?.ChangeCanExecute();
        }

        public void ChangedSalaryType()
        {
            // The amount is cleared before the type flips, so a figure entered for one type is not
            // carried over to the other.
            SalaryString = string.Empty;

            SalaryType = SalaryType == SalaryType.PerAnnum ?
                SalaryType.PerHour :
                SalaryType.PerAnnum;
        }
        #endregion
    }
}
