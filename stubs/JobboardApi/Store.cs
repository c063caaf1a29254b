// Stand-in for the job board's HTTP API: the state it keeps in memory (users, tokens, profiles,
// criteria, job feedback, applications, uploads, e-mailed jobs, device tokens, app feedback, logged
// errors), the seed jobs and locations, and the rules that compute every answer from them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JobboardApi
{
    public class Screening
    {
        public int Id { get; set; }
        public string Question { get; set; }
        public bool ExpectedAnswer { get; set; }
    }

    /// <summary>
    /// A seed job. AgeDays and DaysLeft count from the server's start; SalaryType is the app's
    /// SalaryType number (1 per hour ... 5 per annum); CoverLetterPreference 1 optional, 2 required, 3 none.
    /// </summary>
    public class Job
    {
        public int JobId { get; set; }
        public int ProfileId { get; set; }
        public string JobTitle { get; set; }
        public string CompanyName { get; set; }
        public string Town { get; set; }
        public int SectorId { get; set; }
        public string Description { get; set; }
        public decimal? SalaryFrom { get; set; }
        public decimal? SalaryTo { get; set; }
        public int SalaryType { get; set; } = 5;
        public bool Permanent { get; set; }
        public bool Contract { get; set; }
        public bool Temporary { get; set; }
        public bool IsFullTime { get; set; }
        public bool IsPartTime { get; set; }
        public double AgeDays { get; set; }
        public double DaysLeft { get; set; } = 28;
        public bool EligibleUkOnly { get; set; }
        public bool IsExternalJob { get; set; }
        public string ExternalUrl { get; set; }
        public int CoverLetterPreference { get; set; } = 1;
        public string[] Skills { get; set; }
        public Screening[] ScreeningQuestions { get; set; }
        public DateTime PostedOn { get; set; }
        public DateTime ExpiryOn { get; set; }
        public bool IsExpired => ExpiryOn < DateTime.Now;
    }

    public class Location
    {
        public string Name { get; set; }
        public double Lat { get; set; }
        public double Lon { get; set; }
        public string[] Postcodes { get; set; } = new string[0];
    }

    public class User
    {
        public int UserId { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string CreatedBy { get; set; }
        public int FailedSignIns { get; set; }
        public JObject Profile { get; set; }
        public JObject Criteria { get; set; }
        public Dictionary<int, Feedback> Feedback { get; } = new Dictionary<int, Feedback>();
    }

    public record Feedback(int JobId, bool Response, DateTime ResponseDate);
    public record Application(int UserId, int JobId, string CoverLetter, JToken ScreeningAnswers, int SourceId, bool FailedScreening, DateTime AppliedOn);
    public record Mail(int? UserId, string EmailFrom, string EmailTo, int JobId, string Subject, DateTime SentOn);
    public record Upload(int UserId, string Kind, string Name, byte[] Bytes, DateTime UploadedOn);
    public record DeviceToken(string Token, int? UserId, DateTime RegisteredOn);
    public record Activity(int UserId, DateTime On);

    public class Store
    {
        public const int MaxFailedSignIns = 5;
        static readonly string[] Sources = { "None", "JobStack", "Shortlist", "Applied", "Discardlist" };
        static readonly string[] Periods = { "", "hour", "day", "week", "month", "annum" };
        static readonly string[] CvTypes = { "pdf", "txt", "doc", "docx", "rtf" };
        int _nextId = 1;

        public DateTime Started { get; } = DateTime.Now;
        public List<Job> Jobs { get; } = new List<Job>();
        public List<Location> Locations { get; } = new List<Location>();
        public List<User> Users { get; } = new List<User>();
        public Dictionary<string, User> Tokens { get; } = new Dictionary<string, User>();
        public List<Application> Applications { get; } = new List<Application>();
        public List<Mail> Mails { get; } = new List<Mail>();
        public List<Upload> Uploads { get; } = new List<Upload>();
        public List<DeviceToken> DeviceTokens { get; } = new List<DeviceToken>();
        public List<JToken> AppFeedback { get; } = new List<JToken>();
        public List<JToken> Errors { get; } = new List<JToken>();
        public List<string> PasswordResets { get; } = new List<string>();
        public List<Activity> ActiveUsers { get; } = new List<Activity>();

        /// <summary>
        /// Set by tests: the next request to this path is answered with FailNextStatus and no body.
        /// </summary>
        public string FailNextPath { get; set; }
        public int FailNextStatus { get; set; }

        /// <summary>
        /// Reads jobs.json and locations.json from the folder when they are there.
        /// </summary>
        public Store(string seedFolder = null)
        {
            var jobs = Path.Combine(seedFolder ?? "", "jobs.json");
            var locations = Path.Combine(seedFolder ?? "", "locations.json");
            if (seedFolder != null && File.Exists(jobs))
                JsonConvert.DeserializeObject<List<Job>>(File.ReadAllText(jobs)).ForEach(j => AddJob(j));
            if (seedFolder != null && File.Exists(locations))
                Locations.AddRange(JsonConvert.DeserializeObject<List<Location>>(File.ReadAllText(locations)));
        }

        public Job AddJob(Job job)
        {
            job.PostedOn = Started.AddDays(-job.AgeDays);
            job.ExpiryOn = Started.AddDays(job.DaysLeft);
            Jobs.Add(job);
            return job;
        }

        /// <summary>
        /// Without criteria the user gets empty ones, which sign-in reports as CriteriaEmpty.
        /// </summary>
        public User AddUser(string email, string password, string forename = null, string surname = null, JObject criteria = null, bool optInToJobAlerts = false)
        {
            var user = new User { UserId = 70001 + Users.Count, Email = email, Password = password };
            user.Criteria = criteria ?? JObject.FromObject(new { Permanent = true, Contract = true, PartTime = true, FullTime = true, Temp = true, MinimumSalary = (decimal?)null, SalaryType = 5, JobTitles = new string[0], PreferredSectorIds = new int[0], Locations = new string[0] });
            user.Profile = JObject.FromObject(new
            {
                NationalityId = 0, user.UserId, IsEmpty = true, CVPreviewImage = (string)null, CvName = (string)null, OptIntoCvSearch = false,
                OptIntoJobAlerts = optInToJobAlerts, OptIntoBrarerelContact = false, OptIntoBrarerelMarketing = false, OptIntoThirdPartyMarketing = false,
                Email = email, PhoneNumber = (string)null, CoverLetter = (string)null, PersonalStatement = (string)null, Postcode = (string)null,
                Country = (string)null, Town = (string)null, EligibleToWorkInUk = (bool?)null, AlertFrequency = optInToJobAlerts ? 2 : 0,
                WorkExperience = new JArray(), Education = new JArray(), Skills = new JArray(), LastEdited = (DateTime?)null, CvUploadedOn = (DateTime?)null,
                Title = (string)null, Forename = forename, Surname = surname, PhotoLastUpdated = false, ProfileImage = (string)null
            });
            Users.Add(user);
            return user;
        }

        public string IssueToken(User user)
        {
            var token = Guid.NewGuid().ToString("N");
            Tokens[token] = user;
            return token;
        }

        public User UserOf(string token) => token != null && Tokens.TryGetValue(token, out var user) ? user : null;

        public User FindUser(string email) => Users.FirstOrDefault(u => string.Equals(u.Email, email?.Trim(), StringComparison.OrdinalIgnoreCase));

        #region Auth

        public object SignIn(JObject request)
        {
            string email = (string)request?["Email"], password = (string)request?["Password"];
            if (string.IsNullOrWhiteSpace(email))
                return Failed(string.IsNullOrEmpty(password) ? new[] { 1, 6 } : new[] { 1 });
            if (string.IsNullOrEmpty(password))
                return Failed(6);
            var user = FindUser(email);
            if (user == null)
                return Failed(12);
            if (user.FailedSignIns >= MaxFailedSignIns)
                return Failed(11);
            if (user.Password != password)
                return Failed(++user.FailedSignIns >= MaxFailedSignIns ? 11 : 12);
            user.FailedSignIns = 0;
            return SignedIn(user, request);
        }

        public object Register(JObject request)
        {
            string email = ((string)request?["Email"])?.Trim(), password = (string)request?["Password"];
            string first = ((string)request?["FirstName"])?.Trim(), last = ((string)request?["LastName"])?.Trim();
            var criteria = request?["Criteria"] as JObject;
            var errors = new List<int>();
            if (string.IsNullOrEmpty(email)) errors.Add(1);
            else if (!Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$")) errors.Add(2);
            else if (email.Length < 4 || email.Length > 64) errors.Add(4);
            else if (FindUser(email) != null) errors.Add(3);
            if (string.IsNullOrEmpty(password)) errors.Add(6);
            else if (password.Length < 6 || password.Length > 32) errors.Add(5);
            if (string.IsNullOrEmpty(first)) errors.Add(7);
            else if (first.Length > 50) errors.Add(8);
            if (string.IsNullOrEmpty(last)) errors.Add(9);
            else if (last.Length > 50) errors.Add(10);
            if (criteria == null) errors.Add(13);
            if (errors.Count > 0)
                return Failed(errors.ToArray());
            var user = AddUser(email, password, first, last, criteria, (bool?)request["OptInToJobAlerts"] ?? false);
            user.CreatedBy = (string)request["CreatedBy"];
            return SignedIn(user, request);
        }

        static object Failed(params int[] errors) => new { Token = (string)null, Profile = (JObject)null, Criteria = (JObject)null, Errors = errors, CriteriaEmpty = false };

        object SignedIn(User user, JObject request)
        {
            RecordFeedback(user, request["JobFeedback"]);
            AddDeviceToken(user, (string)request["DeviceToken"]);
            var empty = !HasItems(user.Criteria["JobTitles"]) && !HasItems(user.Criteria["Locations"]);
            return new { Token = IssueToken(user), Profile = ProfileOf(user), user.Criteria, Errors = new int[0], CriteriaEmpty = empty };
        }

        public bool ForgottenPassword(string email)
        {
            var user = FindUser(email);
            if (user != null)
                PasswordResets.Add(user.Email);
            return user != null;
        }

        public object IsUsernameAvailable(string username) => new { IsValid = !string.IsNullOrWhiteSpace(username) && FindUser(username) == null };

        public object AddDeviceToken(User user, string token)
        {
            if (string.IsNullOrEmpty(token))
                return new { Status = false, Error = 3 };
            DeviceTokens.RemoveAll(d => d.Token == token);
            DeviceTokens.Add(new DeviceToken(token, user?.UserId, DateTime.Now));
            return new { Status = true, Error = 0 };
        }

        public object RemoveDeviceToken(string token)
        {
            if (string.IsNullOrEmpty(token))
                return new { Errors = 3 };
            DeviceTokens.RemoveAll(d => d.Token == token);
            return new { Errors = 0 };
        }

        #endregion

        #region Jobs

        /// <summary>
        /// Later ResponseDate wins for a job already given feedback.
        /// </summary>
        public void RecordFeedback(User user, JToken list)
        {
            foreach (var item in (list as JArray ?? new JArray()).OfType<JObject>())
            {
                var feedback = new Feedback((int)item["JobId"], (bool)item["Response"], (DateTime?)item["ResponseDate"] ?? DateTime.Now);
                if (!user.Feedback.TryGetValue(feedback.JobId, out var old) || old.ResponseDate <= feedback.ResponseDate)
                    user.Feedback[feedback.JobId] = feedback;
            }
        }

        public object PostFeedback(User user, JToken list)
        {
            if (user == null)
                return new { Status = false, Error = 2 };
            if (!HasItems(list))
                return new { Status = false, Error = 3 };
            RecordFeedback(user, list);
            return new { Status = true, Error = 0 };
        }

        /// <summary>
        /// Job id to JobSource (2 shortlisted, 3 applied, 4 discarded) for a signed-in user.
        /// </summary>
        public Dictionary<int, int> SourcesOf(User user)
        {
            var sources = user.Feedback.Values.ToDictionary(f => f.JobId, f => f.Response ? 2 : 4);
            foreach (var application in Applications.Where(a => a.UserId == user.UserId))
                sources[application.JobId] = 3;
            return sources;
        }

        /// <summary>
        /// The same for a signed-out app, from the ids it sends.
        /// </summary>
        public Dictionary<int, int> SourcesOf(JObject request)
        {
            var sources = new Dictionary<int, int>();
            foreach (var id in Ids(request?["ShortlistJobIds"])) sources[id] = 2;
            foreach (var id in Ids(request?["DiscardedJobIds"])) sources[id] = 4;
            return sources;
        }

        public object SignedInGetJobs(User user, JObject request, string baseUrl)
        {
            if (user == null)
                return new { RecruiterProfiles = (object)null, DeepLink = (object)null, Jobs = (object)null, NewRecommendationsCount = 0 };
            return GetJobs(user.Criteria, SourcesOf(user), user, request, baseUrl);
        }

        public object SignedOutGetJobs(JObject request, string baseUrl) => GetJobs(request?["Criteria"] as JObject, SourcesOf(request), null, request, baseUrl);

        /// <summary>
        /// The whole job list of the app: every job with a source of the user's, then the
        /// unexpired jobs matching the criteria as the feed (JobSource 1), newest first.
        /// </summary>
        public object GetJobs(JObject criteria, Dictionary<int, int> sources, User user, JObject request, string baseUrl)
        {
            var jobs = new List<JObject>();
            foreach (var job in Jobs.OrderByDescending(j => j.PostedOn))
            {
                if (sources.TryGetValue(job.JobId, out var source))
                    jobs.Add(ToDto(job, source, user, baseUrl));
                else if (!job.IsExpired && Matches(job, criteria))
                    jobs.Add(ToDto(job, 1, user, baseUrl));
            }
            var recommended = Ids(request?["RecommendedJobIds"]);
            var deepLink = Ids(request?["DeepLinkJobIds"]).Select(id => Jobs.FirstOrDefault(j => j.JobId == id)).Where(j => j != null);
            return new
            {
                RecruiterProfiles = Jobs.Where(j => jobs.Any(d => (int)d["JobId"] == j.JobId)).GroupBy(j => j.ProfileId)
                    .Select(g => new { ProfileId = g.Key, EncodedImage = (byte[])null, ContactName = g.First().CompanyName, Email = (string)null }).ToList(),
                DeepLink = deepLink.Select(j => ToDto(j, sources.TryGetValue(j.JobId, out var s) ? s : 1, user, baseUrl)).ToList(),
                Jobs = jobs,
                NewRecommendationsCount = jobs.Count(j => (int)j["JobSource"] == 1 && !recommended.Contains((int)j["JobId"]))
            };
        }

        /// <summary>
        /// A user's own source first, then the one the app names (JobStack when none fits).
        /// </summary>
        public JObject GetJob(User user, int id, string source, string baseUrl)
        {
            var job = Jobs.FirstOrDefault(j => j.JobId == id);
            if (job == null)
                return null;
            if (user == null || !SourcesOf(user).TryGetValue(id, out var jobSource))
                jobSource = Math.Max(Array.FindIndex(Sources, n => n.Equals(source, StringComparison.OrdinalIgnoreCase)), 1);
            return ToDto(job, jobSource, user, baseUrl);
        }

        /// <summary>
        /// Titles: every word of one of the criteria's titles is in the job title. Locations
        /// "Name:miles" (10 miles when none), by name or postcode. Salary compared per hour
        /// (37.5 hours a week). Job type flags: null counts as true.
        /// </summary>
        public bool Matches(Job job, JObject c)
        {
            if (c == null)
                return true;
            var titles = Strings(c["JobTitles"]);
            if (titles.Length > 0 && !titles.Any(t => Words(t).All(Words(job.JobTitle).Contains)))
                return false;
            var sectors = Ids(c["PreferredSectorIds"]);
            if (sectors.Length > 0 && !sectors.Contains(job.SectorId))
                return false;
            var locations = Strings(c["Locations"]);
            if (locations.Length > 0 && !locations.Any(l => IsNear(job, l)))
                return false;
            var minimum = (decimal?)c["MinimumSalary"] ?? 0;
            if (minimum > 0 && (job.SalaryTo == null || (double)job.SalaryTo / HoursPer(job.SalaryType) < (double)minimum / HoursPer((int?)c["SalaryType"] ?? 5)))
                return false;
            if (!(job.Permanent && Flag(c, "Permanent") || job.Contract && Flag(c, "Contract") || job.Temporary && Flag(c, "Temp")))
                return false;
            return job.IsFullTime && Flag(c, "FullTime") || job.IsPartTime && Flag(c, "PartTime");
        }

        bool IsNear(Job job, string entry)
        {
            var parts = entry.Split(':');
            var miles = parts.Length > 1 && int.TryParse(parts[1], out var m) ? m : 10;
            Location place = Resolve(parts[0]), town = Resolve(job.Town);
            if (place == null || town == null)
                return string.Equals(parts[0].Trim(), job.Town, StringComparison.OrdinalIgnoreCase);
            return Miles(place, town) <= miles;
        }

        public JObject ToDto(Job job, int source, User user, string baseUrl)
        {
            var applied = user == null ? null : Applications.LastOrDefault(a => a.UserId == user.UserId && a.JobId == job.JobId);
            return JObject.FromObject(new
            {
                job.JobId, job.ProfileId, job.JobTitle, DisplayLocation = job.Town, DisplaySalary = Salary(job, false), ShortDisplaySalary = Salary(job, true),
                job.Description, JobUrl = $"{baseUrl}/jobs/{job.JobId}", job.ExternalUrl, LogoImage = (string)null, LogoUrl = (string)null,
                ApplcationCount = Applications.Count(a => a.JobId == job.JobId), job.CompanyName, job.IsPartTime, job.IsFullTime, job.Permanent,
                job.Contract, job.Temporary, job.EligibleUkOnly, job.IsExternalJob, IsNew = DateTime.Now.Subtract(job.PostedOn).Days < 2,
                job.PostedOn, job.ExpiryOn, AppliedOn = applied?.AppliedOn, LastModified = job.PostedOn,
                ScreeningQuestions = (job.ScreeningQuestions ?? new Screening[0]).Select(q => new { q.Id, job.JobId, q.Question, Answer = (bool?)null }),
                Skills = job.Skills ?? new string[0], JobSource = source, job.CoverLetterPreference
            });
        }

        static string Salary(Job job, bool brief)
        {
            if (job.SalaryTo == null)
                return brief ? "Competitive" : "Competitive salary";
            string Amount(decimal v) => job.SalaryType != 5 ? "£" + v.ToString("0.00", CultureInfo.InvariantCulture)
                : brief ? "£" + (v / 1000).ToString("0.#", CultureInfo.InvariantCulture) + "k" : "£" + v.ToString("#,0", CultureInfo.InvariantCulture);
            var range = job.SalaryFrom == null || job.SalaryFrom == job.SalaryTo ? Amount(job.SalaryTo.Value) : $"{Amount(job.SalaryFrom.Value)} - {Amount(job.SalaryTo.Value)}";
            return brief ? range : $"{range} per {Periods[job.SalaryType]}";
        }

        /// <summary>
        /// Error is the app's ApplyErrorCode; a wrong screening answer is an application that
        /// failed screening (no error).
        /// </summary>
        public object Apply(User user, JObject request)
        {
            if (user == null)
                return new { FailedScreening = false, Error = 2 };
            var job = Jobs.FirstOrDefault(j => j.JobId == ((int?)request?["JobId"] ?? 0));
            if (job == null)
                return new { FailedScreening = false, Error = 3 };
            if (job.IsExpired)
                return new { FailedScreening = false, Error = 8 };
            if (Applications.Any(a => a.UserId == user.UserId && a.JobId == job.JobId))
                return new { FailedScreening = false, Error = 4 };
            if (job.EligibleUkOnly && (bool?)user.Profile["EligibleToWorkInUk"] == false)
                return new { FailedScreening = false, Error = 11 };
            var letter = (string)request["CoverLetter"];
            if (job.CoverLetterPreference == 2 && string.IsNullOrWhiteSpace(letter))
                return new { FailedScreening = false, Error = 9 };
            var answers = new Dictionary<int, bool?>();
            foreach (var answer in (request["ScreeningAnswers"] as JArray ?? new JArray()).OfType<JObject>())
                answers[(int)answer["Id"]] = (bool?)answer["UserAnswer"];
            var questions = job.ScreeningQuestions ?? new Screening[0];
            if (questions.Any(q => !answers.TryGetValue(q.Id, out var a) || a == null))
                return new { FailedScreening = false, Error = 7 };
            var failed = questions.Any(q => answers[q.Id] != q.ExpectedAnswer);
            Applications.Add(new Application(user.UserId, job.JobId, job.CoverLetterPreference == 3 ? null : letter, request["ScreeningAnswers"],
                (int?)request["SourceId"] ?? 0, failed, DateTime.Now));
            return new { FailedScreening = failed, Error = 0 };
        }

        public bool EmailJob(User user, JObject request)
        {
            var mail = new Mail(user?.UserId, (string)request?["EmailFrom"], (string)request?["EmailTo"], (int?)request?["JobId"] ?? 0, (string)request?["Subject"], DateTime.Now);
            if (string.IsNullOrWhiteSpace(mail.EmailFrom) || string.IsNullOrWhiteSpace(mail.EmailTo) || !Jobs.Any(j => j.JobId == mail.JobId))
                return false;
            Mails.Add(mail);
            return true;
        }

        #endregion

        #region Profile and criteria

        public JObject ProfileOf(User user)
        {
            var profile = (JObject)user.Profile.DeepClone();
            profile["IsEmpty"] = string.IsNullOrEmpty((string)profile["CvName"]) && !HasItems(profile["WorkExperience"])
                && !HasItems(profile["Education"]) && string.IsNullOrEmpty((string)profile["PersonalStatement"]);
            return profile;
        }

        public object GetProfile(User user) => user == null ? new { Profile = (JObject)null, Error = 2 } : new { Profile = ProfileOf(user), Error = 0 };

        /// <summary>
        /// Applies one change to the user's profile and answers ProfileResponse with the whole
        /// profile; no body is PostDataRequired.
        /// </summary>
        public object SaveProfile(User user, JToken body, Action<JObject> change)
        {
            if (user == null)
                return new { Profile = (JObject)null, Error = 2 };
            if (body == null || body.Type == JTokenType.Null)
                return new { Profile = ProfileOf(user), Error = 3 };
            change(user.Profile);
            user.Profile["LastEdited"] = DateTime.Now;
            return new { Profile = ProfileOf(user), Error = 0 };
        }

        public object UploadProfile(User user, JObject body) => SaveProfile(user, body, p =>
        {
            foreach (var property in body.Properties().Where(x => x.Name != "UserId" && x.Name != "Email"))
                p[property.Name] = property.Value.DeepClone();
            p["WorkExperience"] = Numbered(p["WorkExperience"]);
            p["Education"] = Numbered(p["Education"]);
            foreach (var dirty in p.Properties().Where(x => x.Name.EndsWith("IsDirty")).ToList())
                dirty.Value = false;
        });

        public object SavePersonalDetails(User user, JObject body) => SaveProfile(user, body, p =>
        {
            foreach (var name in new[] { "PhoneNumber", "Postcode", "NationalityId", "EligibleToWorkInUk", "Town", "Country" })
                p[name] = body[name]?.DeepClone();
        });

        /// <summary>
        /// OptIntoCVSearch is always sent; the other opt-ins change only when not null.
        /// </summary>
        public object SaveContactPreference(User user, JObject body) => SaveProfile(user, body, p =>
        {
            p["OptIntoCvSearch"] = (bool?)body["OptIntoCVSearch"] ?? false;
            foreach (var name in new[] { "OptIntoJobAlerts", "OptIntoBrarerelContact", "OptIntoBrarerelMarketing", "OptIntoThirdPartyMarketing" })
                if ((bool?)body[name] is bool value)
                    p[name] = value;
        });

        public object SaveText(User user, string field, string text) => SaveProfile(user, text == null ? null : new JValue(text), p => p[field] = text);

        /// <summary>
        /// The whole list: Id 0 is new and gets an id, ToDelete removes.
        /// </summary>
        public object SaveList(User user, string field, JToken list) => SaveProfile(user, list as JArray, p => p[field] = Numbered(list));

        JArray Numbered(JToken list)
        {
            var kept = new JArray();
            foreach (var item in (list as JArray ?? new JArray()).OfType<JObject>().Where(i => (bool?)i["ToDelete"] != true))
            {
                if (((int?)item["Id"] ?? 0) == 0)
                    item["Id"] = _nextId++;
                kept.Add(item);
            }
            return kept;
        }

        public object SaveNotification(User user, JObject body)
        {
            if (user == null)
                return new { Status = false, Error = 2 };
            if (body?["AlertFrequency"] == null)
                return new { Status = false, Error = 3 };
            user.Profile["AlertFrequency"] = body["AlertFrequency"].DeepClone();
            return new { Status = true, Error = 0 };
        }

        public object LogActiveUser(User user)
        {
            if (user == null)
                return new { Status = false, Error = 2 };
            ActiveUsers.Add(new Activity(user.UserId, DateTime.Now));
            return new { Status = true, Error = 0 };
        }

        /// <summary>
        /// Answers UploadPhotoResponse {Result, Error} with the profile beside it.
        /// </summary>
        public object UploadPhoto(User user, JObject body)
        {
            if (user == null)
                return new { Result = false, Error = 2, Profile = (JObject)null };
            var bytes = Bytes(body?["ImageBytes"]);
            var error = bytes == null || bytes.Length == 0 ? 3 : bytes.Length > 5 * 1048576 ? 4 : !IsImage(bytes) ? 5 : 0;
            if (error == 0)
            {
                Uploads.Add(new Upload(user.UserId, "photo", null, bytes, DateTime.Now));
                user.Profile["ProfileImage"] = Convert.ToBase64String(bytes);
                user.Profile["PhotoLastUpdated"] = true;
                user.Profile["LastEdited"] = DateTime.Now;
            }
            return new { Result = error == 0, Error = error, Profile = ProfileOf(user) };
        }

        static bool IsImage(byte[] b) => b.Length > 3 && (b[0] == 0xFF && b[1] == 0xD8 || b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G'
            || b[0] == 'G' && b[1] == 'I' && b[2] == 'F' || b[0] == 'B' && b[1] == 'M');

        /// <summary>
        /// Answers UploadCVResponse {Result, Error (CVErrorCode), Profile}.
        /// </summary>
        public object UploadCv(User user, JObject body)
        {
            if (user == null)
                return new { Result = false, Error = 2, Profile = (JObject)null };
            var name = (string)body?["CvName"];
            var bytes = Bytes(body?["CvBytes"]) ?? Bytes(body?["CvString"]);
            var error = bytes == null ? 3 : bytes.Length == 0 ? 5 : bytes.Length > 1048576 ? 4
                : !CvTypes.Contains(Path.GetExtension(name ?? "").TrimStart('.').ToLowerInvariant()) ? 6 : 0;
            if (error == 0)
            {
                Uploads.Add(new Upload(user.UserId, "cv", name, bytes, DateTime.Now));
                user.Profile["CvName"] = name;
                user.Profile["CvUploadedOn"] = DateTime.Now;
                user.Profile["LastEdited"] = DateTime.Now;
            }
            return new { Result = error == 0, Error = error, Profile = ProfileOf(user) };
        }

        public object GetCriteria(User user) => user == null ? new { Criteria = (JObject)null, Error = 2 } : new { user.Criteria, Error = 0 };

        /// <summary>
        /// A location that is neither a known town nor a postcode is InvalidLocation.
        /// </summary>
        public object SaveCriteria(User user, JObject criteria)
        {
            if (user == null)
                return new { Criteria = (JObject)null, Error = 2 };
            if (criteria == null)
                return new { Criteria = (JObject)null, Error = 3 };
            if (Strings(criteria["Locations"]).Any(l => Resolve(l.Split(':')[0]) == null))
                return new { Criteria = (JObject)null, Error = 4 };
            user.Criteria = criteria;
            return new { user.Criteria, Error = 0 };
        }

        #endregion

        #region Utils

        public Location Resolve(string name)
        {
            var key = Compact(name);
            return Locations.FirstOrDefault(l => Compact(l.Name) == key)
                ?? Locations.FirstOrDefault(l => l.Postcodes.Any(p => Compact(p) == key || Compact(p.Split(' ')[0]) == key));
        }

        public string[] SuggestLocations(string term, int count)
        {
            term = (term ?? "").Trim();
            return Locations.Where(l => l.Name.StartsWith(term, StringComparison.OrdinalIgnoreCase))
                .Concat(Locations.Where(l => l.Name.Contains(term, StringComparison.OrdinalIgnoreCase)))
                .Select(l => l.Name).Distinct().Take(count > 0 ? count : 10).ToArray();
        }

        public string[] SuggestPostcodes(string term, int count)
        {
            var key = Compact(term);
            return Locations.SelectMany(l => l.Postcodes).Where(p => Compact(p).StartsWith(key)).Take(count > 0 ? count : 10).ToArray();
        }

        public bool AddAppFeedback(JToken feedback)
        {
            if (feedback == null || feedback.Type == JTokenType.Null)
                return false;
            AppFeedback.Add(feedback);
            return true;
        }

        public bool LogErrors(JToken errors)
        {
            Errors.AddRange(errors as JArray ?? new JArray { errors });
            return true;
        }

        static double Miles(Location a, Location b)
        {
            double Rad(double d) => d * Math.PI / 180;
            var h = Math.Pow(Math.Sin(Rad(b.Lat - a.Lat) / 2), 2) + Math.Cos(Rad(a.Lat)) * Math.Cos(Rad(b.Lat)) * Math.Pow(Math.Sin(Rad(b.Lon - a.Lon) / 2), 2);
            return 2 * 3958.8 * Math.Asin(Math.Sqrt(h));
        }

        static double HoursPer(int salaryType) => salaryType switch { 1 => 1, 2 => 7.5, 3 => 37.5, 4 => 162.5, _ => 1950 };

        static bool Flag(JObject c, string name) => c[name] == null || c[name].Type == JTokenType.Null || (bool)c[name];

        static string[] Words(string s) => Regex.Split((s ?? "").ToLowerInvariant(), @"[^\p{L}\p{N}#+]+").Where(w => w.Length > 0).ToArray();

        static string Compact(string s) => Regex.Replace(s ?? "", @"\s+", "").ToUpperInvariant();

        static byte[] Bytes(JToken t) => t == null || t.Type == JTokenType.Null ? null : (byte[])t;

        static bool HasItems(JToken t) => t is JArray a && a.Count > 0;

        static int[] Ids(JToken t) => (t as JArray)?.Where(x => x.Type != JTokenType.Null).Select(x => (int)x).ToArray() ?? new int[0];

        static string[] Strings(JToken t) => (t as JArray)?.Where(x => x.Type != JTokenType.Null).Select(x => (string)x).ToArray() ?? new string[0];

        #endregion
    }
}
