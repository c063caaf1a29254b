/*
 * Base for criteria view models: subclasses report whether their parent is filters and supply
 * commands to return there and to validate.
 */
using System.Windows.Input;
using JobseekerApp.ServiceInterfaces;

namespace JobseekerApp.ViewModels.Criteria
{
    public abstract class BaseCriteriaViewModel : BaseViewModel, ICriteriaViewModel
    {
        public abstract bool ParentIsFilters { get; }

        #region Commands

        public abstract ICommand GoBackToFiltersCommand { get; }

        public abstract ICommand ValidateAndGo { get; }
        #endregion
    }
}
