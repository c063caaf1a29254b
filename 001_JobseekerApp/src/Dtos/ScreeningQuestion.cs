/*
 * Plain data holder for a screening question with its JobId and an optional yes/no answer.
 */
namespace JobseekerApp.Dtos
{
    public class ScreeningQuestion
    {
        public ScreeningQuestion()
        {
        }

        public int Id { get; set; }
        public int JobId { get; set; }
        public string Question { get; set; }
        /// <summary>
        /// Null stands for no answer set yet.
        /// </summary>
        public bool? Answer { get; set; } = null;
    }
}
