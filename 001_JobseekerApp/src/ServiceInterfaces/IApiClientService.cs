/*
 * Declares an empty service contract with no members to implement.
 */
namespace JobseekerApp.ServiceInterfaces
{
    public interface IApiClientService
    {
    }
}
