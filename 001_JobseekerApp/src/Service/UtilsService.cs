/*
 * Wraps the API client's suggestion and feedback calls. Each method first checks
 * App.Client.IsConnected and, when offline, returns an empty array or false without calling the
 * API.
 */
using System.Threading.Tasks;
using JobseekerApp.ServiceInterfaces;
using JobseekerApp.Utils;
using JobseekerApp.Model;

namespace JobseekerApp.Service
{
	public class UtilsService : IUtilsService, IApiClientService
    {
        private static readonly object _lock = new object();

        public UtilsService() { }

        public async Task<string[]> GetLocationSuggestions(SuggestionObject obj)
        {
            var defaultResult = new string[] { };

            if (!App.Client.IsConnected)
				return defaultResult;

			string[] result = await ApiService.Execute(() => ApiService.Get.UserInitiated.GetLocationSuggestions(obj.EnteredText, 3));

			// A null reply is swapped for the empty array, so callers can enumerate the result
			// without a null check.
			return result ?? defaultResult;
        }

        public async Task<string[]> GetPostcodeSuggestions(SuggestionObject obj)
        {
            var defaultResult = new string[] { };

            if (!App.Client.IsConnected)
				return defaultResult;

			string[] result = await ApiService.Execute(() => ApiService.Get.UserInitiated.GetPostcodeSuggestions(obj.EnteredText, 3));

			return result ?? defaultResult;
        }

        public async Task<bool> SendUserFeedback(AppFeedback feedback)
        {
            return await SendUserFeedbackAsync(feedback);
        }

        private async Task<bool> SendUserFeedbackAsync(AppFeedback feedback)
        {
            bool result = false;
            
            // When offline the API is not called and the result stays false, which callers cannot
            // tell apart from a false reply from the API.
            if (App.Client.IsConnected)
                result = await ApiService.Execute(() => ApiService.Get.UserInitiated.SendUserFeedback(feedback));

            return result;
        }
    }
}
