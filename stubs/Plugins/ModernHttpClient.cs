// Stand-in for ModernHttpClient (not served by any registry here): the platform's native
// message handler is a plain HttpClientHandler with the Timeout its callers set.
using System;
using System.Net.Http;

namespace ModernHttpClient
{
    public class NativeMessageHandler : HttpClientHandler
    {
        public TimeSpan? Timeout { get; set; }
    }
}
