/*
 * Job listing data, with properties that turn the raw fields into display text and state. Several
 * values depend on the local clock at the moment of reading (IsNew, PostedAgo, IsExpired), so they
 * change over time without any field being set. UpdateJobSource moves a job between sources and
 * stamps the apply time; GetScreeningQuestionAnswers turns the job's questions into answer objects
 * for a request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static JobseekerApp.Model.Enums.Jobs;
using JobseekerApp.RequestObjects;
using Newtonsoft.Json;
using JobseekerApp.Extensions;
using JobseekerApp.Utils;

namespace JobseekerApp.Dtos
{
    public class Job
    {
        public int JobId { get; set; }

        public int ProfileId { get; set; }

        public string JobTitle { get; set; }

        public string DisplayLocation { get; set; }

        public string DisplaySalary { get; set; }

        public string ShortDisplaySalary { get; set; }

        public string Description { get; set; }
 
        public string JobUrl { get; set; }
 
        public string ExternalUrl { get; set; }

        public string LogoImage { get; set; }
   
        public string LogoUrl { get; set; }

        public int ApplcationCount { get; set; }
 
        public string CompanyName { get; set; }

        public bool IsPartTime { get; set; }

        public bool IsFullTime { get; set; }

        public bool Permanent { get; set; }

        public bool Contract { get; set; }

        public bool Temporary { get; set; }

        public bool EligibleUkOnly { get; set; }

        public bool IsExternalJob { get; set; }

        bool isNew { get; set; }

        public bool IsNew
        {
            get
            {
                // Each read recomputes the flag from PostedOn, replacing any value set before:
                // fewer than two whole days counts as new, e.g. 47 hours ago gives Days 1 (new),
                // 49 hours gives 2 (not new).
                isNew = (DateTime.Now.Subtract(PostedOn).Days < 2) ? true : false;
                return isNew;
            }
            set
            {
                isNew = value;
            }
        }

        public DateTime PostedOn { get; set; }

        public DateTime ExpiryOn { get; set; }

        public DateTime? AppliedOn { get; set; }

        public DateTime? LastModified { get; set; }

        public ScreeningQuestion[] ScreeningQuestions { get; set; }

        public string[] Skills { get; set; }

        public JobSource JobSource { get; set; }

        public CoverLetterPreferenceType CoverLetterPreference { get; set; }

        /// <summary>
        /// Whole elapsed days inserted into the localized "daysAgo" template.
        /// </summary>
        public string PostedAgo => string.Format(Localize.GetString("daysAgo"), DateTime.Now.Subtract(PostedOn).Days);

        /// <summary>
        /// Extra row height of 23 for titles over 30 characters, e.g. a 31-character title,
        /// otherwise 0.
        /// </summary>
        public double SecondLineHeight => JobTitle.Length > 30 ? 23 : 0;

        public string ListViewJobTitle
        {
            get
            {
                int maxStringLenth = 60;
                if (string.IsNullOrEmpty(JobTitle))
                {
                    return JobTitle;
                }
                // Titles up to 60 characters pass unchanged; a 75-character title becomes its
                // first 60 characters, trimmed, followed by "...".
                return JobTitle.Length <= maxStringLenth ? JobTitle : JobTitle.Substring(0, maxStringLenth).Trim() + "...";
            }
        }

        public string FriendlyJobType
        {
            get
            {
                // Joins the set flags in a fixed order (permanent, temporary, contract, full time,
                // part time) with ", "; with no flag set the result is empty.
                var jobTypes = Permanent ? Types.Permanent.ToFriendlyString() : string.Empty;

                if (Temporary)
                {
                    jobTypes = string.IsNullOrEmpty(jobTypes) ? Types.Temporary.ToFriendlyString() : $"{jobTypes}, {Types.Temporary.ToFriendlyString()}";
                }

                if (Contract)
                {
                    jobTypes = string.IsNullOrEmpty(jobTypes) ? Types.Contract.ToFriendlyString() : $"{jobTypes}, {Types.Contract.ToFriendlyString()}";
                }

                if (IsFullTime)
                {
                    jobTypes = string.IsNullOrEmpty(jobTypes) ? Types.IsFullTime.ToFriendlyString() : $"{jobTypes}, {Types.IsFullTime.ToFriendlyString()}";
                }

                if (IsPartTime)
                {
                    jobTypes = string.IsNullOrEmpty(jobTypes) ? Types.IsPartTime.ToFriendlyString() : $"{jobTypes}, {Types.IsPartTime.ToFriendlyString()}";
                }

                return jobTypes;
            }
        }

        public string FriendlyPostedOnBy => string.Format(Localize.GetString("postedOnBy"), PostedOn.ToString("dd/MM/yyyy"));

        public string FriendlyAppliedOn => $"{AppliedOn?.ToString("dd/MM/yyyy")}";

        public Uri LogoUri
        {
            get
            {
                // When no logo is available, LogoUrl itself is overwritten with a fixed default
                // icon, so later reads of LogoUrl also return the default.
                if(string.IsNullOrEmpty(LogoUrl) || LogoImage == null)
                {
                    LogoUrl = "https://www.jobsboard.example/resources/cms/images/logos/recruiter_icon_blue.png";
                }

                return new Uri(LogoUrl);
            }
        }

        [JsonIgnore]
        public List<Skill> SkillsList => Skills.Select(s => new Skill { Name = s, Selected = false }).ToList();

        public List<ScreeningQuestionAnswer> GetScreeningQuestionAnswers()
        {
            var screeningQuestionAnswers = new List<ScreeningQuestionAnswer>();
            // Null or empty questions give an empty list rather than null; otherwise one answer
            // per question, in order, copying Id and Answer.
            if (ScreeningQuestions == null || ScreeningQuestions.Length <= 0)
            {
                return screeningQuestionAnswers;
            }

            foreach (var screeningQuestion in ScreeningQuestions)
            {
                screeningQuestionAnswers.Add(new ScreeningQuestionAnswer
                {
                    Id = screeningQuestion.Id,
                    UserAnswer = screeningQuestion.Answer
                });
            }

            return screeningQuestionAnswers;
        }

        public bool IsExpired => ExpiryOn < DateTime.Now;

        public void UpdateJobSource(JobSource newSource)
        {
            JobSource = newSource;
            // Only a move to Applied stamps AppliedOn with the local time; other sources leave any
            // earlier AppliedOn untouched.
            if(newSource == JobSource.Applied)
            {
                AppliedOn = DateTime.Now;
            }
        }
    }
}
