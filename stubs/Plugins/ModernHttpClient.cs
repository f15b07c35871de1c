// Stand-in for ModernHttpClient (not served by any registry here): the platform's native
// message handler is a plain HttpClientHandler with the Timeout its callers set, which fails
// as the phone's network does while the phone stand-in's network is off.
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace ModernHttpClient
{
    public class NativeMessageHandler : HttpClientHandler
    {
        public TimeSpan? Timeout { get; set; }

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            if (!Stubs.Aparelho.RedeLigada) throw new HttpRequestException("Rede do aparelho desligada");
            return base.SendAsync(request, cancellationToken);
        }
    }
}
