/*
 * Display model for one education entry that can hold several subjects, built by grouping in the
 * profile. Institution, dates and qualification type describe the group; Subjects holds the
 * individual rows, and the text properties flatten those rows for display, skipping any marked for
 * deletion.
 */
using System.Collections.Generic;
using System.Linq;
using JobseekerApp.Extensions;
using static JobseekerApp.Model.Enums.Profile;
using JobseekerApp.Utils;
using Newtonsoft.Json;

namespace JobseekerApp.Dtos
{
    public class EducationModel
    {
        /// <summary>
        /// Educations instititution name
        /// </summary>
        public string InstitutionName { get; set; }

        /// <summary>
        /// Optional start date
        /// </summary>
        public System.DateTime? StartDate { get; set; }

        /// <summary>
        /// Optional, if the user has completed the education or not
        /// </summary>
        public System.DateTime? EndDate { get; set; }

        public QualificationType QualificationTypeId { get; set; }

        public string QualificationName => QualificationTypeId.ToFriendlyString();

        /// <summary>
        /// Not serialized; filled in code when the profile groups its education rows.
        /// </summary>
        [JsonIgnore]
        public List<Subject> Subjects { get; set; }

        /// <summary>
        /// Date range text from StringFormatting, using its year format.
        /// </summary>
        public string Duration => StringFormatting.FormatDate(StartDate, EndDate, StringFormatting.YearDateFormat());

        public string SubjectsNameWithDegrees
        {
            get
            {
                if (Subjects == null)
                {
                    return string.Empty;
                }

                var subjects = Subjects.Where(x => !x.ToDelete);

                string result = string.Empty;

                // Builds one line per remaining subject that has a grade, e.g. a Maths row with a
                // grade gives "Maths (<grade text>) " plus a newline; ungraded rows are left out
                // and the text keeps its trailing newline.
                foreach (var x in subjects)
                {
                    if (x.GradeType != GradeType.Unselected)
                    {
                        result += $"{x.SubjectName} ({x.GradeType.ToFriendlyString()}) \n";
                    }
                }

                return result;
            }
        }

        public string SubjectsName
        {
            get
            {
                if (Subjects == null)
                {
                    return string.Empty;
                }

                // When no subjects remain after filtering, an empty or all-deleted list returns
                // empty text.
                return string.Join("\n", Subjects.Where(x => !x.ToDelete).Select(i => i.SubjectName));
            }
        }

        public GradeType GradeId { get; set; }
    }
}
