/*
 * Holds the user's job-search Criteria object and lets view models read and edit its fields: job
 * titles, sectors, salary, locations, job types and the date-posted filter. Each setter compares
 * the new value with the current one and returns early if nothing changed. Otherwise it writes
 * into Criteria and, when asked, calls UpdateData, which uploads to the server when signed in and
 * otherwise saves to the cache. An Rx timer started by GetScheduledCriteria refreshes the criteria
 * from the server in the background. Criteria must be set through SetCriteria before the field
 * accessors run, since they dereference it without a null check.
 */
using Fusillade;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using JobseekerApp.Data;
using JobseekerApp.Dtos;
using JobseekerApp.Extensions;
using JobseekerApp.Helpers;
using JobseekerApp.Model;
using static JobseekerApp.Model.Enums.Criteria;
using static JobseekerApp.Model.Enums.GA;
using static JobseekerApp.Model.Enums.Jobs;
using JobseekerApp.Service;
using JobseekerApp.Utils;
using JobseekerApp.ViewModels.Criteria;
using Salary = JobseekerApp.Model.Salary;

namespace JobseekerApp.ApiClients
{
    /// <summary>
    /// Failures in the async members are passed to AsyncErrorHandler and then rethrown, so callers
    /// still see them.
    /// </summary>
    public class ApiCriteria
    {
        private readonly ApiClient _client;
        /// <summary>
        /// The date-posted filter lives only in this field, not in Criteria, so it is neither
        /// uploaded nor cached by UpdateData.
        /// </summary>
        private DatePostedType _datePostedSelected;
        /// <summary>
        /// The subscription to the refresh timer, or null when no schedule runs; the tick handler
        /// returns early when it is null.
        /// </summary>
        private IDisposable _criteriaTimer;

        public ApiCriteria(ApiClient client)
        {
            _client = client;
            _datePostedSelected = DatePostedType.Anytime;
        }

        public Criteria Criteria { get; private set; }

        public void DisposeScheduledCriteria()
        {
            if (_criteriaTimer == null)
                return;
            _criteriaTimer.Dispose();
            _criteriaTimer = null;
        }

        /// <summary>
        /// Disposes any running schedule first, so at most one timer subscription exists at a time.
        /// </summary>
        public void GetScheduledCriteria()
        {
            if (_criteriaTimer != null)
                DisposeScheduledCriteria();
            _criteriaTimer = GetCriteriaTimer();
        }

        private IDisposable GetCriteriaTimer()
        {
            // The first tick fires after five seconds with index 0, then one tick fires per
            // CriteriaScheduleDuration with rising indexes; the async lambda runs detached, so its
            // exceptions must be caught inside it.
            return Observable.Timer(TimeSpan.FromSeconds(5), ApiServiceData.CriteriaScheduleDuration)
                .Subscribe(async index => {
                    if (_criteriaTimer == null)
                        return;

                    // The server is not asked while the cached criteria are younger than one
                    // schedule period (IsCacheValidForKey is true when a fetch is due). This also
                    // applies to the first tick.
                    var cacheValid = await ApiServiceData.IsCacheValidForKey(ApiService.Keys.criteria.ToString(), ApiServiceData.CriteriaScheduleDuration);
                    if (!cacheValid)
                        return;

                    try
                    {
                        // Only the first tick is sent at user-initiated priority; later ticks use
                        // the background queue so they do not compete with user requests.
                        await GetCriteria((index == 0) ? Priority.UserInitiated : Priority.Background);
                    }
                    catch (Exception)
                    {
                        // GetCriteria has already reported the error; the next tick tries again.
                    }

                });
        }

        /// <summary>
        /// Replaces the whole object that the getters and setters below read and mutate in place.
        /// </summary>
        internal void SetCriteria(Criteria criteria)
        {
            Criteria = criteria;
        }

