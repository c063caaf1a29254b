// Stand-in for the job board's HTTP API: every endpoint of the app's IConfigApi plus the raw CV
// upload of ApiService.UploadFileAsync, on 127.0.0.1 only, each answered from the Store.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JobboardApi
{
    public static class Program
    {
        public static async Task Main(string[] args)
        {
            var i = Array.FindIndex(args, a => a.StartsWith("--urls"));
            var url = i < 0 ? "http://127.0.0.1:5080" : args[i].Contains('=') ? args[i].Split('=', 2)[1] : args[i + 1];
            var app = await Server.StartAsync(url);
            Console.WriteLine("JobboardApi listening on " + string.Join(", ", app.Urls));
            await app.WaitForShutdownAsync();
        }
    }

    /// <summary>
    /// Starts the stand-in in this process; port 0 takes a free one (read it from app.Urls).
    /// </summary>
    public static class Server
    {
        const string V3 = "/api/jobseeker/v3/";

        /// <summary>
        /// The state of the server started last; app.Services has each server's own.
        /// </summary>
        public static Store Store { get; private set; }

        public static async Task<WebApplication> StartAsync(string url, string seedFolder = null)
        {
            var store = new Store(seedFolder ?? AppContext.BaseDirectory);
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.WebHost.ConfigureKestrel(k =>
            {
                // Refit puts the cover letter and personal statement in the query string.
                k.Limits.MaxRequestLineSize = 64 * 1024;
                k.Limits.MaxRequestHeadersTotalSize = 128 * 1024;
                k.Listen(IPAddress.Loopback, new Uri(url).Port);
            });
            builder.Services.AddSingleton(store);
            var app = builder.Build();
            Map(app, store);
            await app.StartAsync();
            Store = store;
            return app;
        }

        static void Map(WebApplication app, Store s)
        {
            void On(string verb, string path, Func<Call, object> answer) => app.MapMethods(path, new[] { verb }, async (HttpContext http) =>
            {
                var text = await new StreamReader(http.Request.Body, Encoding.UTF8).ReadToEndAsync();
                object result;
                lock (s)
                {
                    if (http.Request.Path == s.FailNextPath)
                    {
                        s.FailNextPath = null;
                        http.Response.StatusCode = s.FailNextStatus;
                        return;
                    }
                    result = answer(new Call(http.Request, text, s));
                }
                http.Response.ContentType = "application/json; charset=utf-8";
                await http.Response.WriteAsync(JsonConvert.SerializeObject(result));
            });

            On("POST", V3 + "token", c => s.SignIn(c.Obj));
            On("POST", V3 + "register", c => s.Register(c.Obj));
            On("GET", "/api/validation/isusernameavailable", c => s.IsUsernameAvailable(c.Q("username")));
            On("GET", V3 + "forgottenpassword", c => s.ForgottenPassword(c.Q("email")));
            On("POST", V3 + "devicetoken", c => s.AddDeviceToken(c.User, c.Q("devicetoken")));
            On("DELETE", V3 + "devicetoken", c => s.RemoveDeviceToken(c.Q("devicetoken")));

            On("POST", V3 + "signedingetjobs", c => s.SignedInGetJobs(c.User, c.Obj, c.BaseUrl));
            On("POST", V3 + "signedoutgetjobs", c => s.SignedOutGetJobs(c.Obj, c.BaseUrl));
            On("POST", V3 + "feedback", c => s.PostFeedback(c.User, c.Body));
            On("GET", V3 + "job/{id:int}", c => s.GetJob(c.User, int.Parse((string)c.Request.RouteValues["id"]), c.Q("source"), c.BaseUrl));
            On("POST", V3 + "apply", c => s.Apply(c.User, c.Obj));
            On("POST", "/api/job/emailjob", c => s.EmailJob(c.User, c.Obj));

            On("GET", V3 + "profile", c => s.GetProfile(c.User));
            On("POST", V3 + "profile", c => s.UploadProfile(c.User, c.Obj));
            On("POST", V3 + "personaldetails", c => s.SavePersonalDetails(c.User, c.Obj));
            On("POST", V3 + "contactpreference", c => s.SaveContactPreference(c.User, c.Obj));
            On("POST", V3 + "coverletter", c => s.SaveText(c.User, "CoverLetter", c.Q("coverLetter") ?? (string)(c.Body as JValue)));
            On("POST", V3 + "personalstatement", c => s.SaveText(c.User, "PersonalStatement", c.Q("personalStatement") ?? (string)(c.Body as JValue)));
            On("POST", V3 + "education", c => s.SaveList(c.User, "Education", c.Body));
            On("POST", V3 + "experience", c => s.SaveList(c.User, "WorkExperience", c.Body));
            On("POST", V3 + "skills", c => s.SaveList(c.User, "Skills", c.Body));
            On("POST", V3 + "uploadphoto", c => s.UploadPhoto(c.User, c.Obj));
            On("POST", V3 + "cv", c => s.UploadCv(c.User, c.Obj));
            On("POST", V3 + "notification", c => s.SaveNotification(c.User, c.Obj));
            On("POST", V3 + "logactiveuser", c => s.LogActiveUser(c.User));
            On("GET", V3 + "criteria", c => s.GetCriteria(c.User));
            On("POST", V3 + "criteria", c => s.SaveCriteria(c.User, c.Obj));

            On("GET", "/api/location/getlocationsautocomplete", c => s.SuggestLocations(c.Q("term"), int.TryParse(c.Q("resultscount"), out var n) ? n : 0));
            On("GET", "/api/location/getpostcodeautocomplete", c => s.SuggestPostcodes(c.Q("term"), int.TryParse(c.Q("resultscount"), out var n) ? n : 0));
            On("POST", V3 + "appfeedback", c => s.AddAppFeedback(c.Body));
            On("POST", V3 + "logerror", c => s.LogErrors(c.Body));
        }
    }

    /// <summary>
    /// One request: its JSON body (plain text as a string value), the user its Basic token names
    /// (null when signed out, e.g. the app's placeholder token) and its query.
    /// </summary>
    class Call
    {
        public Call(HttpRequest request, string text, Store store)
        {
            Request = request;
            Body = text.Length == 0 ? null : Parse(text);
            var auth = (string)request.Headers.Authorization;
            if (auth != null && auth.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
                User = store.UserOf(Encoding.UTF8.GetString(Convert.FromBase64String(auth.Substring(6).Trim())).Split(':')[0]);
        }

        public HttpRequest Request { get; }
        public JToken Body { get; }
        public User User { get; }
        public JObject Obj => Body as JObject;
        public string BaseUrl => $"{Request.Scheme}://{Request.Host}";

        public string Q(string name) => Request.Query.TryGetValue(name, out var v) ? v.ToString() : null;

        static JToken Parse(string text)
        {
            try
            {
                return JToken.Parse(text);
            }
            catch (JsonReaderException)
            {
                return new JValue(text);
            }
        }
    }
}
