/*
 * Handlers for editing personal details: postcode and town entries are validated as though focus
 * was lost, then share one follow-up step, while pickers save through the view model.
 */
using System;
 
using Xamarin.Forms;

using JobseekerApp.Controls;
using Refit;
using JobseekerApp.Utils;
using System.Threading.Tasks;
using SQLiteNetExtensions.Extensions;
using ModernHttpClient;
using Xamarin.Forms.Xaml;

namespace JobseekerApp.Views
{
	public partial class ProfileView : ContentView
	{
		async Task OnPersonalDetailsOnEditAllClicked(object sender, EventArgs e)
		{
			try {
				// wait for layout rerender before focussing on fields
				await Task.Delay(500);
				// With no phone number yet, the add-phone handler runs with a null sender instead
				// of focusing the entry.
				if(!_profileViewModel.HasPhoneNumber)
					OnAddPhoneNumberClicked(null, EventArgs.Empty);
				else
					PhoneNumberEntry.Focus();
			} catch (Exception ex) {
				AsyncErrorHandler.HandleException (ex);
				// Rethrowing after handling lets awaiting callers still see the failure.
				throw;
			}
		}

		private async void OnPostcodeEntryCompleted(object sender, EventArgs e) {
			// The synthetic FocusEventArgs marks the entry as unfocused, reusing the focus-loss
			// validation; the cast requires a VisualElement sender.
			await ValidatePostcode(sender, new FocusEventArgs(((VisualElement)sender), false));
			await OnPostcodeOrTownEntryCompleted();
		}

		private async void OnTownEntryCompleted(object sender, EventArgs e) {
			await ValidateTown(sender, new FocusEventArgs(((VisualElement)sender), false));
			await OnPostcodeOrTownEntryCompleted();
		}

		/// <summary>
		/// Each selection change saves, not only leaving the picker.
		/// </summary>
		private async void OnCountryPickerSelectedIndexChanged(object sender, EventArgs e) {
			await _profileViewModel.OnSavePersonalDetails();
		}

		// Leaving a picker saves its choice through the view model.
		private void OnCountryPickerUnfocused(object sender, FocusEventArgs e) => _profileViewModel?.OnCountryUnfocused.Execute(null);

		private void OnNationalityPickerUnfocused(object sender, FocusEventArgs e) => _profileViewModel?.OnNationalityUnfocused.Execute(null);

		private void OnEligibilityPickerUnfocused(object sender, FocusEventArgs e) => _profileViewModel?.OnEligibilityUnfocused.Execute(null);
	}
}
