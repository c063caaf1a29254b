/*
 * Builds the navigation bar from its XAML, tags the back button with a test automation id, and
 * restyles the right-hand button whenever its enabled state changes.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static JobseekerApp.Model.Enums.Utils;
using Plugin.DeviceInfo;
using Plugin.DeviceInfo.Abstractions;

namespace JobseekerApp.Views
{
	public partial class CustomNavBar : ContentView
	{
		public CustomNavBar()
		{
			InitializeComponent();
            InitAutomationID();
            // Subscribed after InitializeComponent so the button exists; nothing restyles it at
            // construction, so its look updates only on a later IsEnabled change.
            CustomNavRightButton.PropertyChanged += CustomNavRightButton_PropertyChanged;
		}

        void CustomNavRightButton_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // PropertyChanged fires for every property of the button, so only IsEnabled changes
            // are handled.
            if (e.PropertyName == "IsEnabled")
            {
                // Only Android above 4.4.2 switches ButtonType, giving Disabled when disabled.
                // Older Android and other platforms keep Primary and show the state through text
                // colour: White when enabled, SecondaryGrey when disabled.
                if (CrossDeviceInfo.Current.Platform == Plugin.DeviceInfo.Abstractions.Platform.Android && CrossDeviceInfo.Current.VersionNumber > new System.Version(4, 4, 2))
                {
                    CustomNavRightButton.ButtonType = CustomNavRightButton.IsEnabled ? ButtonType.Primary : ButtonType.Disabled;
                }
                else
                {
                    CustomNavRightButton.ButtonType = ButtonType.Primary;
                    CustomNavRightButton.TextColor = CustomNavRightButton.IsEnabled
                        ? JobseekerApp.Resources.Colour.White
                        : JobseekerApp.Resources.Colour.SecondaryGrey;
                }
            }
        }

        public void InitAutomationID()
        {
            // The id is the enum member's name, so renaming that member changes the id automated
            // tests use to find the button.
            this.BackBtn.AutomationId = Model.Enums.Test.CustomNavBar.BackBtn.ToString();
        }
    }
}
