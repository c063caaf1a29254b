/*
 * Backs a deprecation popup whose GoToStore command opens the review address from Constants
 * through UrlSchemeHelper; the constructor sets nothing up.
 */
using System;
using System.Windows.Input;
using JobseekerApp.Dtos;
using JobseekerApp.Helpers;
using JobseekerApp.Utils;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace JobseekerApp.ViewModels.Popups
{
    public class DeprecationPopupViewModel : BaseViewModel
    {
        public DeprecationPopupViewModel()
        {
        }

        static Action _closeAction;


        public ICommand GoToStore
        {
            get
            {
                return new Command(() =>
                {
                    UrlSchemeHelper.OpenUrl(Constants.REVIEW_URL);
                });
            }
        }
    }
}
