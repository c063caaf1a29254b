/*
 * Backs a cell's view: on a remove action it passes the cell's job title item to the parent list's
 * view model, unless an item is already pending there.
 */
using JobseekerApp.ViewModels.Criteria;
using System;
using Xamarin.Forms;
using JobseekerApp.Model;
using FFImageLoading.Forms;
 


namespace JobseekerApp.Views.Criteria
{
	public partial class AddRemoveCellView : ContentView
    {
        private AddRemoveCell _viewCell;
		public AddRemoveCellView(AddRemoveCell viewCell)
		{
			InitializeComponent ();
            _viewCell = viewCell;
        }

        void Handle_Removed_Item(object sender, System.EventArgs e)
        {
            if (_viewCell == null)
                return;

            var bindingContext = _viewCell.Parent.BindingContext as JobTitlesViewModel;

            var item = _viewCell.BindingContext as JobTitleItem;

            // Later clicks are ignored while ClickedSelectedItem stays set, so only the first
            // pending item is kept.
            if (bindingContext.ClickedSelectedItem == null)
            {
                bindingContext.ClickedSelectedItem = item;
            }
        }
    }
}
