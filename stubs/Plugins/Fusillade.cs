// Stands in for Fusillade: the request priorities and RateLimitedHttpMessageHandler, here a DelegatingHandler
// that sends each request straight on to the handler it wraps.
using System.Net.Http;

namespace Fusillade
{
    public enum Priority
    {
        Speculative = 10,
        Background = 20,
        UserInitiated = 100
    }

    public class RateLimitedHttpMessageHandler : DelegatingHandler
    {
        public RateLimitedHttpMessageHandler(HttpMessageHandler handler, Priority basePriority) : base(handler)
        {
        }
    }
}
