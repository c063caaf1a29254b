using static JobseekerApp.Model.Enums.Criteria;

namespace JobseekerApp.Model
{
    public class Salary
    {
        /// <summary>
        /// A missing minimum becomes 0 and an unset type (0) becomes PerAnnum, so the constructor
        /// never stores an unset type.
        /// </summary>
        public Salary(SalaryType salaryType,decimal? minimumSalary)
        {
            MinimumSalary = minimumSalary.HasValue ? minimumSalary.Value : 0;
            SalaryType = salaryType == default(SalaryType)
                            ? SalaryType.PerAnnum
                            : salaryType;
        }
        public decimal MinimumSalary { get; set; }
        public SalaryType SalaryType { get; set; }
    }
}
