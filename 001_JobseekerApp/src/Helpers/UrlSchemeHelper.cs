/*
 * Opens links on the device and reads query strings from URIs. OpenUrl hands the work to the main
 * thread, OpenDeeplinkOrUrl defers to a platform IUrlSchemeService, and UriExtensions turns a
 * URI's query into a dictionary that ParseQueryKeyValue searches.
 */
using JobseekerApp.Model;
using JobseekerApp.ServiceInterfaces;
using JobseekerApp.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace JobseekerApp.Helpers
{
    public class UrlSchemeHelper
    {
        public UrlSchemeHelper()
        {
        }

        public static void OpenUrl(string url)
        {
            // The Uri is built inside the main-thread callback, so a malformed url fails there
            // rather than in the caller.
            Device.BeginInvokeOnMainThread(() => Device.OpenUri(new Uri(url)));
        }

        public static void OpenDeeplinkOrUrl(string deeplink, string url, string intentStartsWith)
        {
            DependencyService.Get<IUrlSchemeService>().OpenDeeplinkOrUrl(deeplink, url, intentStartsWith);
        }
    }

    public static class UriExtensions
    {
        /// <summary>
        /// Matches key=value pairs that follow ?, &amp; or |. For example, "/p?a=1&amp;b.c=2" gives
        /// a→"1" and b.c→"2". Values are kept as raw text, without percent-decoding.
        /// </summary>
        private static readonly Regex _regex = new Regex(@"[?|&]([\w\.]+)=([^?|^&]+)");

        public static IReadOnlyDictionary<string, string> ParseQueryString(this Uri uri)
        {
            var dictionary = new Dictionary<string, string>();
            try
            {

                for (Match match = _regex.Match(uri.PathAndQuery); match.Success; match = match.NextMatch())
                {
                    // Add throws on a repeated key; the catch logs it, and the pairs read before
                    // the repeat are still returned.
                    dictionary.Add(match.Groups[1].Value, match.Groups[2].Value);
                }
            }
            catch (Exception e)
            {
                AnalyticsHelper.LogError(new ErrorDetails { Exception = e, Message = "UrlSchemeHelper:ParseQueryString URL: " + uri + " - " + e.Message});

            }
            return dictionary;
        }

        public static string ParseQueryKeyValue(this Uri uri, string key)
        {
            var query = ParseQueryString(uri);
            // A missing key yields the default pair, whose Value is null.
            return query.FirstOrDefault(q => q.Key == key).Value;
        }
    }
}
