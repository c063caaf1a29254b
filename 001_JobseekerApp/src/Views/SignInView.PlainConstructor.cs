/*
 * Code-behind for the sign-in page, typed through its base page to SignInViewModel.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JobseekerApp.Helpers;
using JobseekerApp.ViewModels;
using JobseekerApp.Utils;
using JobseekerApp.Model;

using FFImageLoading.Forms;
using static JobseekerApp.Model.Enums.Auth;
using JobseekerApp.Extensions;
using JobseekerApp.Data;
using JobseekerApp.ViewModels.Criteria;
using JobseekerApp.Views.Criteria;

namespace JobseekerApp.Views
{
    public partial class SignInView : BaseContentPage<SignInViewModel>
    {
		/// <summary>
		/// Builds the page's controls from its XAML markup.
		/// </summary>
		public SignInView() => InitializeComponent();
	}
}
