/*
 * Declares the profile API operations: reading the profile, saving it along with its education,
 * experience and skill lists, and logging the active user.
 */
using System.Collections.Generic;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Fusillade;
using JobseekerApp.Dtos;
using JobseekerApp.ResponseObjects;

namespace JobseekerApp.ServiceInterfaces
{
	public interface IProfileService :IApiClientService
	{
		Task<Profile> LoadProfile();

		/// <summary>
		/// Unlike LoadProfile, this yields no Profile; the Fusillade priority sets how the request
		/// is queued.
		/// </summary>
		Task GetProfile(Priority priority);
		Task SaveProfile(Profile profile);

		Task SaveEducation(List<EducationDto> education);

		Task SaveExperience(List<Experience> experience);

		Task SaveSkills(List<Skill> skills);

		Task<PostResponse> LogActiveUser();
	}
}
