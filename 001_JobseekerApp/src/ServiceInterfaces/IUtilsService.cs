/*
 * Declares an API client operation that returns string location suggestions for a
 * SuggestionObject.
 */
using JobseekerApp.Model;
using System.Threading.Tasks;

namespace JobseekerApp.ServiceInterfaces
{
    public interface IUtilsService : IApiClientService
    {
		Task<string[]> GetLocationSuggestions(SuggestionObject obj);
    }
}
