/*
 * A work experience entry as exchanged with the profile; MarkForDelete only flags it through
 * ToDelete, and Duration turns the required start and optional end date into month-and-year text
 * via StringFormatting.
 */
using System;
using JobseekerApp.Utils;
using Newtonsoft.Json;

namespace JobseekerApp.Dtos
{
    public class Experience
    {
        public int Id { get; set; }

        /// <summary>
        /// Only exist on the client, needed for binding
        /// </summary>
        public Guid InternalId { get; set; }

        public string Company { get; set; }

        public string JobTitle { get; set; }

        public string Responsibilities { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime? EndDate { get; set; }

        public bool ToDelete { get; set; }

        public void MarkForDelete()
        {
            ToDelete = true;
        }

        public string Duration => StringFormatting.FormatDate(StartDate, EndDate, StringFormatting.MonthYearDateFormat());
    }
}
