using System;
using static JobseekerApp.Model.Enums.Jobs;
using Newtonsoft.Json;
using JobseekerApp.Extensions;
using JobseekerApp.Utils;

namespace JobseekerApp.Dtos
{
    /// <summary>
    /// A positive or negative response to a job, sent with the source the action came from.
    /// </summary>
    public class JobFeedback
    {
        public int JobId { get; set; }

        /// <summary>
        /// True or false whether status is positive or negative 
        /// </summary>
        public bool Response { get; set; }

        public DateTime ResponseDate { get; set; }

        /// <summary>
        /// Read from the app state at serialisation time, not stored on the object.
        /// </summary>
        public int JobFeedbackSourceId => (int)CommonUtils.GetJobActionSource();
    }
}
