/*
 * Holds a jobseeker's search criteria and converts them into the forms other code needs: a URL
 * query string, a string-keyed dictionary and a multi-line readable summary. Locations are kept as
 * "name:radius" strings. GetLocations parses them into LocationItem objects, and SetLocations
 * writes them back in the same form. Both the dictionary and the summary turn sector ids into
 * names through DataConstants.Sectors. Equals compares every criterion field and treats array
 * order as significant.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JobseekerApp.Data;
using JobseekerApp.Helpers;
using JobseekerApp.Model;
using static JobseekerApp.Model.Enums;
using static JobseekerApp.Model.Enums.Criteria;
using JobseekerApp.Resources.Resx;

namespace JobseekerApp.Dtos
{
    public class Criteria : IEquatable<Criteria>
    {
        /// <summary>
        /// Every job-type flag starts as true, so a new instance accepts all job types until a flag
        /// is cleared.
        /// </summary>
        public bool? Permanent { get; set; } = true;
        public bool? Contract { get; set; } = true;
        public bool? PartTime { get; set; } = true;
        public bool? FullTime { get; set; } = true;
        public bool? Temp { get; set; } = true;
        public decimal? MinimumSalary { get; set; }
        public SalaryType SalaryType { get; set; }
        public string[] JobTitles { get; set; }
        public int[] PreferredSectorIds { get; set; }
        public string[] Locations { get; set; }
        /// <summary>
        /// Builds a new Salary from SalaryType and MinimumSalary on each read, so it reflects the
        /// current values.
        /// </summary>
        public Salary SalaryObj => new Salary(SalaryType, MinimumSalary);

        /// <summary>
        /// Parses each "name:radius" entry, so "Leeds:10" gives radius 10, while "Leeds" or
        /// "Leeds:" fall back to Constants.RADIUS_LOCATION. A null Locations array yields an empty
        /// list, and a non-numeric radius makes Convert.ToInt32 throw.
        /// </summary>
        public List<LocationItem> GetLocations()
        {
            var result = new List<LocationItem>();
            if (Locations == null)
            {
                return result;
            }

            foreach (var location in Locations)
            {
                var split = location.Split(':');
                var radius = split.Length == 1 || string.IsNullOrEmpty(split[1]) ? 
                    Constants.RADIUS_LOCATION : Convert.ToInt32(split[1]);
                result.Add(new LocationItem(split[0], radius, true));
            }

            return result;
        }

        /// <summary>
        /// Inverse of GetLocations: each item becomes "Name:Radius" and the whole Locations array
        /// is replaced, so a LocationItem named "Leeds" with radius 5 is stored as "Leeds:5".
        /// </summary>
        public void SetLocations(List<LocationItem> toAdd)
        {
            var list = new List<string>();
            foreach (var item in toAdd)
            {
                list.Add(item.Name + ":" + item.Radius);
            }

            Locations = list.ToArray();
        }

        /// <summary>
        /// Scalar fields are checked first, and the three arrays are compared only when all of them
        /// match. Array comparison is order-sensitive, so job titles ["a","b"] and ["b","a"] make
        /// two criteria unequal.
        /// </summary>
        public bool Equals(Criteria other)
        {
            if (other == null)
            {
                return false;
            }

            if (this.MinimumSalary == other.MinimumSalary &&
                this.SalaryType == other.SalaryType &&
                this.Permanent == other.Permanent &&
                this.Contract == other.Contract &&
                this.Temp == other.Temp &&
                this.PartTime == other.PartTime &&
                this.FullTime == other.FullTime)
            {
                if (!this.PreferredSectorIds.SequenceEqual(other.PreferredSectorIds))
                {
                    return false;
                }

                if (!this.JobTitles.SequenceEqual(other.JobTitles))
                {
                    return false;
                }


                if (!this.Locations.SequenceEqual(other.Locations))
                {
                    return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Produces "key=value&amp;" pairs with a trailing '&amp;' unless userId is given. Job title
        /// and location values are URL-encoded. A null bool flag renders as an empty value, and a salary of 1500
        /// gives "salary=1500&amp;".
        /// </summary>
        public string ToQueryString(int? userId = null)
        {
            // Nullable bools interpolate as "True" or "False", and SalaryType is sent as its
            // integer value rather than its name.
            var query = $"salary={(this.MinimumSalary.HasValue ? this.MinimumSalary.Value.ToString() : string.Empty)}&" +
                $"salarytype={(int)this.SalaryType}&" +
                $"IsFullTime={this.FullTime}&" +
                $"IsPartTime={this.PartTime}&" +
                $"Permanent={this.Permanent}&" +
                $"Contract={this.Contract}&" +
                $"Temporary={this.Temp}&";

            foreach (var item in this.JobTitles)
            {
                query += "jobtitles=" + Uri.EscapeDataString(item) + "&";
            }

            foreach (var item in this.Locations)
            {
                query += "locations=" + Uri.EscapeDataString(item) + "&";
            }

            if (this.PreferredSectorIds != null)
            {
                foreach (var item in this.PreferredSectorIds)
                {
                    query += "PreferredSectorIds=" + item + "&";
                }
            }

            if (userId.HasValue)
            {
                query += "UserId=" + userId.Value.ToString();
            }

            return query;
        }

        /// <summary>
        /// Arrays are joined with commas, and sector ids are replaced by their names, leaving out
        /// any id whose lookup gives no name. A null job-type flag becomes an empty string through
        /// Nullable ToString.
        /// </summary>
        public Dictionary<string, string> ToCriteriaDictionary()
        {
            var domains = new List<string>();
           
            if (this.PreferredSectorIds != null)
            {
                foreach (var item in this.PreferredSectorIds)
                {
                    string domain;
                    // An id with no usable name is skipped by the emptiness check that follows, so
                    // it never reaches the output.
                    DataConstants.Sectors.TryGetValue(item, out domain);
                    if (!string.IsNullOrEmpty(domain))
                    {
                        domains.Add(domain);
                    }
                }                              
            }

            var dict = new Dictionary<string, string>()
            {
                { $"MinimumSalary", this.MinimumSalary.HasValue ? this.MinimumSalary.Value.ToString() : string.Empty },
                { $"SalaryType", this.SalaryType.ToString() },
                { $"JobTitles", string.Join(",", this.JobTitles) },
                { $"Locations", string.Join(",", this.Locations) },
                { $"PreferredSectorIds", string.Join(",", domains) },
                { $"Permanent", this.Permanent.ToString() },
                { $"Temp", this.Temp.ToString() },
                { $"Contract", this.Contract.ToString() },
                { $"FullTime", this.FullTime.ToString() },
                { $"PartTime", this.PartTime.ToString() },
            };

            return dict;
        }

        /// <summary>
        /// Builds the on-screen summary with sections for titles, locations, salary, sectors and
        /// job types, separated by blank lines. Each location goes on its own line beneath a
        /// "Locations:" heading.
        /// </summary>
        public string ToCriteriaString()
        {
            var userMustMatchAll = true;
            var spacer = "   |   ";
            var allCriteria = new List<string>();
            var domains = new List<string>();

            if (this.PreferredSectorIds != null)
            {
                foreach (var item in this.PreferredSectorIds)
                {
                    string domain;
                    DataConstants.Sectors.TryGetValue(item, out domain);
                    if (!string.IsNullOrEmpty(domain))
                    {
                        domains.Add(domain);
                    }
                }
            }

            var jobTypes = new List<string>();
            // Comparing the nullable flag with true lists only flags set to true, so false and
            // null are both left out.
            if (this.Permanent == userMustMatchAll)
            {
                jobTypes.Add("Permanent");
            }

            if (this.Temp == userMustMatchAll)
            {
                jobTypes.Add("Temp");
            }

            if (this.Contract == userMustMatchAll)
            {
                jobTypes.Add("Contract");
            }

            if (this.FullTime == userMustMatchAll)
            {
                jobTypes.Add("Full Time");
            }

            if (this.PartTime == userMustMatchAll)
            {
                jobTypes.Add("Part Time");
            }

            var locations = new List<string>();
            locations.Add("Locations:");
            foreach (var location in this.Locations ?? new string[0])
            {
                var split = location.Split(':');
                // Same radius fallback as GetLocations, so "Leeds:" reads "Leeds within N miles",
                // where N is Constants.RADIUS_LOCATION.
                var radius = split.Length == 1 || string.IsNullOrEmpty(split[1]) ? 
                    Constants.RADIUS_LOCATION : Convert.ToInt32(split[1]);
                locations.Add($"{split[0]} within {radius} miles");
            }

            allCriteria.Add($"Job Titles: {string.Join(", ", this.JobTitles ?? new string[0])}");
            allCriteria.Add(string.Join($"{Environment.NewLine}", locations));
            // Format "0" drops the decimals by rounding, so 1499.99 shows as £1500. Without a
            // salary an empty section is still added, which leaves an extra blank gap between the
            // locations and the sectors.
            allCriteria.Add(this.MinimumSalary.HasValue ? $"Salary: £{this.MinimumSalary.Value.ToString("0")} {(this.SalaryType == SalaryType.PerAnnum ? AppResources.perAnnumLabel : AppResources.perHourLabel)}" : string.Empty);
            allCriteria.Add($"Sectors: {string.Join(", ", domains)}");
            allCriteria.Add($"Job Types: {string.Join(", ", jobTypes)}");

            var searchGoalString = string.Join($"{Environment.NewLine}{Environment.NewLine}", allCriteria);

            return searchGoalString;
        }
    }
}
