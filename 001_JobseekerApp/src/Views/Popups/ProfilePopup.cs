using Rg.Plugins.Popup.Pages;

namespace JobseekerApp.Views.Popups
{
    /// <summary>
    /// A popup over the profile; ProfileView looks for an open one and closes it before it shows
    /// a validation alert.
    /// </summary>
    public class ProfilePopup : PopupPage
    {
    }
}
