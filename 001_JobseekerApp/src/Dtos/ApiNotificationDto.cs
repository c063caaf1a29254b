/*
 * Carries the job alert frequency setting as a single-property payload.
 */
using static JobseekerApp.Model.Enums.Profile;
using Newtonsoft.Json;

namespace JobseekerApp.Dtos
{
    public class ApiNotificationDto
    {
        public ApiJobAlertFrequency AlertFrequency { get; set; }
    }
}
