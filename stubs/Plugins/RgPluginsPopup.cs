// Stands in for Rg.Plugins.Popup: PopupPage, the static PopupNavigation stack, INavigation.PopPopupAsync and the
// back button's Popup.SendBackPressed.
// A popup is parented to the top page as the plugin does, raises Appearing when pushed and Disappearing
// when removed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public bool CloseWhenBackgroundIsClicked { get; set; } = true;
    }
}

namespace Rg.Plugins.Popup.Services
{
    public static class PopupNavigation
    {
        static readonly List<PopupPage> _popupStack = new List<PopupPage>();

        public static IReadOnlyList<PopupPage> PopupStack => _popupStack;

        public static Task PushAsync(PopupPage page, bool animate = true)
        {
            page.Parent = Application.Current.MainPage.Navigation.ModalStack.LastOrDefault() ?? Application.Current.MainPage;
            _popupStack.Add(page);
            page.SendAppearing();
            return Task.CompletedTask;
        }

        public static Task PopAsync(bool animate = true)
        {
            if (_popupStack.Count == 0)
                throw new IndexOutOfRangeException("No popup to close");

            return RemovePageAsync(_popupStack.Last(), animate);
        }

        public static Task PopAllAsync(bool animate = true)
        {
            return Task.WhenAll(_popupStack.ToList().Select(page => RemovePageAsync(page, animate)));
        }

        public static Task RemovePageAsync(PopupPage page, bool animate = true)
        {
            if (_popupStack.Remove(page))
                page.SendDisappearing();
            return Task.CompletedTask;
        }
    }
}

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        /// <summary>
        /// The hardware back button, offered to the popups first: the top popup's OnBackButtonPressed decides, and
        /// one that does not consume it is closed. False, with nothing done, when no popup is up.
        /// </summary>
        public static bool SendBackPressed()
        {
            var top = PopupNavigation.PopupStack.LastOrDefault();
            if (top == null)
                return false;
            if (!top.SendBackButtonPressed())
                PopupNavigation.RemovePageAsync(top);
            return true;
        }
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    public static class NavigationExtension
    {
        public static Task PopPopupAsync(this INavigation sender, bool animate = true)
        {
            return PopupNavigation.PopAsync(animate);
        }
    }
}
