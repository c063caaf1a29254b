namespace JobseekerApp.Views.Criteria
{
	/// <summary>
	/// List cell that wraps CheckboxCellView; it binds Name, Selected and BackgroundColor of the
	/// cell's item.
	/// </summary>
	public class CheckboxCell : Xamarin.Forms.ViewCell
	{
		public CheckboxCell()
		{
			View = new CheckboxCellView();
		}
	}
}
