using System;
using System.Linq;
using System.Threading.Tasks;
using JobseekerApp.Data;
using JobseekerApp.Helpers;
using static JobseekerApp.Model.Enums.Profile;
using JobseekerApp.Utils;

namespace JobseekerApp.ViewModels.Profile
{
    public partial class EducationViewModel
    {
        /// <summary>
        /// Checks the form in its on-screen order and shows the alert for the first gap found.
        /// </summary>
        async Task<bool> IsDataValid()
        {
            try
            {
                if (QualificationType == QualificationType.Unselected)
                {
                    await AlertsHelper.ShowAlert(AlertMessages.Profile.Education.AskQualificationType);
                    return false;
                }

                if (string.IsNullOrWhiteSpace(InstitutionName))
                {
                    await AlertsHelper.ShowAlert(AlertMessages.Profile.Education.AskInstitutionName);
                    return false;
                }

                // The start date is optional, the end date is not.
                if (!EndDate.HasValue)
                {
                    await AlertsHelper.ShowAlert(AlertMessages.Profile.Education.AskEndDate);
                    return false;
                }

                if (StartDate.HasValue && EndDate.Value < StartDate.Value)
                {
                    await AlertsHelper.ShowAlert(AlertMessages.Profile.AskCheckDates);
                    return false;
                }

                // Rows flagged for deletion are not shown, so they are not checked.
                var unnamedSubject = Subjects.FirstOrDefault(s => !s.ToDelete && string.IsNullOrWhiteSpace(s.SubjectName));
                if (unnamedSubject != null)
                {
                    await AlertsHelper.ShowAlert(AlertMessages.Profile.Education.AskSubjectName(unnamedSubject.SubjectNameLabel));
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }
    }
}
