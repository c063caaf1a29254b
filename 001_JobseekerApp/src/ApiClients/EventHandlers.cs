/*
 * Callback signatures for upload progress and for failed requests; the failed-request callback
 * returns an awaitable Task.
 */
using System.Threading.Tasks;
using JobseekerApp.Model;

namespace JobseekerApp.ApiClients
{
    public delegate void UploadProgressEvent(UploadProgressItem progress);
    public delegate Task RequestFailed(object sender, DisplayAlertMessage message);
}
