/*
 * Builds HttpClient instances for the Google Maps API, for the main API with the stored bearer
 * token, and for unauthenticated token requests. Every property read creates a new native handler
 * and a new client, so nothing is shared between calls. The main client reads the token from the
 * app's persisted properties each time, so a token saved there affects only clients built
 * afterwards.
 */
using Atendimento.Model.Auxiliares;
using ModernHttpClient;
using Newtonsoft.Json;
using Refit;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using Xamarin.Forms;

namespace Mobile.SAL
{
    public static class GMapshttpApiClient
    {        
        public static HttpClient Client { get {
                // The native handler decompresses gzip and deflate responses, and the client asks
                // for JSON only, with a one-minute timeout.
                NativeMessageHandler handler = new NativeMessageHandler();
                handler.AutomaticDecompression = DecompressionMethods.Deflate | DecompressionMethods.GZip;
                HttpClient client = new HttpClient(handler) {  BaseAddress = new Uri(Constantes.APIGMapsApiURL), Timeout = TimeSpan.FromMinutes(1) };
                client.DefaultRequestHeaders.Accept.Clear();                
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                return client;
            }
        }
    }

    public static class httpApiClient
    {
        /// <summary>
        /// Bodies are read and written with Json.NET, which honours the model's DataContract.
        /// </summary>
        public static readonly RefitSettings Settings = new RefitSettings(new NewtonsoftJsonContentSerializer());

        public static HttpClient Client { get {
                NativeMessageHandler handler = new NativeMessageHandler();
                handler.AutomaticDecompression = DecompressionMethods.Deflate | DecompressionMethods.GZip;
                // The handler and the client both use 120 seconds, so neither cuts a request short
                // before the other.
                handler.Timeout = TimeSpan.FromSeconds(120);  

                HttpClient client = new HttpClient(handler) { BaseAddress = new Uri(Constantes.APIUrl), Timeout = TimeSpan.FromSeconds(120) };

                client.DefaultRequestHeaders.Accept.Clear();                
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));                
                // This needs Application.Current to be set. Without an "apiToken" entry the client
                // is built with no Authorization header.
                if (Xamarin.Forms.Application.Current.Properties.ContainsKey("apiToken"))
                {
                    // The token is stored as serialized JSON text, so it is parsed back into an
                    // APIAuthToken on every access.
                    var apiauth = JsonConvert.DeserializeObject<APIAuthToken>(Xamarin.Forms.Application.Current.Properties["apiToken"].ToString());
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    // The scheme comes from the token's own type, such as Bearer, followed by the
                    // access token.
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(apiauth.TokenType, apiauth.AccessToken);
                }

                client.Timeout = TimeSpan.FromSeconds(120);
                return client;
            }
        }        

        public static HttpClient Security
        {
            get {
                // This client has no Authorization header and a shorter 30-second timeout. It is
                // meant for calls made before a token exists.
                var oauthHandler = new NativeMessageHandler();
                oauthHandler.AutomaticDecompression = DecompressionMethods.Deflate | DecompressionMethods.GZip;
                return new HttpClient(oauthHandler) { BaseAddress = new Uri(Constantes.APIUrl), Timeout = TimeSpan.FromSeconds(30) };
            }
        }

    }
}
