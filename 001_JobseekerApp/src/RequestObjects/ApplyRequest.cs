namespace JobseekerApp.RequestObjects
{
    using Dtos;
    using Newtonsoft.Json;
    using Utils;

    public class ApplyRequest
    {
        /// <summary>
        /// Left out of the JSON, so only JobId below is sent.
        /// </summary>
        [JsonIgnore]
        public Job Job { get; set; }

        /// <summary>
        /// A request without a Job sends JobId 0.
        /// </summary>
        public int JobId => Job == null ? 0 : Job.JobId;

        public string CoverLetter { get; set; }

        public ScreeningQuestionAnswer[] ScreeningAnswers { get; set; }

        /// <summary>
        /// For stats purposes - see T2T-2451, Stats: Search Hub / Newsletter source for applications
        /// </summary>
        public int SourceId => (int) CommonUtils.GetJobActionSource();
    }

    public class ScreeningQuestionAnswer
    {
        public int Id { get; set; } // screening question ID

        public bool? UserAnswer { get; set; }
    } 
}
