/*
 * Code-behind for the page shown during initialisation, which hands its view model to the generic
 * base page and loads its XAML layout.
 */
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JobseekerApp.Resources;
using JobseekerApp.Utils;
using Rg.Plugins.Popup.Services;
using Refit;
using Plugin.Connectivity;
using Xamarin.Forms.Internals;
using FFImageLoading.Forms;
using MR.Gestures;
using JobseekerApp.ServiceInterfaces;
using JobseekerApp.ViewModels;

namespace JobseekerApp.Views
{
    public partial class InitializeView : BaseContentPage<InitializeViewModel>
    {
        public InitializeView(IViewModel vm) : base(vm)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Adds nothing beyond the base behaviour when the page gains or loses a parent.
        /// </summary>
        protected override void OnParentSet()
		{
			base.OnParentSet();
        }
    }
}
