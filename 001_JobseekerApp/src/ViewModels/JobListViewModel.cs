using System.Threading.Tasks;

namespace JobseekerApp.ViewModels
{
    /// <summary>
    /// Scrolling list of the feed, shown a page at a time; the list view asks for the next page
    /// when its last item appears.
    /// </summary>
    public class JobListViewModel : JobResultsBaseViewModel
    {
        const int PageSize = 20;

        public JobListViewModel()
        {
            _toTake = PageSize;
        }

        public Task LoadNextSetInList()
        {
            // JobsCount holds every job that passes the filters, so once all of them are listed
            // there is no next page.
            if (JobList.Count < JobsCount)
            {
                _toTake += PageSize;
                // Not a user refresh, so the new jobs are appended to the list in place.
                OnJobCacheUpdated(false);
            }

            return Task.CompletedTask;
        }
    }
}
