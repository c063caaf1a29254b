/*
 * Provides one shared gateway to the backend HTTP API. A single static instance, reached through
 * Get, holds the five section services that the constructor registers, and the static Jobs, Auth,
 * Utils, Profile and Criteria properties cast them back out of the dictionary by enum name. The
 * Background, UserInitiated and Speculative properties build a Refit IConfigApi over a Fusillade
 * rate-limited native handler with Basic auth headers taken from App.Client. Execute wraps calls
 * in a connectivity check and a Polly retry, while UploadFileAsync posts a JSON body outside Refit
 * and streams progress back through the caller's IProgress.
 */
using Fusillade;
using JobseekerApp.Data;
using JobseekerApp.Model;
using JobseekerApp.ServiceInterfaces;
using ModernHttpClient;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Refit;
using System;
using Xamarin.Forms;
using System.Collections.Generic;
using Polly;

using System.Net;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using System.Text;
using System.Threading;
using JobseekerApp.Utils;
using JobseekerApp.Helpers;

namespace JobseekerApp.Service
{
    public class ApiService : IApiService
    {
        /// <summary>
        /// Created when the type initializes, so the section services exist before any static
        /// accessor reads them.
        /// </summary>
        protected static ApiService _instance = new ApiService();
        /// <summary>
        /// Relative path joined to ApiBaseAddress for the upload request.
        /// </summary>
        private static string _uploadCV = "/api/jobseeker/v3/cv";

        /// <summary>
        /// Set by UploadFileAsync and read by HandleUploadProgress, which the upload content calls
        /// back while sending.
        /// </summary>
        IProgress<UploadProgressItem> _progress;
        protected ApiService() 
        {

            // Keys are the ApiSection names, and the static properties look up the same ToString
            // value and cast to the concrete type, so each key and type must stay paired.
            // apiSections already exists here because field initializers run before the
            // constructor body.
            apiSections.Add(ApiSection.Auth.ToString(), new AuthService());
            apiSections.Add(ApiSection.Jobs.ToString(), new JobsService());
            apiSections.Add(ApiSection.Utils.ToString(), new UtilsService());
            apiSections.Add(ApiSection.Profile.ToString(), new ProfileService());
            apiSections.Add(ApiSection.Criteria.ToString(), new CriteriaService());
            
        }

        Dictionary<string, IApiClientService> apiSections = new Dictionary<string, IApiClientService>();
     
        public enum Keys
        {
            token,
            jobs,
            profile,
            criteria,
            settings,
            feedback
        }

        /// <summary>
        /// Returns a new Lazy on every call, so each read of a priority property builds a fresh
        /// HttpClient and Refit proxy, with headers taken from App.Client at that moment.
        /// </summary>
        Lazy<IConfigApi> GetClient(Priority priority)
        {
            return new Lazy<IConfigApi>(() => {

                // Fusillade queues requests by the given priority before handing them to the
                // native handler.
                var c = new HttpClient(new RateLimitedHttpMessageHandler(new NativeMessageHandler(), priority)) {
                    BaseAddress = new Uri(ApiServiceData.ApiBaseAddress)
                }

                ;
                // Headers go in as default request headers, so they are set before Refit wraps the
                // client.
                SetHeaders(c);
                c.Timeout = ApiServiceData.ServerTimeout;
                return RestService.For<IConfigApi>(c, new RefitSettings(new NewtonsoftJsonContentSerializer()));
            });
        }

        /// <summary>
        /// Returns default(T) in three cases: App.Client is null or offline, AsyncErrorHandler has
        /// already flagged an error, or the call threw. Callers must treat default as failure.
        /// </summary>
        public static async Task<T> Execute<T>(Func<Task<T>> func)
        {
            try
            {
                var connected = App.Client != null ? App.Client.IsConnected : false;

                if (connected && !AsyncErrorHandler.AnErrorOccurred)
                {
                    // Only WebException is retried, up to 5 times, waiting 2 to the power of the
                    // attempt number in seconds: 2, 4, 8, 16 and 32, so 62 seconds of waiting
                    // before the last try.
                    var policy = Policy.Handle<WebException>()
                                       .WaitAndRetryAsync(5, retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)));

                    var rsp = await policy.ExecuteAsync(func);
                    return rsp;
                }

            }
            catch (Exception ex)
            {
                // Any other exception, or a WebException left after the retries run out, ends
                // here.
                AsyncErrorHandler.HandleException(ex);
            }

