/*
 * Code-behind for a XAML content view whose button handler switches the main detail view to the
 * JobsFeed tab with no sub-tab, doing nothing when App.MainView is null.
 */
using System;
using static JobseekerApp.Model.Enums.Utils;
using Xamarin.Forms;
using JobseekerApp.Controls;
using JobseekerApp.Utils;  

namespace JobseekerApp.Views
{
    public partial class EmptyJobListView : ContentView
    {
        public EmptyJobListView()
        {
            InitializeComponent();
        }
        public void OnGoToStackButtonClicked(object sender, EventArgs args)
        {
            App.MainView?.DetailView.ChangeTab(Model.Enums.Utils.TabIndex.JobsFeed, SubTabIndex.None);
        }
    }
}
