/*
 * Page for screening-question view models that loads its markup through the base page and hides
 * the navigation bar on Android.
 */
using JobseekerApp.ServiceInterfaces;
using JobseekerApp.ViewModels;
using Xamarin.Forms;

namespace JobseekerApp.Views
{
	public partial class ScreeningQuestionView : BaseContentPage<ScreeningQuestionViewModel>
	{
		public ScreeningQuestionView(IViewModel vm)
			: base(vm)
		{
            OnInitializeComponent(InitializeComponent);
			// Other platforms keep the default navigation bar.
			if (Device.OS == TargetPlatform.Android)
			{
				NavigationPage.SetHasNavigationBar(this, false);
			}
		}
	}
}
