/*
 * Extends IViewModel with a read-only ParentIsFilters flag and two commands for binding.
 */
using System.Windows.Input;

namespace JobseekerApp.ServiceInterfaces
{
    public interface ICriteriaViewModel : IViewModel
    {
        bool ParentIsFilters { get;}
        ICommand GoBackToFiltersCommand { get; }
        ICommand ValidateAndGo { get; }
    }
}
