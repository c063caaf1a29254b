using System;
using Newtonsoft.Json.Linq;
using static JobseekerApp.Model.Enums.Profile;
using JobseekerApp.Utils;

namespace JobseekerApp.Dtos
{
    /// <summary>
    /// One qualification row as stored by the server; each A-level or GCSE subject arrives as its
    /// own row.
    /// </summary>
    public class EducationDto
    {
        /// <summary>
        /// Id for link back to database
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Only exist on the client, needed for binding
        /// </summary>
        public Guid InternalId { get; set; }

        /// <summary>
        /// E.g Degree name, GCSE subject or AlLevel subject
        /// </summary>
        public string SubjectName { get; set; }

        /// <summary>
        /// Qualification institution
        /// </summary>
        public string InstitutionName { get; set; }

        /// <summary>
        /// User specified system that could not map to one of the provided Qualification
        /// </summary>
        public string GradeDescription { get; set; }

        /// <summary>
        /// Optional start date
        /// </summary>
        public DateTime? StartDate { get; set; }

        /// <summary>
        /// Optional, if the user has completed the education or not
        /// </summary>
        public DateTime? EndDate { get; set; }

        /// <summary>
        /// Set instead of removing the item, so the deletion can be sent back while the row keeps
        /// its Id.
        /// </summary>
        public bool ToDelete { get; set; }
  
        public void MarkForDelete()
        {
            ToDelete = true;
        }
  
        /// <summary>
        /// Drives grouping in Profile: ALevel and GCSE rows sharing institution and dates merge
        /// into one EducationModel.
        /// </summary>
        public QualificationType QualificationTypeId { get; set; }

        public GradeType GradeId { get; set; }
    }
}