            return default(T);
        }

        /// <summary>
        /// Sends the object as JSON in one POST. Progress is reported as Uploading items while
        /// bytes go out, then as one Reporting item with the outcome.
        /// </summary>
        public async Task<T> UploadFileAsync<T>(object objectToSend, IProgress<UploadProgressItem> progress, CancellationToken token = default, bool includeArtificialDelay = false)
        {
            _progress = progress;

            var handler = new NativeMessageHandler();

            var client = new HttpClient(handler) {
                BaseAddress = new Uri(ApiServiceData.ApiBaseAddress)
            };
            // Fixed 120 second timeout instead of ApiServiceData.ServerTimeout.
            client.Timeout = TimeSpan.FromSeconds(120);
            client.DefaultRequestHeaders.Add("UserInformation", JsonConvert.SerializeObject(App.Client.UserInformation));

            {
                // Same Basic scheme as SetHeaders: the token is the user name and the password is
                // empty.
                string encoded = App.Client != null && App.Client.Token != null ? App.Client.Token : "YOUR_API_TOKEN";

                var upAuth = encoded + ":";
                var byteArray = Encoding.UTF8.GetBytes(upAuth);

                client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic",
                 Convert.ToBase64String(byteArray));
            }

            var content = "";

            content = JsonConvert.SerializeObject(objectToSend);

            byte[] body = Encoding.UTF8.GetBytes(content);

            // The body sits in memory, and ProgressStreamContent calls HandleUploadProgress as it
            // reads from that stream.
            var request = new HttpRequestMessage(HttpMethod.Post, new Uri(client.BaseAddress, _uploadCV))
            {
                Headers = { { "User-Agent", "Jobseeker-App" } },
                Content = new ProgressStreamContent(new MemoryStream(body), CancellationToken.None, HandleUploadProgress) {
                Headers = {
                        { "Content-Type", "application/json" }
                    }
                }
            };

            var response = await client.SendAsync(request);

            // Only 200 OK counts as complete; any other status, including other 2xx codes, is
            // reported as failed.
            progress.Report(new UploadProgressItem()
            {
                Result = response.StatusCode == System.Net.HttpStatusCode.OK ? "Upload complete" : "Upload failed",
                Status = "Reporting"
            });

             Stream stream =
                await response.Content.ReadAsStreamAsync().ConfigureAwait(false);

            var reader = new StreamReader(stream);
            var result = await reader.ReadToEndAsync();
            // The body is deserialized whatever the status, so an error response is parsed as T
            // too.
            return JsonConvert.DeserializeObject<T>(result);
        }

        void SetHeaders(HttpClient client)
        {
            if (App.Client != null)
                client.DefaultRequestHeaders.Add("UserInformation", JsonConvert.SerializeObject(App.Client.UserInformation));

            {
                
                // Basic credentials are the token plus a colon, Base64 encoded; for a token abc
                // the header value is YWJjOg==.
                string encoded = App.Client != null && App.Client.Token != null? App.Client.Token: "YOUR_API_TOKEN";
                
                        var upAuth = encoded + ":";
                var byteArray = Encoding.UTF8.GetBytes(upAuth);

                client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic",
                 Convert.ToBase64String(byteArray));

            }
        }

        void HandleUploadProgress(long bytes, long totalBytes, long totalBytesExpected)
        {
            // Without a reporter, progress is dropped.
            if (_progress == null)
                return;

            _progress.Report(new UploadProgressItem()
            {
                BytesSent = bytes,
                TotalBytes = totalBytes,
                TotalBytesExpected = totalBytesExpected,
                Status = "Uploading"
            });
        }

       

        /// <summary>
        /// The three properties differ only in the Fusillade priority passed to GetClient.
        /// </summary>
        public IConfigApi Background
        {
            get 
            { 
                return GetClient(Priority.Background).Value; 
            }
        }

        public IConfigApi UserInitiated
        {
            get 
            { 
                return GetClient(Priority.UserInitiated).Value; 
            }
        }

        public IConfigApi Speculative
        {
            get 
            { 
                return GetClient(Priority.Speculative).Value;
            }
        }

        public static JobsService Jobs
        {
            get
            {
                return (JobsService)Get.apiSections[ApiSection.Jobs.ToString()];
            }
        }

        public static AuthService Auth
        {
            get
            {
                return (AuthService)Get.apiSections[ApiSection.Auth.ToString()];
            }
        }

        public static UtilsService Utils
        {
            get
            {
                return (UtilsService)Get.apiSections[ApiSection.Utils.ToString()];
            }
        }

        public static ProfileService Profile
        {
            get
            {
                return (ProfileService)Get.apiSections[ApiSection.Profile.ToString()];
            }
        }

        public static CriteriaService Criteria
        {
            get
            {
                return (CriteriaService)Get.apiSections[ApiSection.Criteria.ToString()];
            }
        }

        /// <summary>
        /// Singleton accessor. The constructor is protected, so other code reaches the instance
        /// only here or through a subclass.
        /// </summary>
        public static ApiService Get
        {
            get
            {
                return _instance;
            }
        }

        enum ApiSection
        {
            Auth,
            Jobs,
            Utils,
            Profile,
            Criteria
        }

        /// <summary>
        /// Uses a bare HttpClient, so none of the auth headers, base address or timeout from
        /// GetClient apply, and url must be absolute.
        /// </summary>
        public static async Task<string> DownloadFileString(string url)
        {
            var client = new System.Net.Http.HttpClient();
            string result = string.Empty;

            result = await client.GetStringAsync(url); 
            return result;
            
        }

        public static async Task<byte[]> DownloadFileByteArray(string url)
        {
            var client = new System.Net.Http.HttpClient();
            byte[] result;

            result = await client.GetByteArrayAsync(url);
            return result;
        }

    }
}
