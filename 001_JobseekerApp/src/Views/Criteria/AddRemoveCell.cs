/*
 * Defines a list cell whose content is an AddRemoveCellView given this cell.
 */
namespace JobseekerApp.Views.Criteria
{
	public class AddRemoveCell : Xamarin.Forms.ViewCell
	{
		public AddRemoveCell()
		{
            View = new AddRemoveCellView(this);
		}
	}
}