        public async Task GetCriteria(Priority priority)
        {
            try
            {
                // The fetched result is not used here; ConfigureAwait(false) lets the continuation
                // run off the caller's context.
                await ApiService.Criteria.GetCriteria(priority).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }

        public async Task SaveCriteria()
        {
            try
            {
                await ApiService.Criteria.SaveCacheCriteria(Criteria);
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }

        public DatePostedType GetDatePosted()
        {
            return _datePostedSelected;
        }

        /// <summary>
        /// Fresh items are built on each call, so callers cannot change the stored selection by
        /// editing them.
        /// </summary>
        public List<DatePostedItem> GetDatePostedList()
        {
            var list = new List<DatePostedItem> {
                new DatePostedItem(DatePostedType.Anytime,false),
                new DatePostedItem(DatePostedType.Today,false),
                new DatePostedItem(DatePostedType.LastThreeDays,false),
                new DatePostedItem(DatePostedType.LastWeek,false)
            };

            // Marks the item whose type matches the current choice; with LastWeek selected, only
            // the fourth item has Selected true.
            return new List<DatePostedItem>(list.Select(i =>
            {
                i.Selected = i.Type == _datePostedSelected;
                return i;
            }));
        }

        public void SetDatePosted(DatePostedItem datePostedItem)
        {
            // Reselecting the current option is ignored, so no analytics event is sent for it.
            if (datePostedItem.Type == _datePostedSelected)
                return;
            _datePostedSelected = datePostedItem.Type;

            // Anytime has no case in the switch, so this default covers it.
            var action = EventAction.date_posted_anytime;
            switch (_datePostedSelected)
            {
                case DatePostedType.Today:
                    action = EventAction.date_posted_today;
                    break;
                case DatePostedType.LastThreeDays:
                    action = EventAction.date_posted_last_three_days;
                    break;
                case DatePostedType.LastWeek:
                    action = EventAction.date_posted_last_week;
                    break;
            }

            AnalyticsHelper.TrackEvent(action, EventCategory.click_event, typeof(DatePostedViewModel));
        }

        public List<JobTitleItem> GetJobTitles()
        {
            // Every stored title comes back marked as selected.
            return Criteria.JobTitles == null ? new List<JobTitleItem>() : Criteria.JobTitles.Select(j => new JobTitleItem(j, true)).ToList();
        }

        public async Task SetJobTitles(List<JobTitleItem> jobTitlesSelected, bool updateCriteria = false)
        {
            try
            {
                var newJobTitles = jobTitlesSelected.Select(s => s.Name).ToArray();
                // The comparison is order-sensitive: stored ["A","B"] against new ["B","A"] counts
                // as a change and is written. When no titles are stored, the new list is always
                // written.
                if (Criteria.JobTitles != null && Criteria.JobTitles.SequenceEqual(newJobTitles))
                    return;
                Criteria.JobTitles = newJobTitles;
                if (updateCriteria)
                    await UpdateData();
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }

        public int[] GetSectors()
        {
            // Returns an empty array rather than null when no sectors are stored.
            return Criteria.PreferredSectorIds == null ? new int[0] : Criteria.PreferredSectorIds;
        }

        public async Task SetSectors(List<SectorItem> sectorsList, bool updateCriteria = false)
        {
            try
            {
                // Only the ids of ticked sectors are kept, in the order of the incoming list.
                var sectorIds = sectorsList.Where(s => s.Selected).Select(se => se.Id);
                var selectSectors = sectorIds.ToArray();
                if (Criteria.PreferredSectorIds != null && selectSectors.SequenceEqual(Criteria.PreferredSectorIds))
                    return;
                Criteria.PreferredSectorIds = selectSectors;
                if (updateCriteria)
                    await UpdateData();
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }

        public Salary GetSalary()
        {
            return Criteria.SalaryObj;
        }

        public async Task SetSalary(decimal salary, SalaryType salaryType, bool updateCriteria = false)
        {
            try
            {
                // Counts as unchanged only when the type matches and a stored minimum equals the
                // new value; with no stored minimum, any value is written, 0 included.
                if (salaryType == Criteria.SalaryType && Criteria.MinimumSalary.HasValue && salary == Criteria.MinimumSalary.GetValueOrDefault())
                    return;
                Criteria.MinimumSalary = salary;
                Criteria.SalaryType = salaryType;
                if (updateCriteria)
                    await UpdateData();
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }

        public async Task<List<LocationItem>> GetLocationSuggestions(SuggestionObject suggestionObject)
        {
            try
            {
                string[] stringSuggestions = new string[] { };

                // Text matching the postcode pattern is sent to the postcode lookup, all other
                // text to the place-name lookup.
                if (RegexData.Postcode.IsMatch(suggestionObject.EnteredText))
                {
                    stringSuggestions = await ApiService.Utils.GetPostcodeSuggestions(suggestionObject);
                }
                else
                {
                    stringSuggestions = await ApiService.Utils.GetLocationSuggestions(suggestionObject);
                }

                var results =
                    new List<LocationItem>(
                        stringSuggestions.Select(s => new LocationItem(s, 10, false)).Take(3));
                return results;
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }

        public List<LocationItem> GetLocations()
        {
            return Criteria.GetLocations();
        }

        public async Task SetLocations(List<LocationItem> locationsToAdd, bool updateCriteria)
        {
            try
            {
                if (Criteria.Locations != null)
                {
                    string[] localLocationsArray = Criteria.Locations;
                    string[] updateLocationsArray = LocationsToArray(locationsToAdd);
                    // The check ignores order: new items Leeds/10 and York/5 become
                    // "Leeds:10","York:5", which after sorting equal stored ["York:5","Leeds:10"],
                    // so the method returns without writing.
                    if (Criteria.Locations.OrderBy(l => l).SequenceEqual(updateLocationsArray.OrderBy(l => l)))
                        return;
                }
                Criteria.SetLocations(locationsToAdd.ToList());
                if (updateCriteria)
                    await UpdateData();
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }

        private string[] LocationsToArray(List<LocationItem> locations)
        {
            List<string> list = new List<string>();
            foreach (LocationItem location in locations)
            {
                // Builds the "Name:Radius" string form used in the comparison above.
                list.Add(location.Name + ":" + location.Radius);
            }
            return list.ToArray();
        }

        public List<JobTypeItem> GetJobType()
        {
            List<JobTypeItem> list = JobTypeItem.JobTypeItems;
            // Select is lazy, so the trailing ToList is what runs the lambda and sets Selected; a
            // null flag in Criteria shows the type as selected.
            list.Where(j => j.Name == Types.Permanent.ToFriendlyString()).Select(s =>
            {
                s.Selected = Criteria.Permanent ?? true;
                return s;
            }).ToList();
            list.Where(j => j.Name == Types.Contract.ToFriendlyString()).Select(s =>
            {
                s.Selected = Criteria.Contract ?? true;
                return s;
            }).ToList();
            list.Where(j => j.Name == Types.Temporary.ToFriendlyString()).Select(s =>
            {
                s.Selected = Criteria.Temp ?? true;
                return s;
            }).ToList();
            return list;
        }

        public List<JobTypeItem> GetHoursJobType()
        {
            List<JobTypeItem> list = JobTypeItem.JobHoursItems;
            // Same pattern as GetJobType for the hour options: a null flag reads as selected.
            list.Where(j => j.Name == Types.IsFullTime.ToFriendlyString()).Select(s =>
            {
                s.Selected = Criteria.FullTime ?? true;
                return s;
            }).ToList();
            list.Where(j => j.Name == Types.IsPartTime.ToFriendlyString()).Select(s =>
            {
                s.Selected = Criteria.PartTime ?? true;
                return s;
            }).ToList();
            return list;
        }

        /// <summary>
        /// Does not change Criteria itself; it persists the flags already set, or just calls
        /// FinishedSearchProcess when no update is requested.
        /// </summary>
        public async Task UpdateJobTypes(bool updateCriteria = false)
        {
            try
            {
                if (updateCriteria)
                    await UpdateData();
                else
                    await _client.FinishedSearchProcess();
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }

        public async Task RefineSearch()
        {
            try
            {
                // Reloads jobs at user-initiated priority so the refined results appear promptly.
                await _client.ApiJobs.GetJobs(Priority.UserInitiated);
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }

        public async Task UpdateData()
        {
            try
            {
                // Signed-in users get the criteria uploaded; otherwise they are only written to
                // the local cache.
                if (_client.IsSignedIn)
                    await ApiService.Criteria.UploadCriteria(Criteria);
                else
                    await SaveCriteria();
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }
    }
}
