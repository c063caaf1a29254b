/*
 * Defines a delegate type that takes no parameters and returns nothing, in the settings view-model
 * namespace.
 */
using FFImageLoading;
using FFImageLoading.Forms;
using Fusillade;
using JobseekerApp.Data;
using JobseekerApp.Dtos;
using JobseekerApp.ResponseObjects;
using JobseekerApp.ServiceInterfaces;
using Refit;
using Xamarin.Forms;
using JobseekerApp.ApiClients;

namespace JobseekerApp.ViewModels.Settings
{
	public delegate void RefreshViews();
}
