/*
 * Callback signature for data changes; invoking it with no argument passes showLoading as false.
 */
namespace JobseekerApp.ApiClients
{
    public delegate void DataUpdated(bool showLoading = false);
}
