using System;
 
using Xamarin.Forms;

using JobseekerApp.Controls;
using Refit;
using JobseekerApp.Utils;
using JobseekerApp.Types;
using ImageCircle.Forms.Plugin.Abstractions;
using JobseekerApp.AppContext;
using System.Threading.Tasks;
using JobseekerApp.Models;
using SQLiteNetExtensions.Extensions;
using ModernHttpClient;
using Xamarin.Forms.Xaml;

namespace JobseekerApp.Views
{
	public partial class ProfileView : ContentView
	{
		/// <summary>
		/// Runs as async void, so an exception from the save is not observed by any caller; an
		/// empty field swaps to its "add" prompt before the save runs.
		/// </summary>
		async void OnAddPhoneNumberClicked(object sender, EventArgs e)
        {
			if (string.IsNullOrEmpty(PhoneNumberEntry.Text)) {
				NoPhoneNumberLayout.IsVisible = true;
				PhoneNumberLayout.IsVisible = false;
			}
			await _profileViewModel.OnSavePersonalDetails();
        }

        async Task ValidatePostcode(object sender, FocusEventArgs e)
        {
			try {
				if (string.IsNullOrEmpty(PostcodeEntry.Text)) {
					NoPostcodeLayout.IsVisible = true;
					PostcodeLayout.IsVisible = false;
				}
				await _profileViewModel.OnSavePersonalDetails();
			} catch (Exception ex) {
				AsyncErrorHandler.HandleException (ex);
				// Rethrows after logging so the failure still reaches whoever awaits this task.
				throw;
			}
        }

		async Task ValidateTown(object sender, FocusEventArgs e)
		{
			try {
				if (string.IsNullOrEmpty(TownEntry.Text)) {
					NoTownLayout.IsVisible = true;
					TownLayout.IsVisible = false;
				}
				await _profileViewModel.OnSavePersonalDetails();
			} catch (Exception ex) {
				AsyncErrorHandler.HandleException (ex);
				throw;
			}
		}

		async Task OnPersonalDetailsOnEditAllClicked(object sender, EventArgs e)
		{
			try {
				// wait for layout rerender before focussing on fields
				await Task.Delay(500);
				if(!_profileViewModel.HasPhoneNumber)
					OnAddPhoneNumberClicked(null, EventArgs.Empty);
				else
					PhoneNumberEntry.Focus();
			} catch (Exception ex) {
				AsyncErrorHandler.HandleException (ex);
				throw;
			}
		}

		private async void OnPostcodeEntryCompleted(object sender, EventArgs e) {
			// The synthetic FocusEventArgs marks the entry as unfocused, so finishing a field is
			// handled the same way as leaving it.
			await ValidatePostcode(sender, new FocusEventArgs(((VisualElement)sender), false));
			// The postcode is saved before the shared postcode/town completion step runs.
			await OnPostcodeOrTownEntryCompleted();
		}

		private async void OnTownEntryCompleted(object sender, EventArgs e) {
			await ValidateTown(sender, new FocusEventArgs(((VisualElement)sender), false));
			await OnPostcodeOrTownEntryCompleted();
		}

		private async void OnCountryPickerSelectedIndexChanged(object sender, EventArgs e) {
			await _profileViewModel.OnSavePersonalDetails();
		}
	}
}
